// Stand-in for iTween (global namespace): ScaleTo and MoveTo over game time, each run by an iTween
// component added to the target, as the library does; a new tween of the same kind replaces the old.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool m_Scale;
	Vector3 m_From, m_To;
	float m_Time, m_Passed;
	string m_Ease;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Tweens the local scale to "scale" over "time" seconds (1 by default).</summary>
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, true);

	/// <summary>Tweens the world position to "position" over "time" seconds (1 by default).</summary>
	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, false);

	static void Launch(GameObject target, Hashtable args, bool scale)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.m_Scale == scale) Destroy(old);
		iTween tween = target.AddComponent<iTween>();
		tween.m_Scale = scale;
		tween.m_From = scale ? target.transform.localScale : target.transform.position;
		tween.m_To = (Vector3)Arg(args, scale ? "scale" : "position");
		tween.m_Time = Arg(args, "time") is object time ? Convert.ToSingle(time) : 1f;
		tween.m_Ease = Arg(args, "easeType") as string ?? "easeOutExpo";
	}

	static object Arg(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args)
			if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
		return null;
	}

	void Update()
	{
		m_Passed += Time.deltaTime;
		float t = m_Time > 0 ? Mathf.Clamp01(m_Passed / m_Time) : 1f;
		Vector3 v = Vector3.LerpUnclamped(m_From, m_To, Ease(m_Ease, t));
		if (m_Scale) transform.localScale = v;
		else transform.position = v;
		if (t >= 1f) Destroy(this);
	}

	static float Ease(string easeType, float t)
	{
		switch (easeType)
		{
			case "linear": return t;
			case "easeInSine": return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			default: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		}
	}
}
