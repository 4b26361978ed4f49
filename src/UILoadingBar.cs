/*
 * Slides a progress image along x between two anchored positions, driven by a percentage.
 */
using UnityEngine;

public class UILoadingBar : MonoBehaviour {
	
	public float m_StartPos;
	public float m_EndPos;
	private float m_Progress;
	public RectTransform m_ProgressImage;
	public int startProgres;

	// Use this for initialization
	void Start () {
		m_Progress = startProgres;
		SetProgress (startProgres);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetProgress (float progress) {
		m_Progress = progress;
		Vector2 pos = m_ProgressImage.anchoredPosition;
		// Linear in percent, with no clamp: start -200, end 200 and progress 50 give x = 0;
		// progress 120 gives 280.
		pos.x = m_StartPos + (m_EndPos - m_StartPos) * progress / 100;
		m_ProgressImage.anchoredPosition = pos;
	}
}
