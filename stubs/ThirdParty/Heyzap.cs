// Stand-in for the Heyzap ads SDK (namespace Heyzap): Fetch makes an ad available; Show plays it
// out through the display listener a few frames apart ("show", for a rewarded ad
// "incentivized_result_complete", then "hide"), or reports "failed" when none is available.
using System;
using System.Collections;
using UnityEngine;

namespace Heyzap
{
	public class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisher_id, int options) { }
	}

	public class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static readonly HZAd s_Ad = new HZAd("interstitial ad", false);

		public static void Fetch() => s_Ad.m_Available = true;
		public static bool IsAvailable() => s_Ad.m_Available;
		public static void Show() => s_Ad.Show();
		public static void SetDisplayListener(AdDisplayListener listener) => s_Ad.m_Listener = listener == null ? null : new Action<string, string>(listener);
	}

	public class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static readonly HZAd s_Ad = new HZAd("rewarded video ad", true);

		public static void Fetch() => s_Ad.m_Available = true;
		public static bool IsAvailable() => s_Ad.m_Available;
		public static void Show() => s_Ad.Show();
		public static void SetDisplayListener(AdDisplayListener listener) => s_Ad.m_Listener = listener == null ? null : new Action<string, string>(listener);
	}

	/// <summary>One ad type's state, and the hidden object whose frames play the ads out.</summary>
	sealed class HZAd
	{
		const int FramesApart = 3;
		static Runner s_Runner;

		sealed class Runner : MonoBehaviour { }

		readonly string m_Kind;
		readonly bool m_Rewarded;
		internal bool m_Available;
		internal Action<string, string> m_Listener;

		internal HZAd(string kind, bool rewarded)
		{
			m_Kind = kind;
			m_Rewarded = rewarded;
		}

		internal void Show()
		{
			string[] states = !m_Available ? new[] { "failed" }
				: m_Rewarded ? new[] { "show", "incentivized_result_complete", "hide" }
				: new[] { "show", "hide" };
			m_Available = false;
			if (!s_Runner)
			{
				GameObject go = new GameObject("~Heyzap");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<Runner>();
			}
			s_Runner.StartCoroutine(Report(states));
		}

		IEnumerator Report(string[] states)
		{
			foreach (string state in states)
			{
				for (int i = 0; i < FramesApart; i++) yield return null;
				if (state == "show") Debug.Log("Ad shown: " + m_Kind);
				m_Listener?.Invoke(state, "default");
			}
		}
	}
}
