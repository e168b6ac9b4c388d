// Stand-in for Unity's engine (UnityEngine): the built-in primitive meshes (cube and sphere).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	internal static class PrimitiveMeshes
	{
		const int SphereSegments = 24;
		const int SphereStacks = 16;

		/// <summary>A new mesh for the primitive, unit size and centred at the origin, like Unity's.</summary>
		public static Mesh Build(PrimitiveType type)
		{
			switch (type)
			{
				case PrimitiveType.Cube: return Cube();
				case PrimitiveType.Sphere: return Sphere();
				default: throw new NotSupportedException("Primitive " + type + " is not built here; only Cube and Sphere are.");
			}
		}

		/// <summary>Cube of side 1: four vertices per face (24), two clockwise triangles per face (12), uv 0..1 on each face.</summary>
		static Mesh Cube()
		{
			Vector3[] faceNormals = { Vector3.forward, Vector3.back, Vector3.right, Vector3.left, Vector3.up, Vector3.down };
			Vector3[] faceUps = { Vector3.up, Vector3.up, Vector3.up, Vector3.up, Vector3.forward, Vector3.back };
			Vector3[] vertices = new Vector3[24];
			Vector3[] normals = new Vector3[24];
			Vector2[] uv = new Vector2[24];
			int[] triangles = new int[36];
			for (int f = 0; f < 6; f++)
			{
				Vector3 n = faceNormals[f];
				Vector3 up = faceUps[f];
				// Seen from outside, right and up span the face; Cross(up, right) = n.
				Vector3 right = Vector3.Cross(n, up);
				Vector3 c = n * 0.5f;
				int v = f * 4;
				vertices[v] = c - right * 0.5f - up * 0.5f;
				vertices[v + 1] = c + right * 0.5f - up * 0.5f;
				vertices[v + 2] = c + right * 0.5f + up * 0.5f;
				vertices[v + 3] = c - right * 0.5f + up * 0.5f;
				uv[v] = new Vector2(0f, 0f);
				uv[v + 1] = new Vector2(1f, 0f);
				uv[v + 2] = new Vector2(1f, 1f);
				uv[v + 3] = new Vector2(0f, 1f);
				for (int k = 0; k < 4; k++)
					normals[v + k] = n;
				int t = f * 6;
				triangles[t] = v; triangles[t + 1] = v + 3; triangles[t + 2] = v + 2;
				triangles[t + 3] = v; triangles[t + 4] = v + 2; triangles[t + 5] = v + 1;
			}
			return Make("Cube", vertices, normals, uv, triangles);
		}

		/// <summary>
		/// UV sphere of diameter 1: 24 segments round the y axis, 16 stacks from top to bottom pole,
		/// with a seam column of duplicated vertices so that u runs 0..1 (the seam's two pole
		/// vertices are unused).
		/// </summary>
		static Mesh Sphere()
		{
			int cols = SphereSegments + 1;
			Vector3[] vertices = new Vector3[cols * (SphereStacks + 1)];
			Vector3[] normals = new Vector3[vertices.Length];
			Vector2[] uv = new Vector2[vertices.Length];
			for (int i = 0; i <= SphereStacks; i++)
			{
				float theta = Mathf.PI * i / SphereStacks;
				for (int j = 0; j < cols; j++)
				{
					float phi = 2f * Mathf.PI * j / SphereSegments;
					Vector3 n = new Vector3(Mathf.Sin(theta) * Mathf.Cos(phi), Mathf.Cos(theta), Mathf.Sin(theta) * Mathf.Sin(phi));
					if (i == 0 || i == SphereStacks)
						n = new Vector3(0f, i == 0 ? 1f : -1f, 0f);
					vertices[i * cols + j] = n * 0.5f;
					normals[i * cols + j] = n;
					uv[i * cols + j] = new Vector2((float)j / SphereSegments, 1f - (float)i / SphereStacks);
				}
			}
			List<int> triangles = new List<int>();
			for (int i = 0; i < SphereStacks; i++)
			{
				for (int j = 0; j < SphereSegments; j++)
				{
					int a = i * cols + j, b = a + 1, c = a + cols, d = c + 1;
					// Pole rows have one triangle per quad, on the column's own pole vertex.
					if (i == 0)
						triangles.AddRange(new[] { a, d, c });
					else if (i == SphereStacks - 1)
						triangles.AddRange(new[] { a, b, c });
					else
						triangles.AddRange(new[] { a, b, c, b, d, c });
				}
			}
			return Make("Sphere", vertices, normals, uv, triangles.ToArray());
		}

		static Mesh Make(string name, Vector3[] vertices, Vector3[] normals, Vector2[] uv, int[] triangles)
		{
			Mesh m = new Mesh();
			m.name = name;
			m.vertices = vertices;
			m.normals = normals;
			m.uv = uv;
			m.triangles = triangles;
			return m;
		}
	}
}
