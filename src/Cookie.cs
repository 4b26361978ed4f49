using UnityEngine;

/// <summary>
/// A cookie cracked out of its cell, on its way to the cookie dish (its Flyer carries it). It pops
/// up where it is spawned.
/// </summary>
public class Cookie : MonoBehaviour
{
	void OnEnable()
	{
		transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBounce);
	}
}
