/*
 * Serializable record of one named attach point: its offset, local direction and rotation.
 */
using UnityEngine;



[System.Serializable]
public class AttachPoint {
	
	public Vector3 m_offset;
	public Vector3 m_localDirection;
	public Quaternion m_direction;
	public string m_name;
	
}
