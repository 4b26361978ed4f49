/*
 * Runs the in-game HUD. On Awake it resets the shared popup count, registers itself with
 * GameManager as UIIngameInstance and listens for "OnWatchSuccess"; OnDestroy undoes the
 * registration and the listener. On Start it fills the booster counts, and a coroutine shows the
 * mode's goal text, then opens a level-specific tutorial or tells the board to start play. Booster
 * buttons keep at most one booster selected on the board, or open the buy popup when none are
 * left. The rebuy popup confirms a continue either by spending coins or after a rewarded video
 * whose success event arrives while a watch is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIIngame : MonoBehaviour {
	public UIPopup m_UIPanelSetting;
	public UIPopup m_UIBuyBooster;
	public UIBooster[] m_Boosters;
	public UIPopup m_UIRebuy;
	public Text m_LevelDescriptionText;
	public UITutorial m_Tutorial;
	public UIPopup m_UILevelInfo;
	public UIPopup m_UIShopPopup;
	public UIMessageBox m_MessageBox;

	void Awake () {
		// The popup count is static and shared across scenes, so it is zeroed here; a stale count
		// would keep Escape from opening the settings panel below.
		UIPopup.m_PopupCount = 0;
		GameManager.Instance.UIIngameInstance = this;
		EventManager.StartListening ("OnWatchSuccess", OnWatchSuccess);
	}
	
	// Use this for initialization
	void Start () {
		RefreshBoost ();
		StartCoroutine (coShowLevelDescription ());
		SoundManager.Instance.PlayInGameBG ();
		SoundManager.Instance.FadeFromProgMapToGame ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape opens settings only when that panel is closed and no other popup is counted
			// as open.
			if (!m_UIPanelSetting.gameObject.activeInHierarchy && UIPopup.m_PopupCount == 0)
				OnSetting ();
		}
	}

	public void OnSetting () {
		SoundManager.Instance.PlayButtonClick ();
		m_UIPanelSetting.Show ();
	}

	public void OnBoosterSelect (int id) {
		if (GameManager.Instance.BoardInstance.IsBoardLockedDuringMove)
			return;

		// Booster ids are 1-based: id 1 uses m_Boosters[0].
		if (m_Boosters [id - 1].IsSelected) {
			m_Boosters [id - 1].OnDeSelect ();
			GameManager.Instance.BoardInstance.ClearBoostSelect ();
		} else {
			// Clearing every booster first keeps at most one highlighted; the loop assumes at
			// least four entries in m_Boosters.
			for (int i = 0; i < 4; i++) {
				m_Boosters [i].OnDeSelect ();
			}
			if (GameManager.Instance.GetBoostLeft (id) > 0) {
				GameManager.Instance.BoardInstance.OnBoosterSelecte (id);
				m_Boosters [id - 1].OnSelect ();
			} else {
				// With none of this booster left, the board drops any booster selected before and
				// the buy popup opens for this id instead.
				GameManager.Instance.BoardInstance.ClearBoostSelect ();
				m_UIBuyBooster.Show ();
				m_UIBuyBooster.GetComponent<UIPanelBooster> ().SetBoostID (0, id);
			}
		}
	}

	public void RefreshBoost () {
		for (int i = 0; i < m_Boosters.Length; i++) {
			// i + 1 turns the array index back into the 1-based booster id that GameManager counts
			// by.
			m_Boosters [i].SetBoosterLeft (GameManager.Instance.GetBoostLeft (i + 1));
		}
	}

	public void DeSelectBoost () {
		for (int i = 0; i < 4; i++) {
			m_Boosters [i].OnDeSelect ();
		}
	}

	IEnumerator coShowLevelDescription () {
		yield return Yielders.Get (1.3f);
		// Modes 0 to 4 each set a goal line; any other mode leaves the text as it was.
		switch (GameManager.Instance.MissionMgrInstance.GetMode ()) {
			case 0:
				m_LevelDescriptionText.text = "Fulfill all orders!!";
				break;
			case 1:
				m_LevelDescriptionText.text = "Find all the fishes!!";
				break;
			case 2:
				m_LevelDescriptionText.text = "Crack all cookies!!";
				break;
			case 3:
				m_LevelDescriptionText.text = "Rescue all friends!!";
				break;
			case 4:
				m_LevelDescriptionText.text = GlobalConfig.EVENT_MODE_DESCRIPTION;
				break;
		}

		// The text's parent is the panel that shows it, so the panel is enabled only after the
		// text is set.
		m_LevelDescriptionText.transform.parent.gameObject.SetActive (true);
		
		yield return Yielders.Get (1f);

		if (GameManager.Instance.BoardInstance.CurrentLevel == 1 && !Refrigerator.Instance.IsEvent) {
			m_Tutorial.ShowTutorial (11);
		} else if (GameManager.Instance.BoardInstance.CurrentLevel == 1 && Refrigerator.Instance.IsEvent && PlayerPrefs.GetInt ("ShowEventTutorial", 0) == 0) {
			m_Tutorial.ShowTutorial ("Event1");
			PlayerPrefs.SetInt ("ShowEventTutorial", 1);
		}

		// This chain runs whether or not the chain above showed a tutorial. StartPlay is called
		// only when none of these branches matches, so on level 1 the board can start while the
		// level-1 tutorial is up.
		if (GameManager.Instance.BoardInstance.CurrentLevel == 2 && !Refrigerator.Instance.IsEvent) {
			m_Tutorial.ShowTutorial (21);
		} else if (GameManager.Instance.BoardInstance.CurrentLevel == 4 && !Refrigerator.Instance.IsEvent) {
			m_Tutorial.ShowTutorial (41);
		} else if (GameManager.Instance.BoardInstance.CurrentLevel == GlobalConfig.LEVEL_UNLOCK_BOOST && !Refrigerator.Instance.IsEvent && !GameManager.Instance.IsBoostUnlockedTutorial ()) {
			m_Tutorial.ShowTutorial (71);
			GameManager.Instance.UnLockBoostTutorial ();
		} else if (GameManager.Instance.BoardInstance.CurrentLevel == 21 && !Refrigerator.Instance.IsEvent) {
			m_Tutorial.ShowTutorial (211);
		} else {
			GameManager.Instance.BoardInstance.StartPlay ();
		}
	}

	public void ShowTutorial32 () {
		m_Tutorial.ShowTutorial (32);
	}

	public void AskForRebuy () {
		m_UIRebuy.GetComponent<UIContinue> ().Show ();
	}

	public void OnRebuy () {
		// The continue is confirmed before the coins are taken; without enough coins the rebuy
		// popup stays open and the shop opens over it.
		if (GameManager.Instance.GetCoin () >= GlobalConfig.CONTINUE) {
			m_UIRebuy.Hide ();
			GameManager.Instance.BoardInstance.OnRebuyConfirmed (true);
			GameManager.Instance.UseCoin (GlobalConfig.CONTINUE);
		} else
			m_UIShopPopup.Show ();
	}

	public void OnDontRebuy () {
		m_UIRebuy.Hide ();
		GameManager.Instance.BoardInstance.OnRebuyConfirmed (false);
	}

	public bool IsTutorialOn () {
		return m_Tutorial.IsOn ();
	}

	public void ShowLevelInfo () {
		m_UILevelInfo.Show ();
		m_UILevelInfo.GetComponent<UILevelInfo> ().SetLevelInfo (Refrigerator.Instance.LevelToPlay, Refrigerator.Instance.IsEvent);
	}

	public void ShowTutorial43 () {
		m_Tutorial.ShowTutorial (43);
	}

	public void OnDestroy () {
		GameManager.Instance.UIIngameInstance = null;
		EventManager.StopListening ("OnWatchSuccess", OnWatchSuccess);
	}

	bool m_IsWaitingAds = false;

	public void OnWatchToContinue () {
		SoundManager.Instance.PlayButtonClick ();
		if (Heyzap.HZIncentivizedAd.IsAvailable ()) {
			Heyzap.HZIncentivizedAd.Show ();
			GameManager.Instance.endGameCount = -1;
			// Marks that the pending video belongs to this continue, so OnWatchSuccess ignores
			// success events from other videos.
			m_IsWaitingAds = true;
		} else {
			m_MessageBox.Show ("Sorry, there is no video avaiable at the moment.");
		}
	}

	public void OnWatchSuccess () {
		if (m_IsWaitingAds) {
			m_UIRebuy.Hide ();
			GameManager.Instance.BoardInstance.OnRebuyConfirmed (true);
			m_IsWaitingAds = false;
		}
	}

	public void ShowTutorial75 () {
		m_Tutorial.ShowTutorial (75);
	}
}
