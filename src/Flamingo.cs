using UnityEngine;
using System.Collections;

/// <summary>
/// A flamingo of the fish mode (FishMode.m_FlamingoList, m_ID 0 to 6). It waits, then eats a freed
/// fish: the fish flies to it (m_FlyTime seconds), it plays "Eat" for m_EatLength seconds and then
/// tells FishMode. The board's FishFlying stays raised meanwhile, so the level does not end under
/// it. "Fail" when the moves run out.
/// </summary>
public class Flamingo : MonoBehaviour {
	public int m_ID;
	public float m_FlyTime = 0.5f;
	public float m_EatLength = 1f;

	private FlamingoState m_State;

	public bool IsWating() {
		return m_State == FlamingoState.WAITING;
	}

	public void SetWaiting() {
		m_State = FlamingoState.WAITING;
	}

	public void EatFish(Fish fish) {
		m_State = FlamingoState.EATING;
		StartCoroutine (coEatFish (fish));
	}

	IEnumerator coEatFish(Fish fish) {
		Board board = GameManager.Instance.BoardInstance;
		board.FishFlying++;
		LeanTween.move (fish.gameObject, transform.position, m_FlyTime);
		yield return Yielders.Get (m_FlyTime);
		Destroy (fish.gameObject);
		GetComponent<Animator> ().SetTrigger ("Eat");
		SoundManager.Instance.PlayFlamingoEat ();
		yield return Yielders.Get (m_EatLength);
		m_State = FlamingoState.FINISH;
		board.FishFlying--;
		// Last: FishMode may switch this flamingo off and on, which ends this coroutine.
		GameManager.Instance.MissionMgrInstance.m_FishMode.OnFlamingoEndFinishAnim (this);
	}

	/// <summary>Waits for the next fish; FishMode has just switched it off and on.</summary>
	public void Reset() {
		SetWaiting ();
	}

	public void SetFailTrigger() {
		GetComponent<Animator> ().SetTrigger ("Fail");
		SoundManager.Instance.PlayDisappointFish ();
	}
}
