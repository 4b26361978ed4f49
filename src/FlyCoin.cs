using UnityEngine;
using UnityEngine.UI;

/// <summary>The coins spent or won: each time it is shown it rises m_Rise from its place for a second.</summary>
public class FlyCoin : MonoBehaviour {
	public Text m_AmountText;
	public float m_Rise = 1f;

	private Vector3 m_Start;

	void Awake() {
		m_Start = transform.localPosition;
	}

	void OnEnable() {
		transform.localPosition = m_Start;
		LeanTween.move (gameObject, transform.position + Vector3.up * m_Rise, 1f);
	}

	public void SetAmount(int amount) {
		m_AmountText.text = (amount > 0 ? "+" : "") + amount;
	}
}
