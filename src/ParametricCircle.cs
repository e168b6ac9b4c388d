/*
 * Maps t from 0 to 1 once around a circle of m_radius in the XZ plane, starting at (radius,0,0).
 */
using UnityEngine;

public class ParametricCircle : ParametricCurve {
	
	private float m_radius;
	
	public ParametricCircle(float radius) {
		
		m_radius = radius;
	
	}
	
	
	public override Vector3 GetPoint(float t) {

		float tt = t*2*Mathf.PI;
		
		Vector3 p = m_radius* new Vector3(Mathf.Cos(tt), 0, Mathf.Sin(tt) );		
		
		return p;
	}
	
}
