/*
 * Builds a world-space axis-aligned bounding box over every mesh vertex under a GameObject.
 * CalculateBound resets the box to an inverted empty state, then grows it one point at a time
 * through Extends. The getters read its corners, center and size afterwards.
 */
using UnityEngine;

public class Bound
{
  private Vector3 m_min;
  private Vector3 m_max;


	public Bound()
  {
    Reset();
  }

	public Bound(GameObject obj)
  {
    CalculateBound(obj);
  }


  public void CalculateBound(GameObject obj)
  {
    Reset();

    MeshFilter[] filters = obj.GetComponentsInChildren<MeshFilter>();

    foreach (MeshFilter iter in filters)
    {
      Mesh mesh = iter.mesh;
      Transform transform = iter.transform;

      if (mesh != null)
      {
        Vector3[] vertices = mesh.vertices;

        for (int i = 0; i < vertices.Length; ++i)
        {
          Vector3 vertex = vertices [i];
        
          // Vertices are local to each child mesh, so they are moved into world space to let all
          // children share one box.
          vertex = transform.TransformPoint (vertex);
          Extends (vertex);
        }
      }
    }
  }


  public void Reset()
  {
    // float.MinValue is the most negative float, so the first Extends sets min and max to that
    // point. Until then, GetCenter returns zero and GetSize overflows to negative infinity.
    m_min = Vector3.one * float.MaxValue;
    m_max = Vector3.one * float.MinValue;
  }


  public void Extends(Vector3 point)
  {
    // Separate ifs rather than else-if let a single point move both min and max, which the first
    // point always does.
    if (point.x < m_min.x)
      m_min.x = point.x;

    if (point.x > m_max.x)
      m_max.x = point.x;

    if (point.y < m_min.y)
      m_min.y = point.y;

    if (point.y > m_max.y)
      m_max.y = point.y;

    if (point.z < m_min.z)
      m_min.z = point.z;

    if (point.z > m_max.z)
      m_max.z = point.z;
  }


  public Vector3 GetCenter()
  {
    return 0.5f * (m_max + m_min);
  }
  
  public Vector3 GetSize()
  {
    return (m_max - m_min);
  }


  public Vector3 GetMin()
  {
    return m_min;
  }


  public Vector3 GetMax()
  {
    return m_max;
  }


  public Vector3 GetFarTopLeft()
  {
    // Takes x from the minimum but y and z from the maximum, so it is the opposite corner to
    // GetNearBottomRight.
    return new Vector3 (m_min.x, m_max.y, m_max.z);
  }

  public Vector3 GetNearBottomRight()
  {
    return new Vector3 (m_max.x, m_min.y, m_min.z);
  }
}
