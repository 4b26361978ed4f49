using UnityEngine;
using System;

/// <summary>
/// A star of the end-of-level bonus: it flies from the score bar to a candy and turns it into type,
/// then goes back to the pool and calls onComplete.
/// </summary>
public class BonusStar : MonoBehaviour
{
	public void SetTarget(Tile tile, TileType type, Action onComplete)
	{
		SoundManager.Instance.PlayStarBonus();
		float time = GameManager.Instance.BoardInstance.IsPlaytest ? 0f : 0.5f;
		LeanTween.move(gameObject, tile.transform.position + new Vector3(0, 0, -1f), time).setOnComplete(o =>
		{
			tile.TurnInto(type);
			SimplePool.Despawn(gameObject);
			onComplete();
		}, null);
	}
}
