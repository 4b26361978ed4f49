using UnityEngine;
using UnityEngine.UI;

public class UIStartBoost : MonoBehaviour {

	public Text m_TextLeft;
	public Image m_CheckImage;

	// Which boost is this? - Rainbow | free bomb | chocolate
	public int m_StartBoostID;

	// Two state: - Is it selected? - Is it bought?
	private bool m_IsSelected = false;

	public bool IsSelected {
		get {
			return m_IsSelected;
		}
		set {
			m_IsSelected = value;
		}
	}

	public UIPopup m_ShopPopup;
	public UIPopup m_BoostPopup;

	// Use this for initialization
	void Start () {
		Refresh ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	// Is your active?
	public void OnClick () {
		SoundManager.Instance.PlayButtonClick ();

		// If you are already selected -> Unselect
		if (m_IsSelected) {
			m_IsSelected = false;
			Refresh ();
		} else {
			int left = GameManager.Instance.GetStartBoostLeft (m_StartBoostID); 
			// you have enouht booster -> Set selected
			if (left > 0) {
				m_IsSelected = true;
				Refresh ();
			} 
			// you DON'T have it 
			else {
				m_BoostPopup.Show();
				m_BoostPopup.GetComponent<UIPanelBooster> ().SetBoostID (1, m_StartBoostID);
			}
		}
	}

	/// <summary>
	/// forceNew clears the selection. "+" is shown when none are left. Until start boosts unlock,
	/// the button is disabled but IsSelected keeps its value.
	/// </summary>
	public void Refresh (bool forceNew = false) {
		if (forceNew) {
			m_IsSelected = false;
		}

		if (m_IsSelected) {
			m_CheckImage.gameObject.SetActive (true);
			m_TextLeft.gameObject.SetActive (false);
		} else {
			m_CheckImage.gameObject.SetActive (false);
			m_TextLeft.gameObject.SetActive (true);
			int left = GameManager.Instance.GetStartBoostLeft (m_StartBoostID); 
			if (left > 0) {
				m_TextLeft.text = left.ToString ();
			} else {
				m_TextLeft.text = "+";
			}
		}

		// interactable when game unlock start boost
		if(GameManager.Instance.IsStartBoostUnlocked() ) {
			GetComponent<Button> ().interactable = true;
		} else {
			GetComponent<Button> ().interactable = false;
		}
	}
}
