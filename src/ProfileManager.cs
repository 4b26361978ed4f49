using System;
using System.Collections.Generic;
using Facebook.Unity;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's profile and friends, living in the "Boot" scene with the other managers. The local
/// profile is what GameManager saves (level reached, best scores) and goes to the game server when
/// logged in to Facebook. After a login (or a session kept from the last run) it loads, in turn,
/// the player, the friends who play ("IngameFriendLoaded"), their profiles ("FriendListUpdated")
/// and the player's own server profile, merged with the local one ("DataSyncComplete"); the
/// invitable friends ("InvitableLoaded") and the inbox ("FBMessageUpdated") come on their own.
/// </summary>
public class ProfileManager : MonoBehaviour
{
	static ProfileManager m_Instance;

	public static ProfileManager Instance
	{
		get { return m_Instance; }
	}

	public QuestManager questManager;
	public DailyGift dailyGift;

	List<Friend> m_FriendList = new List<Friend>();
	List<InviteAbleFriend> m_InviteAbleList = new List<InviteAbleFriend>();
	List<Request> m_RequestList = new List<Request>();
	// Facebook id to the picture file on this machine.
	Dictionary<string, string> m_AvatarPath = new Dictionary<string, string>();

	void Awake()
	{
		m_Instance = this;
		questManager = new QuestManager();
		dailyGift = new DailyGift();
	}

	void Start()
	{
		FB.Init(OnInitComplete);
	}

	void OnInitComplete()
	{
		if (FB.IsLoggedIn)
		{
			OnLogined();
		}
	}

	string FacebookID
	{
		get { return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : ""; }
	}

	public bool IsFacebookLogined()
	{
		return FB.IsLoggedIn;
	}

	public void LoginFacebook(Action callback)
	{
		FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, delegate (ILoginResult result)
		{
			if (FB.IsLoggedIn)
			{
				OnLogined();
			}
			EventManager.TriggerEvent("FacebookStatusChanged");
			if (callback != null)
			{
				callback();
			}
		});
	}

	public void Disconnect()
	{
		FB.LogOut();
		m_FriendList.Clear();
		m_InviteAbleList.Clear();
		m_RequestList.Clear();
		PlayerPrefs.DeleteKey("PlayerName");
		EventManager.TriggerEvent("FacebookStatusChanged");
	}

	void OnLogined()
	{
		FB.API("/me?fields=id,name,picture", HttpMethod.GET, OnMeLoaded);
		FB.API("/me/invitable_friends?fields=id,name,picture", HttpMethod.GET, OnInvitableLoaded);
		CheckRequest();
	}

	void OnMeLoaded(IGraphResult result)
	{
		JsonData me = JsonMapper.ToObject(result.RawResult);
		PlayerPrefs.SetString("PlayerName", (string)me["name"]);
		KeepAvatar(me);
		FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, OnFriendsLoaded);
	}

	void OnFriendsLoaded(IGraphResult result)
	{
		JsonData list = ReadUsers(result);
		List<string> ids = new List<string>();
		m_FriendList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			Friend f = new Friend();
			f.id = (string)list[i]["id"];
			f.name = (string)list[i]["name"];
			m_FriendList.Add(f);
			ids.Add(f.id);
		}
		EventManager.TriggerEvent("IngameFriendLoaded");
		GameServer.Send((int)RequestID.RQ_GETFRIEND_PROFILE, FacebookID, JsonMapper.ToJson(ids), OnFriendProfilesLoaded);
	}

	void OnFriendProfilesLoaded(string data)
	{
		foreach (PlayerProfile profile in JsonMapper.ToObject<PlayerProfile[]>(data))
		{
			foreach (Friend f in m_FriendList)
			{
				if (f.id == profile.m_FacebookID)
				{
					f.profile = profile;
				}
			}
		}
		EventManager.TriggerEvent("FriendListUpdated");
		GameServer.Send((int)RequestID.RQ_GETPROFILE, FacebookID, null, OnProfileLoaded);
	}

	// Progress made elsewhere with this account comes back: the higher level and the better scores stay.
	void OnProfileLoaded(string data)
	{
		if (data != "")
		{
			PlayerProfile remote = JsonMapper.ToObject<PlayerProfile>(data);
			for (int level = 1; level <= remote.m_Scores.Length; level++)
			{
				GameManager.Instance.SetLevelScore(level, remote.GetLevelScore(level));
			}
			if (remote.GetCurrentLevel() > GameManager.Instance.GetCurrentLevel())
			{
				GameManager.Instance.SetCurrentLevel(remote.GetCurrentLevel());
			}
		}
		SaveData();
		EventManager.TriggerEvent("DataSyncComplete");
	}

	void OnInvitableLoaded(IGraphResult result)
	{
		JsonData list = ReadUsers(result);
		m_InviteAbleList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			InviteAbleFriend f = new InviteAbleFriend();
			f.id = (string)list[i]["id"];
			f.name = (string)list[i]["name"];
			m_InviteAbleList.Add(f);
		}
		EventManager.TriggerEvent("InvitableLoaded");
	}

	JsonData ReadUsers(IGraphResult result)
	{
		JsonData list = JsonMapper.ToObject(result.RawResult)["data"];
		for (int i = 0; i < list.Count; i++)
		{
			KeepAvatar(list[i]);
		}
		return list;
	}

	void KeepAvatar(JsonData user)
	{
		m_AvatarPath[(string)user["id"]] = new Uri((string)user["picture"]["data"]["url"]).LocalPath;
	}

	public bool HasSharePermission()
	{
		return FB.IsLoggedIn && AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions");
	}

	public void RequestPublishAction()
	{
		FB.LogInWithPublishPermissions(new List<string> { "publish_actions" }, delegate (ILoginResult result)
		{
			EventManager.TriggerEvent("FacebookStatusChanged");
		});
	}

	public void ShareStory(int level, int gamemode)
	{
		FB.ShareLink(new Uri("http://www.gamestudio.example"), "Level " + level + " cleared!",
			"I cleared level " + level + " (" + (LevelTargetType)gamemode + "). Can you beat my score?");
	}

	public int GetFriendCount()
	{
		return m_FriendList.Count;
	}

	public Friend GetFriendByIndex(int index)
	{
		return m_FriendList[index];
	}

	/// <summary>The ids of the friends whose level reached is this one.</summary>
	public List<string> GetFriendOnLevel(int level)
	{
		List<string> ids = new List<string>();
		foreach (Friend f in m_FriendList)
		{
			if (f.profile != null && f.profile.GetCurrentLevel() == level)
			{
				ids.Add(f.id);
			}
		}
		return ids;
	}

	public int GetInviteAbleFriendCount()
	{
		return m_InviteAbleList.Count;
	}

	public InviteAbleFriend GetInviteAbleFriendByIndex(int index)
	{
		return m_InviteAbleList[index];
	}

	/// <summary>
	/// The picture file of a user loaded from Facebook ("myAvatar" is the player); null for anyone
	/// else, whose avatar keeps its placeholder.
	/// </summary>
	public string GetAvatarFilePathFromFacebookID(string id)
	{
		string path;
		m_AvatarPath.TryGetValue(id == "myAvatar" ? FacebookID : id, out path);
		return path;
	}

	public PlayerProfile GetLocalProfile()
	{
		PlayerProfile profile = new PlayerProfile();
		profile.m_FacebookID = FacebookID;
		profile.m_Level = GameManager.Instance.GetCurrentLevel();
		profile.m_Scores = new int[profile.m_Level];
		for (int i = 0; i < profile.m_Level; i++)
		{
			profile.m_Scores[i] = GameManager.Instance.GetLevelScore(i + 1);
		}
		return profile;
	}

	public void SendLives(List<string> ids)
	{
		FB.AppRequest("Here is a life for you!", ids, data: "SendLive");
	}

	public void AskLives(List<string> ids)
	{
		FB.AppRequest("Could you send me a life?", ids, data: "AskLive");
	}

	public void SendInvites(List<string> ids)
	{
		FB.AppRequest("Come and play with me!", ids, data: "Invite");
	}

	public int GetRequestCount()
	{
		return m_RequestList.Count;
	}

	public Request GetRequestByIndex(int index)
	{
		return m_RequestList[index];
	}

	public void FinishRequest(Request rq)
	{
		m_RequestList.Remove(rq);
		FB.API("/" + rq.id, HttpMethod.DELETE);
	}

	public void CheckRequest()
	{
		if (FB.IsLoggedIn)
		{
			FB.API("/me/apprequests?fields=id,from,data", HttpMethod.GET, OnRequestsLoaded);
		}
	}

	// "AchievementChange" is what the map refreshes its notification icons on.
	void OnRequestsLoaded(IGraphResult result)
	{
		JsonData list = JsonMapper.ToObject(result.RawResult)["data"];
		m_RequestList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			Request rq = new Request();
			rq.id = (string)list[i]["id"];
			rq.data = (string)list[i]["data"];
			rq.from = (string)list[i]["from"]["id"];
			rq.fromName = (string)list[i]["from"]["name"];
			m_RequestList.Add(rq);
		}
		EventManager.TriggerEvent("FBMessageUpdated");
		EventManager.TriggerEvent("AchievementChange");
	}

	public void SaveData()
	{
		if (FB.IsLoggedIn)
		{
			GameServer.Send((int)RequestID.RQ_SAVEPROFILE, FacebookID, JsonMapper.ToJson(GetLocalProfile()), null);
		}
	}

	/// <summary>Daily quests start again on a new calendar day.</summary>
	public void UpdateDailyQuest()
	{
		string today = DailyGift.DayKey(DateTime.Today);
		if (PlayerPrefs.GetString("DailyQuestDay", "") == today)
		{
			return;
		}
		PlayerPrefs.SetString("DailyQuestDay", today);
		foreach (Quest q in questManager.m_QuestList)
		{
			if (q.daily)
			{
				q.collected = 0;
				q.claimed = false;
			}
		}
		questManager.Save();
	}
}
