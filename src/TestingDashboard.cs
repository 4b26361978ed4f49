using UnityEngine;
using UnityEngine.UI;

public class TestingDashboard : MonoBehaviour {

	public Text m_Text;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Replaces the whole label text.
	/// </summary>
	public void SetText(string s)
	{
		m_Text.text = s;	
	}
}
