using UnityEngine;
using System.Collections;

public class UIPopup : MonoBehaviour {
	private Animator m_Animator;
	private Canvas m_Canvas;
	public bool m_AvoidBackKey = false;
	/// <summary>
	/// Shared count of open popups across all instances. Show adds one and Hide takes one away,
	/// never going below 0.
	/// </summary>
	public static int m_PopupCount = 0;
	private bool m_IsHiding = false;
	void Awake()
	{
		m_Animator = GetComponent<Animator>();
		
		Transform tr = transform;
		// Uses the nearest ancestor named "Canvas". Sorting order is changed only when one is
		// found.
		while(tr.parent!=null)
		{
			if(tr.parent.gameObject.name.Equals("Canvas"))
			{
				m_Canvas = tr.parent.GetComponent<Canvas>();
				break;
			}
			tr = tr.parent;
		}
	}
	void OnEnable()
	{
		m_IsHiding = false;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Every active popup without m_AvoidBackKey reacts, so stacked popups all hide on one
		// Escape press.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!m_AvoidBackKey)
			{
				Hide();
			}
		}	
	}

	public void Show()
	{
		// A popup still hiding is switched off first, which ends its wait and starts its animator
		// again.
		if(m_IsHiding)
		{
			gameObject.SetActive(false);
		}
		gameObject.SetActive(true);
		m_PopupCount++;
		if(m_Canvas)
		{
			m_Canvas.sortingOrder = 20;
		}
	}

	public void Hide ()
	{
		// A popup already hiding is counted off once.
		if(m_IsHiding)
		{
			return;
		}
		m_IsHiding = true;
		m_Animator.SetTrigger("Hide");
		StartCoroutine(WaitAnimationEnded());
		m_PopupCount--;
		if(m_PopupCount<0)
		{
			m_PopupCount=0;
		}
		if(m_Canvas)
		{
			if(m_PopupCount==0)
			{
				// The order drops to 9 only in PlayScene once no popup is open. Elsewhere it stays
				// at 20.
				if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("PlayScene"))
				{
					m_Canvas.sortingOrder = 9;
				}
			}
		}
	}

	IEnumerator WaitAnimationEnded () {

		// Waits for the Hide trigger to enter PanelDisappear, then for that state to finish before
		// deactivating the object.
		while(!m_Animator.GetCurrentAnimatorStateInfo(0).IsName("PanelDisappear"))
		{
			yield return null;
		}
		while(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("PanelDisappear")&& m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime<1)
		{
			yield return null;
		}
		gameObject.SetActive(false);
	}

	public static void ResetPopupCount()
	{
		m_PopupCount = 0;
	}
}
