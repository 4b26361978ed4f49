/*
 * Draws text with a drop shadow from two child Text objects named TextContent and TextShadow,
 * copying the inspector settings onto both. The shadow shows the same string and font, its size is
 * larger by m_ShadowSizeOffset, and it sits at the content's anchored position plus
 * m_ShadowOffset. Start and SetText apply the settings once through Refresh. In the editor, Update
 * reapplies them every frame, and ExecuteInEditMode makes this run while editing.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class StyleText : MonoBehaviour {
	public string m_Text;
	public Font m_Font;
	public int m_Size;
	public int m_ShadowSizeOffset;
	public Vector2 m_ShadowOffset;
	public Color m_TextColor;
	public Color m_ShadowColor;

	Text m_TextContent;
	Text m_TextShadow;

	// Use this for initialization
	void Start () {
		m_TextContent = transform.Find("TextContent").GetComponent<Text>();
		m_TextShadow = transform.Find("TextShadow").GetComponent<Text>();
		Refresh();
	}
	
	// Update is called once per frame
	void Update () {
		if(Application.isEditor)
		{
		if(m_TextContent == null)
		{
			m_TextContent = transform.Find("TextContent").GetComponent<Text>();
			m_TextShadow = transform.Find("TextShadow").GetComponent<Text>();
		}
		m_TextContent.text = m_Text;
		m_TextShadow.text = m_Text;
		
		m_TextContent.font = m_Font;
		m_TextContent.fontSize = (m_Size);
		m_TextShadow.font = m_Font;
		// For example, m_Size 40 with an offset of 4 gives the shadow a fontSize of 44.
		m_TextShadow.fontSize = (m_Size + m_ShadowSizeOffset);
		
		m_TextContent.color = m_TextColor;
		m_TextShadow.color = m_ShadowColor;
		m_TextShadow.GetComponent<RectTransform>().anchoredPosition = m_TextContent.GetComponent<RectTransform>().anchoredPosition + m_ShadowOffset;
		}
	}

	public void Refresh()
	{
		if(m_TextContent == null)
		{
			m_TextContent = transform.Find("TextContent").GetComponent<Text>();
			m_TextShadow = transform.Find("TextShadow").GetComponent<Text>();
		}
		m_TextContent.text = m_Text;
		m_TextShadow.text = m_Text;
		m_TextContent.font = m_Font;
		m_TextContent.fontSize = (m_Size);
		m_TextShadow.font = m_Font;
		m_TextShadow.fontSize = (m_Size + m_ShadowSizeOffset);
		m_TextContent.color = m_TextColor;
		m_TextShadow.color = m_ShadowColor;
		m_TextShadow.GetComponent<RectTransform>().anchoredPosition = m_TextContent.GetComponent<RectTransform>().anchoredPosition + m_ShadowOffset;
	}
	
	public void SetText(string text)
	{
		m_Text = text;
		Refresh();
	}
}
