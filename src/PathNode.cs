/*
 * Holds one path point: a world position, a delay value and a shadow flag.
 */
using UnityEngine;

public class PathNode
{
	public Vector3 position;
	public int delay;
	public bool hasShadow;

	public PathNode(Vector3 pos, int _delay, bool shadow)
	{
		position = pos;
		delay = _delay;
		hasShadow = shadow;
	}
}
