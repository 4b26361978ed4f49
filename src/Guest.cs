using UnityEngine;
using System.Collections;

/// <summary>
/// A guest of the order mode: the child "Guest1" to "Guest3" of GuestMode, m_ID 0 to 2. Its
/// character comes from the pool of that character, which the board preloads for the level's
/// orders, and takes the triggers "Appear", "Feed", "Finish", "Fail" and "Sleep". FinishOrder
/// waits out the finish animation (m_FinishLength seconds) and then tells GuestMode.
/// </summary>
public class Guest : MonoBehaviour {
	public int m_ID;
	public float m_FinishLength = 1.5f;
	public bool finishedAnim;

	// Pool names by Character: the frog also serves the cake, the jelly pumpkin the green jelly.
	private string[] m_Pools = { "BlueAbsolem", "OrangeFlower", "PurpleDodo", "GreenHatMaker", "RedRabbit", "YellowMouse", "UglyFrog", "UglyFrog", "MrPumpkin", "UglyFrog" };

	private GameObject m_Character;
	private bool m_Finishing;

	public void SetCharacter(Character c) {
		if (m_Character)
			SimplePool.Despawn (m_Character);
		m_Character = SimplePool.Spawn (m_Pools [(int)c], transform.position, Quaternion.identity);
		m_Character.transform.SetParent (transform);
	}

	// A playtest sets no character, so a guest may have none.
	void Trigger(string name) {
		if (m_Character)
			m_Character.GetComponent<Animator> ().SetTrigger (name);
	}

	public void Feed() {
		Trigger ("Feed");
	}

	/// <summary>Once per order: later tiles for a met order come here again.</summary>
	public void FinishOrder() {
		if (m_Finishing)
			return;
		m_Finishing = true;
		Trigger ("Finish");
		StartCoroutine (coFinish ());
	}

	IEnumerator coFinish() {
		yield return Yielders.Get (m_FinishLength);
		finishedAnim = true;
		transform.parent.GetComponent<GuestMode> ().OnOrderEndFinishAnim (m_ID);
	}

	/// <summary>A new order: the guest waits for it.</summary>
	public void Reset() {
		m_Finishing = false;
		finishedAnim = false;
	}

	public void SetAppearTrigger() {
		Trigger ("Appear");
		SoundManager.Instance.PlayCharacterAppear ();
	}

	public void SetFailTrigger() {
		Trigger ("Fail");
		SoundManager.Instance.PlayDisappointOrder ();
	}

	public void SetSleepTrigger() {
		Trigger ("Sleep");
	}
}
