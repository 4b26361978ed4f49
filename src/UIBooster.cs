using UnityEngine;
using UnityEngine.UI;

public class UIBooster : MonoBehaviour 
{
	// The number of this booster left
	private Text m_NumberText;

	// The UI of plus sign (+)
	private Text m_PlusText;

	// Is this booster seleted?
	private bool m_IsSelected;

	public bool IsSelected
	{
		get { return m_IsSelected; }
	}
	
	void Awake()
	{
		// Get the ui components
		m_NumberText = transform.Find("Image1/Text").GetComponent<Text>();
		m_PlusText = transform.Find("Image1/TextPlus").GetComponent<Text>();
	}

	// Use this for initialization
	void Start () 
	{
		// Checked only once at start, so unlocking later does not show an already hidden booster.
		if (GameManager.Instance.IsBoostUnlocked() == false)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	// Set number of boosters left
	public void SetBoosterLeft(int num)
	{
		// Zero or negative counts show the plus sign instead of a number.
		if (num > 0)
		{
			m_NumberText.gameObject.SetActive(true);
			m_NumberText.text = "" + num;
			m_PlusText.gameObject.SetActive(false); 
		}
		else
		{
			m_NumberText.gameObject.SetActive(false);
			m_PlusText.gameObject.SetActive(true);
		}
	}

	// When the boost is selected
	public void OnSelect()
	{
        SoundManager.Instance.PlayButtonClick();
        m_IsSelected = true;
		GetComponent<Animator>().Play("btnBoostSelfi", 0);
	}

	// When the boost is de-selected
	public void OnDeSelect()
	{
        SoundManager.Instance.PlayButtonClick();
        // Only the selected boost can be de-selected
        if (m_IsSelected)
		{
			GetComponent<Animator>().Play("btnBoostIdle", 0);
			m_IsSelected = false;
		}
	}
}
