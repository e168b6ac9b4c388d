// Stand-in for Unity's engine (UnityEngine): cameras (bookkeeping; nothing is drawn).
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float depth { get; set; }
		/// <summary>The viewport in screen fractions.</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.s_Objects)
				{
					if (go.m_Destroyed || go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		internal override void CopyFrom(Component source)
		{
			base.CopyFrom(source);
			depth = ((Camera)source).depth;
			rect = ((Camera)source).rect;
		}
	}
}
