// Stand-in for Unity's engine (UnityEngine): game objects of the scene graph.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		/// <summary>Made inside Host.BuildAsset (a prefab): not in the scene, no lifecycle calls.</summary>
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			m_IsAsset = Engine.s_AssetDepth > 0;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (!m_IsAsset)
				Engine.s_Objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public string tag { get; set; }
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		/// <summary>Calls OnEnable/Awake or OnDisable on the scripts below when the object's active state in the hierarchy changes.</summary>
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy)
				Engine.ActiveChanged(this, !was);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>Adds the components named by [RequireComponent] first; runs Awake then OnEnable (deferred while a scene is built).</summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			c.OnAdded();
			MonoBehaviour script = c as MonoBehaviour;
			if ((object)script != null)
				Engine.Wake(script);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Puts a component on this object with no lifecycle call.</summary>
		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			MonoBehaviour script = c as MonoBehaviour;
			if ((object)script != null && !m_IsAsset)
				Engine.s_Behaviours.Add(script);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T)
					return (T)(object)c;
			return default(T);
		}

		/// <summary>Depth first from this object; only active objects.</summary>
		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		/// <summary>Depth first from this object; objects inactive in the hierarchy are skipped unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy)
				Collect(this, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
		{
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && c is T)
					found.Add((T)(object)c);
			foreach (Transform child in go.m_Transform.m_Children)
				if (includeInactive || child.m_GameObject.m_ActiveSelf)
					Collect(child.m_GameObject, found, includeInactive);
		}

		/// <summary>Calls methodName on every script of this object (not when inactive); an IEnumerator result runs as a coroutine.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.SendMessage(this, methodName, value, options);
		}

		/// <summary>
		/// An active object by name, or by path ("Stage/Slot 0" matches the end of the object's path,
		/// "/Stage/Slot 0" starts at a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			string last = parts[parts.Length - 1];
			foreach (GameObject go in Engine.s_Objects)
			{
				if (go.m_Destroyed || go.name != last || !go.activeInHierarchy)
					continue;
				Transform t = go.m_Transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.m_Parent;
					match = (object)t != null && t.m_GameObject.name == parts[i];
				}
				if (match && (!rooted || (object)t.m_Parent == null))
					return go;
			}
			return null;
		}

		/// <summary>A primitive with its mesh, a renderer with a default material and a collider (a sphere collider for a sphere, else a box).</summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			Mesh mesh = PrimitiveMeshes.Build(type);
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			Material material = new Material(Shader.Find("Diffuse"));
			material.name = "Default-Diffuse";
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			if (type == PrimitiveType.Sphere)
				go.AddComponent<SphereCollider>();
			else
				go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
