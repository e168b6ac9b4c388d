/*
 * Builds a visual arm from a part's graph nodes. A root object holds an instance of the default
 * arm prefab, and one hand prefab is placed at that prefab's "Hand" attach point. Both public
 * entry points call the private Interpretation, passing either the node list that Generate filled
 * on a RobotPart or an empty list. Only the first node led by "Hand" is read, and its modifiers
 * pick one of twelve hand prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmInterpreter : MonoBehaviour {

	//defaults as in the limits of the robot for an arm
	public GameObject m_defaultCompleteArm = null;
	public GameObject m_defaultArm = null;
	public Material m_tubeMaterial = null;

	/// <summary>
	/// Hand prefabs are grouped by shape, and the digit is the number of Segment modifiers, from 0
	/// to 3.
	/// </summary>
	public GameObject m_handSphere0 = null;
	public GameObject m_handSphere1 = null;
	public GameObject m_handSphere2 = null;
	public GameObject m_handSphere3 = null;

	public GameObject m_handTriangle0 = null;
	public GameObject m_handTriangle1 = null;
	public GameObject m_handTriangle2 = null;
	public GameObject m_handTriangle3 = null;
	
	public GameObject m_handSquare0 = null;
	public GameObject m_handSquare1 = null;
	public GameObject m_handSquare2 = null;
	public GameObject m_handSquare3 = null;

	/// <summary>
	/// With no nodes the scan finds no Hand node, so the result is always the zero-segment sphere
	/// hand.
	/// </summary>
	public void DefaultInterpretation (out GameObject newObject){
		List<GraphNode> list = new List<GraphNode> ();
		Interpretation (list, out newObject);
	}

	public void Interpretation (Part part, out GameObject newObject){
		RobotPart rp = (RobotPart)part;
		List<GraphNode> list = rp.m_nodes;
		Interpretation (list, out newObject);
	}

	//----------------
	void Interpretation (List<GraphNode> nodes,out GameObject newObject)
	{
		GameObject interpretationRoot = new GameObject ("Interpreted arm");
		GameObject rootTube = ((GameObject) GameObject.Instantiate (m_defaultArm));
		rootTube.transform.parent = interpretationRoot.transform;
		AttachPointsInterface apsi = rootTube.GetComponentInChildren<AttachPointsInterface> ();
		// The dictionary is rebuilt before m_sortedAPs is read, so the "Hand" offset lookup sees
		// the prefab's current attach points.
		apsi.m_aps.UpdateDictionary();

		Vector3 offsetTran = apsi.m_aps.m_sortedAPs["Hand"].m_offset;
		// Add the hand
		int type = 0;
		int rep = 0;
		// Segment modifiers add up, and the last shape modifier wins. For example, Segment,
		// Triangle, Segment, Square gives rep 2 and type 1, which picks m_handSquare2. The break
		// stops at the first Hand node, so any later Hand nodes are ignored.
		for(int i=0; i<nodes.Count; i++) {
			if(nodes[i].m_lead.m_type.m_name == "Hand") {

				for(int j=0; j<nodes[i].m_modifiers.Count; j++) {
					switch(nodes[i].m_modifiers[j].m_type.m_name) {
						case "Segment":
							rep++;
							break;
						case "Sphere":
							type = 0;
							break;
						case "Square":
							type = 1;
							break;
						case "Triangle":
							type = 2;
							break;
						default:
							break;
					}
				}
				break;
			}
		}

		GameObject hand;

		// Type 0 is also the result when there is no Hand node or no shape modifier. Any rep above
		// 3 falls back to the zero-segment prefab of that shape.
		if (type == 0) {
			if(rep == 0) {
				hand = (GameObject) GameObject.Instantiate(m_handSphere0);
			}
			else if(rep == 1) {
				hand = (GameObject) GameObject.Instantiate(m_handSphere1);
			}
			else if(rep == 2) {
				hand = (GameObject) GameObject.Instantiate(m_handSphere2);
			}
			else if(rep == 3) {
				hand = (GameObject) GameObject.Instantiate(m_handSphere3);
			}
			else {
				hand = (GameObject) GameObject.Instantiate(m_handSphere0);
			}
		}
		else if (type == 1) {
			if(rep == 0) {
				hand = (GameObject) GameObject.Instantiate(m_handSquare0);
			}
			else if(rep == 1) {
				hand = (GameObject) GameObject.Instantiate(m_handSquare1);
			}
			else if(rep == 2) {
				hand = (GameObject) GameObject.Instantiate(m_handSquare2);
			}
			else if(rep == 3) {
				hand = (GameObject) GameObject.Instantiate(m_handSquare3);
			}
			else {
				hand = (GameObject) GameObject.Instantiate(m_handSquare0);
			}
		}
		else {
			if(rep == 0) {
				hand = (GameObject) GameObject.Instantiate(m_handTriangle0);
			}
			else if(rep == 1) {
				hand = (GameObject) GameObject.Instantiate(m_handTriangle1);
			}
			else if(rep == 2) {
				hand = (GameObject) GameObject.Instantiate(m_handTriangle2);
			}
			else if(rep == 3) {
				hand = (GameObject) GameObject.Instantiate(m_handTriangle3);
			}
			else {
				hand = (GameObject) GameObject.Instantiate(m_handTriangle0);
			}
		}

		hand.name = "Interpreted Hand";
		// The hand is parented to the attach-point component's object rather than the root, and
		// the offset is applied as a local position.
		hand.transform.parent = apsi.transform;
		hand.transform.localPosition = offsetTran;
		newObject = interpretationRoot;
	}
}
