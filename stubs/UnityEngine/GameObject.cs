// Stand-in for Unity's engine (UnityEngine): game objects of the scene graph.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		public GameObject() { name = "New Game Object"; }
		public GameObject(string name) { this.name = name; }
		public Transform transform { get; internal set; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get; private set; } = true;
		public T GetComponent<T>() where T : class { return null; }
		public T AddComponent<T>() where T : Component { return null; }
		public void SetActive(bool value) { activeSelf = value; }
	}

	public class Transform : Component
	{
	}
}
