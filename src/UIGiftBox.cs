/*
 * Draws one day of the seven-day gift calendar as past, current or future, based on the global day
 * count passed to SetCurrentDay.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGiftBox : MonoBehaviour 
{
	public GameObject m_StyleTextOn;
	public GameObject m_StyleTextOff;
	public GameObject m_TextAmount;
	public GameObject m_CheckIcon;
	public Image m_BackgroundImage;
	public Sprite m_CurrentDaySprite;
	public int m_Day;

	// Use this for initialization
	void Start () 
	{
		
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void SetCurrentDay(int day)
	{
		int originalDay = m_Day;
		bool isNextZone = false;

		// Folds the count into 1 to 7 and raises this box's label by 7 per week. For example, day
		// 10 becomes 3, so box 5 reads Day 12 and shows as a future day.
		while (day > 7)
		{
			day -= 7;
			originalDay += 7;
			isNextZone = true;
		}

		// From the second week on, the day-7 box switches to the Prize1 object and an amount of
		// 50.
		if ((isNextZone == true) && m_Day == 7)
		{
			transform.Find("Prize").gameObject.SetActive(false);
			transform.Find("Prize1").gameObject.SetActive(true);
            transform.Find("TextAmount").GetComponent<StyleText>().SetText("50");
        }

        m_StyleTextOn.GetComponent<StyleText>().SetText("Day " + originalDay);
        m_StyleTextOff.GetComponent<StyleText>().SetText("Day " + originalDay);

		if (m_Day < day)
		{
			SetAsPastDay();
		}
		else if (m_Day == day)
		{
			SetAsCurrentDay();
		}
		else
		{
			SetAsFutureDay();
		}
	}

	public void SetAsPastDay()
	{
		m_StyleTextOff.SetActive(true);
		m_StyleTextOn.SetActive(false);
		m_TextAmount.SetActive(false);
		m_CheckIcon.SetActive(true);
	}

	public void SetAsFutureDay()
	{
		m_StyleTextOff.SetActive(false);
		m_StyleTextOn.SetActive(true);
		m_TextAmount.SetActive(true);
		m_CheckIcon.SetActive(false);
	}

	/// <summary>
	/// Only the current day changes the background sprite; past and future days leave it as it is.
	/// </summary>
	public void SetAsCurrentDay()
	{
		m_StyleTextOff.SetActive(false);
		m_StyleTextOn.SetActive(true);
		m_TextAmount.SetActive(true);
		m_CheckIcon.SetActive(false);
		m_BackgroundImage.sprite = m_CurrentDaySprite;
	}

}
