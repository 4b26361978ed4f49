/*
 * Polls GameManager each frame for the lives text and the time to the next life, writing each
 * label only when its string changed. The add button shows unless the timer reads "FULL".
 */
using UnityEngine;
using UnityEngine.UI;

public class UILivesBar : MonoBehaviour {
	
	public Text m_UITextTimer;
	public Text m_UITextLives;
	public Button m_ButtonAdd;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		string currentLives = GameManager.Instance.GetCurrentLives ();
		string time = GameManager.Instance.GetTimeToNextLive ();
		if (currentLives != m_UITextLives.text) {
			m_UITextLives.text = currentLives;
		}
		if (time != m_UITextTimer.text) {
			m_UITextTimer.text = time;
		}

		if (string.Compare (time, "FULL") == 0) {
			m_ButtonAdd.gameObject.SetActive (false);
		} else {
			m_ButtonAdd.gameObject.SetActive (true);
		}
	}
}
