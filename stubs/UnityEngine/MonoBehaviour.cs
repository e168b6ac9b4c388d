// Stand-in for Unity's engine (UnityEngine): MonoBehaviour scripts and coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		/// <summary>OnEnable has run and OnDisable not since (enabled and active).</summary>
		internal bool m_Live;
		internal bool m_Started;
		internal ScriptMessages m_Messages;

		/// <summary>Runs the routine to its first yield now, then on later frames as it asks.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.PickMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Engine.Error("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = Engine.Invoke(this, m, m.GetParameters().Length == 1 ? new object[] { value } : null) as IEnumerator;
			return Engine.StartCoroutine(this, routine, methodName);
		}

		/// <summary>Stops the coroutines this script started by that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.s_Coroutines)
				if (ReferenceEquals(c.m_Owner, this) && c.m_MethodName == methodName)
					c.m_Done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.s_Coroutines)
				if (ReferenceEquals(c.m_Owner, this))
					c.m_Done = true;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;
		internal int m_LastFrame;
		internal double m_ResumeAt;
		internal Coroutine m_WaitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
		}
	}

	/// <summary>Waits that many seconds of the simulated clock.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}
