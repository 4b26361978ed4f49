using UnityEngine;

/// <summary>
/// The blast of a special candy. Its Animator has the states "LongExplosion" (along a row; rotated
/// for a column; the int "Color" is the candy colour) and "BigExplosion"; the blast grows out over
/// its first moments. Board puts it back in the pool.
/// </summary>
public class Explosion : MonoBehaviour
{
	public void PlayLongExplosion(int type)
	{
		Animator animator = GetComponent<Animator>();
		animator.SetInteger("Color", type);
		animator.Play("LongExplosion");
		transform.localScale = new Vector3(0, 1, 1);
		LeanTween.scale(gameObject, Vector3.one, 0.2f);
	}

	public void PlayBigExplosion()
	{
		GetComponent<Animator>().Play("BigExplosion");
		transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, Vector3.one, 0.3f);
		SoundManager.Instance.PlayWrappedExplosion();
	}
}
