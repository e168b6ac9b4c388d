/*
 * Builds a procedural torus mesh. The centre line is m_segments points on a circle of radius
 * m_radioAxis in the XZ plane, and a ring of m_sides vertices of radius m_radioTube is swept along
 * it. Each ring is the first ring rotated by a rotation built up from the turns between successive
 * tangents, then moved to its point. RecalculateMesh reuses its buffers while their sizes still
 * fit. OnEnable and Reset build the mesh, and OnDisable destroys it.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class Torus : MonoBehaviour {

	public float m_radioAxis = 1.0f;
	public float m_radioTube = 1.0f;
	public int m_segments = 8;
	public int m_sides = 8;

	public Vector3[] m_vertices = null;
	int[] m_indexes = null;
	Vector2[] m_uvs = null;
	Vector3[] m_normals = null;

	public Vector3[] points = null;

	Mesh m_mesh;

	public Color m_color;

	void OnEnable () {
		RecalculateMesh();
	}

	public void RecalculateMesh() {
		if( m_mesh == null ) {
			GetComponent<MeshFilter>().mesh = m_mesh = new Mesh();
			m_mesh.name = "Capsule Mesh";
			m_mesh.hideFlags = HideFlags.HideAndDontSave;
		}

		// One extra ring repeats the first so that v can reach 1 at the seam. With 8 segments and
		// 8 sides that gives 72 vertices, 128 triangles and 384 indices.
		int vertexCount = (m_segments+1) * m_sides;
		int triangleCount = 2 * m_segments * m_sides;
		// The index count is checked too, and the unserialized buffers may be missing after a reload.
		if( m_vertices == null || m_vertices.Length != vertexCount || m_indexes == null || m_indexes.Length != 3 * triangleCount ) {
			m_vertices = new Vector3[ vertexCount ];
			m_uvs = new Vector2[ vertexCount ];
			m_normals = new Vector3[ vertexCount ];
			m_indexes = new int[ 3 * triangleCount ];
			// Clearing drops the old triangle list, so the new vertex array of a different size
			// can be assigned later.
			m_mesh.Clear();
		}
		// circular movement around the middle of the ellipse
		float angle_step = Mathf.PI * 2.0f / m_segments;

		points = new Vector3[ m_segments+1 ];
		
		for( int i = 0; i < m_segments; i++ ) {
			points[ i ] = new Vector3( m_radioAxis * Mathf.Cos( i*angle_step ), 0.0f, m_radioAxis * Mathf.Sin(i*angle_step) );
		}
		// The closing point copies the first one. m_segments must be at least 1 because
		// points[m_segments-1] is read next.
		points[ m_segments ] = points[ 0 ];
		
		Vector3 prevTangent = ( points[ 0 ] - points[ m_segments-1 ] ).normalized;
		
		float vertical_step = Mathf.PI * 2.0f / m_sides;
		 
		for( int i=0; i < m_sides; i++ ) {
			m_vertices[ i ] = new Vector3( m_radioTube * Mathf.Sin( i*vertical_step ), m_radioTube * Mathf.Cos( i*vertical_step ), 0.0f );
			m_normals[ i ] = m_vertices[ i ].normalized;
		}
		Quaternion r0 = Quaternion.identity;
		Quaternion q = r0;
		for( int i=1; i < points.Length; i++ ) {
			Vector3 tangent = ( points[ i ] - points[ i-1 ] ).normalized;
			Vector3 binormal = Vector3.Cross( prevTangent, tangent );
			// When successive tangents are parallel, the cross product is near zero and q keeps
			// its previous value instead of rotating about an undefined axis.
			if( binormal.sqrMagnitude > 0.0000000001f ) {
				float angle = Mathf.Acos( Vector3.Dot( prevTangent, tangent ) / ( prevTangent.magnitude * tangent.magnitude ) );
				// The angle is converted to degrees and composed onto r0, so each ring carries the
				// total turn since ring 0. With 8 segments each step adds 45 degrees.
				q = r0 * Quaternion.AngleAxis( angle * 180f / Mathf.PI, binormal );
			}
			
			for( int j=0; j < m_sides; j++ ) {
				m_vertices[ i*m_sides + j ] = ( q * m_vertices[ j ] );
				m_normals[ i*m_sides + j ] = ( q * m_normals[ j ] ).normalized;
				 
			}
			r0 = q;
			prevTangent = tangent;
		}

		for( int i = 0; i < points.Length; i++ ) {
			for( int j = 0; j < m_sides; j++ ) {
				m_vertices[ i*m_sides + j ] += points[ i ];
			}
		}
		int idx = 0;
		for( int i = 0; i < m_segments; i++ ) {
			for( int j = 0; j < m_sides-1; j++ ) {
				m_indexes[ idx++ ] = i*m_sides + j;
				m_indexes[ idx++ ] = ( i+1 )*m_sides + j;
				m_indexes[ idx++ ] = ( i+1 )*m_sides + ( j+1 );

				m_indexes[ idx++ ] = i*m_sides + j;
				m_indexes[ idx++ ] = ( i+1 )*m_sides + ( j+1 );
				m_indexes[ idx++ ] = i*m_sides + ( j+1 );
			}
			// This last quad of each band joins side m_sides-1 back to side 0, which closes the
			// tube around its cross-section.
			m_indexes[ idx++ ] = i*m_sides + ( m_sides-1 );
			m_indexes[ idx++ ] = ( i+1 )*m_sides + ( m_sides-1 );
			m_indexes[ idx++ ] = ( i+1 )*m_sides;

			m_indexes[ idx++ ] = i*m_sides + ( m_sides-1 );
			m_indexes[ idx++ ] = (i+1)*m_sides;
			m_indexes[ idx++ ] = i*m_sides;
		}

		for( int i = 0; i < points.Length; i++ ) {
			for( int j = 0; j < m_sides; j++ ) {
				// u is j/m_sides around the tube and v is i/m_segments along the ring, so ring 4
				// of 8 gets v 0.5.
				m_uvs[ i*m_sides + j ] = new Vector2( (float)j/m_sides, (float)i/( points.Length-1 ) );
			}
		}
		m_mesh.vertices = m_vertices;
		m_mesh.triangles = m_indexes;
		m_mesh.uv = m_uvs;
		m_mesh.normals = m_normals;
	}

	void OnDisable() {
		// The mesh is released in the editor and in a player alike; OnEnable builds it again.
		GetComponent<MeshFilter>().mesh = null;
		DestroyImmediate( m_mesh );
	}

	void Reset() {
		RecalculateMesh();
	}
}
