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
		
		
	}
	
	public override Vector3 GetPoint(float t) {
	
		return m_curvePoints[0];
		
	}
	
}
