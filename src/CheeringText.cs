using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cheer after a long cascade, in m_Text: the longer the cascade (score 20, 25, 30, 35 and
/// more) the bigger the word and its voice. It drifts up while shown.
/// </summary>
public class CheeringText : MonoBehaviour
{
	public Text m_Text;

	string[] m_Words = { "Sweet", "Delicious", "Wonderful", "Fantastic" };

	public void SetScore(int score)
	{
		int index = Mathf.Clamp((score - 20) / 5, 0, 3);
		m_Text.text = m_Words[index];
		switch (index)
		{
			case 0: SoundManager.Instance.PlaySweet(); break;
			case 1: SoundManager.Instance.PlayDelicious(); break;
			case 2: SoundManager.Instance.PlayWonderful(); break;
			default: SoundManager.Instance.PlayFantastic(); break;
		}
		LeanTween.move(gameObject, transform.position + Vector3.up, 2f);
	}
}
