/*
 * Builds one mesh as the weighted blend of several source meshes, and blends their named attach
 * points the same way. RecalculateMesh drives the work: it takes the triangles from the first
 * source that has a mesh, and sums each source's world-space vertex positions and UVs scaled by
 * its weight. It then rebuilds normals, tangents, the bounds and the attach points, in that order.
 * Attach point offsets are weighted sums, and directions are blended as sign-aligned quaternions.
 * Sources must share a vertex count, and RecalculateMesh does not normalize the weights;
 * NormalizeWeights does that when called.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class MorphShape : MonoBehaviour 
{
	[System.Serializable]
	public class OriginalShape
	{
		/// <summary>
		/// Either this object or one of its direct children must carry a MeshFilter to count as a
		/// source.
		/// </summary>
		public GameObject m_shape;
		public AttachPoints m_aps;
		/// <summary>
		/// Used as given when summing, so the blend is an average only when all weights add up to
		/// 1.
		/// </summary>
		public float m_weight;
	}

	public OriginalShape[] m_originalShapes;

	public AttachPoints m_aps;

	Mesh 			m_mesh;
	Vector3[] 		m_vertices;
	int[] 			m_indexes;
	Vector2[]		m_uvs;

	/// <summary>
	/// Stays null until a mesh has been built, so the size getters depend on a successful
	/// RecalculateMesh.
	/// </summary>
	Bound 			m_bb;

	void OnEnable ()
	{
		RecalculateMesh ();
	}

	/// <summary>
	/// Checks only the object itself and its direct children, not deeper descendants.
	/// </summary>
	bool HasMesh (GameObject obj)
	{
		if (obj != null)
		{
			if (obj.GetComponent<MeshFilter>() != null)
				return true;
			else
			{
				for (int i = 0; i < obj.transform.childCount; i++)
				{
					if (obj.transform.GetChild(i).GetComponent<MeshFilter>() != null)
						return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses the same search order as HasMesh, so both calls agree on which filter a source uses.
	/// </summary>
	MeshFilter GetMeshFilter (GameObject obj)
	{
		if (obj.GetComponent<MeshFilter>() != null)
			return obj.GetComponent<MeshFilter>();
		else
		{
			for (int i = 0; i < obj.transform.childCount; i++)
			{
				if (obj.transform.GetChild(i).GetComponent<MeshFilter>() != null)
					return obj.transform.GetChild(i).GetComponent<MeshFilter>();
			}
		}
		
		return null;
	}

	public void NormalizeWeights ()
	{
		float totalWeight = 0.0f;
		for (int i = 0; i < m_originalShapes.Length; i++)
			totalWeight += m_originalShapes [i].m_weight;


		for (int i = 0; i < m_originalShapes.Length; i++) 
		{
			// A zero total gives every shape an equal share; for example, three shapes get 1/3
			// each. Otherwise each weight becomes its fraction of the total, so weights 2 and 2
			// become 0.5 and 0.5.
			if (totalWeight == 0.0f)
				m_originalShapes[i].m_weight = 1.0f / m_originalShapes.Length;
			else
				m_originalShapes[i].m_weight  = m_originalShapes[i].m_weight / totalWeight;
		}
	}

	public void RecalculateAttachPoints ()
	{
		bool areSameAttachPoints = true;

		for (int i = 0; i < m_originalShapes.Length; i++)
		{
			if (m_originalShapes[i].m_shape != null)
			{
				AttachPointsInterface tmp = m_originalShapes[i].m_shape.GetComponent<AttachPointsInterface> ();
				// Searches the direct children in order until one carries an
				// AttachPointsInterface. The loop's step assigns tmp from child j before
				// incrementing j, so the first match stops the loop.
				for (int j = 0; tmp == null && j < m_originalShapes [i].m_shape.transform.childCount; tmp = m_originalShapes [i].m_shape.transform.GetChild (j).GetComponent<AttachPointsInterface> (), ++j)
				{}

				if (tmp != null)
				{
					m_originalShapes [i].m_aps = tmp.m_aps;
					m_originalShapes [i].m_aps.UpdateDictionary ();
                }
			}
		}
		
		bool havePoints = true;
		
		List<OriginalShape> temp = new List<OriginalShape> ();
		
		for (int i = 0; i < m_originalShapes.Length; i++)
		{
			if (m_originalShapes[i].m_shape != null)
			{
				// A single named source without attach points cancels the whole attach point
				// update, and the previous m_aps is kept.
				if (m_originalShapes[i].m_aps == null)
				{
					havePoints = false;
					break;
				}
				else
				{
					temp.Add (m_originalShapes[i]);
				}
			}
		}

		if (havePoints && temp.Count > 0)
		{
			List<AttachPoint> points = new List<AttachPoint> ();
			bool computeMean = true;
			AttachPoint tempAP = null;

			// The first source's point names drive the loop, so a point survives only if every
			// source has a point with the same name.
			for (int i = 0; i < temp[0].m_aps.m_data.Length; i++)
			{
				// A fresh instance is made only after the previous one was kept in the list; a
				// rejected point's object is reused.
				if (computeMean)
					tempAP = new AttachPoint ();

				tempAP.m_name = temp[0].m_aps.m_data [i].m_name;
				tempAP.m_offset = Vector3.zero;
				tempAP.m_localDirection = Vector3.zero;
				computeMean = true;
				
                float totalWeights = 0.0f;

                for (int w = 0; w < temp.Count; w++)
                    totalWeights += temp[w].m_weight;

                // The sum is inverted so that f below is each weight's share; for example, weights
                // 2 and 1 give 2/3 and 1/3.
                totalWeights = 1.0f / totalWeights;

                // Rotations used for quaternions
                Quaternion blendedQuaternion = Quaternion.identity;
                Quaternion refQuaternion = Quaternion.identity;
                bool firstPoint = true;

				for (int j = 0; j < temp.Count; j++)
				{
					if (temp[j].m_aps.Has (tempAP.m_name))
					{
						AttachPoint shapeAP = temp [j].m_aps.Get (tempAP.m_name);

						// TransformPoint makes the blended offset a world-space position, weighted
						// by the raw m_weight.
						tempAP.m_offset += temp [j].m_shape.transform.TransformPoint (shapeAP.m_offset) * temp [j].m_weight;

                        Quaternion otherQuaternion = Quaternion.identity;

                        otherQuaternion.eulerAngles = shapeAP.m_localDirection;

                        // The source object's world rotation is applied, so the blended direction
                        // is in world space too.
                        otherQuaternion = temp[j].m_shape.transform.rotation * otherQuaternion;

                        float f = temp[j].m_weight * totalWeights;

                        // The first point sets the refence for the others quaternions, and counts
                        // with its normalised weight as they do
                        if (firstPoint)
                        {
                            refQuaternion = otherQuaternion;
                            blendedQuaternion.Set(otherQuaternion.x * f, otherQuaternion.y * f, otherQuaternion.z * f, otherQuaternion.w * f);
                            firstPoint = false;
                        }
                        else
                        {
                            // Both q and -q describe the same rotation, so a quaternion facing
                            // away from the reference is flipped. Without this, summed components
                            // could cancel instead of averaging.
                            if (!AreQuaternionsClose(otherQuaternion, refQuaternion))
                                otherQuaternion = InverseSignQuaternion(otherQuaternion);

                            blendedQuaternion.x += otherQuaternion.x * f;
                            blendedQuaternion.y += otherQuaternion.y * f;
                            blendedQuaternion.z += otherQuaternion.z * f;
                            blendedQuaternion.w += otherQuaternion.w * f;
                        }


						computeMean &= areSameAttachPoints;
					}
					else
					{
						computeMean = false;
						break;
					}
				}
				
				if (computeMean)
                {
                    // The weighted component sum is not unit length, so it is normalized before
                    // converting back to Euler angles.
                    tempAP.m_localDirection = NormalizeQuaternion(blendedQuaternion.x, blendedQuaternion.y, blendedQuaternion.z, blendedQuaternion.w).eulerAngles;
                    points.Add(tempAP);
                }
			}

			if (m_aps == null)
				m_aps = new AttachPoints ();

			// Replaces every point; names missing from any source are dropped.
			m_aps.m_data = points.ToArray ();
			m_aps.UpdateDictionary ();
		}

	}



	public void RecalculateMesh ()
	{
		if (m_mesh == null)
		{
			// The mesh is created once, hidden and not saved with the scene, and shared through
			// the filter.
			GetComponent<MeshFilter>().sharedMesh = m_mesh = new Mesh();
			m_mesh.name = "Morph Shape Mesh";
			m_mesh.hideFlags = HideFlags.HideAndDontSave;
		}
		else
		{
			m_mesh.Clear ();
		}
		
		if (m_originalShapes == null)
			m_originalShapes = new OriginalShape[0];

		if (m_originalShapes.Length > 0)
		{
			int vCount = 0;

			Mesh meshBase = null;

			for (int i = 0; i < m_originalShapes.Length; i++)
			{
				// The first source with a mesh becomes the base for the triangles and the vertex
				// count.
				if (HasMesh(m_originalShapes[i].m_shape))
				{
					meshBase = GetMeshFilter(m_originalShapes[i].m_shape).sharedMesh;
					vCount = meshBase.vertexCount;
					break;
				}
			}

			// With no mesh-bearing source, or an empty one, the mesh is left cleared.
			if (vCount > 0)
			{
				bool canCreateMesh = true;

				for (int i = 0; i < m_originalShapes.Length && canCreateMesh; i++)
				{
					if (HasMesh(m_originalShapes[i].m_shape))
					{
						// Any source whose vertex count differs stops the check and blocks the
						// rebuild.
						canCreateMesh = !(vCount != GetMeshFilter(m_originalShapes[i].m_shape).sharedMesh.vertexCount);
					}
				}

				if (!canCreateMesh)
					Debug.LogWarning ("The meshes doesn't have the same number of vertices");

				if (canCreateMesh)
				{

					// Fresh, zeroed arrays are needed because the loop below accumulates into them
					// with +=.
					m_vertices = new Vector3[meshBase.vertexCount];
					m_indexes = new int[meshBase.triangles.Length];
					// The UV count comes from the base mesh, so every other source needs at least
					// that many UVs.
					m_uvs = new Vector2[meshBase.uv.Length];

					// Only the base mesh's triangles are used, so vertex j means the same point in
					// every source.
					meshBase.triangles.CopyTo (m_indexes, 0);

					for (int i = 0; i < m_originalShapes.Length; i++)
					{
						if (HasMesh(m_originalShapes[i].m_shape))
						{
							MeshFilter filter = GetMeshFilter(m_originalShapes[i].m_shape);
							
							Mesh shapeMesh = filter.sharedMesh;
							Transform shapeTransform = filter.transform;
							
							float w = m_originalShapes[i].m_weight;
							
							Vector3[] shapeVertices = shapeMesh.vertices;
							
							// Example: weights 0.25 and 0.75 with a vertex at world x 0 and x 4
							// blend to x 3.
							for (int j = 0; j < m_vertices.Length; j++)
								m_vertices [j] += shapeTransform.TransformPoint (shapeVertices [j]) * w;

							Vector2[] uvs = shapeMesh.uv;
							
							for (int j = 0; j < m_uvs.Length; j++)
								m_uvs [j] += uvs [j] * w;
						}
					}

					m_mesh.Clear ();
					m_mesh.vertices = m_vertices;
					m_mesh.triangles = m_indexes;
					m_mesh.uv = m_uvs;
                    // Normals must exist before the tangents, because calculateMeshTangents reads
                    // mesh.normals.
                    m_mesh.RecalculateNormals();
                    calculateMeshTangents (m_mesh);

                    CalculateBB ();

					// Attach points run last and are not tied to the vertex data, so they also
					// refresh on every rebuild.
					RecalculateAttachPoints ();
				}
			}
		}
	}
	

	void OnDisable () {
		// The mesh is released in the editor and in a player alike; OnEnable builds it again.
		GetComponent<MeshFilter>().sharedMesh = null;
		DestroyImmediate (m_mesh);
	}

	void CalculateBB ()
	{
		if (m_bb == null)
			m_bb = new Bound ();
		
		m_bb.Reset ();
		
		// The bounds cover the blended world-space vertices, not any local frame.
		for (int i = 0; i < m_vertices.Length; i++)
			m_bb.Extends(m_vertices[i]);

	}
	
	public float GetLength ()
	{
		return m_bb.GetSize().z;
	}
	
	public float GetHeight ()
	{
		return m_bb.GetSize().y;
	}
	
	public float GetWidth ()
	{
		return m_bb.GetSize().x;
	}

	void Reset()
	{
		RecalculateMesh();
	}

	/// <summary>
	/// Gives each vertex a tangent aligned with increasing U, summed over the triangles that use
	/// it, then made perpendicular to the normal.
	/// </summary>
	public static void calculateMeshTangents (Mesh mesh)
	{
        int[] triangles = mesh.triangles;
        Vector3[] vertices = mesh.vertices;
        Vector2[] uv = mesh.uv;
        Vector3[] normals = mesh.normals;

        int triangleCount = triangles.Length;
        int vertexCount = vertices.Length;

        Vector3[] tan1 = new Vector3[vertexCount];
        Vector3[] tan2 = new Vector3[vertexCount];

        Vector4[] tangents = new Vector4[vertexCount];

        for (long a = 0; a < triangleCount; a += 3)
        {
            long i1 = triangles[a + 0];
            long i2 = triangles[a + 1];
            long i3 = triangles[a + 2];

            Vector3 v1 = vertices[i1];
            Vector3 v2 = vertices[i2];
            Vector3 v3 = vertices[i3];

            Vector2 w1 = uv[i1];
            Vector2 w2 = uv[i2];
            Vector2 w3 = uv[i3];

            float x1 = (v2.x - v1.x);
            float x2 = (v3.x - v1.x);
            float y1 = (v2.y - v1.y);
            float y2 = (v3.y - v1.y);
            float z1 = (v2.z - v1.z);
            float z2 = (v3.z - v1.z);

            float s1 = (w2.x - w1.x);
            float s2 = (w3.x - w1.x);
            float t1 = (w2.y - w1.y);
            float t2 = (w3.y - w1.y);

            // This is the determinant of the triangle's UV edge matrix; a zero value (degenerate
            // UVs) makes the triangle add nothing.
            float r = ((s1 * t2) - (s2 * t1));

            float invR;

            if (r == 0.0f)
                invR = 0.0f;
            else
                invR = 1.0f / r;

            // sdir and tdir are the 3D directions in which U and V increase across this triangle.
            Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * invR, (t2 * y1 - t1 * y2) * invR, (t2 * z1 - t1 * z2) * invR);
            Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * invR, (s1 * y2 - s2 * y1) * invR, (s1 * z2 - s2 * z1) * invR);

            tan1[i1] += sdir;
            tan1[i2] += sdir;
            tan1[i3] += sdir;

            tan2[i1] += tdir;
            tan2[i2] += tdir;
            tan2[i3] += tdir;
        }

        for (long a = 0; a < vertexCount; a++)
        {
            Vector3 n = normals[a];
            Vector3 t = tan1[a];

			// Makes n unit length and removes from t its component along n, then normalizes t.
			Vector3.OrthoNormalize(ref n, ref t);

			tangents[a].x = t.x;
			tangents[a].y = t.y;
			tangents[a].z = t.z;
            
            // Unity uses the tangent's w as the binormal sign
			tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
        }

        mesh.tangents = tangents;
    }

    public static Quaternion NormalizeQuaternion(float x, float y, float z, float w)
    {
        // Scales the four components to unit length.
        float lengthD = 1.0f / Mathf.Sqrt(w * w + x * x + y * y + z * z);
        w *= lengthD;
        x *= lengthD;
        y *= lengthD;
        z *= lengthD;

        return new Quaternion(x, y, z, w);
    }

    public static Quaternion InverseSignQuaternion(Quaternion q)
    {
        return new Quaternion(q.x * -1, q.y * -1, q.z * -1, q.w * -1);
    }

    /// <summary>
    /// A non-negative dot product means both quaternions lie in the same hemisphere.
    /// </summary>
    public static bool AreQuaternionsClose(Quaternion q1, Quaternion q2)
    {
        float dot = Quaternion.Dot(q1, q2);

        if (dot < 0.0f)
            return false;
        
        return true;
    }

}
