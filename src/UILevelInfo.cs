/*
 * Fills the popup shown before a level and launches it. SetLevelInfo stores the level and event
 * flag and sets the title, mode icon and goal text, player bar, minimap page, stars and start
 * boosts. OnPlay, when a life is left, writes the level, event flag, scene names and chosen start
 * boosts into Refrigerator and adds LoadingScene, which reads them to switch scenes; with no lives
 * it opens the buy-lives popup. Inviting while logged out starts the Facebook login and opens the
 * invite panel when "DataSyncComplete" fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UILevelInfo : MonoBehaviour {
	
	private int m_Level;

	public StyleText m_LevelText;
	public Sprite[] m_ModeSprite;
	public Image m_ModeImage;
	public Text m_ModeDesText;
	public RectTransform m_Root;
	public GameObject m_FriendSlotPrefab;
	public UIPlayerBar m_PlayerBar;
	public Image m_MiniMap;
	private UIStarBar m_StarBar;
	public UIStartBoost[] m_StartBoosts;
	public UIPopup m_BuyLifePopup;
	public UIPopup m_InvitePopup;
	private bool m_WaitToInvite = false;
	public UITutorial m_Tutorial;

	bool m_IsEvent = false;

	void Awake () {
		// The star bar is found by child name, so a child called "StarBar" with a UIStarBar must
		// exist.
		m_StarBar = transform.Find ("StarBar").GetComponent <UIStarBar> ();
		EventManager.StartListening ("DataSyncComplete", OnFBLogined);
	}

	void OnDestroy () {
		EventManager.StopListening ("DataSyncComplete", OnFBLogined);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClose () {
		SoundManager.Instance.PlayButtonClick ();
		GetComponent<UIPopup> ().Hide ();
	}

	public void OnPlay () {
		// Saved so the loading scene can put the camera back at this spot in its Awake.
		Refrigerator.Instance.previousCameraPos = Camera.main.transform.position;
		SoundManager.Instance.PlayButtonClick ();
		if (GameManager.Instance.GetLives () > 0) {
			Refrigerator.Instance.LevelToPlay = m_Level;
			Refrigerator.Instance.IsEvent = m_IsEvent;
			Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene ().name;
			Refrigerator.Instance.NextScene = "PlayScene";
			// Loaded additively so this scene stays up until the loading scene unloads it by the
			// name stored in PreviousScene.
			SceneManager.LoadScene ("LoadingScene", LoadSceneMode.Additive);
			// PreboostSelect is indexed like m_StartBoosts, so it needs at least as many entries.
			for (int i = 0; i < m_StartBoosts.Length; i++) {
				if (m_StartBoosts [i].IsSelected)
					Refrigerator.Instance.PreboostSelect [i] = true;
				else
					Refrigerator.Instance.PreboostSelect [i] = false;
			}
			if (GameManager.Instance.UIProgMapInstance) {
				// Keeps the map's back button from acting while the scene switch is under way.
				GameManager.Instance.UIProgMapInstance.IsLockBackButton = true;
			}
		} else {
			m_BuyLifePopup.Show ();
			m_BuyLifePopup.GetComponent<UIAskForLives> ().Refresh ();
		}
	}

	public void SetLevelInfo (int level, bool isEvent) {
		
		m_IsEvent = isEvent;
		
		m_Level = level;
		m_LevelText.SetText ("Level " + level.ToString ());

		LevelInfo levelInfo = LevelInfo.GetLevelInfo (level);
		if (!isEvent) {
			m_ModeImage.gameObject.SetActive (true);
			// The sprite array is indexed by the target type's enum value, so its order must match
			// LevelTargetType.
			m_ModeImage.sprite = m_ModeSprite [(int)levelInfo.m_LevelTarget.m_TargetType];
			m_ModeImage.SetNativeSize ();
		}
		else
			m_ModeImage.gameObject.SetActive (false);
		
		if (!isEvent) {
			switch (levelInfo.m_LevelTarget.m_TargetType) {
				case LevelTargetType.ORDER:
					m_ModeDesText.text = "Complete " + levelInfo.m_LevelTarget.m_TypeNeed.Count + " orders!";
					break;
				case LevelTargetType.ICE_CREAM:
					m_ModeDesText.text = "Find all the fish!!";
					break;
				case LevelTargetType.COOKIE:
					m_ModeDesText.text = "Crack all the cookies!!";
					break;
				case LevelTargetType.BOSS:
					m_ModeDesText.text = "Defeat the Queen!!";
					break;
				case LevelTargetType.CHICKEN_RUN:
					m_ModeDesText.text = GlobalConfig.EVENT_MODE_DESCRIPTION;
					break;
				default:
					break;
			}
		} else {
			m_ModeDesText.text = GlobalConfig.EVENT_MODE_DESCRIPTION;
		}

		m_PlayerBar.SetLevel (level, isEvent);
		// Fifteen levels share one map page: level 15 gives page 1, level 31 gives (30 / 15) + 1 =
		// 3 and path "miniMap03", and level 136 gives page 10 and "miniMap10" with no padding.
		int pageLevel = (level - 1) / 15 + 1;
		if (!isEvent)
			m_MiniMap.GetComponent<MyImageLoader> ().m_Path = "miniMap" + (pageLevel < 10 ? "0" + pageLevel.ToString () : pageLevel.ToString ());
		else
			m_MiniMap.GetComponent<MyImageLoader> ().m_Path = "miniMapUpdate1";
		m_MiniMap.gameObject.SetActive (true);
		m_MiniMap.GetComponent<MyImageLoader> ().Refresh ();
		m_MiniMap.transform.localScale = new Vector3 (1.33f, 1.33f, 1.33f);
		if (isEvent)
			m_StarBar.ShowStar (GameManager.Instance.GetLevelResultEvent (level));
		else
			m_StarBar.ShowStar (GameManager.Instance.GetLevelResult (level));
		// refresh start boost
		for (int i = 0; i < 3; i++) {
			// Three start boosts are refreshed, so m_StartBoosts needs at least three entries.
			m_StartBoosts [i].Refresh (true);
		}
	}

	public void OnStartBoostBought (int id) {
		// The id is 1-based. The slot is refreshed with the new count, then clicked so the bought
		// boost ends up selected.
		m_StartBoosts [id - 1].Refresh (false);
		m_StartBoosts [id - 1].OnClick ();
	}

	public void OnInviteFriend () {
		SoundManager.Instance.PlayButtonClick ();
		if (!ProfileManager.Instance.IsFacebookLogined ()) {
			ProfileManager.Instance.LoginFacebook (null);
			m_WaitToInvite = true;
		} else {
			m_InvitePopup.Show ();
			m_InvitePopup.GetComponent <UIPanelAsk> ().ShowAsInvite ();
		}
	}

	public void OnFBLogined () {
		if (m_WaitToInvite) {
			m_WaitToInvite = false;
			m_InvitePopup.Show ();
			m_InvitePopup.GetComponent <UIPanelAsk> ().ShowAsInvite ();
		}
	}

	public void OnCancelReplay () {
		Refrigerator.Instance.PreviousScene = SceneManager.GetActiveScene ().name;
		if (Refrigerator.Instance.IsEvent)
			Refrigerator.Instance.NextScene = "ProgMapEvent1";
		else
			Refrigerator.Instance.NextScene = "ProgMap";
		// Unlike OnPlay, this loads LoadingScene in single mode, replacing the current scene.
		SceneManager.LoadScene ("LoadingScene");
	}
}
