/*
 * Settings popup that toggles sound, music and push notifications, logs in or out of Facebook, and
 * opens the credit, quit-confirm and external pages. Each toggle flips a stored 0/1 state in
 * GameManager and redraws its icon; music and push changes are also announced by events. The login
 * and logout buttons follow the Facebook state, refreshed on Start, after logout and on each
 * FacebookStatusChanged event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelSetting : MonoBehaviour {

	public GameObject 		m_FacebookLoginButton;
	public GameObject 		m_FacebookLogoutButton;
	private UnityEngine.Events.UnityAction m_FacebookStatusListener;
	public UIPopup			m_QuitConfirmPopup;
	public Sprite[]			m_SoundSprite;
	public Sprite[] 		m_MusicSprite;
	public Image 	 		m_SoundImage;
	public Image			m_MusicImage;
	public UIPopup 			m_CreditPopup;
	public GameObject m_PushCheckIcon;
	void Awake()
	{
		// The listener is kept in a field so that OnDestroy removes the same delegate that Start
		// added.
		m_FacebookStatusListener = new UnityEngine.Events.UnityAction(OnFacebookLoginLogout);
	}
	// Use this for initialization
	void Start () {
		Refresh();
		EventManager.StartListening("FacebookStatusChanged",m_FacebookStatusListener);
		RefreshButtonState();
		RefreshPushTextState();
	}

	void OnDestroy() {
		EventManager.StopListening("FacebookStatusChanged",m_FacebookStatusListener);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClose()
	{
		SoundManager.Instance.PlayButtonClick();
		 GetComponent<UIPopup>().Hide();
	}
	
	public void OnSound()
	{
		SoundManager.Instance.PlayButtonClick();
		int state = GameManager.Instance.GetSoundState();
		// States are 0 or 1, so 1 - state toggles them: 1 becomes 0 and 0 becomes 1.
		state = 1-state;
		GameManager.Instance.SetSoundState(state);
		RefreshButtonState();
	}
	
	public void OnMusic()
	{
		SoundManager.Instance.PlayButtonClick();
		int state = GameManager.Instance.GetMusicState();
		state = 1-state;
		GameManager.Instance.SetMusicState(state);
		RefreshButtonState();
		EventManager.TriggerEvent("MusicChange");
	}

	public void OnPushNotification()
	{
		SoundManager.Instance.PlayButtonClick();
		int state = GameManager.Instance.GetPushNotificationState();
		state = 1-state;
		GameManager.Instance.SetPushNotificationState(state);
		RefreshPushTextState();
		EventManager.TriggerEvent("PushConfigChange");
	}

	
	private void RefreshButtonState()
	{
		int soundState = GameManager.Instance.GetSoundState();
		int musicState = GameManager.Instance.GetMusicState();
		// The state doubles as the sprite index, so each sprite array needs entries for 0 and 1.
		m_MusicImage.sprite = m_MusicSprite[musicState];
		m_SoundImage.sprite = m_SoundSprite[soundState];
	}

	public void RefreshPushTextState()
	{
		// Only state 1 shows the check mark; any other value hides it.
		if(GameManager.Instance.GetPushNotificationState()== 1)
		{
			m_PushCheckIcon.SetActive(true);
		}else
		{
			m_PushCheckIcon.SetActive(false);
		}
	}

	public void OnAbout()
	{
		SoundManager.Instance.PlayButtonClick();
		Application.OpenURL("http://www.gamestudio.example");
	}

	public void OnHelp()
	{
		Application.OpenURL("http://www.gamestudio.example");
		SoundManager.Instance.PlayButtonClick();
	}
	
	public void OnFacebookLogin()
	{
		SoundManager.Instance.PlayButtonClick();
		ProfileManager.Instance.LoginFacebook(null);
	}
	
	public void OnFacebookLogout()
	{
		SoundManager.Instance.PlayButtonClick();
		ProfileManager.Instance.Disconnect();
		// The buttons are redrawn right after disconnecting, without waiting for a status event.
		Refresh();
	}

	public void OnHome()
	{
		SoundManager.Instance.PlayButtonClick();
		// Settings hides before the quit confirmation shows. Confirming then reaches the board
		// through OnHomeConfirmed.
		GetComponent<UIPopup>().Hide();
		m_QuitConfirmPopup.Show();
	}
	
	public void OnHomeConfirmed()//this is called by other panel
	{
		GameManager.Instance.BoardInstance.OnHomeConfirmed();
	}
	
	public void Refresh()
	{
		if(ProfileManager.Instance.IsFacebookLogined())
		{
			m_FacebookLoginButton.SetActive(false);
			m_FacebookLogoutButton.SetActive(true);
		}else
		{
			m_FacebookLoginButton.SetActive(true);
			m_FacebookLogoutButton.SetActive(false);
		}
	}

	public void OnFacebookLoginLogout()
	{
		Refresh();
	}

	public void PlayCloseSound()
	{
		SoundManager.Instance.PlayButtonClick();
	}

	public void OnCredit()
	{
		GetComponent<UIPopup>().Hide();
		SoundManager.Instance.PlayButtonClick();
		m_CreditPopup.Show();
	}
}
