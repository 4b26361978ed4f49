using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A value refilled by m_AmountPerRefill every m_SecondsPerUnit of wall-clock time up to m_MaxValue,
/// as GameManager refills lives, so time with the game closed counts too. The value is saved under
/// the key and the refill clock under key + "Time"; the clock runs only while the value is below
/// its maximum.
/// </summary>
public class TimeRefillUnit
{
	int m_SecondsPerUnit;
	int m_MaxValue;
	int m_AmountPerRefill;
	string m_Key;

	int m_Value;
	DateTime m_LastTimeAdd;

	public TimeRefillUnit(int secondsPerUnit, int maxValue, int amountPerRefill, string key)
	{
		m_SecondsPerUnit = secondsPerUnit;
		m_MaxValue = maxValue;
		m_AmountPerRefill = amountPerRefill;
		m_Key = key;
		m_Value = maxValue;
		m_LastTimeAdd = DateTime.Now;
	}

	public void Load()
	{
		m_Value = PlayerPrefs.GetInt(m_Key, m_MaxValue);
		string time = PlayerPrefs.GetString(m_Key + "Time", "");
		m_LastTimeAdd = time == "" ? DateTime.Now : DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		Update();
	}

	/// <summary>
	/// Adds every refill due since the clock; the clock moves on by whole periods, so the seconds
	/// left over count towards the next one.
	/// </summary>
	public void Update()
	{
		if (m_Value >= m_MaxValue)
		{
			return;
		}
		int refills = (int)((DateTime.Now - m_LastTimeAdd).TotalSeconds / m_SecondsPerUnit);
		if (refills > 0)
		{
			m_Value = Math.Min(m_MaxValue, m_Value + refills * m_AmountPerRefill);
			m_LastTimeAdd = m_LastTimeAdd.AddSeconds((double)refills * m_SecondsPerUnit);
			Save();
		}
	}

	public int GetCurrentValue()
	{
		return m_Value;
	}

	public void Consume()
	{
		if (m_Value <= 0)
		{
			return;
		}
		// The clock was idle while full: the wait for the next refill starts now.
		if (m_Value >= m_MaxValue)
		{
			m_LastTimeAdd = DateTime.Now;
		}
		m_Value--;
		Save();
	}

	/// <summary>
	/// The time left as n fields of base 60, the first unpadded: with n = 3, 7325 s gives "2:02:05".
	/// Zero while full.
	/// </summary>
	public string GetTimeToNextAdd(int n)
	{
		int left = m_Value >= m_MaxValue ? 0 : Math.Max(0, m_SecondsPerUnit - (int)(DateTime.Now - m_LastTimeAdd).TotalSeconds);
		string text = "";
		for (int i = n - 1; i >= 0; i--)
		{
			int unit = (int)Math.Pow(60, i);
			text += text == "" ? (left / unit).ToString() : ":" + (left / unit).ToString("00");
			left %= unit;
		}
		return text;
	}

	void Save()
	{
		PlayerPrefs.SetInt(m_Key, m_Value);
		PlayerPrefs.SetString(m_Key + "Time", m_LastTimeAdd.ToString("o", CultureInfo.InvariantCulture));
	}
}
