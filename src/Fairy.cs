using UnityEngine;

/// <summary>
/// A friend to rescue: a caged avatar in the row at the top of the boss mode (SetAsAvatar), or the
/// fairy a board tile carries. It shows a Facebook friend's picture or the virtual friend m_Type
/// (1 to 6, m_VirtualSprites[m_Type - 1]) through m_Avatar. Its Animator takes "Avatar" and
/// "Break" (the cage breaks when the friend arrives).
/// </summary>
public class Fairy : MonoBehaviour {
	public FriendAvatar m_Avatar;
	public Sprite[] m_VirtualSprites;

	public bool m_IsFacebookFriend;
	public string m_Uid;
	public int m_Type;

	/// <summary>An avatar still waiting for its friend.</summary>
	public bool IsAvaiable { get; set; }

	public bool IsMatch(Fairy other) {
		return m_IsFacebookFriend == other.m_IsFacebookFriend && (m_IsFacebookFriend ? m_Uid == other.m_Uid : m_Type == other.m_Type);
	}

	public void SetFacebookFriend(string uid) {
		m_IsFacebookFriend = true;
		m_Uid = uid;
		m_Avatar.SetFacebookID (uid);
	}

	public void SetVirtualFriend(int type) {
		m_IsFacebookFriend = false;
		m_Type = type;
		m_Avatar.SetSprite (m_VirtualSprites [type - 1]);
	}

	public void SetAsAvatar() {
		IsAvaiable = true;
		GetComponent<Animator> ().SetTrigger ("Avatar");
	}

	public void BreakAvatar() {
		GetComponent<Animator> ().SetTrigger ("Break");
	}
}
