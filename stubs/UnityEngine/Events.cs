// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and persistent ones (bound by the
// host through Engine.Bind, and rebound to the copies on Instantiate, as Unity does).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal sealed class PersistentCall
		{
			public Object Target;
			public string Method;
			public object Argument;
		}

		internal List<PersistentCall> m_Persistent = new List<PersistentCall>();

		internal void InvokePersistent()
		{
			foreach (PersistentCall call in m_Persistent.ToArray())
			{
				if (!call.Target) continue;
				int args = call.Argument == null ? 0 : 1;
				MethodInfo m = Engine.FindMethod(call.Target.GetType(), call.Method, args)
					?? (args == 0 ? Engine.FindMethod(call.Target.GetType(), call.Method, 1) : null);
				if (m == null) { Debug.LogError("Missing method " + call.Method + " on " + call.Target.name); continue; }
				object[] values = m.GetParameters().Length == 0 ? null : new[] { call.Argument ?? DefaultOf(m.GetParameters()[0]) };
				Engine.Invoke(call.Target, m, values);
			}
		}

		static object DefaultOf(ParameterInfo p) => p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null);

		internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (PersistentCall call in m_Persistent)
			{
				Object target = call.Target != null && map.TryGetValue(call.Target, out Object m) ? m : call.Target;
				copy.m_Persistent.Add(new PersistentCall { Target = target, Method = call.Method, Argument = call.Argument });
			}
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_Listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => m_Listeners.Add(call);
		/// <summary>
		/// If the same listener was added more than once, this stub removes only its first entry,
		/// whereas Unity's RemoveListener removes every registered call with that target and
		/// method.
		/// </summary>
		public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);

		public void Invoke()
		{
			InvokePersistent();
			// As Unity does, a listener whose object was destroyed is skipped.
			foreach (UnityAction a in m_Listeners.ToArray())
				if (!(a.Target is Object o) || o) a();
		}
	}
}
