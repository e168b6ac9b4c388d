/*
 * Creates and holds a private list of AttachPoints groups.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttachArea {
	
	private List<AttachPoints> m_attachPoints;
	
	public AttachArea() {
		
		m_attachPoints = new List<AttachPoints>();
		
	}

}
