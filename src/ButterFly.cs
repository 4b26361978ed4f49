using UnityEngine;
using System;

/// <summary>
/// The butterfly a square match makes: it flies to a candy and turns it into type, then goes back to
/// the pool and calls onComplete.
/// </summary>
public class ButterFly : MonoBehaviour
{
	Tile m_Tile;
	Vector3 m_Target;
	TileType m_Type;
	Action m_OnComplete;

	public void SetTarget(Tile tile, Vector3 target, TileType type, Action onComplete)
	{
		m_Tile = tile;
		m_Target = target;
		m_Type = type;
		m_OnComplete = onComplete;
	}

	public void StartFly()
	{
		float time = GameManager.Instance.BoardInstance.IsPlaytest ? 0f : 0.8f;
		LeanTween.move(gameObject, m_Target, time).setEase(LeanTweenType.easeInOutQuad).setOnComplete(o =>
		{
			m_Tile.TurnInto(m_Type);
			SoundManager.Instance.PlayButterFlyEnd();
			SimplePool.Despawn(gameObject);
			m_OnComplete();
		}, null);
	}
}
