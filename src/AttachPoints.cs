/*
 * Stores attach points in a serialized array and in a dictionary keyed by name that is rebuilt
 * from that array. After m_data changes, call UpdateDictionary, since Has and Get read only the
 * dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable()]
public class AttachPoints {

	public Dictionary<string,AttachPoint> m_sortedAPs;
	public AttachPoint[] m_data;
	
	public AttachPoints() {

		m_data = new AttachPoint[0];		
		m_sortedAPs = new Dictionary<string,AttachPoint>();

	}
	
	
	public bool Has(string name)
	{
		return m_sortedAPs.ContainsKey(name);
	}
	
	
	public AttachPoint Get(string name)
	{
		// Throws KeyNotFoundException for an unknown name, so check with Has first.
		return m_sortedAPs[name];
	}
	
	
	public void UpdateDictionary()
	{
		
		m_sortedAPs.Clear();
		
		for(int i=0; i<m_data.Length; i++)
		{
			// On duplicate names the first entry is kept and each later one is only logged.
			if( !m_sortedAPs.ContainsKey(m_data[i].m_name) )
				m_sortedAPs[m_data[i].m_name] = m_data[i];
			else
				Debug.LogError("The dictionary already has one entry with that name: "+ m_data[i].m_name);
		}
	}
	
}
