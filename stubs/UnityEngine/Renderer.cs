// Stand-in for Unity's engine (UnityEngine): renderers and mesh filters (bookkeeping; nothing is drawn).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		Material m_Instance;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>The renderer's own copy of the shared material, made on first read ("(Instance)"); a material set here is the renderer's own.</summary>
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (shared == null)
					return null;
				if (!ReferenceEquals(shared, m_Instance))
				{
					m_Instance = new Material(shared);
					m_Instance.name = shared.name + " (Instance)";
					sharedMaterial = m_Instance;
				}
				return m_Instance;
			}
			set
			{
				sharedMaterial = value;
				m_Instance = value;
			}
		}

		internal override void CopyFrom(Component source)
		{
			Renderer r = (Renderer)source;
			m_Enabled = r.m_Enabled;
			m_Materials = (Material[])r.m_Materials.Clone();
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		Mesh m_Own;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		/// <summary>The filter's own copy of the shared mesh, made on first read (a new mesh when there is none); a mesh set here is the filter's own.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
					m_Own = m_Mesh = new Mesh();
				else if (!ReferenceEquals(m_Mesh, m_Own))
					m_Own = m_Mesh = m_Mesh.CloneMesh();
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				m_Own = value;
			}
		}

		internal override void CopyFrom(Component source) { m_Mesh = ((MeshFilter)source).m_Mesh; }
	}
}
