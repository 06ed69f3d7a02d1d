// Stand-in for the engine's UnityEngine.GameObject (SKELETON: the object-model helper implements it).
using System;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public GameObject() { throw new NotImplementedException(); }
		public GameObject(string name) { throw new NotImplementedException(); }
		public GameObject(string name, params Type[] components) { throw new NotImplementedException(); }

		public Transform transform { get { throw new NotImplementedException(); } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { throw new NotImplementedException(); } }
		public bool activeInHierarchy { get { throw new NotImplementedException(); } }

		public void SetActive(bool value) { throw new NotImplementedException(); }
		public T AddComponent<T>() where T : Component { throw new NotImplementedException(); }
		public Component AddComponent(Type componentType) { throw new NotImplementedException(); }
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
		public void SendMessage(string methodName, object value, SendMessageOptions options) { throw new NotImplementedException(); }
		public void BroadcastMessage(string methodName) { throw new NotImplementedException(); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { throw new NotImplementedException(); }
		public static GameObject Find(string name) { throw new NotImplementedException(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
