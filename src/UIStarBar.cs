/*
 * Shows a level's earned stars either at once with ShowStar or animated with PlayEffect, which may
 * then start a video ad.
 */
using UnityEngine;
using System.Collections;

public class UIStarBar : MonoBehaviour {
	public GameObject[] m_Stars;
	public GameObject[] m_StarsEffect;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void PlayEffect (int star) {
		StartCoroutine (coStarEffect(star));
	}

	IEnumerator coStarEffect (int star) {

		for (int i = 0; i < 3; i++) {
			// Stars shrink to zero and effects hide first; each earned star then bounces to 1.33
			// over 0.5 s, matched by the wait, so its effect and sounds start on landing. star
			// must be 0 to 3.
			m_Stars [i].transform.localScale = Vector3.zero;
			m_StarsEffect[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < star; i++) {
			LeanTween.scale(m_Stars[i], new Vector3(1.33f , 1.33f , 1.33f) , 0.5f).setEase(LeanTweenType.easeOutBounce);
			yield return Yielders.Get (0.5f);

			m_StarsEffect[i].gameObject.SetActive(true);
			SoundManager.Instance.PlayStarEffect();
			SoundManager.Instance.PlayStarUp();
		}
		if (GameManager.Instance.IsTimeToShowAds ()) {
			// Added for video ads no reward
			// ---
			GameManager.Instance.DisableFirstAdsOverride ();
			GameManager.Instance.endGameCount = 0;
			GameManager.Instance.ShowVideoAds();
		}
	}

	public void ShowStar(int star) {
		// reset stars state
		for (int i = 0; i < 3; i++) {
			m_Stars [i].gameObject.SetActive (false);
		}

		Debug.Log ("STAR: " + star);
		for (int i = 0; i < star; i++) {
			m_Stars [i].gameObject.SetActive (true);
		}
	}
}
