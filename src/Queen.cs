using UnityEngine;

/// <summary>
/// The queen of the boss mode. Her Animator takes "Move" with the int "Direction" (the codes of
/// MissionManager.BossMove), "Win" when the player wins and "Lost" when the player loses. On a
/// move her magic (m_Magic, a child shown only meanwhile) flies to the cells she swaps.
/// </summary>
public class Queen : MonoBehaviour {
	public GameObject m_Magic;
	public float m_MagicTime = 1f;

	public void MakeAMove(Vector3 position, int direction) {
		Animator animator = GetComponent<Animator> ();
		animator.SetInteger ("Direction", direction);
		animator.SetTrigger ("Move");
		m_Magic.transform.position = transform.position;
		m_Magic.SetActive (true);
		LeanTween.move (m_Magic, position, m_MagicTime).setOnComplete (o => m_Magic.SetActive (false), null);
	}

	public void SetWinTrigger() {
		GetComponent<Animator> ().SetTrigger ("Win");
	}

	public void SetLoseTrigger() {
		GetComponent<Animator> ().SetTrigger ("Lost");
	}
}
