/*
 * Builds a capsule mesh in code, in edit mode too, on enable and on reset. A top hemisphere of
 * radius m_radio1 and a bottom one of radius m_radio2 have centres m_length apart and are joined
 * by a band. RecalculateMesh reuses its arrays when the sizes match, fills vertices and normals
 * ring by ring through CalculateVertIdx, writes triangle indices through one running counter, and
 * then hands everything to the Mesh. GetMBV encloses the vertices in world space, and in the
 * editor OnDisable detaches and destroys the mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter),typeof(MeshRenderer))]
public class Capsule : MonoBehaviour {
	
	public float m_radio1 = 1;
	public float m_radio2 = 1;
	public float m_length = 1;
	public int m_segments = 8;
	public int m_rings = 8;
	
	private Vector3[] m_boundingPoints;
	private Vector3[] m_vertices;
	private int[] m_indexes;
	private Vector2[] m_uvs;
	private Vector3[] m_normals;
	
	private Mesh m_mesh;
	
	public Color m_color;
	
	void OnEnable()
	{
	
		RecalculateMesh();
     
	}
	
	
	public void RecalculateMesh()
	{
		
		if(m_mesh == null)
		{
			// The mesh is created once and kept across rebuilds; HideAndDontSave keeps it out of
			// the hierarchy and the scene file, so OnDisable destroys it explicitly.
			this.GetComponent<MeshFilter>().mesh = m_mesh = new Mesh();
			m_mesh.name = "Capsule Mesh";
			m_mesh.hideFlags = HideFlags.HideAndDontSave;			
		}
		
		// Each hemisphere has (rings+1)*(segments+1) vertices; the seam column is duplicated. For
		// 8 and 8 that is 2*9*9 = 162. The index count is checked too, since swapping rings and
		// segments keeps the vertex count. Clearing stops old triangles from indexing past a
		// shorter vertex array.
		// Six indices per quad: rings*segments quads per hemisphere plus a segments-wide band.
		// For 8 and 8 that is 6*(128+8) = 816.
		int indexCount = 6*(2*m_rings*m_segments+m_segments);
		if(m_vertices == null || m_vertices.Length != 2*(m_rings+1)*(m_segments+1) || m_indexes.Length != indexCount)
		{
			
			m_vertices = new Vector3[2*(m_rings+1)*(m_segments+1)];
			m_indexes = new int[indexCount];
			m_uvs = new Vector2[2*(m_rings+1)*(m_segments+1)];
			m_normals = new Vector3[2*(m_rings+1)*(m_segments+1)];
			m_mesh.Clear();
		}
		
		// Rings step a quarter turn from pole to equator and segments step a full turn; for 8
		// rings and 8 segments the steps are pi/16 and pi/4.
		float _deltaRingAngle = ( Mathf.PI / 2.0f ) / m_rings;
        float _deltaSegAngle = ( 2.0f * Mathf.PI ) / m_segments;
		
		
		//CREATE VERTICES TOP CAPSULE
		for( int ring = 0; ring<=m_rings; ring++ )
		{
			
			
			// Ring 0 is the pole (radius 0, height m_radio1) and ring m_rings is the equator
			// (radius m_radio1, height about 0); the whole cap is then raised by half the length.
			float _r0 = m_radio1 * Mathf.Sin( ring * _deltaRingAngle );
            float _y0 = m_radio1 * Mathf.Cos( ring * _deltaRingAngle );
			
			// generate the group of segments for the current ring
            for( int seg = 0; seg <= m_segments; seg++ )
            {
                float _x0 = _r0 * Mathf.Cos( seg * _deltaSegAngle );
                float _z0 = _r0 * Mathf.Sin( seg * _deltaSegAngle );			
				m_vertices[ CalculateVertIdx(seg, ring) ] = new Vector3( _x0, _y0  + ( 0.5f *  m_length ), _z0 );	
				// Normals use the point before the shift, so they point out from the centre of the
				// hemisphere.
				m_normals[ CalculateVertIdx(seg, ring)] = new Vector3( _x0, _y0, _z0).normalized;
				
            }
			
		}
		
		// j runs on through all three index loops and ends at indexCount.
		int j = 0;
		for( int ring = 0; ring < m_rings; ring++ )
		{
			for( int seg = 0; seg < m_segments; seg++ )
			{
				 // Each quad between ring and ring+1 is split into two triangles.
				 m_indexes[j++] = CalculateVertIdx(seg, ring);
				 m_indexes[j++] = CalculateVertIdx(seg+1, ring);
				 m_indexes[j++] = CalculateVertIdx(seg, ring+1);
				
				 m_indexes[j++] = CalculateVertIdx(seg+1, ring);
				 m_indexes[j++] = CalculateVertIdx(seg+1, ring+1);
				 m_indexes[j++] = CalculateVertIdx(seg, ring+1);

			}
		}
		
		// The first index past the top hemisphere is rings*(segments+1)+segments+1 =
		// (rings+1)*(segments+1), which is 81 for 8 and 8.
		int topVerts = CalculateVertIdx(m_segments+1, m_rings);
		// Adding a quarter turn makes bottom ring 0 the equator and ring m_rings the lower pole.
		float equatorOffset = Mathf.PI/2;
		
		
		
		for( int ring = 0; ring<=m_rings; ring++ )
		{
			
			
			float _r0 = m_radio2 * Mathf.Sin( ring * _deltaRingAngle + equatorOffset );
            float _y0 = m_radio2 * Mathf.Cos( ring * _deltaRingAngle + equatorOffset );
			
			// generate the group of segments for the current ring
            for( int seg = 0; seg <= m_segments; seg++ )
            {
                float _x0 = _r0 * Mathf.Cos( seg * _deltaSegAngle );
                float _z0 = _r0 * Mathf.Sin( seg * _deltaSegAngle );	
				// z is negated, so bottom segment seg lies at the same angle as top segment
				// m_segments - seg; the band loop pairs them for that reason.
				m_vertices[topVerts +  CalculateVertIdx(seg, ring)] = new Vector3( _x0, _y0  - ( 0.5f * m_length ), -_z0 );	
				m_normals[topVerts +  CalculateVertIdx(seg, ring)] = new Vector3( _x0, _y0 , -_z0 ).normalized;					
            }
			
		}
		
		for( int ring = 0; ring < m_rings ; ring++ )
		{
			for( int seg = 0; seg < m_segments ; seg++ )
			{
				 // The triangle order differs from the top loop because the z mirror flips the
				 // handedness of each quad.
				 m_indexes[j++] = topVerts + CalculateVertIdx(seg, ring+1);
				 m_indexes[j++] = topVerts + CalculateVertIdx(seg+1, ring);
				 m_indexes[j++] = topVerts + CalculateVertIdx(seg, ring);				
				 m_indexes[j++] = topVerts + CalculateVertIdx(seg, ring+1);
				 m_indexes[j++] = topVerts + CalculateVertIdx(seg+1, ring+1);
				 m_indexes[j++] = topVerts + CalculateVertIdx(seg+1, ring);

			}
		}
		
		// The band joins the bottom equator (ring 0) to the top equator (ring m_rings), with
		// height m_length; it tapers when the two radii differ.
		for( int seg = 0; seg < m_segments ; seg++ ) 
		{
			
				 m_indexes[j++] = topVerts + CalculateVertIdx(seg+1, 0);
				 m_indexes[j++] = CalculateVertIdx(m_segments - seg , m_rings );
				 m_indexes[j++] = topVerts +  CalculateVertIdx(seg, 0);				
				 m_indexes[j++] = topVerts + CalculateVertIdx(seg+1, 0);
				 m_indexes[j++] =  CalculateVertIdx(m_segments - (seg+1), m_rings );
				 m_indexes[j++] = CalculateVertIdx(m_segments - seg, m_rings );

		}
		
		m_mesh.vertices = m_vertices;
        m_mesh.triangles = m_indexes;
        m_mesh.uv = m_uvs;
        m_mesh.normals = m_normals;
		
	}
	
	
	void Update() {
		
	}
	
	
	private int CalculateVertIdx(int seg, int ring)
	{
		return  ring * (m_segments+1) + seg;
		
	}
	
	
	/// <summary>
	/// Starts at the object's origin, so the bounds always contain it, then grows to take in each
	/// vertex in world space; m_vertices must already be filled by RecalculateMesh.
	/// </summary>
	public Bounds GetMBV() {
		
		Transform lt = gameObject.transform;
		
		Bounds worldBounds = new Bounds(lt.TransformPoint(Vector3.zero),Vector3.zero);
		
		for(int i=0; i<m_vertices.Length; i++)
		{
			worldBounds.Encapsulate(lt.TransformPoint(m_vertices[i]));
		}

		return worldBounds;
		
	}
	
	private void OnDisable() { 
        if (Application.isEditor) { 
            GetComponent<MeshFilter>().mesh = null; 
            DestroyImmediate(m_mesh); 
        } 
    }

	void Reset () {

		RecalculateMesh();
			
	}
	
}
