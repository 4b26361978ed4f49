using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a multi-select friend list. Callers read GetFacebookID and IsSelected.
/// </summary>
public class UIFriendSelector : MonoBehaviour 
{
	// The facebook id of this friend
	private string m_FacebookID;

	// The name of this friend
	private string m_Name;

	// Show this friend's avatar
	public FriendAvatar m_FriendAvatar;

	// Show this friend's name
	public Text m_NameText;

	// The check symbol for selected friend
	public Image m_Icon;

	// True if this friend is selected
	private bool m_Selected;

	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
	}

	// Set the name and id of this friend
	public void SetInfo(string name, string id) 
	{
		m_Name = name;
		m_FacebookID = id;

		m_NameText.text = name;
		m_FriendAvatar.SetFacebookID(id);
	}

	// Set this friend is selected or de-selected
	public void SetChecked(bool check)
	{
		m_Selected = check;

		RefreshCheckIcon();
	}

	// Show the check symbol if selected
	private void RefreshCheckIcon()
	{
		if (m_Selected)
		{
			m_Icon.gameObject.SetActive(true);
		}
		else
		{
			m_Icon.gameObject.SetActive(false);
		}
	}

	// When user click this friend
	public void OnClick()
	{
        SoundManager.Instance.PlayButtonClick();
        // A click toggles the selection, while SetChecked sets it explicitly.
        m_Selected = !m_Selected;
	
		RefreshCheckIcon();
	}

	public string GetFacebookID()
	{
		return m_FacebookID;
	}

	public bool IsSelected()
	{
		return m_Selected;
	}
}
