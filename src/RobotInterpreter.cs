using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Assembles a robot from its interpreted parts.
/// </summary>
public class RobotInterpreter
{
	/// <summary>
	/// The body becomes the robot's first child, and the head is mounted on the body's "Head" so
	/// it moves with it. A part missing from the dictionary is left out.
	/// </summary>
	/// <param name="parts">Interpreted parts: "Head" (Head Translation) and "Body" (Body Translation)</param>
	/// <param name="robot">New root object ("New Game Object") holding the parts</param>
	public void Interpretation(Dictionary<string, GameObject> parts, out GameObject robot)
	{
		robot = new GameObject();

		GameObject body, head;
		Transform headMount = robot.transform;
		Vector3 headCentre = Vector3.zero;
		if (parts.TryGetValue("Body", out body))
		{
			body.transform.parent = robot.transform;
			// Body Translation / Robot Frame Top Container / Scaled Robot Body / Head
			headMount = body.transform.GetChild(0).GetChild(0).FindChild("Head");
			// The body's head piece spans its FarTopLeft and NearBottomRight points.
			AttachPoints aps = headMount.GetComponent<AttachPointsInterface>().m_aps;
			aps.UpdateDictionary();
			headCentre = 0.5f * (aps.Get("FarTopLeft").m_offset + aps.Get("NearBottomRight").m_offset);
		}

		if (parts.TryGetValue("Head", out head))
		{
			head.transform.parent = headMount;
			head.transform.localPosition = headCentre;
			head.transform.localRotation = Quaternion.identity;
			head.transform.localScale = Vector3.one;
		}
	}
}
