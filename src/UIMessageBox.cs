using UnityEngine;
using UnityEngine.UI;

public class UIMessageBox : MonoBehaviour {
	public Text m_MessageText;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The text is set before the popup opens.
	/// </summary>
	public void Show (string s) {
		m_MessageText.text = s;
		GetComponent <UIPopup> ().Show ();
	}

	public void Hide () {
		// Hide is used by the close button, so it plays a click.
		SoundManager.Instance.PlayButtonClick ();
		GetComponent<UIPopup> ().Hide ();
	}
}
