using UnityEngine;

public class ParametricBezierPath : ParametricCurve {
	
	public Vector3[] m_curvePoints;
	public bool m_isClosed;
	
	private Vector3[] m_controlPointsLeft;
	private Vector3[] m_controlPointsRight;
	
	public ParametricBezierPath(Vector3[] points, bool closedPath) {
		
		// With fewer than two points, only an error is logged and every field stays unset.
		if(points != null && points.Length < 2)
		{
			Debug.LogError("Curve must contain at least two points");
			return;
		}
		
		m_curvePoints = points;
		m_isClosed = closedPath;
				
		// One left and one right control point for each segment between consecutive points.
		m_controlPointsLeft = new Vector3[m_curvePoints.Length -1];
		m_controlPointsRight = new Vector3[m_curvePoints.Length -1];
		
		// Each point's direction runs from the point before it to the one after; at the ends that
		// neighbour is round the other end when closed, else the end point itself. The control
		// points lie a sixth of it either side, so the path is smooth at each inner point.
		int last = m_curvePoints.Length -1;
		Vector3[] directions = new Vector3[m_curvePoints.Length];
		for(int i = 0; i <= last; i++)
		{
			Vector3 before = i > 0 ? m_curvePoints[i -1] : m_curvePoints[m_isClosed ? last : 0];
			Vector3 after = i < last ? m_curvePoints[i +1] : m_curvePoints[m_isClosed ? 0 : last];
			directions[i] = (after - before) / 6;
		}
		
		for(int i = 0; i < last; i++)
		{
			m_controlPointsLeft[i] = m_curvePoints[i] + directions[i];
			m_controlPointsRight[i] = m_curvePoints[i +1] - directions[i +1];
		}
		
	}
	
	/// <summary>
	/// t runs evenly over the segments, each a cubic Bezier from its point to the next.
	/// </summary>
	public override Vector3 GetPoint(float t) {
	
		int segments = m_controlPointsLeft.Length;
		int i = Mathf.Min((int)(t * segments), segments -1);
		
		return new ParametricBezierCurve(m_curvePoints[i], m_controlPointsLeft[i], m_controlPointsRight[i], m_curvePoints[i +1]).GetPoint(t * segments - i);
		
	}
	
}
