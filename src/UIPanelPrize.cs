using UnityEngine;
using System.Collections;

/// <summary>
/// The event map's prize (UIProgMap.m_PrizePopup, a UIPopup): the prize (m_Prize) pops out, the
/// event's Alice costume is granted once, and the sequence lasts until the player closes the
/// popup (OnClose).
/// </summary>
public class UIPanelPrize : MonoBehaviour {
	public GameObject m_Prize;

	public IEnumerator coShowPrize() {
		m_Prize.transform.localScale = Vector3.zero;
		m_Prize.SetActive (true);
		LeanTween.scale (m_Prize, Vector3.one, 0.5f).setEase (LeanTweenType.easeOutBounce);
		yield return Yielders.Get (0.5f);
		SoundManager.Instance.PlayStarEffect ();
		if (GameManager.Instance.GetAliceSkin () == 0) {
			GameManager.Instance.UnlockAliceSkin ();
			EventTracker.Instance.CompleteEvent ();
		}
		while (gameObject.activeSelf)
			yield return null;
	}

	public void OnClose() {
		SoundManager.Instance.PlayButtonClick ();
		GetComponent<UIPopup> ().Hide ();
	}
}
