using UnityEngine;
using System;

/// <summary>
/// The trail a colour bomb combo sends to each candy it takes. On arrival a candy still of the type
/// it had becomes striped (kind 1) or wrapped (kind 2), or is only marked (kind 0); then onComplete.
/// Board destroys the trail afterwards.
/// </summary>
public class MyTrail : MonoBehaviour
{
	public void SetTarget(Tile tile, TileType type, int kind, Action onComplete)
	{
		Vector3 target = tile.transform.position;
		target.z = transform.position.z;
		float time = GameManager.Instance.BoardInstance.IsPlaytest ? 0f : 0.4f;
		LeanTween.move(gameObject, target, time).setOnComplete(o =>
		{
			if (tile.m_Type == type)
			{
				if (kind == 1)
					tile.TurnInto(UnityEngine.Random.Range(0, 2) == 0 ? TileType.VERTICAL : TileType.HORIZONAL);
				else if (kind == 2)
					tile.TurnInto(TileType.WRAPPED);
				else
					tile.PlaySelfie();
			}
			onComplete();
		}, null);
	}
}
