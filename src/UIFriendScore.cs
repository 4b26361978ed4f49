using UnityEngine;
using UnityEngine.UI;

public class UIFriendScore : MonoBehaviour 
{
	private int m_Rank;
	private string m_FacebookID;
	private string m_Name;
	private int m_Score;
	private bool m_IsMe;

	public FriendAvatar m_FriendAvatar;
	public Text m_NameText;
	public Text m_ScoreText;
	public Image m_RankImage;
	public Sprite[] m_RankSprite;

	public Sprite[] m_VirtualFriendAvatars;
	public string[] m_VirtualFriendName;
    
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetInfo(int rank, string facebookID, string name, int score, bool isMe)
	{
		m_Rank = rank;
		m_FacebookID = facebookID;
		m_Name = name;
		m_Score = score;
		m_IsMe = isMe;

		// Ranks 0 to 2 get a medal sprite, so m_RankSprite needs at least three entries.
		if (rank <= 2)
		{
			m_RankImage.gameObject.SetActive(true);
			m_RankImage.sprite = m_RankSprite[rank];
		}
		else
		{
			m_RankImage.gameObject.SetActive(false);
		}

		m_NameText.text = name;
		m_ScoreText.text = score.ToString();

		if (isMe)
		{
			// The own row loads its avatar under the "myAvatar" key instead of a Facebook ID.
			m_FriendAvatar.SetFacebookID("myAvatar");
		}
		else
		{
			m_FriendAvatar.SetFacebookID(facebookID);
		}
	}

	/// <summary>
	/// Uses a random avatar and the name at the same index, so m_VirtualFriendName must be at least
	/// as long as m_VirtualFriendAvatars. m_FacebookID is cleared, so a tap sends no life.
	/// </summary>
	public void SetVirtualFriend(int rank, int score, bool isMe)
	{
		int randomAvatarIndex = Random.Range(0, m_VirtualFriendAvatars.Length);


		m_FacebookID = null;
		m_Rank = rank;
		m_Score = score;
		m_IsMe = isMe;

		m_Name = m_VirtualFriendName[randomAvatarIndex];

		if (rank <= 2)
		{
			m_RankImage.gameObject.SetActive(true);
			m_RankImage.sprite = m_RankSprite[rank];
		}
		else
		{
			m_RankImage.gameObject.SetActive(false);
		}

		m_FriendAvatar.SetSprite(m_VirtualFriendAvatars[randomAvatarIndex]);
        m_NameText.text = m_Name;
		m_ScoreText.text = score.ToString();
	}

	// When user click one of the score to ask for lives
	public void OnClick()
	{
        SoundManager.Instance.PlayButtonClick();
        // Sends lives only to a row with a non-empty Facebook ID that is not the player.
        if (m_FacebookID != null  && m_FacebookID != "")
		{
			if (m_IsMe == false)
			{
				System.Collections.Generic.List<string> sendList = new System.Collections.Generic.List<string>();
				sendList.Add(m_FacebookID);
				
				ProfileManager.Instance.SendLives(sendList);
			}
		}
	}

}
