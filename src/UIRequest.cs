/*
 * Shows one life request and passes it to the message panel on click; data other than "SendLive"
 * or "AskLive" leaves text and button label unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRequest : MonoBehaviour {
	public Text m_Text;
	public FriendAvatar m_FriendAvatar;
	public StyleText m_ButtonText;

	private Request m_Request;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetInfo (Request rq){

		m_FriendAvatar.SetFacebookID (rq.from);
		if (rq.data.Equals("SendLive")) {
			m_Text.text = rq.fromName + " send you a live!!";
			m_ButtonText.SetText ("Accept");
		} else if (rq.data.Equals("AskLive")) {
			m_Text.text = rq.fromName + " ask you for a live!!";
			m_ButtonText.SetText ("Send");
		}

		m_Request = rq;
	}

	public void OnClick(){
		SoundManager.Instance.PlayButtonClick ();
		// The panel must sit exactly three parents up.
		transform.parent.parent.parent.GetComponent<UIPanelMessage> ().OnFinishRequest (gameObject, m_Request);
	}
		
}
