using UnityEngine;

/// <summary>
/// The tutorial overlay. Each tutorial is a child named "Tutorial" + its id ("Tutorial11",
/// "TutorialEvent1"); ShowTutorial shows the overlay with that child alone, and the overlay is on
/// while it is shown. Its buttons call OnClose. In a level, closing starts play, which
/// UIIngame holds back while a tutorial is up; the booster tutorial (71) first uses the first
/// booster on the board's tutorial cell, and the board then shows tutorial 75.
/// </summary>
public class UITutorial : MonoBehaviour {
	private string m_ID;

	public bool IsOn() {
		return gameObject.activeSelf;
	}

	public void ShowTutorial(int id) {
		ShowTutorial (id.ToString ());
	}

	public void ShowTutorial(string id) {
		m_ID = id;
		gameObject.SetActive (true);
		foreach (Transform child in transform) {
			child.gameObject.SetActive (child.name == "Tutorial" + id);
		}
	}

	public void OnClose() {
		SoundManager.Instance.PlayButtonClick ();
		gameObject.SetActive (false);
		// On the map there is no board.
		Board board = GameManager.Instance.BoardInstance;
		if (!board)
			return;
		if (m_ID == "71") {
			board.OnBoosterSelecte (1);
			board.UseBoostTutorial ();
		} else {
			board.StartPlay ();
		}
	}
}
