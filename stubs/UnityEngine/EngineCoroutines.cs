// The stand-in's coroutine scheduler (not an engine name): steps the engine's coroutines the way
// the engine does. A coroutine runs at once up to its first yield; then, by what it yields: null or
// anything unknown resumes next frame after Update; WaitForSeconds in the first frame whose game
// time has reached the wait; WaitForEndOfFrame after LateUpdate and OnGUI; a nested IEnumerator runs
// as a sub-coroutine; a Coroutine resumes the waiting one when it completes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class EngineCoroutines
	{
		internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Coroutine }

		// Slack for comparing accumulated game time with a wait's end (the clock is a sum of steps).
		private const double TimeSlack = 1e-6;

		private static readonly List<Coroutine> running = new List<Coroutine>();
		private static List<Coroutine> endOfFrame = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (Object.IsDead(owner) || !EngineScene.IsLive(owner.m_GameObject))
			{
				string goName = (object)owner.m_GameObject == null ? "" : owner.m_GameObject.name;
				Debug.LogError("Coroutine couldn't be started because the the game object '" + goName + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Stack.Push(routine);
			owner.m_Coroutines.Add(c);
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			if (c.m_Done)
				return;
			c.m_Done = true;
			c.m_Wait = Wait.None;
			c.m_Stack.Clear();
			if (c.m_Owner != null)
				c.m_Owner.m_Coroutines.Remove(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			if (owner.m_Coroutines.Count == 0)
				return;
			foreach (Coroutine c in owner.m_Coroutines.ToArray())
				Stop(c);
			owner.m_Coroutines.Clear();
		}

		private static void Finish(Coroutine c)
		{
			Stop(c);
			if (c.m_Waiters == null)
				return;
			List<Coroutine> waiters = c.m_Waiters;
			c.m_Waiters = null;
			foreach (Coroutine w in waiters)
			{
				if (!w.m_Done && w.m_Wait == Wait.Coroutine && w.m_WaitingFor == c)
				{
					w.m_WaitingFor = null;
					Step(w);
				}
			}
		}

		private static void Step(Coroutine c)
		{
			c.m_Wait = Wait.None;
			while (true)
			{
				if (c.m_Done)
					return;
				if (c.m_Stack.Count == 0)
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_Done)
					return;
				if (!more)
				{
					c.m_Stack.Pop();
					continue;
				}
				object yielded = top.Current;
				IEnumerator nested = yielded as IEnumerator;
				if (nested != null)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				Coroutine other = yielded as Coroutine;
				if (other != null)
				{
					if (other.m_Done)
						continue;
					c.m_Wait = Wait.Coroutine;
					c.m_WaitingFor = other;
					if (other.m_Waiters == null)
						other.m_Waiters = new List<Coroutine>();
					other.m_Waiters.Add(c);
					return;
				}
				c.m_YieldFrame = Time.frameCount;
				WaitForSeconds seconds = yielded as WaitForSeconds;
				if (seconds != null)
				{
					c.m_Wait = Wait.Seconds;
					c.m_ResumeAt = Time.s_Time + seconds.m_Seconds;
					return;
				}
				if (yielded is WaitForEndOfFrame)
				{
					c.m_Wait = Wait.EndOfFrame;
					endOfFrame.Add(c);
					return;
				}
				c.m_Wait = Wait.NextFrame;
				return;
			}
		}

		/// <summary>Resumes the coroutines waiting for the next frame or for a WaitForSeconds that is due.</summary>
		internal static void ResumeAfterUpdate()
		{
			int frame = Time.frameCount;
			int count = running.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine c = running[i];
				if (c.m_Done || c.m_YieldFrame >= frame)
					continue;
				if (c.m_Wait == Wait.NextFrame)
					Step(c);
				else if (c.m_Wait == Wait.Seconds && Time.s_Time + TimeSlack >= c.m_ResumeAt)
					Step(c);
			}
		}

		/// <summary>Resumes the coroutines that yielded WaitForEndOfFrame before this point of the frame.</summary>
		internal static void ResumeEndOfFrame()
		{
			if (endOfFrame.Count == 0)
				return;
			List<Coroutine> due = endOfFrame;
			endOfFrame = new List<Coroutine>();
			foreach (Coroutine c in due)
				if (!c.m_Done && c.m_Wait == Wait.EndOfFrame)
					Step(c);
		}

		internal static void Compact()
		{
			running.RemoveAll(IsDone);
		}

		private static bool IsDone(Coroutine c) { return c.m_Done; }

		internal static void Clear()
		{
			foreach (Coroutine c in running)
				Stop(c);
			running.Clear();
			endOfFrame.Clear();
		}
	}
}
