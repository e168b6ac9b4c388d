using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picking of one build slot: a click picks or un-picks its part, and a picked part spins.
/// </summary>
public class PickController : MonoBehaviour
{
	/// <summary>
	/// Every slot's controller, so that Reset reaches them all.
	/// </summary>
	private static List<PickController> s_controllers = new List<PickController>();

	/// <summary>
	/// True while the player has this slot's part picked for the next generation.
	/// </summary>
	public bool m_picked = false;

	void Awake()
	{
		s_controllers.Add(this);
	}

	/// <summary>
	/// Toggles the pick and the slot's spin.
	/// </summary>
	void OnClick()
	{
		m_picked = !m_picked;
		GetComponent<Spin>().enabled = m_picked;
	}

	/// <summary>
	/// Un-picks every slot and stops its spin.
	/// </summary>
	public static void Reset()
	{
		s_controllers.RemoveAll(controller => controller == null);
		foreach (PickController controller in s_controllers)
		{
			controller.m_picked = false;
			controller.GetComponent<Spin>().enabled = false;
		}
	}
}
