// Stand-in for Unity's engine (UnityEngine): components attached to game objects, and Behaviour (enabled).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.transform; } }
		public override string name
		{
			get { return (object)m_GameObject == null ? base.name : m_GameObject.name; }
			set { if ((object)m_GameObject == null) base.name = value; else m_GameObject.name = value; }
		}
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public Animation animation { get { return m_GameObject.animation; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>Copies the engine's own state of source (a component of the same type) for Instantiate.</summary>
		internal virtual void CopyFrom(Component source) { }

		/// <summary>Called when AddComponent adds this component (not for Instantiate's copies).</summary>
		internal virtual void OnAdded() { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		/// <summary>Turning a script on or off calls its OnEnable or OnDisable when its object is active.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				MonoBehaviour script = this as MonoBehaviour;
				if ((object)script == null)
					return;
				if (value)
					Engine.Wake(script);
				else
					Engine.Sleep(script);
			}
		}

		internal override void CopyFrom(Component source) { m_Enabled = ((Behaviour)source).m_Enabled; }
	}
}
