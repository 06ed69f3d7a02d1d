// Stand-in for the engine's UnityEngine.MonoBehaviour and its coroutines (Coroutine, WaitForSeconds,
// WaitForEndOfFrame). The engine calls a behaviour's Awake, OnEnable, Start, Update, LateUpdate,
// OnGUI, OnDisable and OnDestroy by name (EngineScene, EngineMessages); coroutines are stepped by
// the stand-in's frame loop (EngineCoroutines, EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableCalled;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null");
				return null;
			}
			return EngineCoroutines.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = EngineMessages.Find(GetType(), methodName, 0);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = EngineMessages.Invoke(method, this, null) as IEnumerator;
			if (routine == null)
				return null;
			return EngineCoroutines.Start(this, routine);
		}

		public void StopAllCoroutines()
		{
			EngineCoroutines.StopAll(this);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal EngineCoroutines.Wait m_Wait;
		internal int m_YieldFrame;
		internal double m_ResumeAt;
		internal Coroutine m_WaitingFor;
		internal List<Coroutine> m_Waiters;
		internal bool m_Done;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
