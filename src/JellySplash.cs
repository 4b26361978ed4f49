/*
 * Drives a jelly's explosion and fly effects by choosing a skeleton skin and firing Animator
 * triggers. MoveToTarget is a coroutine that linearly moves the object from where it stands to a
 * target over about one second. It raises the sorting order so the jelly draws above the board.
 */
using System.Collections;
using UnityEngine;

public class JellySplash : MonoBehaviour
{
	public Animator m_Animator;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void PlayExplosion(int skin)
	{
		if (skin == 1)
		{
			GetComponent<SkeletonAnimator>().skeleton.SetSkin("Green");
		}
		else
		{
			GetComponent<SkeletonAnimator>().skeleton.SetSkin("Green");
		}
		m_Animator.SetTrigger("ExplosionFX");
	}

	public void PlayExplosionEffect()
	{
	}

	public IEnumerator MoveToTarget(Vector3 target, int skin)
	{
		if (skin == 1)
		{
			GetComponent<SkeletonAnimator>().skeleton.SetSkin("Green");
		}
		else
		{
			GetComponent<SkeletonAnimator>().skeleton.SetSkin("Green");
		}
		m_Animator.SetTrigger("Fly");
		GetComponent<MeshRenderer>().sortingOrder = 3;
		float time = 0f;
		Vector3 start = transform.position;
		// In playtest mode time jumps by 1 each frame. Frame one gives t=1 and lands on the
		// target; frame two gives t=2, which Vector3.Lerp clamps to the target, and the loop then
		// ends.
		while (time <= 1f)
		{
			if (GameManager.Instance.BoardInstance.IsPlaytest)
			{
				time += 1f;
			}
			else
			{
				time += Time.deltaTime;
			}
			transform.position = Vector3.Lerp(start, target, time);
			yield return Yielders.EndOfFrame;
		}
		yield return Yielders.EndOfFrame;
	}
}
