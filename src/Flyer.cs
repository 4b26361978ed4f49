using UnityEngine;
using System.Collections;

/// <summary>
/// Carries its object to a target along a curve that bends to one side.
/// </summary>
public class Flyer : MonoBehaviour
{
	const float FLY_TIME = 0.8f;

	public IEnumerator FlyToTargetOneSide(Vector3 target)
	{
		Vector3 start = transform.position;
		Vector3 side = (start + target) / 2f + new Vector3(2f, 0, 0);
		for (float t = 0; t < 1f; )
		{
			t = Mathf.Min(1f, t + Time.deltaTime / FLY_TIME);
			transform.position = Vector3.Lerp(Vector3.Lerp(start, side, t), Vector3.Lerp(side, target, t), t);
			yield return null;
		}
	}
}
