using UnityEngine;
using UnityEngine.UI;

/// <summary>A number on the Text beside it: a Cheshire cat's turns left, or a level's number on the map.</summary>
public class ChesireLabel : MonoBehaviour {
	public void SetTurnLeft(int n) {
		GetComponent<Text> ().text = n.ToString ();
	}
}
