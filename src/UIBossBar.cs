/*
 * Animates a two-colour tug-of-war bar. SetScore sets the target share, Update eases toward it and
 * adds random jitter, and SetGreenPercentage lays out both halves.
 */
using UnityEngine;

public class UIBossBar : MonoBehaviour 
{
	public RectTransform m_Green;
	public RectTransform m_Red;

	public float m_Current;
	public float m_Target;

	public float m_Offset;
	public float m_Delta;
	public float m_Bound;

	// Use this for initialization
	void Start () 
	{
		m_Current = 0.5f;
		m_Target = 0.5f;
		SetGreenPercentage(0.5f);
    }

	// Update is called once per frame
	void Update () 
	{
		m_Current = Mathf.Lerp(m_Current, m_Target, Time.deltaTime * 5.0f);
		SetGreenPercentage(m_Current + m_Offset);

		// Random walk of m_Delta per frame, kept within plus or minus m_Bound.
		if (Random.Range(0,2) == 0)
			m_Offset += m_Delta;
		else
			m_Offset -= m_Delta;

		m_Offset = Mathf.Clamp(m_Offset, -m_Bound, m_Bound);
    }

	public void SetScore(int green, int red)
	{
		m_Target = ((float)(red)) / ((float)(green + red));
	}

	private void SetGreenPercentage(float percent)
	{
		// 0.5 = 492
		// 1.0 = 984

		float basePos = 492.0f;

		float spanw = 984.0f;

		// Both bars share the boundary position. At 0.5 the position is 0 and each width is 492;
		// at 1.0 the position is 492, green is 984 wide and red is 0.
		float targetPos = percent * spanw - basePos;

		//get green going from middle
		m_Green.anchoredPosition = new Vector2(targetPos, 0.0f);

		// change red from right
		m_Red.anchoredPosition = new Vector2(targetPos, 0.0f);

		m_Green.sizeDelta = new Vector2(percent * spanw, 100.0f);
		m_Red.sizeDelta = new Vector2(spanw - percent * spanw, 100.0f);
	}
}
