// Stand-in for Unity's engine (UnityEngine): colliders and collisions (bookkeeping; no physics runs).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		internal override void CopyFrom(Component source) { m_Enabled = ((Collider)source).m_Enabled; }

		/// <summary>The bounds of the object's mesh, if it has one, for fitting a new collider.</summary>
		internal bool MeshBounds(out Bounds bounds)
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			bounds = new Bounds();
			if (filter == null || filter.sharedMesh == null)
				return false;
			bounds = filter.sharedMesh.bounds;
			return true;
		}
	}

	/// <summary>A new box collider fits the object's mesh, as in Unity.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override void OnAdded()
		{
			Bounds b;
			if (MeshBounds(out b))
			{
				center = b.center;
				size = b.size;
			}
		}

		internal override void CopyFrom(Component source)
		{
			base.CopyFrom(source);
			center = ((BoxCollider)source).center;
			size = ((BoxCollider)source).size;
		}
	}

	/// <summary>A new sphere collider encloses the object's mesh, as in Unity.</summary>
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override void OnAdded()
		{
			Bounds b;
			if (MeshBounds(out b))
			{
				center = b.center;
				radius = Mathf.Max(b.extents.x, Mathf.Max(b.extents.y, b.extents.z));
			}
		}

		internal override void CopyFrom(Component source)
		{
			base.CopyFrom(source);
			center = ((SphereCollider)source).center;
			radius = ((SphereCollider)source).radius;
		}
	}

	/// <summary>What OnCollisionEnter receives.</summary>
	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
}
