using UnityEngine;

/// <summary>
/// The chicken on a chicken tile. Its Animator takes the bool "IsRunning", the float "Blend" (the
/// direction: 1 left, 2 up, 3 right, 4 down) and the trigger "Finish" on reaching home.
/// </summary>
public class Chicken : MonoBehaviour
{
	public Animator m_Animator;

	public void StartRun()
	{
		m_Animator.SetBool("IsRunning", true);
	}

	public void SetDirection(int direction)
	{
		m_Animator.SetFloat("Blend", direction);
	}

	public void PlayFinish()
	{
		m_Animator.SetBool("IsRunning", false);
		m_Animator.SetTrigger("Finish");
	}
}
