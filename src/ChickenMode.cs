/*
 * Drives the chicken-rescue mission: Setup binds the in-game order bubble and its remaining-count
 * text, and SetTarget resets the rescue count. Each released chicken tile flies to the bubble, and
 * only its arrival lowers the number shown. Completion is decided by the board, while progress
 * comes from the cracked and target counts. Win and loss only set parameters on the chicken's
 * animator. The green and red counters are kept separately and read back through their getters.
 * Setup runs in Start, so the bubble transform is unset until then.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChickenMode : MonoBehaviour {

	private GameObject m_ChickenOrderUI;
	private Text m_GreenLeftText;
	private Text m_RedLeftText;

	private int m_GreenLeft;
	private int m_RedLeft;

	public Queen m_Queen;
	/// <summary>
	/// Number of chickens to rescue, shown together with m_Cracked as the remaining count.
	/// </summary>
	private int m_Target;

	public GameObject m_FairyPrefab;
	List<Fairy> m_FairyList = new List<Fairy>();
	List<bool> m_Spawned = new List<bool>();
	/// <summary>
	/// Chickens that have reached the bubble so far.
	/// </summary>
	private int m_Cracked;
	private StyleText m_TextOrderLeft;
	private Transform m_BubbleTransform;

	public Animator m_Chicken, m_OrderAnimator;
	private bool isLost;
	public Text m_TextLeft;
	/*
	 * Mission Handling
	 */
	public int Target {
		get { return m_Target; }
		set { m_Target = value; }
	}

	public int Cracked {
		get { return m_Cracked; }
		set { m_Cracked = value; }
	}

	void Awake () {
	}

	void Start() {
		Setup ();
	}

	/// <summary>
	/// Looks up the order UI by fixed child paths under the in-game UI; if a child is missing, Find
	/// returns null and the following call throws. The shared OrderBar is hidden while the bubble
	/// is shown.
	/// </summary>
	void Setup() {

		Transform t = GameManager.Instance.UIIngameInstance.transform;
		m_ChickenOrderUI = t.Find ("ChickenOrder").gameObject;
		m_ChickenOrderUI.SetActive (true);
		m_BubbleTransform = m_ChickenOrderUI.transform.Find ("Order").transform;
		m_OrderAnimator = m_BubbleTransform.GetComponent<Animator> ();
		m_TextOrderLeft = t.transform.Find ("OrderBar/StyleText").GetComponent<StyleText> ();
		m_TextLeft = m_ChickenOrderUI.transform.Find ("Order/Foo/Text").GetComponent<Text>();
		t.transform.Find ("OrderBar").gameObject.SetActive (false);

		RefreshText ();
	}

	void Update() {
		// PlayLoseAnimation sets isLost, so the IsLost animator flag is raised on the next frame
		// and the flag is cleared again; holding Space does the same on every frame.
		if (Input.GetKey (KeyCode.Space) || isLost) {
			m_Chicken.SetBool ("IsLost", true);
			isLost = false;
		}
	}

	public void Enable() {
		gameObject.SetActive (true);
		m_ChickenOrderUI.SetActive (true);
	}

	public bool IsCompleted(bool isMoveLeft) {
		// The board decides completion, not the cracked count.
		return GameManager.Instance.BoardInstance.IsAllChickenReleased ();
	}

	public void SetTarget(int target) {
		m_Target = target;
		m_Cracked = 0;

		RefreshText ();
	}

	private void RefreshText() {
		if (m_TextLeft != null) {
			// Shows target minus cracked and replays the bubble highlight. For example, target 5
			// with 2 cracked shows 3. Nothing happens before Setup has found the text.
			m_TextLeft.text = (m_Target - m_Cracked).ToString();

			m_OrderAnimator.SetTrigger ("Hightlight");
		}
	}

	public void OnGreenRemoved(){
		m_GreenLeft--;
		RefreshText ();
	}

	public void OnRedRemoved() {
		m_RedLeft--;
		RefreshText ();
	}

	public void AddRedJelly() {
		m_RedLeft++;
		RefreshText ();
	}

	public void AddGreenJelly() {
		m_GreenLeft++;
		RefreshText ();
	}

	public void RunOutOfMoves() {
		PlayLoseAnimation ();
	}

	public void MakeAMove(Vector3 position, int direction){
		m_Queen.MakeAMove (position, direction);
	}

	public void PlayLoseAnimation(){
		Debug.Log ("PLAY CHICKEN LOSE");
		isLost = true;
		m_Chicken.SetTrigger ("Lost");
	}

	public void PlayWinAnimation(){
		Debug.Log ("PLAY CHICKEN WIN");
		m_Chicken.SetTrigger ("Win");
		m_Chicken.SetBool ("IsWin", true);
	}

	public int GetGreenLeft(){
		return m_GreenLeft;
	}

	public int GetRedLeft(){
		return m_RedLeft;
	}

	public void OnChickenRelease(Tile tile) {
		// The sound plays at release, but the count changes only when the tile has landed.
		tile.StartFlyToTarget (m_BubbleTransform.position);

		StartCoroutine (WaitChickenReach (tile));
		SoundManager.Instance.PlayChickenEndSound ();
	} 

	IEnumerator WaitChickenReach(Tile tile) {
		// Polls once per frame until the tile stops flying; several releases can be in flight at
		// once, each with its own coroutine.
		while (tile.IsFlying)
			yield return Yielders.EndOfFrame;
		m_Cracked++;
		RefreshText ();
		SoundManager.Instance.PlayFriendRescued ();
		m_Chicken.SetTrigger ("Win");
	}

	private void CreateFairyList() {
		Vector3 pos = new Vector3(0, 3.8f, 0);
		pos.x -= m_Target *1.17f /2;
		pos.x += 1.17f / 2;
		List<int> virtualList = new List<int> ();
		for (int i = 1; i <= 6; i++) {
			virtualList.Add (i);
		}

		List<int> fbList = new List<int> ();
		if (ProfileManager.Instance) {
			for (int i = 0; i < ProfileManager.Instance.GetFriendCount (); i++) {
				fbList.Add (i);
			}
		}

		for(int i = 0; i < m_Target; i++) {
			GameObject o = GameObject.Instantiate (m_FairyPrefab, pos + new Vector3 (i * 1.17f, 0, 0), Quaternion.identity);
			m_FairyList.Add (o.GetComponent<Fairy> ());
			if (fbList.Count > 0) {
				int rand = UnityEngine.Random.Range (0, fbList.Count);
				o.GetComponent<Fairy> ().SetFacebookFriend (ProfileManager.Instance.GetFriendByIndex (fbList [rand]).id);
				fbList.RemoveAt (rand);
			} else {
				if (virtualList.Count == 0) {
					for (int j = 1; j <= 6; j++) {
						virtualList.Add (j);
					}
				}

				int rand = UnityEngine.Random.Range (0, virtualList.Count);
				o.GetComponent<Fairy> ().SetVirtualFriend (virtualList [rand]);
				virtualList.RemoveAt (rand);
			}
			o.GetComponent<Fairy> ().SetAsAvatar ();
			m_Spawned.Add (false);
		}
	}

	public void SetFairyType(Fairy fairy) {
		// Gives the fairy the identity of the first recorded entry not yet marked spawned, then
		// marks that entry. When every entry is already used, the fairy is left unchanged.
		for (int i = 0; i < m_Spawned.Count; i++) {
			if (m_Spawned [i] == false) {
				m_Spawned [i] = true;
				if (m_FairyList [i].m_IsFacebookFriend) {
					fairy.SetFacebookFriend (m_FairyList [i].m_Uid);
				} else {
					fairy.SetVirtualFriend (m_FairyList [i].m_Type);
				}
				break;
			}
		}
	}
	public float GetProgress(){
		// A target of 0 gives NaN (0/0) or infinity from the float division.
		return (float)m_Cracked / (float)m_Target;
	}
}
