// Stand-in for the engine's UnityEngine.Component (SKELETON: the object-model helper implements it).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get { throw new NotImplementedException(); } }
		public Transform transform { get { throw new NotImplementedException(); } }
		public string tag { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

		public T GetComponent<T>() { throw new NotImplementedException(); }
		public Component GetComponent(Type type) { throw new NotImplementedException(); }
		public Component GetComponent(string type) { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
		public T GetComponentInParent<T>() { throw new NotImplementedException(); }
		public T[] GetComponents<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public void SendMessage(string methodName) { throw new NotImplementedException(); }
		public void SendMessage(string methodName, object value) { throw new NotImplementedException(); }
		public void BroadcastMessage(string methodName) { throw new NotImplementedException(); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; }
		public bool isActiveAndEnabled { get { throw new NotImplementedException(); } }
	}
}
