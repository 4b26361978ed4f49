/*
 * Runs the flamingo feeding mission. SetTarget seats up to one flamingo per fish in the middle of
 * the row. Each incoming fish is handed to a waiting flamingo. A flamingo that finishes eating is
 * counted and, while fish remain unassigned, reset to wait again. m_FishLeft counts fish with no
 * seat yet and m_FishEaten counts finished meals; the on-screen number is the total minus those
 * eaten.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FishMode : MonoBehaviour {

	public Flamingo[] m_FlamingoList;

	private int m_FishEaten;
	private int m_FishLeft;

	private int m_Target;
	private int m_TotalFish;

	private StyleText m_TextOrderLeft;

	public GameObject m_Alice;
	void Awake () {
		Setup ();
	}

	void Start () {
	}
	
	void Update () {
	
	}

	void Setup(){
		Transform t = GameManager.Instance.UIIngameInstance.transform;
		m_TextOrderLeft = t.transform.Find ("OrderBar/StyleText").GetComponent<StyleText> ();
		if (GameManager.Instance.GetAliceSkin () == 1) {
			// A skin value of 1 starts Alice's skeleton on the halloween skin.
			m_Alice.GetComponent<SkeletonAnimator> ().initialSkinName = "halloween";
		}
	}

	public Flamingo GetAFlamingoToEat(){
		// Picks flamingos by ID from the ends inward: 0 or 6 first, then 1 or 5, then 2 or 4, and
		// last 3. Within a pass the lowest list index wins. Only active, waiting flamingos
		// qualify; null is returned when there is none.
		for (int i = 0; i <= 6/2; i++) {
			for (int j = 0; j < m_FlamingoList.Length; j++) {
				if (m_FlamingoList [j].IsWating () && m_FlamingoList [j].gameObject.activeInHierarchy) {
					if (m_FlamingoList [j].m_ID == i || m_FlamingoList [j].m_ID == 6 - i) {
						return m_FlamingoList [j];
					}
				}
			}
		}
		return null;
	}

	public void FeedFlamingo(Fish fish){
		Flamingo fl = GetAFlamingoToEat ();
		// A fish with no waiting flamingo gets no effect.
		if (fl != null) {
			fl.EatFish (fish);
		}
	}


	IEnumerator SetFirstGuests(int count) {
		int guests = count;
		if (guests > m_FlamingoList.Length)
			guests = m_FlamingoList.Length;
		for (int i = 0; i < m_FlamingoList.Length; i++) {
			m_FlamingoList [i].gameObject.SetActive (false);
		}
		// Activates that many flamingos centred in the list, one every 0.4 s. For example, 7 flamingos and
		// 3 fish use indices 2 to 4.
		for (int i = (m_FlamingoList.Length - guests) / 2; i < (m_FlamingoList.Length - guests) / 2 + guests; i ++) {
			m_FlamingoList [i].SetWaiting ();
			m_FlamingoList [i].gameObject.SetActive (true);
			yield return Yielders.Get (0.4f);
		}

		// For example, target 10 with 7 flamingos seats 7 and leaves 3 fish for reused flamingos.
		m_FishLeft -= guests;
		m_TextOrderLeft.SetText ((m_TotalFish - m_FishEaten).ToString());

	}

	public void SetTarget(int target){
		m_TotalFish = target;
		m_FishLeft = target;
		m_Target = target;
		m_FishEaten = 0;
		StartCoroutine (SetFirstGuests (target));
	}

	public void OnFlamingoEndFinishAnim(Flamingo fl) {
		m_FishEaten++;
		m_TextOrderLeft.SetText ((m_TotalFish - m_FishEaten).ToString());
		if (m_FishLeft >0) {
			// Toggling the object off and on re-runs its disable and enable handlers before Reset,
			// so the same flamingo waits for another fish.
			m_FishLeft--;
			fl.gameObject.SetActive (false);
			fl.gameObject.SetActive (true);
			fl.Reset ();
			m_TextOrderLeft.GetComponent<Animator>().SetTrigger ("Hightlight");
		}
		if (IsCompleted ()) {
			GameManager.Instance.MissionMgrInstance.PlayWinEffect ();
		}
	}
	public bool IsCompleted() {
		return m_FishEaten == m_Target;
	}
		
	public void RunOutOfMoves() {
		for (int i = 0; i < m_FlamingoList.Length; i++) {
			// Only flamingos still waiting get the fail trigger.
			if(m_FlamingoList[i].IsWating())
				m_FlamingoList [i].SetFailTrigger ();
		}
	}

	public void HideDishes() {
	}

	public void ShowDished() {
	}

	public int GetFomationScore(Fomation fm) {
		return GameManager.Instance.BoardInstance.GetFishScore (fm);
	}

	public void PlayWinAnimation() {
		m_Alice.gameObject.SetActive (true);
	}

	public float GetProgress(){
		// A target of 0 gives NaN or infinity.
		return (float)m_FishEaten / (float)m_Target;
	}
}
