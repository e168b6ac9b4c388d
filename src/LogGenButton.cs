using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class for the behaviour of the each contianer of the generation buttom.
/// </summary>
public class LogGenButton : MonoBehaviour
{
	#region Attributes
	
	/// <summary>
	/// The background of GenCanvas.
	/// </summary>
	private GameObject m_background;

	/// <summary>
	/// The distance betwen Evo and his descendence.
	/// </summary>
	public float m_ang = 10;
	
	/// <summary>
	/// The distance betwen all the Evo's plus his descendece.
	/// </summary>
	public float m_rad = 150;
	
	private List<Vector3> m_oldPosition = new List<Vector3>();
	private List<Vector3> m_oldScale = new List<Vector3>();
	private List<Vector3> m_oldChildPosition = new List<Vector3>();

	#endregion

	#region Unity calls
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		m_background = GameObject.Find("Background");
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
	}

	#endregion

	#region Functions

	/// <summary>
	/// Raises the hover event.
	/// </summary>
	void OnHover(bool isOver) 
	{
		if (isOver) 
		{
			SetAlphaGenContainer(0.1f);
			
			SetPositionNodes(isOver);
		}
		else 
		{ 
			SetAlphaGenContainer(1f);

			SetPositionNodes(isOver);
		}
		
	}
	
	/// <summary>
	/// Sets the alpha gen container.
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	private void SetAlphaGenContainer(float alpha)
	{
		for (int i = 0; i < m_background.transform.childCount; i++)
		{
			if (m_background.transform.GetChild(i).name.Contains("GenContainer_") && m_background.transform.GetChild(i).name != name)
			{
				m_background.transform.GetChild(i).GetComponent<UIPanel>().alpha = alpha;
			}
		}
	}

	/// <summary>
	/// Sets the position all the nodes.
	/// </summary>
	/// <param name="isOver">If set to <c>true</c> is over.</param>
	private void SetPositionNodes(bool isOver)
	{
		if (isOver)
		{
			GetComponent<BoxCollider>().size *= 1.5f;
			// Each hover records the positions afresh, so the hover-out restores these ones.
			m_oldPosition.Clear();
			m_oldScale.Clear();
		}
		else
		{
			GetComponent<BoxCollider>().size /= 1.5f;
		}

		float angle = (2 * Mathf.PI) / (transform.childCount - 1) ;		
		for (int i = 0; i < transform.childCount; i++)
		{
			if (isOver)
			{
				m_oldPosition.Add(transform.GetChild(i).localPosition);
				m_oldScale.Add(transform.GetChild(i).localScale);

				transform.GetChild(i).localPosition = new Vector3(m_rad * Mathf.Cos(angle * (i - 1)), m_rad * Mathf.Sin(angle * (i - 1)), 0);
	
				for (int j = 0; j < transform.GetChild(i).childCount; j++)
				{
					transform.GetChild(i).GetChild(j).localPosition = new Vector3((j+1) * m_rad * 0.75f * Mathf.Cos(angle * (i-1)), (j+1) * m_rad * 0.75f * Mathf.Sin(angle * (i - 1)), 0);
				}
			}
			else
			{
				transform.GetChild(i).localPosition = new Vector3(m_oldPosition[i].x, m_oldPosition[i].y, m_oldPosition[i].z);			
	
				for (int j = 0; j < transform.GetChild(i).childCount; j++)
				{
					transform.GetChild(i).GetChild(j).localPosition = new Vector3(50 * j * Mathf.Cos(angle * (i - 1)), 50 * j * Mathf.Sin(angle * (i - 1)), 0);
				}
			}
		}
	}

	#endregion
}
