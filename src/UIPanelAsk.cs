/*
 * Friend picker popup with two tabs: in-game friends, used to ask for lives, and invitable
 * friends, used to send invites. Both lists are built from ProfileManager in Awake and rebuilt
 * when their load events fire. Switching tabs swaps the panels and check marks and selects every
 * friend in that tab. OnAsk gathers the ids selected in the visible tab and sends them to AskLives
 * or SendInvites. ShowAsInvite and ShowAsAskLives set the title and button text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPanelAsk : MonoBehaviour {
	public GameObject m_FriendPrefab;
	public RectTransform m_IngameRoot;
	public RectTransform m_InviteAbleRoot;
	public GameObject m_PanelInviteAble;
	public GameObject m_PanelIngame;
	public Image m_CheckIngame;
	public Image m_CheckInviteAble;

	public StyleText m_Title;
	public StyleText m_ButtonText;

	List<UIFriendSelector> m_InviteAbleList = new List<UIFriendSelector> ();
	List<UIFriendSelector> m_IngameList = new List<UIFriendSelector> ();
	// Use this for initialization
	void Awake () {
		// Built from what ProfileManager has now, and rebuilt when the load events below fire.
		// Awake runs as the panel is first shown, before ShowAsInvite or ShowAsAskLives picks the
		// tab.
		CreateInGameFriendList ();
		CreateInviteAbleFriendList ();
		// Starts on the invitable tab; this also plays the click sound.
		OnAllFriends ();

		EventManager.StartListening ("InvitableLoaded", OnInvitableLoaded);
		EventManager.StartListening ("IngameFriendLoaded", OnIngameFriendLoaded);
	}

	void OnDestroy () {
		EventManager.StopListening ("InvitableLoaded", OnInvitableLoaded);
		EventManager.StopListening ("IngameFriendLoaded", OnIngameFriendLoaded);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnAsk () {
		SoundManager.Instance.PlayButtonClick ();
		List<string> idList = new List<string> ();
		// The visible panel decides the action: the in-game tab asks for lives, any other state
		// sends invites.
		if (m_PanelIngame.activeInHierarchy) {
			for (int i = 0; i < m_IngameList.Count; i++) {
				if (m_IngameList [i].IsSelected ()) {
					idList.Add (m_IngameList [i].GetFacebookID());
				}
			}
			ProfileManager.Instance.AskLives (idList);
		} else {
			for (int i = 0; i < m_InviteAbleList.Count; i++) {
				if (m_InviteAbleList [i].IsSelected ()) {
					idList.Add (m_InviteAbleList [i].GetFacebookID());
				}
			}
			ProfileManager.Instance.SendInvites (idList);
		}
	}

	public void OnIngameFriends () {
		SoundManager.Instance.PlayButtonClick ();
		m_PanelInviteAble.SetActive (false);
		m_PanelIngame.SetActive (true);
		m_CheckIngame.gameObject.SetActive (true);
		m_CheckInviteAble.gameObject.SetActive (false);
		for (int i = 0; i < m_IngameList.Count; i++) {
			// Opening a tab selects every friend in it again, undoing earlier deselections.
			m_IngameList [i].SetChecked (true);
		}
	}

	public void OnAllFriends () {
		SoundManager.Instance.PlayButtonClick ();
		m_PanelInviteAble.SetActive (true);
		m_PanelIngame.SetActive (false);
		m_CheckIngame.gameObject.SetActive (false);
		m_CheckInviteAble.gameObject.SetActive (true);

		for (int i = 0; i < m_InviteAbleList.Count; i++) {
			m_InviteAbleList [i].SetChecked (true);
		}
	}

	public void OnInvitableLoaded () {
		CreateInviteAbleFriendList ();
	}
	
	public void OnIngameFriendLoaded () {
		CreateInGameFriendList ();
	}

	void CreateInGameFriendList () {
		// Destroy takes effect at frame end, but the list is cleared now, so the new slots are
		// built against an empty list.
		for (int i = 0; i < m_IngameList.Count; i++) {
			Destroy (m_IngameList [i].gameObject);
		}
		m_IngameList.Clear ();
		int ingameFriendCount = ProfileManager.Instance.GetFriendCount ();
		for (int i = 0; i < ingameFriendCount; i++) {
			Friend info = ProfileManager.Instance.GetFriendByIndex (i);
			GameObject newFriend = GameObject.Instantiate <GameObject> (m_FriendPrefab, Vector3.zero, Quaternion.identity);
			RectTransform rt = newFriend.GetComponent <RectTransform> ();
			rt.SetParent (m_IngameRoot);
			rt.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			// Two columns: i = 0 at (-185, -100), i = 1 at (185, -100), and i = 2 starts row 1 at
			// (-185, -250).
			int row = i / 2;
			if (i % 2 == 0) {
				rt.anchoredPosition = new Vector2 (-185, -100 - row * 150);
			} else {
				rt.anchoredPosition = new Vector2 (185, -100 - row * 150);
			}
			newFriend.GetComponent <UIFriendSelector> ().SetInfo (info.name, info.id);
			// Height follows the last row: five friends end on row 2, giving 300 + 2 * 150 = 600.
			m_IngameRoot.sizeDelta = new Vector2 (m_IngameRoot.sizeDelta.x, 300 + row * 150);
			m_IngameList.Add (newFriend.GetComponent <UIFriendSelector> ());
		}
	}

	void CreateInviteAbleFriendList () {
		for (int i = 0; i < m_InviteAbleList.Count; i++) {
			Destroy (m_InviteAbleList [i].gameObject);
		}
		m_InviteAbleList.Clear ();
		int inviteAbleFriendCount = ProfileManager.Instance.GetInviteAbleFriendCount ();
		for (int i = 0; i < inviteAbleFriendCount; i++) {
			InviteAbleFriend info = ProfileManager.Instance.GetInviteAbleFriendByIndex (i);
			GameObject newFriend = GameObject.Instantiate <GameObject> (m_FriendPrefab, Vector3.zero, Quaternion.identity);
			RectTransform rt = newFriend.GetComponent <RectTransform> ();
			rt.SetParent (m_InviteAbleRoot);
			rt.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			int row = i / 2;
			if (i % 2 == 0) {
				rt.anchoredPosition = new Vector2 (-185, -100 - row * 150);
			} else {
				rt.anchoredPosition = new Vector2 (185, -100 - row * 150);
			}
			newFriend.GetComponent <UIFriendSelector> ().SetInfo (info.name, info.id);
			m_InviteAbleRoot.sizeDelta = new Vector2 (m_InviteAbleRoot.sizeDelta.x, 300 + row * 150);
			m_InviteAbleList.Add (newFriend.GetComponent <UIFriendSelector> ());
		}
	}

	public void Refresh () {
		// Refresh opens the invitable tab and selects all of its friends.
		OnAllFriends ();
	}

	public void ShowAsInvite () {
		Refresh ();
		m_Title.SetText ("Let's play together");
		m_ButtonText.SetText ("Invite");
	}

	public void ShowAsAskLives () {
		// Opens the in-game tab, as OnAsk follows the open tab.
		OnIngameFriends ();
		m_Title.SetText ("Ask for lives");
		m_ButtonText.SetText ("Ask");
	}

	public void PlayCloseSound () {
		SoundManager.Instance.PlayButtonClick ();
	}
}
