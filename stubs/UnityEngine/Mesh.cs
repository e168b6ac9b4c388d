// Stand-in for Unity's engine (UnityEngine): mesh data (vertices, triangles, normals, uv, tangents, bounds).
// MeshFilter.mesh makes its own copy with the internal Mesh.CloneMesh().
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_Uv = new Vector2[0];
		int[] m_Triangles = new int[0];
		Bounds m_Bounds;

		public Mesh() { name = ""; }

		public int vertexCount { get { return m_Vertices.Length; } }

		/// <summary>
		/// Getters return copies, as Unity's do. A new vertex count resizes the other per-vertex
		/// arrays; fewer vertices than the triangles use is refused with an error.
		/// </summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				Vector3[] v = value ?? new Vector3[0];
				if (MaxIndex(m_Triangles) >= v.Length)
				{
					Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
					return;
				}
				if (v.Length != m_Vertices.Length)
				{
					if (m_Normals.Length > 0) Array.Resize(ref m_Normals, v.Length);
					if (m_Tangents.Length > 0) Array.Resize(ref m_Tangents, v.Length);
					if (m_Uv.Length > 0) Array.Resize(ref m_Uv, v.Length);
				}
				m_Vertices = (Vector3[])v.Clone();
			}
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { if (CheckChannel(value, "normals")) m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector4[] tangents
		{
			get { return (Vector4[])m_Tangents.Clone(); }
			set { if (CheckChannel(value, "tangents")) m_Tangents = value == null ? new Vector4[0] : (Vector4[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { if (CheckChannel(value, "uv")) m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		/// <summary>Three vertex indices per triangle. Setting them recalculates the bounds, as in Unity.</summary>
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set
			{
				int[] t = value ?? new int[0];
				if (t.Length % 3 != 0)
				{
					Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
					return;
				}
				for (int i = 0; i < t.Length; i++)
				{
					if (t[i] < 0 || t[i] >= m_Vertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + m_Vertices.Length);
						return;
					}
				}
				m_Triangles = (int[])t.Clone();
				RecalculateBounds();
			}
		}

		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		/// <summary>Drops every vertex array, the triangles and the bounds.</summary>
		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Tangents = new Vector4[0];
			m_Uv = new Vector2[0];
			m_Triangles = new int[0];
			m_Bounds = new Bounds();
		}

		/// <summary>Box around the vertices (zero box when there are none).</summary>
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				lo = Vector3.Min(lo, m_Vertices[i]);
				hi = Vector3.Max(hi, m_Vertices[i]);
			}
			m_Bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		/// <summary>
		/// Per-vertex normals: each triangle adds its area-weighted face normal to its three
		/// vertices (clockwise triangles face the viewer, as in Unity), then each sum is normalised.
		/// </summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>A separate mesh with the same data, named "&lt;name&gt; Instance" like Unity's per-filter copies.</summary>
		internal Mesh CloneMesh()
		{
			Mesh m = new Mesh();
			m.name = name + " Instance";
			m.m_Vertices = (Vector3[])m_Vertices.Clone();
			m.m_Normals = (Vector3[])m_Normals.Clone();
			m.m_Tangents = (Vector4[])m_Tangents.Clone();
			m.m_Uv = (Vector2[])m_Uv.Clone();
			m.m_Triangles = (int[])m_Triangles.Clone();
			m.m_Bounds = m_Bounds;
			return m;
		}

		bool CheckChannel(Array value, string channel)
		{
			if (value == null || value.Length == 0 || value.Length == m_Vertices.Length)
				return true;
			Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
			return false;
		}

		static int MaxIndex(int[] t)
		{
			int max = -1;
			for (int i = 0; i < t.Length; i++)
				if (t[i] > max) max = t[i];
			return max;
		}
	}
}
