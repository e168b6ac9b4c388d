/*
 * Component that runs in edit mode and holds an AttachPoints set and a colour array, creating
 * empty ones when enabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AttachPointsInterface : MonoBehaviour {

	
	public AttachPoints m_aps; 
	
	public Color[] m_color;
	
	void OnEnable() {
	
		if(m_aps == null)
			m_aps = new AttachPoints();
		
		if(m_color == null)
			m_color = new Color[0];
				
	}
	
}
