/*
 * Forwards running, facing, hit, stun and health commands to Animator parameters: IsRunning and
 * Blend for running and direction, Hit as a trigger, IsStunning and HP set directly.
 */
using UnityEngine;

public class GiftBox : MonoBehaviour {

	public Animator m_Animator;

	void Start () {
	}
	
	void Update () {
	}

	public void StartRun(int direction){
		m_Animator.SetBool ("IsRunning", true);
		m_Animator.SetFloat ("Blend", direction);
	}

	public void StopRun(){
		m_Animator.SetBool ("IsRunning", false);
	}

	public void SetDirection(int direction){
		m_Animator.SetFloat ("Blend", direction);
	}

	public void Hit(){
		m_Animator.SetTrigger ("Hit");
	}

	public void SetStun(bool value){
		m_Animator.SetBool ("IsStunning", value);
	}

	public void SetHP(int value){
		m_Animator.SetInteger ("HP", value);
	}
}
