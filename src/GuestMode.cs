/*
 * Runs the guest order mission with three fixed order slots. Each slot pairs a guest under this
 * object with an order widget in the in-game UI. SetTarget takes a queue of order type codes and
 * matching quantities and fills up to three slots from its front. When a slot's finish animation
 * ends, OnOrderEndFinishAnim refills that slot from the queue. Tiles are routed by WillBeEarn to
 * the first slot that would accept them and are then delivered through OnTileEarn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GuestMode : MonoBehaviour {

	private List<int> m_OrderType;
	private List<int> m_OrderQuantity;
	private Order[] m_Orders;
	private Transform[] m_OrdersTaget;
	private Guest[] m_GuestList;

	private GameObject m_Dishes;

	private StyleText m_TextOrderLeft;

	private int m_TotalTarget;
	private int m_TotalCollected;

	/// <summary>
	/// Orders not yet finished, counting both slotted and queued ones; this is the number shown on
	/// the order bar.
	/// </summary>
	private int m_OrderLeft;

	public GameObject m_Alice;

	void Awake() {
		Setup ();
	}

	void Start() {
	}

	void Setup() {
		Transform t = GameManager.Instance.UIIngameInstance.transform;
		m_Orders = new Order[3];
		m_OrdersTaget = new Transform[3];
		m_GuestList = new Guest[3];
		// Slot i pairs the UI order OrderN, its Foo/Image target and the child GuestN, with N = i
		// + 1.
		for (int i = 1; i <= 3; i++) {
			m_Orders [i-1] = t.Find ("Orders/Order" + i).GetComponent<Order> ();
			m_OrdersTaget[i-1] = m_Orders [i-1].transform.Find ("Foo/Image");
			m_GuestList[i-1] = transform.Find ("Guest"+i).GetComponent<Guest> ();
		}
		m_Dishes = t.transform.Find ("Orders").gameObject;
		m_TextOrderLeft = t.transform.Find ("OrderBar/StyleText").GetComponent<StyleText> ();

		if (GameManager.Instance.GetAliceSkin () == 1) {
			m_Alice.GetComponent<SkeletonAnimator> ().initialSkinName = "halloween";
		}
	}

	void Update() {

	}


	public IEnumerator SetTarget(List<int> orderType, List<int> orderQuantity) {
		yield return Yielders.Get (0.3f);
		m_OrderLeft = orderType.Count;
		// The lists are kept by reference and consumed from the front, so the caller's lists
		// shrink too.
		m_OrderType = orderType;
		m_OrderQuantity = orderQuantity;
		m_TotalTarget = 0;
		m_TotalCollected = 0;
		// For example, types {2, 6, 2, 7} with quantities {10, 5, 8, 3} give a total of 26. The
		// first three fill the slots, and {7} with {3} stays queued.
		for (int i = 0; i < m_OrderQuantity.Count; i++) {
			m_TotalTarget += m_OrderQuantity [i];
		}
		int slots = orderType.Count < m_Orders.Length ? orderType.Count : m_Orders.Length;
		for (int i = 0; i < slots; i++) {
			if (m_OrderType.Count > 0) {
				m_GuestList [i].Reset ();
				m_Orders [i].gameObject.SetActive (true);
				// Codes 0 to 5 are colours passed as the colour value, and 6 to 9 map to special
				// tile types. Any other code sets no order but is still consumed.
				if (m_OrderType [0] <= 5) {
					m_Orders [i].SetOrder (TileType.COLOR, m_OrderType [0], m_OrderQuantity [0]);
				} else if (m_OrderType [0] == 6) {
					m_Orders [i].SetOrder (TileType.CHOCOLATE, 0, m_OrderQuantity [0]);
				} else if (m_OrderType[0] == 7) {
					m_Orders [i].SetOrder (TileType.CREAMCAKE_3, 0, m_OrderQuantity [0]);
				} else if (m_OrderType[0] == 8) {
					m_Orders [i].SetOrder (TileType.GREEN_JELLY, 0, m_OrderQuantity [0]);
				} else if (m_OrderType[0] == 9) {
					m_Orders [i].SetOrder (TileType.GIFT_BOX, 0, m_OrderQuantity [0]);
				}
				if (!GameManager.Instance.BoardInstance.IsPlaytest) {
					m_GuestList [i].SetCharacter ((Character)m_OrderType [0]);
					m_GuestList [i].SetAppearTrigger ();
				}
				m_OrderQuantity.RemoveAt (0);
				m_OrderType.RemoveAt (0);
			}
			yield return Yielders.Get (0.5f);
		}
		// Unused slots are hidden and marked Disabled, so IsCompletedBothLogicAndAnimation skips
		// them.
		if (slots < 3) {
			for (int i = slots; i < 3; i++) {
				m_Orders [i].gameObject.SetActive (false);
				m_Orders [i].Disabled = true;
			}
		}
		m_Dishes.SetActive (true);
		m_TextOrderLeft.SetText ((m_OrderLeft).ToString ());
	}

	public bool IsCompletedBothLogicAndAnimation() {
		bool result = true;
		// A non-empty queue always means unfinished; guests that are still animating also block
		// the result.
		if (m_OrderType.Count == 0) {
			for (int i = 0; i < m_Orders.Length; i++) {
				if (!m_Orders [i].Disabled && !m_Orders [i].IsCompleted ()) {
					result = false;
					break;
				}
			}
		} else {
			result = false;
		}

		for (int i = 0; i < m_GuestList.Length; i++) {
			if (!m_Orders [i].Disabled && !m_GuestList [i].finishedAnim) {
				result = false;
				break;
			}
		}
		return result;
	}

	public bool IsCompleted() {
		bool result = true;
		if (m_OrderType.Count == 0) {
			for (int i = 0; i < m_Orders.Length; i++) {
				// This tests all three slots, including disabled ones, and ignores the guest
				// animations.
				if (!m_Orders [i].IsCompleted ()) {
					result = false;
					break;
				}
			}
		} else {
			result = false;
		}
		return result;
	}

	public void Enable() {
		gameObject.SetActive (true);
	}

	public bool OnTileEarn(TileType type, int color, int orderid) {
		bool isEaten = false;
		// The guest is fed only when Take accepts the tile, but m_TotalCollected rises on every
		// call.
		if (m_Orders [orderid].Take (type, color)) {
			m_GuestList [orderid].Feed ();
			isEaten = true;
		}

		if (m_Orders [orderid].IsCompleted ()) {
			m_GuestList [orderid].FinishOrder ();
			m_Orders [orderid].Disappear ();
		}
		m_TotalCollected++;
		return isEaten;
	}

	public bool WillBeEarn(TileType type,int color, ref Vector3 targetPos, ref int orderID){
		for (int i = 0; i < 3; i++) {
			// Slots are tried in order 0 to 2, and the first one that will take the tile wins.
			// targetPos is the slot image moved one unit along -z. Both refs are left unchanged
			// when nothing matches.
			if (m_Orders [i].WillTake (type, color)) {
				targetPos = m_OrdersTaget [i].position + new Vector3(0,0,-1);
				orderID = i;
				return true;
			}
		}
		return false;
	}

	public void OnOrderEndFinishAnim(int id) {
		m_OrderLeft--;
		m_TextOrderLeft.SetText ((m_OrderLeft).ToString ());
		m_TextOrderLeft.GetComponent<Animator> ().SetTrigger("Hightlight");
		// The freed slot is refilled from the queue head with the extra true argument, and the
		// guest is reset after its new character is set.
		if (m_OrderType.Count > 0) {
			if (m_OrderType [0] <= 5) {
				m_Orders [id].SetOrder (TileType.COLOR, m_OrderType [0], m_OrderQuantity [0], true);
			} else if (m_OrderType [0] == 6) {
				m_Orders [id].SetOrder (TileType.CHOCOLATE, 0, m_OrderQuantity [0], true);
			} else if (m_OrderType [0] == 7) {
				m_Orders [id].SetOrder (TileType.CREAMCAKE_3, 0, m_OrderQuantity [0], true);
			} else if (m_OrderType[0] == 8) {
				m_Orders [id].SetOrder (TileType.GREEN_JELLY, 0, m_OrderQuantity [0], true);
			} else if (m_OrderType[0] == 9) {
				m_Orders [id].SetOrder (TileType.GIFT_BOX, 0, m_OrderQuantity [0], true);
			}
			if (!GameManager.Instance.BoardInstance.IsPlaytest) {
				m_GuestList [id].SetCharacter ((Character)m_OrderType [0]);
				m_GuestList [id].SetAppearTrigger ();
			}
			m_GuestList [id].Reset ();
			m_OrderQuantity.RemoveAt (0);
			m_OrderType.RemoveAt (0);
		}
		// The win check runs here, after the finish animation, so the last order's animation has
		// to end first.
		if (IsCompletedBothLogicAndAnimation ()) {
			GameManager.Instance.MissionMgrInstance.PlayWinEffect ();
		}
	}

	public void RunOutOfMoves() {
		for (int i = 0; i < m_Orders.Length; i++) {
			if (!m_Orders [i].IsCompleted ()) {
				m_GuestList [i].SetFailTrigger ();
			}
		}
	}

	public void HideDishes() {
		for (int i = 0; i < 3; i++) {
			m_Orders [i].Disappear ();
		}
	}

	public void ShowDished() {
		for (int i = 0; i < 3; i++) {
			m_Orders [i].Appear ();
		}
		StartCoroutine (WakeUpGuests ());
	}

	public int GetFomationScore(Fomation fm) {
		for (int i = 0; i < m_Orders.Length; i++) {
			// Only the first unfinished order with the formation's colour counts, capped by what
			// it still needs. For example, quantity 3 and 5 cells score 3.
			if (!m_Orders [i].IsCompleted () && m_Orders [i].GetColor () == fm.m_Color) {
				return Mathf.Min(m_Orders[i].GetQuantity (), fm.m_CellList.Count);
			}
		}
		return 0;
	}
	/// <summary>
	/// Appends to the caller's lists without clearing them.
	/// </summary>
	public void GetCurrentDemand(ref List<int> type, ref List<int> amount) {
		for (int i = 0; i < m_Orders.Length; i++) {
			if (!m_Orders [i].IsCompleted ()) {
				// Uses the same codes as SetTarget for chocolate and cream cake. Other special
				// types are skipped without an amount, so the two lists stay parallel.
				if (m_Orders [i].GetType () == TileType.COLOR)
					type.Add (m_Orders [i].GetColor ());
				else if (m_Orders [i].GetType () == TileType.CHOCOLATE) {
					type.Add (6);
				}
				else if (m_Orders [i].GetType () == TileType.CREAMCAKE_3) {
					type.Add (7);
				}
				else
					continue;
				amount.Add (m_Orders [i].GetQuantity ());
			}
		}
	}

	public void PlayWinAnimation() {
		m_Alice.gameObject.SetActive (true);
	}

	IEnumerator WakeUpGuests() {
		// Guests are fed one after another, 0.2 s apart.
		for (int i = 0; i < 3; i++) {
			m_GuestList [i].Feed ();
			yield return Yielders.Get (0.2f);
		}
	}

	public void SleepGuests() {
		for (int i = 0; i < 3; i++) {
			m_GuestList [i].SetSleepTrigger ();
		}
	}

	public float GetProgress(){
		// A total target of 0 gives NaN or infinity.
		return (float)m_TotalCollected / (float)m_TotalTarget;
	}
}
