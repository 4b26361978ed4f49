// Stand-in for LeanTween (global namespace): move, rotate and scale tweens over game time with the
// named easings and a completion callback, run by one hidden "~LeanTween" object as the library does.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only four easings exist in this stub; LeanTween's own LeanTweenType has many more, so code that
/// names any other easing will not compile against it.
/// </summary>
public enum LeanTweenType { linear, easeInOutQuad, easeInSine, easeOutBounce }

public class LTDescr
{
	internal GameObject m_Target;
	internal Vector3 m_From, m_To;
	internal float m_Time, m_Passed;
	internal Action<Transform, Vector3> m_Apply;
	internal LeanTweenType m_Ease = LeanTweenType.linear;
	internal Action<object> m_OnComplete;
	internal object m_OnCompleteParam;

	public LTDescr setEase(LeanTweenType easeType)
	{
		m_Ease = easeType;
		return this;
	}

	public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam)
	{
		m_OnComplete = onComplete;
		m_OnCompleteParam = onCompleteParam;
		return this;
	}
}

public class LeanTween : MonoBehaviour
{
	static LeanTween s_Runner;
	static readonly List<LTDescr> s_Tweens = new List<LTDescr>();

	/// <summary>Tweens the world position.</summary>
	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
		=> Add(gameObject, gameObject.transform.position, to, time, (t, v) => t.position = v);

	/// <summary>Tweens the euler angles, each the short way round.</summary>
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		Vector3 from = gameObject.transform.eulerAngles;
		to = new Vector3(Closest(from.x, to.x), Closest(from.y, to.y), Closest(from.z, to.z));
		return Add(gameObject, from, to, time, (t, v) => t.eulerAngles = v);
	}

	/// <summary>Tweens the local scale.</summary>
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
		=> Add(gameObject, gameObject.transform.localScale, to, time, (t, v) => t.localScale = v);

	static float Closest(float from, float to)
	{
		float d = ((to - from) % 360f + 540f) % 360f - 180f;
		return from + d;
	}

	static LTDescr Add(GameObject target, Vector3 from, Vector3 to, float time, Action<Transform, Vector3> apply)
	{
		if (!s_Runner)
		{
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			s_Runner = go.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr { m_Target = target, m_From = from, m_To = to, m_Time = time, m_Apply = apply };
		s_Tweens.Add(d);
		return d;
	}

	void Update()
	{
		foreach (LTDescr d in s_Tweens.ToArray())
		{
			if (!d.m_Target)
			{
				s_Tweens.Remove(d);
				continue;
			}
			d.m_Passed += Time.deltaTime;
			float t = d.m_Time > 0 ? Mathf.Clamp01(d.m_Passed / d.m_Time) : 1f;
			d.m_Apply(d.m_Target.transform, Vector3.LerpUnclamped(d.m_From, d.m_To, Ease(d.m_Ease, t)));
			if (t < 1f) continue;
			s_Tweens.Remove(d);
			d.m_OnComplete?.Invoke(d.m_OnCompleteParam);
		}
	}

	static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default: return t;
		}
	}
}
