using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player on the map. It stands on a level's node of the map path, UIProgMap's Spline (node i
/// is level i + 1), or walks the path node by node at m_Speed world units a second. Once placed it
/// lets the map open levels (UIProgMap.UnlockAfterSeconds).
/// </summary>
public class PlayerAvatar : MonoBehaviour {
	public float m_Speed = 3f;

	private List<SplineNode> m_Nodes;

	void SetupPath() {
		UIProgMap map = GameManager.Instance.UIProgMapInstance;
		map.SetupSpline ();
		m_Nodes = map.m_SPLine.splineNodesArray;
	}

	Vector3 NodePosition(int level) {
		return m_Nodes [Mathf.Clamp (level - 1, 0, m_Nodes.Count - 1)].transform.position;
	}

	/// <summary>move: walk there from the level before.</summary>
	public IEnumerator SetLevel(int level, bool move) {
		SetupPath ();
		if (move) {
			transform.position = NodePosition (level - 1);
			yield return Walk (level - 1, level);
		} else {
			transform.position = NodePosition (level);
		}
		GameManager.Instance.UIProgMapInstance.UnlockAfterSeconds (0.5f);
	}

	/// <summary>From the level before the given one to the event's prize box.</summary>
	public IEnumerator MoveToPrize(int level) {
		SetupPath ();
		transform.position = NodePosition (level - 1);
		yield return MoveTo (GameManager.Instance.UIProgMapInstance.m_PrizeBox.transform.position);
	}

	/// <summary>A lost event run: back from the level played to the event's current level.</summary>
	public IEnumerator coResetLevel() {
		SetupPath ();
		yield return Walk (Refrigerator.Instance.SaveLevelEvent, GameManager.Instance.GetCurrentLevelEvent ());
	}

	IEnumerator Walk(int from, int to) {
		while (from != to) {
			from += to > from ? 1 : -1;
			yield return MoveTo (NodePosition (from));
		}
	}

	IEnumerator MoveTo(Vector3 target) {
		while (transform.position != target) {
			transform.position = Vector3.MoveTowards (transform.position, target, m_Speed * Time.deltaTime);
			yield return null;
		}
	}
}
