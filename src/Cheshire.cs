using UnityEngine;
using System.Collections;

/// <summary>
/// The Cheshire cat of the Cheshire mode. Its Animator takes "Appear" (on Reset, when the mode
/// starts), "Feed" and "Finish". FinishOrder waits out the finish animation (m_FinishLength
/// seconds) and then tells CheshireMode, which ends the mode.
/// </summary>
public class Cheshire : MonoBehaviour {
	public float m_FinishLength = 1.5f;

	private bool m_Finishing;

	public void Feed() {
		GetComponent<Animator> ().SetTrigger ("Feed");
	}

	/// <summary>Once per order: later tiles for a met order come here again.</summary>
	public void FinishOrder() {
		if (m_Finishing)
			return;
		m_Finishing = true;
		GetComponent<Animator> ().SetTrigger ("Finish");
		StartCoroutine (coFinish ());
	}

	IEnumerator coFinish() {
		yield return Yielders.Get (m_FinishLength);
		GameManager.Instance.MissionMgrInstance.m_CheshireMode.OnOrderEndFinishAnim (0);
	}

	public void Reset() {
		m_Finishing = false;
		GetComponent<Animator> ().SetTrigger ("Appear");
	}
}
