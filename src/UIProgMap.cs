/*
 * Drives the level map scene in its normal and event modes. Start reclaims memory, then picks
 * Refresh or RefreshEventMode by m_IsEventMode to place the player avatar, scroll the panel to it
 * and hide clouds over reachable worlds. It also subscribes to data-sync and achievement events
 * that rerun the refresh and the notification icons. m_Locked and GameManager.enterProgMap gate
 * level selection and popups while the avatar animates. Button handlers open popups or record
 * scene names on Refrigerator before loading LoadingScene additively, and AddNewWorld and
 * RemoveLastWorld rebuild the World/Level hierarchy and the spline node list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Stores;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using Facebook.Unity;

public class UIProgMap : MonoBehaviour {
	public UIPopup m_PanelSetting;
	public UIPopup m_PanelMessage;
	public GameObject m_PanelLevelInfo;
	public UILivesBar m_UILivesBar;

	public Spline m_SPLine;
	public PlayerAvatar m_PlayerAvatar;
	public UIAskForLives m_UIAskForLives;
	public RectTransform m_ScrollPanel;
	public Transform m_WorldMapTransform;
	public GameObject m_PanelInvite;

	public UIPopup m_PanelDailyQuest;
	public UIPopup m_PanelAchievements;
	public UIPopup m_PanelDailyGift;
	public UIPopup m_PanelShop;
	public UIPopup m_PanelFreeStuff;

	public Image m_NotifIcon;
	public Image m_NotifIconMessage;

	public UIPopup m_UISpinner;

	public UIPopup m_UICredits;

	public UIPopup m_PanelAskReview;

	public UIPopup m_PanelEventPopup;
	public UITutorial m_Tutorial;

	// ---

	private UnityAction m_OnDataSync;

	public UIPopup m_PrizePopup;

	public UIPopup m_OzPopup;

	// ---
	private bool m_Locked;
	/// <summary>
	/// Blocks OnLevelSelect while true; the refresh coroutines set it while the avatar animates to
	/// a new level, and RefreshEventMode clears it after the prize sequence.
	/// </summary>
	public bool Lock {
		get{ return m_Locked; }
		set{ m_Locked = value; }
	}

	/// <summary>
	/// When true, Update ignores the Escape key; Start resets it to false.
	/// </summary>
	public bool IsLockBackButton {
		get;
		set;
	}

	/// <summary>
	/// The map registers itself only when a GameManager already exists, since SelfCreate runs
	/// afterwards. Resetting the popup count lets OnKeyBack's zero test start from no open popups.
	/// </summary>
	void Awake() {
		if (GameManager.Instance) {
			GameManager.Instance.UIProgMapInstance = this;
		}

		if (Application.isPlaying)
			GameManager.SelfCreate ();

		// Stored once so the same delegate goes to StartListening in Start and StopListening in
		// OnDestroy.
		m_OnDataSync = OnDataSync;

		UIPopup.ResetPopupCount ();
	}

	// Main init function
	void Start() {
		ProfileManager.Instance.questManager.Save ();
		GC.Collect ();
		Resources.UnloadUnusedAssets ();
		if (m_IsEventMode) {
			StartCoroutine (RefreshEventMode ());
		} else {
			StartCoroutine (Refresh ());
		}
		EventManager.StartListening("DataSyncComplete", m_OnDataSync );
		EventManager.StartListening ("AchievementChange", RefreshNotif);

		if (ProfileManager.Instance) {
			ProfileManager.Instance.UpdateDailyQuest ();
		}

		// The daily gift popup opens once per new gift because Showed is called right after it is
		// shown.
		if (ProfileManager.Instance && ProfileManager.Instance.dailyGift.HasNewGift ()) {
			m_PanelDailyGift.Show ();
			ProfileManager.Instance.dailyGift.Showed ();
		}

		RefreshNotif ();

		if (Refrigerator.Instance.PreviousScene.Equals ("PlayScene")) {
			SoundManager.Instance.FadeFromGameToProgMap ();
		}

		// StressTest leaves for the next level after three seconds, and each map load runs Start
		// again, so levels are cycled one by one.
		if(GameManager.Instance.IsStressTest)
			StartCoroutine (StressTest());

		IsLockBackButton = false;

		StartCoroutine(coPullRequest());

		// The event reset runs only when returning from PlayScene after losing the level stored as
		// SaveLevelEvent.
		if (m_IsEventMode && Refrigerator.Instance.PreviousScene == "PlayScene" && !Refrigerator.Instance.IsLastLevelWin && Refrigerator.Instance.LevelToPlay == Refrigerator.Instance.SaveLevelEvent) {
			StartCoroutine (coResetEvent ());
		}

		// The flag is set to 1 the first time the normal map opens and is left alone in event
		// mode.
		if (PlayerPrefs.GetInt ("ShowEventPanel", 0) == 0 && !m_IsEventMode) {
			PlayerPrefs.SetInt ("ShowEventPanel", 1);
		}
	}

	IEnumerator coPullRequest () {
		ProfileManager.Instance.CheckRequest();
		yield return Yielders.Get(20f);
	}

	IEnumerator StressTest(){
		yield return Yielders.Get (3f);

		Refrigerator.Instance.LevelToPlay = ++GameManager.Instance.StressTestLevel;
		Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene().name;
		Refrigerator.Instance.NextScene = "PlayScene";

		SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive );
	}
	// ---
	void Update() {
		// OnKeyBack exits only when UIPopup.m_PopupCount reports no open popups.
		if (Input.GetKeyDown (KeyCode.Escape) && !IsLockBackButton) {
			OnKeyBack ();
		}
	}

	void OnKeyBack() {
		if (UIPopup.m_PopupCount == 0) {
			OnExit();
		}
	}

	// don't get mad this function, it is called when back key pressed, not from UI button
	void OnExit() {
		VelsazoLib.Instance.ReadyToExitGame ();
	}

	public void OnSetting() {
		SoundManager.Instance.PlayButtonClick ();
		m_PanelSetting.Show ();
		m_PanelSetting.GetComponent<UIPanelSetting> ().Refresh ();
	}

	public void OnMessage() {
		SoundManager.Instance.PlayButtonClick ();
		m_PanelMessage.GetComponent<UIPanelMessage> ().Refresh ();
		m_PanelMessage.Show ();
	}

	public void OnAddLives() {
		SoundManager.Instance.PlayButtonClick ();
		m_UIAskForLives.gameObject.SetActive (true);
		m_UIAskForLives.GetComponent<UIAskForLives> ().Refresh ();
	}

	public void OnAddCoin() {
		SoundManager.Instance.PlayButtonClick ();
	}

	/// <summary>
	/// Nothing happens while m_Locked is set. With auto false the level info popup always opens;
	/// with auto true the review request may replace it and the start-boost tutorial may be shown.
	/// </summary>
	public void OnLevelSelect(int level, bool auto = false) {
		if (!m_Locked) {
			if (!auto) {
				m_PanelLevelInfo.GetComponent<UIPopup> ().Show ();
				m_PanelLevelInfo.GetComponent<UILevelInfo> ().SetLevelInfo (level, m_IsEventMode);
			}
			else {
				// Exactly five wins this session with review status 0 swaps the level popup for
				// the review request, which receives the level.
				if (GameManager.Instance.SessionWinCount == 5 && GameManager.Instance.GetReviewStatus () == 0) {
					m_PanelAskReview.GetComponent<UIAskForReview> ().Show (level);
				} else {
					m_PanelLevelInfo.GetComponent<UIPopup> ().Show ();
					m_PanelLevelInfo.GetComponent<UILevelInfo> ().SetLevelInfo (level, m_IsEventMode);
				}

				// UnLockStartBoostTutorial makes the IsStartBoostUnlockedTutorial check pass, so
				// the tutorial appears once.
				if(	level == GlobalConfig.LEVEL_UNLOCK_STARTBOOST && !GameManager.Instance.IsStartBoostUnlockedTutorial()	) {
					m_Tutorial.ShowTutorial ( 111 );
					GameManager.Instance.UnLockStartBoostTutorial ();
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the node list in level order from up to 15 worlds of 15 levels; World(i+1) holds
	/// Level(i*15+j+1), e.g. World2 holds Level16 to Level30. Missing worlds or levels are skipped,
	/// leaving no gaps.
	/// </summary>
	public void SetupSpline() {
		m_SPLine.splineNodesArray.Clear ();
		for (int i = 0; i < 15; i++) {
			Transform world = m_WorldMapTransform.Find ("World" + (i + 1));
			if (world) {
				for (int j = 0; j < 15; j++) {
					Transform node = world.Find ("Level" + (i * 15 + j + 1));
					if (node) {
						m_SPLine.splineNodesArray.Add ( node.GetComponent<SplineNode> ());
					}
				}
			}
		}
	}

	public void ApplyLevelType() {
	}

	 IEnumerator Refresh() {
		// A new level within MAX_LEVEL saves, locks the map and animates the avatar to it;
		// otherwise the avatar is placed without animation at the current level clamped to
		// MAX_LEVEL.
		if (Refrigerator.Instance.HaveNewLevel && GameManager.Instance.GetCurrentLevel () <= GlobalConfig.MAX_LEVEL) {
			ProfileManager.Instance.SaveData ();

			m_Locked = true;
			// SetLevel is started, not awaited, so the scroll below reads the avatar position as
			// it stands after the coroutine's first step.
			StartCoroutine (m_PlayerAvatar.SetLevel(GameManager.Instance.GetCurrentLevel() , true));
			if (ProfileManager.Instance) {
				ProfileManager.Instance.questManager.OnLevelCollected ();
			}
		} else {
			StartCoroutine (m_PlayerAvatar.SetLevel (GameManager.Instance.GetCurrentLevel () <= GlobalConfig.MAX_LEVEL ? GameManager.Instance.GetCurrentLevel () : GlobalConfig.MAX_LEVEL, false));
		}
		// ---
		float posy = -m_PlayerAvatar.transform.position.y ;
		// The y offset is 100 times the negated avatar y plus a fixed base; an avatar at y = -5
		// gives -959.9999 + 500 = -459.9999.
		m_ScrollPanel.anchoredPosition = new Vector2 (m_ScrollPanel.anchoredPosition.x, -959.9999f + posy * 100);

		RefreshCloudState();
		// ---
		yield return Yielders.EndOfFrame;
	}

	IEnumerator RefreshEventMode() {
		// A claimed event keeps the prize box hidden on every refresh.
		if (PlayerPrefs.GetInt ("EventClaimed", 0) != 0) {
			m_PrizeBox.gameObject.SetActive (false);
		}
		if (Refrigerator.Instance.HaveNewLevel) {
			if (GameManager.Instance.GetCurrentLevelEvent () <= GlobalConfig.EVENT_MAX_LEVEL) {
				ProfileManager.Instance.SaveData ();

				m_Locked = true;
				StartCoroutine (m_PlayerAvatar.SetLevel (Refrigerator.Instance.SaveLevelEvent + 1, true));
			} else if (PlayerPrefs.GetInt ("EventClaimed", 0) == 0) {
				ProfileManager.Instance.SaveData ();

				m_Locked = true;
				yield return StartCoroutine (m_PlayerAvatar.MoveToPrize (Refrigerator.Instance.SaveLevelEvent + 1));
				yield return StartCoroutine (coEventPrize ()); 

				m_Locked = false;
			} else {
				StartCoroutine (m_PlayerAvatar.SetLevel (GameManager.Instance.GetCurrentLevelEvent () <= GlobalConfig.EVENT_MAX_LEVEL ? GameManager.Instance.GetCurrentLevelEvent () : GlobalConfig.EVENT_MAX_LEVEL, false));
			}
		} else {			
			// After a win, the current event level is raised to the saved one when it lags behind.
			if (GameManager.Instance.GetCurrentLevelEvent () < Refrigerator.Instance.SaveLevelEvent && Refrigerator.Instance.IsLastLevelWin) {
				GameManager.Instance.SetCurrentLevelEvent (Refrigerator.Instance.SaveLevelEvent);
			}
			// Returning from PlayScene places the avatar on the saved event level, otherwise on
			// the current one, both clamped to EVENT_MAX_LEVEL.
			if (Refrigerator.Instance.PreviousScene.Equals ("PlayScene")) {
				StartCoroutine (m_PlayerAvatar.SetLevel (Refrigerator.Instance.SaveLevelEvent <= GlobalConfig.EVENT_MAX_LEVEL ? Refrigerator.Instance.SaveLevelEvent : GlobalConfig.EVENT_MAX_LEVEL, false));
			} else {
				StartCoroutine (m_PlayerAvatar.SetLevel (GameManager.Instance.GetCurrentLevelEvent () <= GlobalConfig.EVENT_MAX_LEVEL ? GameManager.Instance.GetCurrentLevelEvent () : GlobalConfig.EVENT_MAX_LEVEL, false));
			}
		}
		// ---
		float posy = - m_PlayerAvatar.transform.position.y ;
		m_ScrollPanel.anchoredPosition = new Vector2 (m_ScrollPanel.anchoredPosition.x, -959.9999f + posy * 100);

		RefreshCloudState ();
		// ---
		yield return Yielders.EndOfFrame;
	}

	/// <summary>
	/// True only when none of this mode's panels is open and enterProgMap is set; event mode checks
	/// a shorter list that adds the prize popup.
	/// </summary>
	public bool CanShowLevelPopup() {
		if (!m_IsEventMode) {
			return		!m_PanelSetting.gameObject.activeInHierarchy &&
			!m_PanelLevelInfo.activeInHierarchy &&
			!m_UIAskForLives.gameObject.activeInHierarchy &&
			!m_PanelMessage.gameObject.activeInHierarchy &&
			!m_PanelInvite.gameObject.activeInHierarchy &&
			!m_PanelAchievements.gameObject.activeInHierarchy &&
			!m_PanelDailyGift.gameObject.activeInHierarchy &&
			!m_PanelShop.gameObject.activeInHierarchy &&
			!m_PanelFreeStuff.gameObject.activeInHierarchy &&
			!m_UISpinner.gameObject.activeInHierarchy &&
			!m_UICredits.gameObject.activeInHierarchy &&
			!m_PanelAskReview.gameObject.activeInHierarchy &&
			!m_PanelEventPopup.gameObject.activeInHierarchy &&
			!m_OzPopup.gameObject.activeInHierarchy &&
			GameManager.Instance.enterProgMap;
		} else {
			return		!m_PanelLevelInfo.activeInHierarchy &&
			!m_PanelMessage.gameObject.activeInHierarchy &&
			!m_PanelInvite.gameObject.activeInHierarchy &&
			!m_PanelShop.gameObject.activeInHierarchy &&
			!m_PrizePopup.gameObject.activeInHierarchy &&
			!m_OzPopup.gameObject.activeInHierarchy &&
			GameManager.Instance.enterProgMap;
		}
	}

	// enable Cloud object
	void RefreshCloudState() {
		// Clouds are hidden up to one world past the world holding the current level. Level 31
		// gives (31 - 1) / 15 = 2, so World1 to World4 are clear and World5 onward stay clouded.
		int maxWorld = (GameManager.Instance.GetCurrentLevel () - 1) / 15 ;

		for (int i = 0; i < 15; i++) {
			Transform world = m_WorldMapTransform.Find ("World" + (i + 1));
			if (world) {
				Transform cloud = world.Find ("Cloud");
				if (cloud) {
					if (i <= maxWorld + 1) {
						cloud.gameObject.SetActive (false);
					}
					else
					{
						cloud.gameObject.SetActive (true);
					}
				}
			}
		}
	}

	// ---
	public void OnDailyQuest() {
		SoundManager.Instance.PlayButtonClick ();
		m_PanelDailyQuest.Show ();
	}

	public void OnDailyGift() {
		SoundManager.Instance.PlayButtonClick ();
		m_PanelDailyGift.Show ();
	}

	public void OnAchievements() {
		SoundManager.Instance.PlayButtonClick ();
		m_PanelAchievements.Show ();
		m_PanelAchievements.GetComponent<UIPanelAchievement> ().Refresh ();
	}

	public void ShowShop() {
		SoundManager.Instance.PlayButtonClick ();
		m_PanelShop.Show ();
	}

	public void RefreshNotif() {
		// Event mode leaves both notification icons as they are.
		if (!m_IsEventMode) {
			// Quest
			if (ProfileManager.Instance.questManager.AnyToClaim ()) {
				m_NotifIcon.gameObject.SetActive (true);
			} else {
				m_NotifIcon.gameObject.SetActive (false);
			}

			if (ProfileManager.Instance.GetRequestCount () > 0) {
				m_NotifIconMessage.gameObject.SetActive (true);
			} else {
				m_NotifIconMessage.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Reruns the same mode-specific refresh as Start once a data sync completes.
	/// </summary>
	public void OnDataSync() {
		if (m_IsEventMode) {
			StartCoroutine (RefreshEventMode ());
		} else {
			StartCoroutine (Refresh ());
		}
	}

	public void OnEvent() {
		SoundManager.Instance.PlayButtonClick ();
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			Application.OpenURL ("https://itunes.apple.com/us/app/pack-them-all/id1032156418?mt=8");
		else if (Application.platform == RuntimePlatform.Android)
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.velsazo.packemall");
	}

	public void OnFreeStuff() {
		SoundManager.Instance.PlayButtonClick ();
		m_PanelFreeStuff.Show ();

		// test
		VelsazoLib.Instance.PushNotification (0, "Juicy Candy Blast", "Alice need your help: (Let's get back to candyland!!", 5);
		GameManager.Instance.TestPush ();
	}

	public void OnDestroy() {
		GameManager.Instance.UIProgMapInstance = null;
		EventManager.StopListening("DataSyncComplete", m_OnDataSync);
		EventManager.StopListening ("AchievementChange", RefreshNotif);
		// The new level has been shown once this map is left.
		Refrigerator.Instance.HaveNewLevel = false;
	}


	// Unlock After -------------------------------------------------------

	// Only use this to unlock progMap after level complete
	public void UnlockAfterSeconds(float sec) {
		StartCoroutine ( coUnlockAfaterSeconds(sec) );
	}

	/// <summary>
	/// Until the delay passes, enterProgMap is unchanged here, so CanShowLevelPopup keeps the value
	/// it had.
	/// </summary>
	IEnumerator coUnlockAfaterSeconds(float sec) {
		yield return Yielders.Get (sec);
		GameManager.Instance.enterProgMap = true;
	}

	// ------------------------------------------------------------


	public void OnSpin() {
		m_UISpinner.Show ();
	}

	// ---------------------------------------------------------------------
	// ---------------------------------------------------------------------

	// WORD ZONE

	public void AddNewWorld () {
		// The scan ends with i one past the highest consecutive WorldN and objCopy on that world,
		// so World1 must exist.
		int i = 1;
		GameObject objCopy = null;
		while (m_WorldMapTransform.Find ("World" + i.ToString()) != null) {
			objCopy = m_WorldMapTransform.Find ("World" + i.ToString()).gameObject;
			i++;
		}

		// instantiate a blank new world
		GameObject newWorld = Instantiate( objCopy, objCopy.transform.position + new Vector3(.0f, 21.52f, .0f), Quaternion.identity) as GameObject;
		// The clone sits 21.52 units above the last world under the same parent and takes the next
		// name, e.g. World4 after World1 to World3.
		newWorld.transform.parent = objCopy.transform.parent;
		newWorld.name = "World" + i.ToString ();

		// set all its LevelX according to new word number
		for( int j = (i - 2) * 15 + 1; j <= (i - 2) * 15 + 15; j++ ) {
			// set at LevelX
			GameObject newLevelX = newWorld.transform.Find( "Level" + j.ToString () ).gameObject;

			// rename levelX to new surfix name
			newLevelX.name = "Level" + (j + 15).ToString();

			// The clone still carries the copied level names, so each is renumbered 15 higher,
			// e.g. Level31 to Level45 become Level46 to Level60, and its button gets the new
			// number and target type.
			LevelInfo li = LevelInfo.GetLevelInfo (j + 15);
			newLevelX.GetComponent<LevelButton> ().m_LevelNumber = j + 15;
			newLevelX.GetComponent<LevelButton> ().m_Type = li.m_LevelTarget.m_TargetType;
		}

		// set sprite background
		GameObject background = newWorld.transform.Find( "Background" ).gameObject;
		// The world number is padded to two digits, e.g. map04 for World4.
		background.GetComponent<MyImageLoader>().m_Path = "map"+ (i<10 ? "0" + i.ToString() : i.ToString());

		// move the cloud object
		GameObject cloud = m_WorldMapTransform.transform.Find ("Cloud").gameObject;
		// The cloud and the panel height move by the same 21.52 units, the panel scaled by the
		// factor of 100 that Refresh uses for scrolling.
		cloud.transform.position += new Vector3( .0f, 21.52f, .0f );

		// recalculate width of WorldMap
		GameObject panel = transform.Find ("WorldMap/Panel").gameObject;
		panel.GetComponent<RectTransform> ().sizeDelta = new Vector2(panel.GetComponent<RectTransform>().sizeDelta.x, panel.GetComponent<RectTransform>().sizeDelta.y + 21.52f * 100);

		// setup List<> planets
		SetupSpline();
	}

	public void RemoveLastWorld() {

		// find which is the latest world
		int i = 1;
		GameObject objCopy = null;
		// Same scan as AddNewWorld; the last world is destroyed immediately, not deferred, so
		// SetupSpline below no longer finds it.
		while (m_WorldMapTransform.Find ("World" + i.ToString()) != null) {
			objCopy = m_WorldMapTransform.Find ("World" + i.ToString()).gameObject;
			i++;
		}
		i--;

		// destroy the latest world
		GameObject.DestroyImmediate(objCopy);

		// move the cloud object
		GameObject cloud = m_WorldMapTransform.transform.Find ("Cloud").gameObject;
		// The cloud and panel size shift back by exactly what AddNewWorld added.
		cloud.transform.position -= new Vector3( .0f, 21.52f, .0f );

		// recalculate width of WorldMap
		GameObject panel = transform.Find ("WorldMap/Panel").gameObject;
		panel.GetComponent<RectTransform> ().sizeDelta = new Vector2(panel.GetComponent<RectTransform>().sizeDelta.x, panel.GetComponent<RectTransform>().sizeDelta.y - 21.52f * 100);

		// setup List<> planets
		SetupSpline();
	}

	// ---------------------------------------------------------------------
	// Event


	public void OnEventButtonClick () {
		m_PanelEventPopup.Show ();
	}

	public void OnEventScene() {
		Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene().name;
		// The target scene is recorded before LoadingScene is loaded additively on top of this
		// one.
		Refrigerator.Instance.NextScene = "ProgMapEvent1";

		SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive );
	}

	// -----
	IEnumerator coResetEvent () {
		yield return Yielders.Get (2.0f);
		// Finishes only when the avatar's coResetLevel does.
		yield return StartCoroutine (m_PlayerAvatar.coResetLevel ());
	}

	IEnumerator coEventPrize () {
		yield return Yielders.Get (0.5f);

		m_PrizeBox.gameObject.SetActive (false);
		m_PrizePopup.Show ();

		yield return Yielders.Get (0.3f);

		yield return m_PrizePopup.GetComponent<UIPanelPrize> ().coShowPrize ();
		// EventClaimed is written only after the prize display finishes; leaving earlier keeps it
		// at 0, so RefreshEventMode takes the prize path again.
		PlayerPrefs.SetInt("EventClaimed", 1);
	}
	// -----

	public void OnBackToProgMap () {
		Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene().name;
		Refrigerator.Instance.NextScene = "ProgMap";

		SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive );
	}

	public void OnOpenBubble() {
		// Any platform other than iPhone gets the Android store page.
		if (Application.platform == RuntimePlatform.Android)
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.velsazo.ozbubbleshooter");
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
			Application.OpenURL ("https://itunes.apple.com/us/app/bubble-shooter-wizard-of-oz/id1182303598?ls=1&mt=8");
		else
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.velsazo.ozbubbleshooter");
	}

	#region EVENT_MODE

	/// <summary>
	/// Selects the refresh routine, the panels CanShowLevelPopup checks, whether notification icons
	/// update and the mode given to the level info popup.
	/// </summary>
	public bool m_IsEventMode = false;

	public Animator m_PrizeBox;

	#endregion
}
