/*
 * Shows four score slots for a level: friends who have reached it, ranked by their score on it,
 * with the local player inserted where their score fits. Awake builds the four slots, all virtual.
 * SetLevel stores the level, and Refresh fills real entries from index 0, then fills the rest with
 * virtual friends whose scores halve from the lowest real score shown.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIPlayerBar : MonoBehaviour {

	private int 	m_Level;
	public RectTransform m_Root;
	public GameObject m_FriendSlotPrefab;
	//list friends
	public List<UIFriendScore> m_UIFriendList = new List<UIFriendScore>();
	// Use this for initialization
	void Awake () {
		//create
		float distance = 300;
		for(int i=0;i<4;i++)
		{
			GameObject go = Instantiate(m_FriendSlotPrefab, Vector3.zero, Quaternion.identity);
			RectTransform rt = go.GetComponent<RectTransform>();
		
			rt.SetParent(m_Root);
			rt.localScale = new Vector3(1f,1f,1f);
			rt.anchoredPosition = new Vector2(102+i*distance,-50);

			go.GetComponent<UIFriendScore>().SetVirtualFriend(i,0,false);
			m_UIFriendList.Add(go.GetComponent<UIFriendScore>());
		}
	}
	
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetLevel(int level, bool isEvent)
	{
		m_Level = level;
		Refresh(isEvent);
	}

	public void Refresh(bool isEvent)
	{
		float distance = 270;
		if(!ProfileManager.Instance)
			return;
		List<Friend> listFriends = new List<Friend>();
		for(int i=0;i<ProfileManager.Instance.GetFriendCount();i++)
		{
			Friend f = ProfileManager.Instance.GetFriendByIndex(i);
			
			if(f.profile!=null)
			{
				// Insertion keeps the list sorted from highest to lowest score, and a friend tied
				// with one already listed goes after it. For example, with scores 500 and 300
				// listed, a new 400 ends at index 1.
				if(f.profile.GetCurrentLevel()>=m_Level)
				{
					int j = listFriends.Count-1;
					while(j>=0)
					{
						if(f.profile.GetLevelScore(m_Level)>listFriends[j].profile.GetLevelScore(m_Level))
						{
							j--;
						}else
						{
							break;
						}
					}
					j++;
					listFriends.Insert(j,f);
				}
			}
		}
		int index = 0;
		bool meAdded = false;
		int minScore = 100000;
		PlayerProfile profile = ProfileManager.Instance.GetLocalProfile();
		for(int i=0;i<listFriends.Count;i++)
		{
			if(!meAdded)
			{
				// The player goes in before the first friend whose score is not above theirs, and
				// only after passing the level, meaning their current level is greater than it.
				if(listFriends[i].profile.GetLevelScore(m_Level)<= profile.GetLevelScore(m_Level)&& profile.GetCurrentLevel()>m_Level)
				{
					m_UIFriendList[index].SetInfo(index,profile.m_FacebookID,PlayerPrefs.GetString("PlayerName","Me"),profile.GetLevelScore(m_Level),true);
					index++;
					meAdded = true;
					if(minScore>profile.GetLevelScore(m_Level))
					{
						minScore = profile.GetLevelScore(m_Level);
					}
					if(index>=4)
					{
						break;
					}
				}
				//friendList
				m_UIFriendList[index].SetInfo(index,listFriends[i].id, listFriends[i].name,listFriends[i].profile.GetLevelScore(m_Level),false);
				index++;
				if(minScore>listFriends[i].profile.GetLevelScore(m_Level))
				{
					minScore = listFriends[i].profile.GetLevelScore(m_Level);
				}
				if(index>=4)
				{
					break;
				}

			}else
			{
				m_UIFriendList[index].SetInfo(index,listFriends[i].id, listFriends[i].name,listFriends[i].profile.GetLevelScore(m_Level),false);
				index++;
				if(minScore>listFriends[i].profile.GetLevelScore(m_Level))
				{
					minScore = listFriends[i].profile.GetLevelScore(m_Level);
				}
				if(index>=4)
				{
					break;
				}
			}
		}
		// A player not yet placed but past the level still goes in; when all four slots are taken,
		// they replace the last one.
		if(!meAdded && profile.GetCurrentLevel()>m_Level)//But me in
		{
			if(index >= 4)
			{
				index = 3;
			}
			m_UIFriendList[index].SetInfo(index,profile.m_FacebookID,PlayerPrefs.GetString("PlayerName","Me"),profile.GetLevelScore(m_Level),true);
			if(minScore>profile.GetLevelScore(m_Level))
			{
				minScore = profile.GetLevelScore(m_Level);
			}
			index++;
		}
		// A minScore still at its starting 100000 means no real entry was shown, so 30000 is used
		// as the base.
		if(minScore==100000)
		{
			minScore = 30000;
		}
		for(int i=index;i<4;i++)
		{
			// minScore is halved before each assignment, so a base of 30000 fills four virtual
			// slots with 15000, 7500, 3750 and 1875.
			m_UIFriendList[i].SetVirtualFriend(i,minScore=minScore/2,false);
		}
	}

	public void OnDisable()
	{
	}
}
