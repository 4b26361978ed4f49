using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>
/// Friends on the Facebook and game-server stand-ins: the player is "Sam Porter" (100001) of
/// stubs/Data/facebook.json, with four friends who play (Lena 100002 at level 2, Omar 100003 and
/// Mia 100004 at level 4, Tom 100005 at level 7) and four to invite.
/// </summary>
public class FriendTests : Play
{
	static bool On(string path) => Engine.Find("Canvas/" + path) != null;

	static string Text(string path) => Engine.Find("Canvas/" + path).GetComponent<UnityEngine.UI.Text>().text;

	static string Sent(string data) => string.Join(" ", Engine.Log.Where(l => l.StartsWith("Facebook: request \"" + data + "\" sent to ")).Select(l => l.Split(' ').Last()));

	/// <summary>The score slots of the bar under that popup, as "name score".</summary>
	static string[] Scores(string popup) => Engine.FindAll<UIFriendScore>().Where(s => Engine.PathOf(s.gameObject).StartsWith("Canvas/" + popup + "/"))
		.Select(s => s.m_NameText.text + " " + s.m_ScoreText.text).ToArray();

	void Login() => Do("click ButtonSetting", "run 0.5", "click PanelSetting/ButtonLogin", "run 0.5", "click PanelSetting/ButtonClose", "run 0.5");

	/// <summary>Puts the friend's requests in the player's inbox the stand-in's way: logged in as that friend.</summary>
	static void FromFriend(string id, params string[] data)
	{
		Environment.SetEnvironmentVariable("FACEBOOK_USER", id);
		FB.Init();
		FB.LogInWithReadPermissions();
		Engine.Run(0.1f);
		foreach (string d in data) FB.AppRequest("", new[] { "100001" }, data: d);
		FB.LogOut();
		Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
	}

	[Fact]
	public void LoginFromTheSettingsAndTheLevelInfoThenLogout()
	{
		ToMap();
		Do("click ButtonSetting", "run 0.5");
		Assert.Equal("Connect", Text("PanelSetting/ButtonLogin/Text"));
		Do("click PanelSetting/ButtonLogin", "run 0.5");
		Assert.True(ProfileManager.Instance.IsFacebookLogined());
		Assert.Equal((false, true), (On("PanelSetting/ButtonLogin"), On("PanelSetting/ButtonLogout")));
		Assert.Equal("Sam Porter", PlayerPrefs.GetString("PlayerName"));

		Do("click PanelSetting/ButtonLogout", "run 0.5");
		Assert.False(ProfileManager.Instance.IsFacebookLogined());
		Assert.Equal((true, false), (On("PanelSetting/ButtonLogin"), On("PanelSetting/ButtonLogout")));
		Assert.False(PlayerPrefs.HasKey("PlayerName"));

		// Logged out, the level info's Invite logs in first, then opens the invite panel.
		Do("click PanelSetting/ButtonClose", "run 0.5", "touch Level1", "run 0.5", "click PanelLevelInfo/ButtonInvite", "run 0.5");
		Assert.True(ProfileManager.Instance.IsFacebookLogined());
		Assert.Equal("Let's play together", Engine.Find("Canvas/PanelInvite/Title").GetComponent<StyleText>().m_Text);
	}

	[Fact]
	public void FriendsStandAtTheirLevelOnTheMapAndRankWithThePlayerInTheScoreBars()
	{
		PlayerPrefs.SetInt("LevelScore1", 5000);
		ToMap(8);
		Login();
		m_Commands.Show();
		string map = m_Output.ToString();
		foreach (string avatar in new[] { "Level2/Avatar1: picture of Lena Brooks", "Level4/Avatar1: picture of Omar Reyes",
			"Level4/Avatar2: picture of Mia Chen", "Level7/Avatar1: picture of Tom Ekberg" })
			Assert.Contains("WorldMap/World1/" + avatar, map);
		Assert.DoesNotContain("Level4/Avatar3", map);

		Do("touch Level1", "run 0.5");
		Assert.Equal(new[] { "Tom Ekberg 6800", "Omar Reyes 5100", "Sam Porter 5000", "Lena Brooks 4200" }, Scores("PanelLevelInfo"));
		// Only Tom has reached level 7; two made-up friends fill the bar below the player.
		Do("click PanelLevelInfo/ButtonClose", "run 0.5", "touch Level7", "run 0.5");
		Assert.Equal(new[] { "Sam Porter 0", "Tom Ekberg 0" }, Scores("PanelLevelInfo").Take(2));
	}

	[Fact]
	public void InvitesAndAsksGoToTheSelectedFriendsAndATapOnAScoreSendsALife()
	{
		PlayerPrefs.SetInt("Lives", 3);
		ToMap();
		// Logged out, asking for lives logs in first, then opens the panel in ask mode on the friends who play.
		Do("click LivesBar/ButtonAdd", "run 0.5", "click PanelAskForLives/ButtonAskFriend", "run 1");
		Assert.Equal("Ask for lives", Engine.Find("Canvas/PanelInvite/Title").GetComponent<StyleText>().m_Text);
		Do("click PanelIngame/Content/FriendSelector(Clone)#1", "click PanelInvite/ButtonAsk", "run 0.5");
		Assert.Equal("100003 100004 100005", Sent("AskLive"));
		Assert.False(On("PanelInvite"));

		Do("touch Level1", "run 0.5", "click PanelLevelInfo/ButtonInvite", "run 0.5");
		Assert.Equal("Invite", Engine.Find("Canvas/PanelInvite/ButtonAsk/StyleText").GetComponent<StyleText>().m_Text);
		Do("click PanelInviteAble/Content/FriendSelector(Clone)#2", "click PanelInvite/ButtonAsk", "run 0.5");
		Assert.Equal("inv-200001 inv-200003 inv-200004", Sent("Invite"));

		Do("click PanelLevelInfo/ButtonClose", "run 0.5", "touch Level1", "run 0.5", "click PlayerBar/Root/FriendSlot(Clone)#1");
		Assert.Equal("100005", Sent("SendLive"));
	}

	[Fact]
	public void TheInboxAcceptsLivesAnswersAsksAndTheNoticeFollowsTheCount()
	{
		FromFriend("100002", "SendLive", "AskLive");
		FromFriend("100005", "SendLive");
		PlayerPrefs.SetInt("Lives", 4);
		ToMap();
		Assert.False(On("UIProgMap/ButtonMessage/NotifIcon"));
		Login();
		Assert.True(On("UIProgMap/ButtonMessage/NotifIcon"));
		Do("click ButtonMessage", "run 0.5");
		Assert.Equal(new[] { "Lena Brooks send you a live!!", "Lena Brooks ask you for a live!!", "Tom Ekberg send you a live!!" },
			Engine.FindAll<UIRequest>().Select(r => r.m_Text.text));

		Do("click Request(Clone)#1", "run 1");
		Assert.Equal(5, GameManager.Instance.GetLives());
		Assert.Equal(2, Engine.FindAll<UIRequest>().Count());
		Do("click Request(Clone)#2", "run 1");
		Assert.Equal("Save it for later, you lives is full already.", Text("MessageBox/Text"));
		Assert.Equal(5, GameManager.Instance.GetLives());
		Assert.True(On("UIProgMap/ButtonMessage/NotifIcon"));

		Do("click MessageBox/ButtonOK", "run 1", "click Request(Clone)", "run 1");
		Assert.Equal("100002", Sent("SendLive"));
		Assert.Empty(Engine.FindAll<UIRequest>());
		Assert.False(On("UIProgMap/ButtonMessage/NotifIcon"));

		// Answered requests are gone from the inbox for good.
		ToMap();
		Assert.Equal(0, ProfileManager.Instance.GetRequestCount());
	}

	[Fact]
	public void AWonLevelIsSharedOnceThePublishPermissionIsGranted()
	{
		ToMap();
		StartLevel(1);
		PlayToEnd();
		Assert.True(On("PanelResult/Win"));
		Assert.Equal("Connect", Engine.Find("Canvas/PanelResult/ButtonFacebook/StyleText").GetComponent<StyleText>().m_Text);
		// The result panel's Invite logs in; the Facebook button turns to "Share".
		Do("click PanelResult/ButtonInvite", "run 1", "click PanelInvite/ButtonClose", "run 0.5");
		Assert.Equal("Share", Engine.Find("Canvas/PanelResult/ButtonFacebook/StyleText").GetComponent<StyleText>().m_Text);
		Assert.False(ProfileManager.Instance.HasSharePermission());

		Do("click PanelResult/ButtonFacebook", "run 8");
		int granted = Engine.Log.FindIndex(l => l.EndsWith("user_friends, publish_actions"));
		int shared = Engine.Log.FindIndex(l => l.StartsWith("Facebook: shared"));
		Assert.True(granted >= 0 && shared > granted);
		Assert.Contains("\"Level 1 cleared!\"", Engine.Log[shared]);
		Assert.Equal(new[] { "ProgMap" }, Engine.LoadedScenes);
		// The gone result panel still listens for the login state: a logout must pass it by (Do checks that nothing threw).
		Do("click ButtonSetting", "run 0.5", "click PanelSetting/ButtonLogout", "run 0.5");
	}

	[Fact]
	public void TheQueensCagedAndFreedFriendsAreTheFriends()
	{
		ToMap(15);
		Login();
		StartLevel(15);
		string[] caged = Engine.FindAll<Fairy>().Where(f => f.name == "Fairy(Clone)").Select(f => f.m_Uid).ToArray();
		Assert.Equal(3, caged.Distinct().Intersect(new[] { "100002", "100003", "100004", "100005" }).Count());
		Fairy[] onBoard = Engine.FindAll<Tile>().Where(t => t.m_Type == TileType.FAIRY).Select(t => t.m_Fairy).ToArray();
		Assert.All(onBoard, f => Assert.Contains(f.m_Uid, caged));

		PlayToEnd();
		Assert.True(On("PanelResult/Win"));
	}

	[Fact]
	public void AMadeUpScoreInASlotThatHeldAFriendSendsNoLife()
	{
		ToMap(8);
		Login();
		Do("touch Level1", "run 0.5", "click PanelLevelInfo/ButtonClose", "run 0.5", "touch Level7", "run 0.5");
		Do("click PlayerBar/Root/FriendSlot(Clone)#4");
		Assert.Equal("", Sent("SendLive"));
	}
}
