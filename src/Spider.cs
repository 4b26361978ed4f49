using UnityEngine;

public class Spider : MonoBehaviour {

	public Animator m_Animator;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// The trigger names must match the parameters in the Animator controller.
	/// </summary>
	public void PlayShotAnimation()
	{
		m_Animator.SetTrigger("NetShot");
	}

	public void PlayAppearAnimation()
	{
		m_Animator.SetTrigger("Appear");
	}

	public void PlayHitAnimation()
	{
		m_Animator.SetTrigger("Hit");
	}
}
