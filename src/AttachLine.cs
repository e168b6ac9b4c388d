/*
 * Keeps an ordered line of attach points together with the length of each segment and their
 * running total. The line can be open or closed into a loop. AddPoint, removePoint and
 * ToogleOpenness each keep the lengths in step with the points. When the line is closed and has
 * three or more points, the last length entry is the closing edge from the last point back to the
 * first.
 */
using UnityEngine;
using System.Collections.Generic;


public class AttachLine {
	
	private List<AttachPoint> m_attachPoints;
	private float m_totalLenght;
	private bool m_closeLoop;
	private float[] m_normalizedLengths;
	/// <summary>
	/// Entry i is the distance from point i to point i+1, in insertion order, plus the closing edge
	/// when one exists; m_totalLenght is kept equal to the sum of these entries.
	/// </summary>
	private List<float> m_segmentLengths;
	
	public AttachLine() {
		
		m_attachPoints = new List<AttachPoint>();
		m_segmentLengths = new List<float>();
		
		m_totalLenght = 0;
		m_closeLoop = false;
		
		
	}
	

	/// <summary>
	/// Goes through ToogleOpenness so that the closing edge is added to the lengths; calling it on
	/// an already closed line does nothing.
	/// </summary>
	public void CloseLine() {
	
		
		if(!m_closeLoop)
			ToogleOpenness();
				

	}
	
	
	public void OpenLine() {
		
		if(m_closeLoop)
			ToogleOpenness();				

	}
	
	
	public void AddPoint(AttachPoint ap) {
		
		
		int numberOfPoints = m_attachPoints.Count;
		
		// Before the new point goes after the last one, a closed line with three or more points
		// loses its old closing edge. Example: closed A,B,C with lengths AB,BC,CA; adding D
		// removes CA, adds CD, then adds DA.
		if(m_closeLoop && numberOfPoints > 2)
		{
			m_totalLenght -= (m_attachPoints[0].m_offset -m_attachPoints[numberOfPoints-1].m_offset).magnitude;
			m_segmentLengths.RemoveAt(m_segmentLengths.Count - 1);			
		}
		
		if(m_attachPoints.Count > 0) {			
			
			float length = (ap.m_offset-m_attachPoints[numberOfPoints-1].m_offset).magnitude;
			m_totalLenght += length;
			m_segmentLengths.Add(length);		
			
		}
		else {
			
			m_totalLenght = 0;
			
		}	
		
		// A closed line gets a closing edge only once it reaches three points, which matches the
		// Count > 2 test in ToogleOpenness.
		if(m_closeLoop && numberOfPoints > 1)
		{
			float lengthSegment = (m_attachPoints[0].m_offset - ap.m_offset).magnitude;
			m_totalLenght += lengthSegment;
			m_segmentLengths.Add(lengthSegment);
			
		}
	
		m_attachPoints.Add(ap);
		
	}
	
	
	public void removePoint(int idx)
	{
		
		int segmentCount = m_segmentLengths.Count;
		int attachPointsCount = m_attachPoints.Count;
		
		if(idx > attachPointsCount-1)
		{
			Debug.LogWarning("Trying to delete an attach point that doesnt exist in an attach line");
			return;
		}
		
		
		// Lengths are dropped from the end: first the closing edge of a closed line, then the edge
		// leading into the last point.
		if(attachPointsCount > 2 && m_closeLoop)
		{				
			m_totalLenght -= m_segmentLengths[segmentCount-1];	
			m_segmentLengths.RemoveAt(--segmentCount);
		}
		
		if(attachPointsCount > 1)
		{	
			
			m_totalLenght -= m_segmentLengths[segmentCount-1];
			m_segmentLengths.RemoveAt(--segmentCount);
		}
		
		if(attachPointsCount > 0)
		{
			
			m_attachPoints.RemoveAt(attachPointsCount-1);			
		}
		
		// Re-add the closing edge from the new last point back to the first, while three or more
		// points remain.
		if(attachPointsCount > 3 && m_closeLoop)
		{
			float lengthSegment = (m_attachPoints[0].m_offset - m_attachPoints[attachPointsCount-2].m_offset).magnitude;
			m_totalLenght += lengthSegment;
			m_segmentLengths.Add(lengthSegment);
		}

	}
	
	
	/// <summary>
	/// With two or fewer points only the flag flips, so a later third AddPoint adds the closing
	/// edge itself.
	/// </summary>
	private void ToogleOpenness()
	{
		
		if(m_attachPoints.Count > 2)
		{
			
			if(m_closeLoop)
			{
				m_totalLenght -= m_segmentLengths[m_segmentLengths.Count-1];			
				m_segmentLengths.RemoveAt(m_segmentLengths.Count - 1);
			}
			else {

				m_segmentLengths.Add((m_attachPoints[0].m_offset - m_attachPoints[m_attachPoints.Count-1].m_offset).magnitude );
				m_totalLenght += m_segmentLengths[m_segmentLengths.Count-1];

			}
		}

		m_closeLoop = !m_closeLoop;
		
		
	}

	
	private Vector3 GetPosition(float t)
	{
		bool invert = false;
		
		if(t < 0) 
		{
			t = t*-1;
			invert = true;
		}
		
		if(t > 1)
		{
			t -= Mathf.Ceil(t);
		}
		
		if(invert)
		{
			t = 1-t;
		}
		
		
		return Vector3.zero;
	}
	
	
	
	private void CalculateNormalizedLenghts()
	{}
}
