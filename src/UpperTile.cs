using UnityEngine;

/// <summary>
/// A lock over a cell's tile (a wire lock or a nutella lock): the tile can neither move nor fall
/// until an explosion of the tile breaks the lock instead.
/// </summary>
public class UpperTile : MonoBehaviour
{
	public UpperTileType m_Type;

	/// <summary>
	/// The lock shrinks away and is destroyed.
	/// </summary>
	public void Break()
	{
		LeanTween.scale(gameObject, Vector3.zero, 0.2f);
		Destroy(gameObject, 0.2f);
	}
}
