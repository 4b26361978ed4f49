using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number shown on the board (points scored, a spawner's id) in m_Text; it pops up to its scale.
/// </summary>
public class ScoreText : MonoBehaviour
{
	public Text m_Text;

	public void SetScore(int score)
	{
		m_Text.text = score.ToString();
		Vector3 scale = transform.localScale;
		transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, scale, 0.3f).setEase(LeanTweenType.easeOutBounce);
	}
}
