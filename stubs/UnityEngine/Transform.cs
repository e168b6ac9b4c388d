// Stand-in for Unity's engine (UnityEngine): Transform, the scene graph's position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	/// <summary>
	/// Local position, rotation and scale relative to the parent; world values compose through the
	/// parents (point = parent.TransformPoint(localPosition + localRotation * (localScale * p))).
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		/// <summary>The world scale once the world rotation is taken out (exact without skew), as Unity gives it.</summary>
		public Vector3 lossyScale
		{
			get
			{
				if ((object)m_Parent == null)
					return m_LocalScale;
				return ScaleIn(Quaternion.Inverse(rotation), WorldVector(Vector3.right), WorldVector(Vector3.up), WorldVector(Vector3.forward));
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count)
				throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		/// <summary>A child by name, or by path below this transform ("Eye/Eye White"); inactive children too.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.m_GameObject.name == part)
					{
						found = child;
						break;
					}
				}
				if ((object)found == null)
					return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			return Unscale(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		/// <summary>Rotates a direction into world space (scale is not applied).</summary>
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		/// <summary>Moves along the object's own axes (Space.Self, rotation only) or the world's.</summary>
		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.World)
				position += translation;
			else
				position += TransformDirection(translation);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

		/// <summary>Rotates by Euler angles (Z, X then Y) about the object's own axes (Space.Self) or the world's.</summary>
		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion r = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * r;
			else
				rotation = r * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++)
				yield return m_Children[i];
		}

		/// <summary>
		/// Moves this transform under parent (the end of its children). With worldPositionStays the
		/// world pose is kept: position and rotation exactly, scale as the diagonal of the new local
		/// rotation-and-scale, as Unity does. Scripts below get OnEnable/OnDisable when the move
		/// changes whether they are active.
		/// </summary>
		internal void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_Parent))
				return;
			for (Transform t = parent; (object)t != null; t = t.m_Parent)
				if (ReferenceEquals(t, this))
					return;
			bool wasActive = m_GameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 wx = WorldVector(Vector3.right), wy = WorldVector(Vector3.up), wz = WorldVector(Vector3.forward);
			if ((object)m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if ((object)parent != null)
				parent.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				if ((object)parent != null)
				{
					wx = parent.LocalVector(wx);
					wy = parent.LocalVector(wy);
					wz = parent.LocalVector(wz);
				}
				m_LocalScale = ScaleIn(Quaternion.Inverse(m_LocalRotation), wx, wy, wz);
			}
			if (wasActive != m_GameObject.activeInHierarchy)
				Engine.ActiveChanged(m_GameObject, !wasActive);
		}

		/// <summary>A vector through this transform's rotation and scale and its parents' (no translation).</summary>
		internal Vector3 WorldVector(Vector3 v)
		{
			Vector3 w = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
			return (object)m_Parent == null ? w : m_Parent.WorldVector(w);
		}

		/// <summary>The inverse of WorldVector.</summary>
		internal Vector3 LocalVector(Vector3 v)
		{
			Vector3 p = (object)m_Parent == null ? v : m_Parent.LocalVector(v);
			return Unscale(Quaternion.Inverse(m_LocalRotation) * p, m_LocalScale);
		}

		static Vector3 ScaleIn(Quaternion inverseRotation, Vector3 x, Vector3 y, Vector3 z)
		{
			return new Vector3((inverseRotation * x).x, (inverseRotation * y).y, (inverseRotation * z).z);
		}

		static Vector3 Unscale(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		internal override void CopyFrom(Component source)
		{
			Transform t = (Transform)source;
			m_LocalPosition = t.m_LocalPosition;
			m_LocalRotation = t.m_LocalRotation;
			m_LocalScale = t.m_LocalScale;
		}
	}
}
