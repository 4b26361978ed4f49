/*
 * Controls one level node on the progress map. Start chooses the skeleton skin from the level
 * type, sets the number label and subscribes to the data-sync and friend-list events, which
 * OnDestroy removes. The first Update launches Refresh, which picks the animator state from saved
 * progress and shows friends' avatars; each DataSyncComplete event runs Refresh again. Update also
 * detects taps by hand from mouse press and release. A tap on the first avatar spreads the
 * avatars; a tap on the node opens the level popup. Event levels read their own progress getters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LevelButton : MonoBehaviour
{
	public int m_LevelNumber;

	private bool init;

	public LevelTargetType m_Type;

	public FriendAvatar[] m_FriendAvatarList;

	public Animator m_Animator;

	public SkeletonAnimator m_SkeletonAnimator;

	private Vector2 m_TouchPos;

	private bool m_Touching;

	public ChesireLabel m_LevelText;

	/// <summary>
	/// Cached so that StopListening receives the same delegate instance that StartListening
	/// registered.
	/// </summary>
	private UnityAction m_OnDataSync;

	public bool m_IsEvent;

	private bool m_Interactable = true;

	private void Awake()
	{
		m_OnDataSync = OnDataSync;
	}

	private void Start()
	{
		switch (m_Type)
		{
		case LevelTargetType.ORDER:
			m_SkeletonAnimator.skeleton.SetSkin("mode1");
			break;
		case LevelTargetType.COOKIE:
			m_SkeletonAnimator.skeleton.SetSkin("mode3");
			break;
		case LevelTargetType.ICE_CREAM:
			m_SkeletonAnimator.skeleton.SetSkin("mode2");
			break;
		case LevelTargetType.BOSS:
			m_SkeletonAnimator.skeleton.SetSkin("mode4");
			break;
		case LevelTargetType.CHICKEN_RUN:
			m_SkeletonAnimator.skeleton.SetSkin("update");
			break;
		}
		m_LevelText.SetTurnLeft(m_LevelNumber);
		EventManager.StartListening("DataSyncComplete", m_OnDataSync);
		EventManager.StartListening("FriendListUpdated", OnFriendListUpdated);
		m_SkeletonAnimator.GetComponent<Renderer>().sortingOrder = 0;
	}

	private void OnDestroy()
	{
		EventManager.StopListening("DataSyncComplete", m_OnDataSync);
		EventManager.StopListening("FriendListUpdated", OnFriendListUpdated);
	}

	private void Update()
	{
		if (!init)
		{
			// Refresh starts on the first Update rather than in Start.
			StartCoroutine(Refresh());
			init = true;
		}
		if (Input.GetMouseButtonDown(0))
		{
			m_Touching = true;
			m_TouchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
		// Goes on only for a mouse release on an interactable node, when the map exists and allows
		// a popup, and when the selected UI object is not "ButtonEvent".
		if (!m_Interactable || !Input.GetMouseButtonUp(0) || !(GameManager.Instance.UIProgMapInstance != null) || !GameManager.Instance.UIProgMapInstance.CanShowLevelPopup() || (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.name.Equals("ButtonEvent")))
		{
			return;
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);
		worldPos.z = 0f;
		bool onFirstAvatar = false;
		if ((worldPos - m_FriendAvatarList[0].transform.position).magnitude < 0.6f)
		{
			onFirstAvatar = true;
		}
		// A tap counts only when the release is within 1.2 world units of the node and the pointer
		// moved less than 40 pixels since the press. For example, a drag from x=100 to x=150 moves
		// 50 pixels and is ignored.
		if (!((worldPos - transform.position).magnitude < 1.2f) || !((mousePos - m_TouchPos).magnitude < 40f))
		{
			return;
		}
		int shownAvatars = 0;
		// Reads the first four avatars, so the array must hold at least four entries.
		for (int i = 0; i < 4; i++)
		{
			if (m_FriendAvatarList[i].gameObject.activeInHierarchy)
			{
				shownAvatars++;
			}
		}
		// The avatars spread only when more than one is showing; with a single avatar, the tap
		// opens the level instead.
		if (shownAvatars > 1 && onFirstAvatar)
		{
			StartCoroutine(coOnExpandAvatar());
		}
		else
		{
			OnClick();
		}
	}

	public void OnClick(bool auto = false)
	{
		// Levels up to and including the current one are playable. With a current level of 12,
		// node 12 opens and node 13 does nothing.
		int currentLevel = (!m_IsEvent) ? GameManager.Instance.GetCurrentLevel() : GameManager.Instance.GetCurrentLevelEvent();
		if (currentLevel >= m_LevelNumber)
		{
			GameManager.Instance.UIProgMapInstance.OnLevelSelect(m_LevelNumber, auto);
			SoundManager.Instance.PlayButtonClick();
		}
	}

	public IEnumerator coOnExpandAvatar()
	{
		// The Animator is turned on only for the spread-out and fold-back sequence, about 4.2
		// seconds, then turned off again.
		GetComponent<Animator>().enabled = true;
		yield return new WaitForSeconds(0.2f);
		GetComponent<Animator>().Play("avatarMenuSpreadOut");
		yield return new WaitForSeconds(3f);
		GetComponent<Animator>().Play("avatarMenuSpreadOff");
		yield return new WaitForSeconds(1f);
		GetComponent<Animator>().enabled = false;
	}

	private IEnumerator Refresh()
	{
		yield return Yielders.EndOfFrame;
		int result = (!m_IsEvent) ? GameManager.Instance.GetLevelResult(m_LevelNumber) : GameManager.Instance.GetLevelResultEvent(m_LevelNumber);
		int currentLevel = (!m_IsEvent) ? GameManager.Instance.GetCurrentLevel() : GameManager.Instance.GetCurrentLevelEvent();
		if (m_LevelNumber <= currentLevel)
		{
			m_Interactable = true;
			// Just after a win, the level just beaten (current − 1) plays its star animation. Its
			// result is clamped to 1–3, so a result of 0 plays "0-1".
			if (Refrigerator.Instance.HaveNewLevel)
			{
				if (m_LevelNumber == currentLevel - 1)
				{
					yield return Yielders.Get(0.5f);
					int star = Mathf.Clamp(result, 1, 3);
					m_Animator.Play("0-" + star);
				}
				else if (m_LevelNumber == currentLevel)
				{
					// The newly reached level plays its unlock animation, then unlocks the map and
					// opens its own popup with auto set to true.
					m_Animator.Play("lock");
					yield return Yielders.Get(1.5f);
					m_Animator.Play("unlock");
					yield return Yielders.Get(1f);
					GameManager.Instance.UIProgMapInstance.Lock = false;
					OnClick(true);
					m_Animator.Play(result + "Idle");
				}
				else
				{
					m_Animator.Play(result.ToString());
				}
			}
			else if (m_LevelNumber == currentLevel)
			{
				m_Animator.Play("0Idle");
			}
			else
			{
				m_Animator.Play(result.ToString());
			}
		}
		else
		{
			m_Interactable = true;
			m_Animator.Play("lock");
		}
		if (!m_IsEvent && ProfileManager.Instance)
		{
			List<string> list = ProfileManager.Instance.GetFriendOnLevel(m_LevelNumber);
			// Each friend id fills the avatar with the same index, so the list must not be longer
			// than the array. Avatars past the list's count keep their earlier state.
			for (int i = 0; i < list.Count; i++)
			{
				m_FriendAvatarList[i].gameObject.SetActive(true);
				m_FriendAvatarList[i].SetFacebookID(list[i]);
			}
		}
		yield return Yielders.EndOfFrame;
	}

	public void OnFriendListUpdated()
	{
		// Repeats only the avatar part of Refresh, with no animation replay.
		if (!m_IsEvent && ProfileManager.Instance)
		{
			List<string> list = ProfileManager.Instance.GetFriendOnLevel(m_LevelNumber);
			for (int i = 0; i < list.Count; i++)
			{
				m_FriendAvatarList[i].gameObject.SetActive(true);
				m_FriendAvatarList[i].SetFacebookID(list[i]);
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawIcon(transform.position, "level_icon");
	}

	public void OnDataSync()
	{
		// Runs all of Refresh again, including the unlock sequence and the automatic OnClick while
		// HaveNewLevel stays set.
		StartCoroutine(Refresh());
	}
}
