using UnityEngine;

/// <summary>
/// The review prompt that the map opens instead of a level's info on the fifth win of a session
/// (a UIPopup). Rate opens the store page (m_StoreURL) and marks the review done; Later only
/// closes. Either way the level's info follows.
/// </summary>
public class UIAskForReview : MonoBehaviour {
	public string m_StoreURL;

	private int m_Level;

	public void Show(int level) {
		m_Level = level;
		GetComponent<UIPopup> ().Show ();
	}

	public void OnRate() {
		Application.OpenURL (m_StoreURL);
		GameManager.Instance.SetReviewStatus (1);
		OnLater ();
	}

	public void OnLater() {
		SoundManager.Instance.PlayButtonClick ();
		GetComponent<UIPopup> ().Hide ();
		GameManager.Instance.UIProgMapInstance.OnLevelSelect (m_Level);
	}
}
