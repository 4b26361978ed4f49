using UnityEngine;

/// <summary>The twin of the cookie mode; its Animator takes "Feed", "Finish" and "Fail".</summary>
public class Twin : MonoBehaviour {
	public void Feed() {
		GetComponent<Animator> ().SetTrigger ("Feed");
	}

	public void SetFinishTrigger() {
		GetComponent<Animator> ().SetTrigger ("Finish");
	}

	public void SetFailTrigger() {
		GetComponent<Animator> ().SetTrigger ("Fail");
		SoundManager.Instance.PlayDisappointTwin ();
	}
}
