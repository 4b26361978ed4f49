/*
 * Fills the end-of-level result panel and handles its buttons. SetResult records stars and score
 * for a won level in the normal or event save and unlocks the next level when the played level was
 * the furthest reached. It then shows the win or lose content, the friend score bar, the mini-map
 * and, when due, a delayed video ad. Replay, home and next store the previous and next scene names
 * in Refrigerator and then load the loading scene. Facebook sharing and invites may need a login
 * or publish permission first; wait flags remember the request until FacebookStatusChanged calls
 * OnFBLogined.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIPanelResult : MonoBehaviour {
	public StyleText    m_LevelText;
	public Text         m_ScoreText;
	public Text	 		m_BestScoreText;

	public GameObject   m_WinObject;
	public GameObject   m_LoseObject;

	public Sprite[] 		m_WinSprite;
	public Sprite[] 		m_LoseSprite;

	public Image 			m_ModeImage;

	public GameObject[]     m_LivesSlot;
	public UIPlayerBar 		m_PlayerBar;
	public StyleText        m_FacebookText;

	public Image 			m_MiniMap;
	public string[]         m_MinimapSprite;
	public UIStarBar  		m_StarBar;
	private bool 			m_WaitToInvite;
	public UIPopup          m_InvitePopup;
	public Text  			m_LostLiveText;

	/// <summary>
	/// These flags carry a pending invite, permission request or share across an asynchronous
	/// Facebook login or permission step. OnFBLogined checks them in that order and handles at most
	/// one per event.
	/// </summary>
	private bool 			m_WaitToAskPublishPermission;
	private bool 			m_WaitToShare;
	void Awake()
	{
		EventManager.StartListening("FacebookStatusChanged",new UnityEngine.Events.UnityAction(OnFBLogined));
	}

	void OnDestroy()
	{
		EventManager.StopListening("FacebookStatusChanged",new UnityEngine.Events.UnityAction(OnFBLogined));
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetResult(int mode, bool win, int score, int star)
	{
		bool isEvent = Refrigerator.Instance.IsEvent;
		// mapSaveLevel is the furthest level reached before this result, read from the event save
		// or the normal save.
		int  mapSaveLevel = 0;
		if(isEvent)
		{
			mapSaveLevel= Refrigerator.Instance.SaveLevelEvent;
			if(win)
			{
				GameManager.Instance.SetLevelResultEvent(GameManager.Instance.BoardInstance.CurrentLevel,GameManager.Instance.MissionMgrInstance.GetStar());
				GameManager.Instance.SetLevelScoreEvent(GameManager.Instance.BoardInstance.CurrentLevel,GameManager.Instance.MissionMgrInstance.GetScore());
			}
		}else
		{
			if(win)
			{
				GameManager.Instance.SetLevelResult(GameManager.Instance.BoardInstance.CurrentLevel,GameManager.Instance.MissionMgrInstance.GetStar());
				GameManager.Instance.SetLevelScore(GameManager.Instance.BoardInstance.CurrentLevel,GameManager.Instance.MissionMgrInstance.GetScore());
			}
			mapSaveLevel= GameManager.Instance.GetCurrentLevel();
		}
		Refrigerator.Instance.IsLastLevelWin = win;
		GameManager.Instance.endGameCount++;

		// With a current move count of zero a life is added. On a loss, the first empty slot then
		// shows unbroken with a farewell text instead of the break animation.
		if(GameManager.Instance.BoardInstance.GetCurrentMove()==0)
		{
			GameManager.Instance.AddLives();
		}
		if(isEvent)
		{
			m_LevelText.SetText("Level "+ GameManager.Instance.BoardInstance.GetCurrentLevel().ToString());
		}else
		{
			m_LevelText.SetText("Level "+ GameManager.Instance.BoardInstance.GetCurrentLevel().ToString());
		}
		if(win)
		{
			ShowWin();
			int currentLevel = GameManager.Instance.BoardInstance.CurrentLevel;
			
			// Only a win on the furthest reached level moves progress. Winning level 12 with 12
			// saved sets the current level to 13, while replaying level 5 changes nothing.
			if(currentLevel == mapSaveLevel)
			{
				if(isEvent)
				{
					GameManager.Instance.SetCurrentLevelEvent(currentLevel+1);
				}else
				{
					GameManager.Instance.SetCurrentLevel(currentLevel+1);
				}
				Refrigerator.Instance.HaveNewLevel = true;
				if(!isEvent)
				{
					// The check reads the level just advanced to, so the unlock and one free item
					// of each kind come on the win that reaches the unlock level.
					if(GameManager.Instance.GetCurrentLevel()== GlobalConfig.LEVEL_UNLOCK_BOOST)
					{
						GameManager.Instance.UnLockBoost();
						GameManager.Instance.AddBoost(1,1);
						GameManager.Instance.AddBoost(2,1);
						GameManager.Instance.AddBoost(3,1);
						GameManager.Instance.AddBoost(4,1);
					}
					if(GameManager.Instance.GetCurrentLevel()== GlobalConfig.LEVEL_UNLOCK_STARTBOOST)
					{
						GameManager.Instance.UnLockStartBoost();
						GameManager.Instance.AddStartBoost(1,1);
						GameManager.Instance.AddStartBoost(2,1);
						GameManager.Instance.AddStartBoost(3,1);
					}
				}
			}
			m_ModeImage.sprite = m_LoseSprite[mode];
			m_ScoreText.text = "Your score: "+GameManager.Instance.MissionMgrInstance.GetScore().ToString();
			if(isEvent)
			{
				m_BestScoreText.text = "Your best score: "+GameManager.Instance.GetLevelScoreEvent(GameManager.Instance.BoardInstance.GetCurrentLevel());
			}else
			{
				m_BestScoreText.text = "Your best score: "+GameManager.Instance.GetLevelScore(GameManager.Instance.BoardInstance.GetCurrentLevel());
			}
			
			m_StarBar.PlayEffect(star);
		}else
		{
			if(isEvent)
			{
				transform.Find("Lose/ButtonReplay/StyleText").GetComponent<StyleText>().SetText("Home");
			}
			ShowLose();
			m_ModeImage.sprite = m_WinSprite[mode];
			bool isFirstEmptySlot = true;
			// Slots below the life count show a full life. The first slot past them either stays
			// whole when no move was used or plays the break animation after half a second. Later
			// slots show neither the life image nor the break image.
			for(int i=0;i<m_LivesSlot.Length;i++)
			{
				if(i<GameManager.Instance.GetLives())
				{
					m_LivesSlot[i].gameObject.SetActive(true);
					m_LivesSlot[i].transform.Find("LiveBreak").gameObject.SetActive(false);
				}else if(isFirstEmptySlot)
				{
					if(GameManager.Instance.BoardInstance.GetCurrentMove()==0)
					{
						m_LivesSlot[i].gameObject.SetActive(true);
						m_LivesSlot[i].transform.Find("LiveBreak").gameObject.SetActive(false);

						m_LostLiveText.text = "See you soon!!!";
						isFirstEmptySlot = false;
					}else
					{
						m_LivesSlot[i].gameObject.SetActive(true);
						StartCoroutine(coPlayLiveBreak(m_LivesSlot[i]));
						isFirstEmptySlot = false;
					}
				}
				else
				{
					m_LivesSlot[i].gameObject.SetActive(true);
					m_LivesSlot[i].transform.Find("LiveBreak").gameObject.SetActive(false);
					m_LivesSlot[i].transform.Find("LiveImage").gameObject.SetActive(false);
				}
			}
		}
		m_ModeImage.SetNativeSize();
		if(isEvent)
		{
			m_ModeImage.gameObject.SetActive(false);
		}

		m_PlayerBar.SetLevel(GameManager.Instance.BoardInstance.GetCurrentLevel(),isEvent);

		if(ProfileManager.Instance)
		{
			if(ProfileManager.Instance.IsFacebookLogined())
			{
				m_FacebookText.SetText("Share");
			}else
			{
				m_FacebookText.SetText("Connect");
			}
		}

		// Fifteen levels share one mini-map: levels 1 to 15 give 1 and level 16 gives 2. The
		// number is padded to two digits, so level 16 loads miniMap02.
		int miniMapLevel =  (GameManager.Instance.BoardInstance.GetCurrentLevel()-1)/15+1;//mini-map
		if(isEvent)
		{
			m_MiniMap.GetComponent<MyImageLoader>().m_Path = "miniMapUpdate1";
		}else
		{
		 	m_MiniMap.GetComponent<MyImageLoader>().m_Path = "miniMap"+ (miniMapLevel<10?("0"+miniMapLevel.ToString()):miniMapLevel.ToString());

		}
		m_MiniMap.GetComponent<MyImageLoader>().Refresh();

		// Resetting endGameCount here restarts the count of games towards the next ad, and the ad
		// starts one second later.
		if(GameManager.Instance.IsTimeToShowAds())
		{
			GameManager.Instance.DisableFirstAdsOverride();
			GameManager.Instance.endGameCount = 0;
			StartCoroutine(ShowAdsAfterSeconds(1f));
		}
	}

	IEnumerator ShowAdsAfterSeconds (float sec) {
		yield return Yielders.Get(sec);
		GameManager.Instance.ShowVideoAds();
	}

	public void OnReplay()
	{
		// Outside events, replay reopens the level info in place. In an event it leaves for the
		// event map, matching the Home label set on a loss.
		if(!Refrigerator.Instance.IsEvent)
		{
			SoundManager.Instance.PlayButtonClick();
			GetComponent<UIPopup>().Hide();
			GameManager.Instance.UIIngameInstance.ShowLevelInfo();
		}else
		{
			SoundManager.Instance.PlayButtonClick();
			Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene().name;

			Refrigerator.Instance.NextScene = "ProgMapEvent1";
			// Refrigerator's scene names are set before the loading scene is loaded additively, so
			// the current scene stays open.
			SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
		}
	}

	public void OnHome()
	{
		SoundManager.Instance.PlayButtonClick();
		Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene().name;
		
		if(Refrigerator.Instance.IsEvent)
		{
			Refrigerator.Instance.NextScene = "ProgMapEvent1";
		}else
		{
			Refrigerator.Instance.NextScene = "ProgMap";
		}
		SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
	}

	public void OnNext()
	{
		SoundManager.Instance.PlayButtonClick();
		Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene().name;
		if(Refrigerator.Instance.IsEvent)
		{
			Refrigerator.Instance.NextScene = "ProgMapEvent1";
		}else
		{
			Refrigerator.Instance.NextScene = "ProgMap";
		}
		SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
	}

	public void OnFacebook()
	{
		SoundManager.Instance.PlayButtonClick();
		// Without a login, a login is started and the permission request follows in OnFBLogined.
		// Without publish permission, a permission request is started and the share follows once
		// permission is granted.
		if(ProfileManager.Instance.IsFacebookLogined())
		{
			if(ProfileManager.Instance.HasSharePermission())
			{
				ShareStory(GameManager.Instance.BoardInstance.GetCurrentLevel(), (int)GameManager.Instance.BoardInstance.GetCurrentGameMode());
			}else
			{
				m_WaitToShare = true;
				ProfileManager.Instance.RequestPublishAction();
			}
		}else
		{
			m_WaitToAskPublishPermission = true;
			ProfileManager.Instance.LoginFacebook(null);
		}
	}

	private void ShowWin()
	{
		m_WinObject.SetActive(true);
		m_LoseObject.SetActive(false);
	}

	private void ShowLose()
	{
		m_WinObject.SetActive(false);
		m_LoseObject.SetActive(true);
	}

	IEnumerator coPlayLiveBreak(GameObject go)
	{
		yield return Yielders.Get(0.5f);	
		go.GetComponent<Animator>().Play("LiveBreak");
	}

	public void OnInviteFriend()
	{
		SoundManager.Instance.PlayButtonClick();
		if(!ProfileManager.Instance.IsFacebookLogined())
		{
			ProfileManager.Instance.LoginFacebook(null);
			m_WaitToInvite = true;
		}else
		{
			m_InvitePopup.Show();
			m_InvitePopup.GetComponent<UIPanelAsk>().ShowAsInvite();
		}
	}

	/// <summary>
	/// Runs on every Facebook status change, so the button label is updated even when no request
	/// was waiting.
	/// </summary>
	public void OnFBLogined()
	{
		if(m_WaitToInvite)
		{
			m_WaitToInvite = false;
			m_InvitePopup.Show();
			m_InvitePopup.GetComponent<UIPanelAsk>().ShowAsInvite();	
		}else if(m_WaitToAskPublishPermission)
		{
			m_WaitToAskPublishPermission = false;
			m_WaitToShare = true;
			ProfileManager.Instance.RequestPublishAction();
		}else if(m_WaitToShare)
		{
			if(ProfileManager.Instance.HasSharePermission())
			{
				m_WaitToShare = false;
				ShareStory(GameManager.Instance.BoardInstance.GetCurrentLevel(), (int)GameManager.Instance.BoardInstance.GetCurrentGameMode());
			}
		}
		if(ProfileManager.Instance)
		{
			if(ProfileManager.Instance.IsFacebookLogined())
			{
				m_FacebookText.SetText("Share");
			}else
			{
				m_FacebookText.SetText("Connect");
			}
		}
	}

	/// <summary>
	/// Sharing also leaves the panel for the map through OnNext.
	/// </summary>
	private void ShareStory(int level, int gamemode)
	{
		ProfileManager.Instance.ShareStory(level,gamemode);
		OnNext();
	}
}
