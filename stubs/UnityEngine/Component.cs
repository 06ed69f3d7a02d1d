// Stand-in for the engine's UnityEngine.Component and Behaviour: a component belongs to one
// GameObject and forwards gameObject, transform, tag, the GetComponent family and the messages to
// it. Behaviour.enabled calls OnEnable/OnDisable on a MonoBehaviour of an active object.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform
		{
			get { return (object)m_GameObject == null ? null : m_GameObject.transform; }
		}

		public string tag
		{
			get { return (object)m_GameObject == null ? null : m_GameObject.tag; }
			set { if ((object)m_GameObject != null) m_GameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return (object)m_GameObject == null ? default(T) : m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return (object)m_GameObject == null ? null : m_GameObject.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return (object)m_GameObject == null ? null : m_GameObject.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return (object)m_GameObject == null ? default(T) : m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponents<T>()
		{
			return (object)m_GameObject == null ? new T[0] : m_GameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return (object)m_GameObject == null ? new T[0] : m_GameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return (object)m_GameObject == null ? new T[0] : m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			if ((object)m_GameObject != null) m_GameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			if ((object)m_GameObject != null) m_GameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				// Only a MonoBehaviour is told of the change. Disabling this stub's AudioSource
				// leaves isPlaying set, while in Unity a disabled AudioSource stops playing.
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null)
					EngineScene.EnabledChanged(behaviour);
			}
		}
	}
}
