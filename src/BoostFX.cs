using UnityEngine;

/// <summary>
/// A booster's effect; its Animator takes the int "Type". Types 0 and 1 (one candy) swoop onto the
/// target from the upper left or right; 2 (a row) rolls from beyond the left end of the row to
/// beyond its right end; 3 (a column) falls from above the column to below it. Board watches
/// GetRealPosition to explode what it passes. Back to the pool at the end.
/// </summary>
public class BoostFX : MonoBehaviour
{
	public void Play(Vector3 target, int type)
	{
		float d = 6 * Board.m_CellSize;
		target.z = -2f;
		Vector3[] from = { new Vector3(-d, d, 0), new Vector3(d, d, 0), new Vector3(-d, 0, 0), new Vector3(0, d, 0) };
		Vector3[] to = { Vector3.zero, Vector3.zero, new Vector3(d, 0, 0), new Vector3(0, -d, 0) };
		transform.position = target + from[type];
		GetComponent<Animator>().SetInteger("Type", type);
		LeanTween.move(gameObject, target + to[type], type < 2 ? 1f : 1.2f).setOnComplete(o => SimplePool.Despawn(gameObject), null);
	}

	public Vector3 GetRealPosition()
	{
		return transform.position;
	}
}
