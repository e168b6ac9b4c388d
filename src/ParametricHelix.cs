/*
 * Maps t to a helix of m_radius around the Y axis that rises linearly to m_height at t=1 over
 * m_turns turns. Example: with 2 turns, t=0.5 gives (radius, height/2, 0).
 */
using UnityEngine;

public class ParametricHelix {
	
	private float m_radius;
	private float m_height;
	private float m_turns;
	
	public ParametricHelix(float radius, float height, float turns) {
		
		m_radius = radius;
		m_height = height;
		m_turns = turns;
	
	}
	
	
	public Vector3 GetPoint(float t) {

		float tt = t*2*Mathf.PI*m_turns;
		
		Vector3 p = (new Vector3(0, t*m_height, 0 ) + m_radius* new Vector3(Mathf.Cos(tt), 0, Mathf.Sin(tt) ) );		
		
		return p;
	}
	
}
