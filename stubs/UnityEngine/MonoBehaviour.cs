// Stand-in for the engine's UnityEngine.MonoBehaviour (SKELETON: the object-model helper implements it).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { throw new NotImplementedException(); }
		public Coroutine StartCoroutine(string methodName) { throw new NotImplementedException(); }
		public void StopCoroutine(IEnumerator routine) { throw new NotImplementedException(); }
		public void StopCoroutine(Coroutine routine) { throw new NotImplementedException(); }
		public void StopCoroutine(string methodName) { throw new NotImplementedException(); }
		public void StopAllCoroutines() { throw new NotImplementedException(); }
		public void Invoke(string methodName, float time) { throw new NotImplementedException(); }
		public void CancelInvoke() { throw new NotImplementedException(); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		public WaitForSeconds(float seconds) { }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
