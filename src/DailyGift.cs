using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The daily gift: the count of consecutive calendar days played, and one gift a day. A day's gift
/// is new until Showed, which pays its coins once: m_Reward by the day of the week (UIGiftBox's
/// days 1 to 7), and WEEK_PRIZE on the seventh day of every week after the first (the box's Prize1).
/// </summary>
public class DailyGift
{
	public static int[] m_Reward = { 10, 15, 20, 25, 30, 35, 40 };
	public const int WEEK_PRIZE = 50;

	int m_DayCount;
	string m_LastDay;
	string m_GiftDay;

	public DailyGift()
	{
		m_DayCount = PlayerPrefs.GetInt("DailyGiftDayCount", 0);
		m_LastDay = PlayerPrefs.GetString("DailyGiftLastDay", "");
		m_GiftDay = PlayerPrefs.GetString("DailyGiftDay", "");
	}

	public static string DayKey(DateTime day)
	{
		return day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	// Counts today in: one day more when the last day played was yesterday, else a new run of one.
	void CheckDay()
	{
		string today = DayKey(DateTime.Today);
		if (m_LastDay == today)
		{
			return;
		}
		m_DayCount = m_LastDay == DayKey(DateTime.Today.AddDays(-1)) ? m_DayCount + 1 : 1;
		m_LastDay = today;
		PlayerPrefs.SetInt("DailyGiftDayCount", m_DayCount);
		PlayerPrefs.SetString("DailyGiftLastDay", m_LastDay);
	}

	public int GetDayCount()
	{
		CheckDay();
		return m_DayCount;
	}

	public bool HasNewGift()
	{
		CheckDay();
		return m_GiftDay != m_LastDay;
	}

	public void Showed()
	{
		if (!HasNewGift())
		{
			return;
		}
		m_GiftDay = m_LastDay;
		PlayerPrefs.SetString("DailyGiftDay", m_GiftDay);
		int day = (m_DayCount - 1) % 7;
		GameManager.Instance.AddCoin(m_DayCount > 7 && day == 6 ? WEEK_PRIZE : m_Reward[day]);
	}
}
