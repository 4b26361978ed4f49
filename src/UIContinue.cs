using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The continue offer when the moves run out: UIIngame.m_UIRebuy, a UIPopup. Its buttons are
/// UIIngame.OnRebuy (coins), OnDontRebuy and OnWatchToContinue (a video, shown only where the
/// online settings allow it).
/// </summary>
public class UIContinue : MonoBehaviour {
	public Text m_Text;
	public GameObject m_WatchButton;

	public void Show() {
		GetComponent<UIPopup> ().Show ();
		m_Text.text = "+" + GameManager.Instance.MissionMgrInstance.m_ContinueMoves + " moves for " + GlobalConfig.CONTINUE + " coins";
		m_WatchButton.SetActive (GameManager.Instance.IsAllowWatchToContinue ());
	}
}
