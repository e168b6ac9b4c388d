/*
 * Maps t from 0 to 1 once around a trefoil knot scaled by m_radius; t=0 gives (0, -radius, 0).
 */
using UnityEngine;

public class ParametricTrefoilKnot : ParametricCurve {
	
	private float m_radius;
	
	public ParametricTrefoilKnot(float radius) {
		
		m_radius = radius;
	
	}
	
	
	public override Vector3 GetPoint(float t) {

		float tt = t*2*Mathf.PI;
		
		float x = Mathf.Sin(tt) + 2 * Mathf.Sin(2*tt);
		float y = Mathf.Cos(tt) - 2 * Mathf.Cos(2*tt);
		float z = -Mathf.Sin(3 * tt);
		
		Vector3 p = m_radius * new Vector3(x, y, z);		
		
		return p;
	}
	
}
