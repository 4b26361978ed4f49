/*
 * Runs the cookie mission. Each cracked cookie is flown to the dish icon in the in-game UI and
 * then counted. The twin character is then fed or, once the count reaches the target, finished.
 * Setup binds the dish, its quantity text and its Order component by fixed child paths and hides
 * the shared order bar. The board's FishFlying counter stays raised for the length of each flight.
 * Both twin renderers get their assigned materials in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class CookieMode : MonoBehaviour {
	
	private GameObject m_CookieDish;
	public Twin m_Twin1;

	private int m_Target;
	private int m_Cracked;

	private Transform m_TargetDish;
	private Text m_CrackedText;

	public GameObject m_Alice;

	public Order m_CookieOrder;

	public MeshRenderer m_TwinRenderer;
	public MeshRenderer m_Twin2Renderer;

	public Material m_Twin1Mat;
	public Material m_Twin2Mat;
	/*
	 * Mission Handling
	 */

	public int Target {
		get { return m_Target; }
		set { m_Target = value; }
	}

	public int Cracked {
		get { return m_Cracked; }
		set { m_Cracked = value; }
	}

	void Start() {
		Setup ();
		RefreshCrackedText ();

		m_TwinRenderer.material = m_Twin1Mat;
		m_Twin2Renderer.material = m_Twin2Mat;
	}

	void Setup() {
		Transform t = GameManager.Instance.UIIngameInstance.transform;
		m_CookieDish = t.Find ("CookieDish").gameObject;

		m_TargetDish = t.Find ("CookieDish/Cookie/Image");
		m_CrackedText = t.Find ("CookieDish/Cookie/Quantity").GetComponent<Text>();
		m_CookieDish.gameObject.SetActive (true);

		m_CookieOrder = t.Find("CookieDish/Cookie").GetComponent<Order>();
		t.transform.Find ("OrderBar").gameObject.SetActive (false);
	}

	void LateUpdate() {
		// Every frame, a renderer whose material name lacks "TWIN" is given its twin's material again.
		if (!m_TwinRenderer.material.name.Contains ("TWIN")) {
			Debug.Log ("A1");
			m_TwinRenderer.material = m_Twin1Mat;
		}

		if (!m_Twin2Renderer.material.name.Contains ("TWIN")) {			
			Debug.Log ("A2");
			m_Twin2Renderer.material = m_Twin2Mat;
		}
	}
	public void Enable() {
		gameObject.SetActive (true);
	}

	public void HandleCookieCrack(Cookie cookie) {
		StartCoroutine (MoveCookieToDish (cookie));
	}

	IEnumerator MoveCookieToDish(Cookie cookie) {
		float maxVelocity = 13;
		float maxMass = 20f;
		float distanceToReduceMass = 8;

		float mass = maxMass;
		Vector3 velocity = Vector3.up * maxVelocity * UnityEngine.Random.Range (0.5f, 1.5f);
		float angle = -90;
		velocity = Quaternion.Euler (0, 0, angle) * velocity;
		Vector3 target = m_TargetDish.position;
		// Raised before the flight and lowered after it, so the counter equals the number of
		// cookies currently travelling.
		GameManager.Instance.BoardInstance.FishFlying++;
		// In playtest the cookie is placed on the dish at once, and only one frame passes.
		if (!GameManager.Instance.BoardInstance.IsPlaytest) {
			yield return StartCoroutine (cookie.GetComponent<Flyer> ().FlyToTargetOneSide (target));
		} else {
			cookie.transform.position = target;
			yield return Yielders.EndOfFrame;
		}
		GameManager.Instance.BoardInstance.FishFlying--;
		m_Cracked++;	
		RefreshCrackedText ();
		SoundManager.Instance.PlayCookieCollected ();
		// The completion check runs after counting. The cookie that meets the target therefore
		// triggers the dish exit, the finish trigger and the win effect instead of a feed.
		if (IsCompleted ()) {
			m_CookieDish.GetComponent<Animator> ().SetTrigger ("DisAppear");
			m_Twin1.SetFinishTrigger ();
			GameManager.Instance.MissionMgrInstance.PlayWinEffect ();
		} else {
			m_Twin1.Feed ();
		}
		// The cookie goes back to the pool only after all its effects have run.
		SimplePool.Despawn (cookie.gameObject);
		yield return Yielders.EndOfFrame;
	}

	public void SetTarget(int target) {
		m_Target = target;
		m_Cracked = 0;
		RefreshCrackedText ();
	}

	public void RefreshCrackedText() {
		if (m_CrackedText != null)
			m_CrackedText.text = (m_Target - m_Cracked).ToString();

		if (m_CookieOrder != null)
			m_CookieOrder.Hightlight ();
	}

	public bool IsCompleted() {
		// True only when the two counts are exactly equal.
		return (m_Target == m_Cracked);
	}

	public void RunOutOfMoves() {
		m_Twin1.SetFailTrigger ();
	}

	public void HideDishes() {
		m_TargetDish.gameObject.SetActive (false);
	}

	public void ShowDished() {
		m_TargetDish.gameObject.SetActive (true);
	}

	public int GetFomationScore(Fomation fm) {
		return GameManager.Instance.BoardInstance.GetCookieScore (fm);
	}

	public void PlayWinAnimation() {
		m_Alice.gameObject.SetActive (true);
	}

	public float GetProgress(){
		// A target of 0 gives NaN or infinity from the float division.
		return (float)m_Cracked / (float)m_Target;
	}
}
