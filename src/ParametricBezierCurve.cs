/*
 * Evaluates one cubic Bezier segment from p1 to p4 with controls p2 and p3, using the weights
 * (1-t)^3, 3(1-t)^2t, 3(1-t)t^2 and t^3; t=0 gives p1 and t=1 gives p4.
 */
using UnityEngine;

public class ParametricBezierCurve : ParametricCurve {
	
	private Vector3[] m_knots;
	private Vector3[] m_control;
		
	
	public ParametricBezierCurve(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4) {
		
		m_knots = new Vector3[] { p1, p4 };
		m_control = new Vector3[] { p2, p3 };
		
	}
	
	public override Vector3 GetPoint(float t) {
		
		float u = 1-t;
		float tt = t*t;
		float uu = u*u;
		float uuu = uu*u;
		float ttt = tt*t;
		
		Vector3 p = uuu * m_knots[0];
		p += 3 * uu * t * m_control[0];
		p += 3 * u * tt * m_control[1];
		p += ttt * m_knots[1];
	
		return p;		
		
		
	}
	
}
