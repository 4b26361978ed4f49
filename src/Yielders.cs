using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared yield instructions, so coroutines do not allocate a new one on every wait. A
/// WaitForSeconds holds only its duration, so one instance per duration serves every caller.
/// </summary>
public static class Yielders
{
	static WaitForEndOfFrame m_EndOfFrame = new WaitForEndOfFrame();
	static Dictionary<float, WaitForSeconds> m_TimeInterval = new Dictionary<float, WaitForSeconds>();

	public static WaitForEndOfFrame EndOfFrame
	{
		get { return m_EndOfFrame; }
	}

	public static WaitForSeconds Get(float seconds)
	{
		WaitForSeconds wait;
		if (!m_TimeInterval.TryGetValue(seconds, out wait))
		{
			wait = new WaitForSeconds(seconds);
			m_TimeInterval.Add(seconds, wait);
		}
		return wait;
	}
}
