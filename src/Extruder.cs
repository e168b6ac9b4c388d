using System;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class Extruder : MonoBehaviour
{
	public Vector3[] m_vertices;
	int[] m_indexes;
	Vector2[] m_uvs;
	Vector3[] m_normals;
	public Vector3[] m_points;
	
	Mesh m_mesh = null;
    public Color m_color;

    public float m_pathScale = 1.0f;
    public float m_shapeScale = 1.0f;

    public int m_segments = 8;                // Defines how smooth the path curve is
    public int m_sides = 8;                   // Define how smooth is the extrusion shape
    public int m_numberOfTurns = 0;                // Define how many rotations performs the extruder along the path

    public bool m_closedLoop = true;				// Defines if the path is an open or a closed loop
    public bool m_noTwist = true;					// Avoid the large twists in the extruder shape 

    Vector2[] m_shapePoints;                // Points on the xy plane that defines the shape for the extruder

    ParametricCurve m_path;					// Defines the path used for the extruder
    [HideInInspector]
    public Type m_shapeType;
    [HideInInspector]
    public Type m_parametriCurveType;

    /// <summary>
    /// Replaces the outline and forces m_sides to the shape's point count, so a QuadShape always
    /// gives 4 sides whatever m_sides held before.
    /// </summary>
    public void ChangeShape(Shape2D shape)
    {
        m_shapePoints = shape.GetPoints();
        m_sides = shape.GetNumberOfPoints();
        

        for (int i = 0; i < m_shapePoints.Length; i++)
            m_shapePoints[i] = m_shapeScale * m_shapePoints[i];
    }

    public void ChangePath(ParametricCurve path)
    {
        m_path = path;
        RecalculateMesh();
    }

    void OnEnable() {
        RecalculateMesh();
    }
    
	/// <summary>
	/// Needs m_shapeType to name a Shape2D subclass with an (int) constructor, and m_segments &gt;=
	/// 1; with 0 segments the parameter step divides by zero.
	/// </summary>
	public void RecalculateMesh() {

        Shape2D generator = (Shape2D)Activator.CreateInstance(m_shapeType, new object[] { m_sides});
        ChangeShape(generator);

        if (m_mesh == null)
        {
			GetComponent<MeshFilter>().mesh = m_mesh = new Mesh();
            m_mesh.name = "Capsule Mesh";
            m_mesh.hideFlags = HideFlags.HideAndDontSave;
        }

        // Each ring holds m_sides+1 vertices because the seam vertex is duplicated so U runs from
        // 0 to 1; 8 segments and 8 sides give 9*9 = 81 vertices.
        int numberOfVertices = (m_segments + 1) * (m_sides + 1);
		
		int numberOfTriangles = 2 * m_segments * m_sides;
		
		// Buffers are only reallocated, and the mesh only cleared, when the vertex or triangle
		// count changes or the unserialized buffers are missing, so meshes of equal size reuse them.
		if (m_vertices == null || m_vertices.Length != numberOfVertices || m_indexes == null || m_indexes.Length != 3 * numberOfTriangles) {
			m_vertices = new Vector3[numberOfVertices];
			m_uvs = new Vector2[numberOfVertices];
			m_normals = new Vector3[numberOfVertices];
			m_indexes = new int[3 * numberOfTriangles];

			m_mesh.Clear();
		}
		
		float sinInc = 2.0f * Mathf.PI / m_segments;
		
		m_points = new Vector3[m_segments + 1];

		// The path set by ChangePath, else a trefoil knot.
		ParametricCurve curve = m_path != null ? m_path : new ParametricTrefoilKnot(m_pathScale);

		float paramInc = 1.0f / m_segments;
		float param = 0.0f;

		for (int i = 0; i <= m_segments; i++) {
			m_points[i] = curve.GetPoint (param);
			param += paramInc;
			// Clamps float drift so the last sample sits at parameter exactly 1.
			if (param > 1.0f) param = 1.0f;
		}

		Vector3 zDirection;

		// A closed loop takes the start tangent from the neighbours on both sides of point 0; the
		// last sample is taken as the one just before it.
		if (m_closedLoop == true) {
			// for a closed loop
			zDirection = (m_points [1] - m_points [m_points.Length - 1]).normalized;
		} else {
			// for a path open
			zDirection = (m_points [1] - m_points [0]).normalized;
		}
			
        Vector3 crossVector;

		float xAbs = Mathf.Abs(zDirection.x);
		float yAbs = Mathf.Abs(zDirection.y);
		float zAbs = Mathf.Abs(zDirection.z);

		// the cross vector should have the greatest length to avoid twisting
		if (xAbs <= yAbs && xAbs <= zAbs)
			crossVector = Vector3.Cross (zDirection, new Vector3 (1.0f, 0.0f, 0.0f)).normalized;
		else if (yAbs <= xAbs && yAbs <= zAbs)
			crossVector = Vector3.Cross (zDirection, new Vector3 (0.0f, 1.0f, 0.0f)).normalized;
		else
			crossVector = Vector3.Cross (zDirection, new Vector3 (0.0f, 0.0f, 1.0f)).normalized;
		
        Vector3 yDirection = Vector3.Cross(zDirection, crossVector).normalized;
        
        
		// TransformPoints will apply the extruder shape to FirstPoint
		Vector3[] firstPoint = TransformPoints(MakeBasis(crossVector, yDirection, zDirection), m_shapePoints);

		for (int i = 0; i < m_sides; i++)
			m_vertices[i] = firstPoint[i];
        
        // Closing for last point in the extruder shape
		m_vertices[m_sides] = firstPoint[0];
		
		// Computing vertices normals
		for (int i = 0; i < m_sides; i++) {
			// The outward normal of vertex i is taken from the edge toward vertex i+1 crossed with
			// the tangent.
			m_normals[i] = Vector3.Cross ((m_vertices[i] - m_vertices[i + 1]).normalized, zDirection).normalized;
		}

        // The normals for first and last point in the extruder shape should be the same
        m_normals[m_sides] = m_normals[0];

		Quaternion[] rotations = new Quaternion[m_points.Length];
		rotations [0] = Quaternion.identity;
		
		Vector3[] forwardVectors = new Vector3[m_points.Length];
        
		forwardVectors [0] = new Vector3(zDirection.x, zDirection.y, zDirection.z);

		// Computing rotations for all path points
        for (int i = 1; i < m_points.Length; i++)
        {
            // The tangent is a central difference from the previous to the next point; the last
            // point uses point 0 when closed and itself when open.
            Vector3 forwardVector = -m_points[i - 1];
            if (i == m_points.Length - 1)
            {
                if (m_closedLoop == true)
                    forwardVector += m_points[0];
                else
                    forwardVector += m_points[i];
            }
            else
            {
                forwardVector += m_points[i + 1];
            }

            forwardVector.Normalize();

            forwardVectors[i] = forwardVector;
        
			Vector3 crossResult = Vector3.Cross(forwardVectors [i - 1], forwardVectors [i]);

            // Checking if there is no rotation
			if (crossResult.sqrMagnitude > 0.0001f)
            {
				crossResult.Normalize();

                // Compute the angle between current forwards vector and last one
                float angle = Mathf.Acos(Vector3.Dot(forwardVectors[i - 1], forwardVectors[i]));
                // Aplying angle and axis to rotate current path point
                rotations[i] = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, crossResult) * rotations[i - 1];
            }
            else
            {
                rotations[i] = rotations[i - 1];
            }
        }
        
        float totalTwists = 0;
		
		// Checking twists for closed loop to spread the accumulated rotation along the path
		if (m_closedLoop == true && m_noTwist == true) {
			Vector3 lastCrossVector = rotations [m_points.Length - 1] * crossVector;
			float angle = Mathf.Acos (Vector3.Dot (lastCrossVector, crossVector));
			totalTwists = Mathf.Rad2Deg * angle / m_points.Length;
		}

        int totalFacesLength = m_closedLoop == true ? m_points.Length - 1 : m_points.Length;
		
		// Whole turns are spread per step; closed loops divide by points-1 because the last ring
		// copies the first, so 2 turns over 8 steps gives 90 degrees per ring.
		if (m_closedLoop == true) 
			totalTwists += m_numberOfTurns * 360.0f / (m_points.Length - 1);
		else
			totalTwists += m_numberOfTurns * 360.0f / m_points.Length;

		// Computing extruder shape for all path points, the first one is in place
		for (int i = 1; i < totalFacesLength; i++)
		{
			Quaternion rotation = totalTwists != 0 ? Quaternion.AngleAxis(i*totalTwists, forwardVectors[i]) * rotations[i] : rotations[i];
			for (int j = 0; j <= m_sides; j++)
			{
				m_vertices[i*(m_sides+1) + j] = rotation * m_vertices[j];
				m_normals[i*(m_sides+1) + j] = rotation * m_normals[j];
			}
		}

        // If the loop is closed the last point in the extruder shape should be replicated
		if (m_closedLoop == true)
		{
			for (int j = 0; j <= m_sides; j++)
			{
				m_vertices[(m_points.Length-1) * (m_sides+1) + j] = m_vertices[j];
				m_normals[(m_points.Length-1) * (m_sides+1) + j] = m_normals[j];
			}
		}
		
        // Moving extruder shape points to for all path points positions
        for (int i = 0; i < m_points.Length; i++)
		{
			for (int j = 0; j <= m_sides; j++)
			{
				m_vertices[i*(m_sides+1) + j] += m_points[i];
			}
		}

        // Finding out the orientation for geomtry to know the normals for triagle sides are looking to for generating the indexes
        Vector3 firstCrossVector = m_vertices[m_sides+1] - m_vertices[0];
        Vector3 firstSideVector = m_vertices[1] - m_vertices[0];
        
        bool isNormalInverted = (Vector3.Dot (m_vertices [0], Vector3.Cross (firstCrossVector, firstSideVector))) < 0;
        
        if (isNormalInverted)
		{
			int currIndex = 0;
			for (int i = 0; i < m_segments; ++i)  
			{
				for (int j = 0; j < m_sides; j++)
				{
					m_indexes[currIndex++] = i * (m_sides+1) + j;
					m_indexes[currIndex++] = (i+1) * (m_sides+1) + (j+1);
					m_indexes[currIndex++] = (i+1) * (m_sides+1) + j;
					
					m_indexes[currIndex++] = i * (m_sides+1) + j;
					m_indexes[currIndex++] = i * (m_sides+1) + (j+1);
					m_indexes[currIndex++] = (i+1) * (m_sides+1) + (j+1);
				}
			}
		}
		else
		{
			int currIndex = 0;
			for (int i = 0; i < m_segments; ++i)  
			{
				for (int j = 0; j < m_sides; j++)
				{
					m_indexes[currIndex++] = i * (m_sides+1) + j;
					m_indexes[currIndex++] = (i+1) * (m_sides+1) + j;
					m_indexes[currIndex++] = (i+1) * (m_sides+1) + (j+1);
					
					m_indexes[currIndex++] = i * (m_sides+1) + j;
					m_indexes[currIndex++] = (i+1) * (m_sides+1) + (j+1);
					m_indexes[currIndex++] = i * (m_sides+1) + (j+1);
				}
			}
		}

		// When the winding order was flipped, the normals are inverted to match it
		if (isNormalInverted)
		{
			for (int i = 0; i < m_normals.Length; i++)
				m_normals [i] = -m_normals [i];
		}

        // Defining UV values for the geomtry
		for (int i = 0; i < m_points.Length; i++)
            for (int j = 0; j <= m_sides; j++)
				m_uvs[i * (m_sides+1) + j] = new Vector2((float)j / m_sides, (float)i / (m_points.Length - 1));

		
		m_mesh.vertices = m_vertices;
		m_mesh.triangles = m_indexes;
		m_mesh.uv = m_uvs;
		m_mesh.normals = m_normals;
        // This overwrites the normals set just above with ones computed from the triangles.
        m_mesh.RecalculateNormals();
    }
    
	
	/// <summary>
	/// Despite the parameter names, the vectors are stored as matrix rows.
	/// </summary>
	float[,] MakeBasis (Vector3 col1, Vector3 col2, Vector3 col3) {
		float[,] matrix = new float[3, 3];
		matrix [0, 0] = col1.x;
		matrix [1, 0] = col2.x;
		matrix [2, 0] = col3.x;
		matrix [0, 1] = col1.y;
		matrix [1, 1] = col2.y;
		matrix [2, 1] = col3.y;
		matrix [0, 2] = col1.z;
		matrix [1, 2] = col2.z;
		matrix [2, 2] = col3.z;
		return matrix;
	}

	/// <summary>
	/// Maps 2D points through the first two columns of the inverse of m; the determinant must be
	/// nonzero.
	/// </summary>
	Vector3[] TransformPoints (float[,] m, Vector2[] originalPoints) {
		float determinant = m[0,0]*(m[1,1]*m[2,2] - m[1,2]*m[2,1])
					   	  - m[0,1]*(m[1,0]*m[2,2] - m[1,2]*m[2,0])
						  + m[0,2]*(m[1,0]*m[2,1] - m[1,1]*m[2,0]);
		float inverseDeterminant = 1.0f / determinant;
		
		Vector3 inverseColumn0 = new Vector3(
			inverseDeterminant*(m[1,1]*m[2,2]-m[1,2]*m[2,1]),
            inverseDeterminant*(m[1,2]*m[2,0]-m[1,0]*m[2,2]),
            inverseDeterminant*(m[1,0]*m[2,1]-m[1,1]*m[2,0]));
		Vector3 inverseColumn1 = new Vector3(
            inverseDeterminant*(m[0,2]*m[2,1]-m[0,1]*m[2,2]),
            inverseDeterminant*(m[0,0]*m[2,2]-m[0,2]*m[2,0]),
            inverseDeterminant*(m[0,1]*m[2,0]-m[0,0]*m[2,1]));
                                                  
		Vector3[] returnVector = new Vector3[originalPoints.Length];
		
		for (int i = 0; i < returnVector.Length; i++)
			returnVector [i] = originalPoints [i].x * inverseColumn0 + originalPoints [i].y * inverseColumn1;

        return returnVector;
	}

	/// <summary>
	/// In the editor the hidden mesh is destroyed so HideAndDontSave meshes do not pile up across
	/// enable cycles.
	/// </summary>
	void OnDisable () {
		if (Application.isEditor) {
			GetComponent<MeshFilter>().mesh = null;
			DestroyImmediate (m_mesh);
		}
	}
	
	void Reset()
    {
		RecalculateMesh();
	}
}   
