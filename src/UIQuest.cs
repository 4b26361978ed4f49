using UnityEngine;
using UnityEngine.UI;

public class UIQuest : MonoBehaviour {
	public RectTransform m_ImageProgress;
	public Text m_TextProgress;
	public Text m_TextDescription;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// A full bar is 600 wide; 3 of 10 collected gives 180.
	/// </summary>
	public void SetQuest(Quest q) {
		m_TextDescription.text = q.GetDescription ();
		m_TextProgress.text = q.collected + "/" + q.targetNumber;
		m_ImageProgress.sizeDelta = new Vector2( 600f * q.collected/q.targetNumber , m_ImageProgress.sizeDelta.y);
	}
}
