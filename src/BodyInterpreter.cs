/*
 * Builds a robot GameObject hierarchy from a list of graph nodes. Lead counts pick prefabs for the
 * torso, arm rods, joints and hands, and averaged ScaleXY modifiers scale each part. Neck, arms
 * and legs are placed against the torso bound that DoTorso measures, and the head is placed
 * against the neck's Head attach point, so DoNeck must run before DoHead. All arms are copies of
 * one template arm built by DoTemplateArm, which is destroyed once the copies exist. The finished
 * robot is shrunk, each leg gets a dummy leg, and two containers recentre it vertically.
 */
using UnityEngine;
using System.Collections.Generic;


public class BodyInterpreter : MonoBehaviour {

	public GameObject m_head;
	public GameObject m_torso;
	public GameObject m_arm;
	public GameObject m_leg;
	public GameObject m_neck;
	/// <summary>
	/// Instantiated once for each generated leg and parented to it after the leg's FrameConector
	/// and FrameFoot children are removed.
	/// </summary>
	public GameObject m_defaultLeg;
	public Material m_tubeMaterial;

	/// <summary>
	/// Hand prefabs chosen in DoTemplateArm: the folded HandY count picks the shape (sphere 0,
	/// square 1, triangle 2) and the folded HandX count picks the suffix 0..3.
	/// </summary>
	public GameObject m_handSphere0;
	public GameObject m_handSphere1;
	public GameObject m_handSphere2;
	public GameObject m_handSphere3;
	public GameObject m_handTriangle0;
	public GameObject m_handTriangle1;
	public GameObject m_handTriangle2;
	public GameObject m_handTriangle3;
	public GameObject m_handSquare0;
	public GameObject m_handSquare1;
	public GameObject m_handSquare2;
	public GameObject m_handSquare3;

	/// <summary>
	/// Torso prefab tables chosen by the folded TorsoZ count (0..3). Each table is indexed by
	/// nY*4+nX with both folded to 0..3, so each needs 16 entries.
	/// </summary>
	public GameObject[] m_torsoParts0;
	public GameObject[] m_torsoParts1;
	public GameObject[] m_torsoParts2;
	public GameObject[] m_torsoParts3;

	/// <summary>
	/// Rod tables chosen by folded armZ (Low 0, Medium 1, High 2) and indexed by 3*armX+armY, so
	/// each needs 9 entries.
	/// </summary>
	public GameObject[] m_rodsHigh;
	public GameObject[] m_rodsMedium;
	public GameObject[] m_rodsLow;
	/// <summary>
	/// m_jointFront is indexed by armX (0..2) and by 3 for the detail joint. m_jointSide is indexed
	/// by 3*armZ+armX (0..8) and by 9 for the detail joint, so it needs 10 entries.
	/// </summary>
	public GameObject[] m_jointFront;
	public GameObject[] m_jointSide;

	/// <summary>
	/// DoTorso replaces this on every generation, so a value set in the inspector does not last.
	/// </summary>
	public Bound m_torsoBound;
	/// <summary>
	/// Assigned to every renderer of the extra detail joint that is added when jointDetail is true.
	/// </summary>
	public Material m_detailMaterial;

	/// <summary>
	/// Arm layouts that DoArm chooses from the Arm lead count divided by 4.
	/// </summary>
	private enum ARMPOSE
	{
		AP_2_CLASSIC,
		AP_2_FRONT,
		AP_4_CLASSIC,
		AP_6_CLASSIC
	}

	/// <summary>
	/// With an empty node list every part falls back to its default: entry 0 of m_torsoParts0, plus
	/// the default neck, head, arms and legs.
	/// </summary>
	public void DefaultInterpretation(out GameObject newObject)
	{
		var nodes = new List<GraphNode>();
		Interpretation(nodes,out newObject);
	}

	public void Interpretation(Part part,out GameObject newObject)
	{
		// The cast throws InvalidCastException if part is not a Body.
		var body = (Body)part;

		var nodes = body.m_nodes;

		Interpretation(nodes,out newObject);
	}

	//THE ACTUAL FUNCTION
	//generate according to the list of nodes and actually output the result (in form of a game object)
	void Interpretation(List<GraphNode> nodes, out GameObject newObject)
	{
		//first we create the actual robot object that we interpret all the other stuff into

		GameObject robotObject = new GameObject("Scaled Robot Body");

		//******FIRST WE GET THE RELEVANT MODIFIERS FOR SCALING THINGS, NUMBER OF PARTS ETC. ********************

		//find torso and its modifiers
		List<Node> torsoModifiers = null;
		// Only the first TorsoX/Y/Z node supplies modifiers. Later torso nodes still add to
		// numTX..numTZ, but their modifiers are ignored.
		for (int i=0; i<nodes.Count; i++)
		{
			string name = nodes[i].m_lead.m_type.m_name;
			if (name=="TorsoX" || name == "TorsoY" || name == "TorsoZ")
			{
				torsoModifiers = nodes[i].m_modifiers;
				break;
			}
		}

		//if there is no torso, then we want a basic rectangle (no scaling applied) as a torso
		if (torsoModifiers==null)
		{
			torsoModifiers = new List<Node>();
		}

		// DoTorso folds these counts before using them as table indices. For example, 5 TorsoX
		// leads fold to 1.
		int numTX = RobotPart.GetNumberOfLeads(nodes,"TorsoX");
		int numTY = RobotPart.GetNumberOfLeads(nodes,"TorsoY");
		int numTZ = RobotPart.GetNumberOfLeads(nodes,"TorsoZ");
		GameObject torso = null;
		DoTorso(torsoModifiers,numTX,numTY,numTZ,robotObject,out torso);

// find neck & head and their modifiers
		GameObject neck = null;	
		{
			int numN =  RobotPart.GetNumberOfLeads(nodes,"Neck");
			if (numN == 0) // we will include a basic Neck regardless (robots seem to benefit from having a neck)
			{
				DoNeck(new List<Node>(),robotObject,torso,out neck);		
			}
			else
			{
				// Only the first Neck node's modifiers are used. Any other Neck nodes only add to
				// numN.
				for(int i=0; i< nodes.Count; i++)
				{
					if (nodes[i].m_lead.m_type.m_name=="Neck")
					{
						DoNeck(nodes[i].m_modifiers,robotObject,torso,out neck);
						break;
					}
				}
			}
		}
		{
			// The head is placed at the neck's Head attach point, so this block needs the neck
			// from the block above.
			int numH = RobotPart.GetNumberOfLeads(nodes,"Head");
			if (numH == 0) // we will include a basic Head regardless (robots seem to benefit from having a head)
			{
				DoHead(new List<Node>(),robotObject,neck);		
			}
			else
			{
				for(int i=0; i< nodes.Count; i++)
				{
					if (nodes[i].m_lead.m_type.m_name=="Head")
					{
						DoHead(nodes[i].m_modifiers,robotObject,neck);
						break;
					}
				}
			}
		}

		// find all arms and their modifiers
		int numArms = RobotPart.GetNumberOfLeads(nodes,"Arm");
		// Segment and Joker modifiers are summed over every Arm node, and ScaleXY is averaged over
		// all of them, because every arm is copied from a single template.
		int numJointers = 0;
		// Starting at 1 means that with no Segment modifiers DoTemplateArm still builds one rod:
		// (1*2)/3 = 0, which folds to 0, plus 1.
		int numDivisions = 1;
		float armScale  = 0f; //because we're talking about the arrangement and the scaling in more detail below
		int armScaleCount = 0;
		for(int i=0;i<nodes.Count;i++)
		{
			GraphNode node = nodes[i];
			if (node.m_lead.m_type.m_name == "Arm")
			{		
				numDivisions += RobotPart.GetNumberOfModifiers(node,"Segment");
				numJointers += RobotPart.GetNumberOfModifiers(node,"Joker");
				for (int j=0; j< node.m_modifiers.Count; j++)
				{
					if (node.m_modifiers[j].m_type.m_name == "ScaleXY")
					{
						armScale += node.m_modifiers[j].GetValue(0);
						armScaleCount++;
					}
				}
			}
		}
		// With no ScaleXY modifier armScale stays 0, which leaves the hand at its prefab scale.
		if (armScaleCount > 0)
			armScale /= armScaleCount;

		GameObject templateArm = null;

		int numHandX = RobotPart.GetNumberOfLeads(nodes,"HandX");
		int numHandY = RobotPart.GetNumberOfLeads(nodes,"HandY");

		int numArmX = RobotPart.GetNumberOfLeads(nodes,"ArmX");
		int numArmY = RobotPart.GetNumberOfLeads(nodes,"ArmY");
		int numArmZ = RobotPart.GetNumberOfLeads(nodes,"ArmZ");


		int numJoints = RobotPart.GetNumberOfLeads(nodes,"Joint");

		// The template is built even with no Arm leads, because the default arms are copies of it
		// too. jointDetail is only set by two or more Joker modifiers.
		DoTemplateArm(numArmX,numArmY,numArmZ,numDivisions,numJoints,(numJointers>1),numHandX,numHandY,armScale,out templateArm);
		if (numArms == 0) // we will include a basic set of arms regardless (robots seem to benefit from having arms)
		{ 
			DoArm(new List<Node>(),0,robotObject,torso,templateArm);
		}
		else
			{
				for(int i=0; i< nodes.Count; i++)
				{
					if (nodes[i].m_lead.m_type.m_name=="Arm")
					{
						// numArms is the total Arm lead count, but only the first Arm node's
						// modifiers scale the arms.
						DoArm(nodes[i].m_modifiers,numArms,robotObject,torso,templateArm);
						break;
					}
				}
			} 


		// find all legs and their modifiers
		int numLegs = RobotPart.GetNumberOfLeads(nodes,"Leg");
		if (numLegs == 0) // we will include a basic legs regardless (robots seem to benefit from having legs)
		{ 
			DoLeg(new List<Node>(),robotObject,torso);
		}
		else
			{
				for(int i=0; i< nodes.Count; i++)
				{
					if (nodes[i].m_lead.m_type.m_name=="Leg")
					{
						// Only the first Leg node's modifiers reach DoLeg.
						DoLeg(nodes[i].m_modifiers,robotObject,torso);
						break;
					}
				}
			} 



		//return the new created and scaled robot object to the boss class	

		// Scale the whole thing down a bit
		robotObject.transform.localScale = 0.6f*Vector3.one;

		// FIX FRAME OF ROBOT
		var containerGObject = new GameObject();
		// The 0.6 scale is already on robotObject, so the bound measured below covers the shrunk
		// robot.
		containerGObject.name = "Robot Frame Top Container";
		robotObject.transform.parent =  containerGObject.transform;
		var robotT = robotObject.transform;

		// Find TheRobot's leg(s) place on custom dummy leg 
		for(int i=0; i< robotT.childCount; i++) {
			var roboLeg = robotT.GetChild(i);
			if(roboLeg.name == "LeftLeg" || roboLeg.name == "RightLeg") {
				// FindChild returns null if the leg prefab lacks either child, and the .gameObject
				// access below then throws.
				var frameConector = roboLeg.FindChild("FrameConector");
				var frameFoot     = roboLeg.FindChild("FrameFoot");
				// These are grandchildren of robotT, so destroying them leaves robotT.childCount
				// and the loop index unchanged.
				DestroyImmediate(frameConector.gameObject);
				DestroyImmediate(frameFoot.gameObject);

				// With zero local offset, identity rotation and unit scale, the dummy leg takes on
				// the leg's position, rotation and its ScaleXY stretch along Z.
				var dummyLeg = (GameObject)Instantiate(m_defaultLeg);
				dummyLeg.transform.parent        = roboLeg;
				dummyLeg.transform.localPosition = Vector3.zero;
				dummyLeg.transform.localRotation = Quaternion.identity;
				dummyLeg.transform.localScale    = Vector3.one;
			}
		}		

		// DoArm instantiated separate copies and parented them to the robot, so destroying the
		// template here removes only the template.
		DestroyImmediate(templateArm);

		var newTopContainer = new GameObject("Body Translation");

		// BODY CENTRALISATION CODE BODY CENTRALISATION CODE BODY CENTRALISATION CODE BODY CENTRALISATION CODE 
		containerGObject.transform.parent = newTopContainer.transform;
		// The container and Body Translation both start at the origin. InverseTransformPoint turns
		// the world minimum into container-local space, and adding the container position to the
		// size makes only its rotation and scale affect the extents.
		var boundary = new Bound(containerGObject);
		var localMin = containerGObject.transform.InverseTransformPoint( boundary.GetMin() );
		var extents =  containerGObject.transform.InverseTransformPoint( boundary.GetSize() + containerGObject.transform.position );
		// Setting y to minus the local minimum minus half the height puts the vertical centre at
		// Body Translation's origin. For example, a minimum of 2 and a height of 4 give -4, so the
		// robot spans -2..2.
		containerGObject.transform.localPosition = new Vector3(0,-localMin.y-0.5f*extents.y,0);
		// BODY CENTRALISATION CODE BODY CENTRALISATION CODE BODY CENTRALISATION CODE BODY CENTRALISATION CODE 


		newObject = newTopContainer;
	}

	void DoTemplateArm(int armX, int armY, int armZ, int nDiv, int nJoints, bool jointDetail, int handX, int handY, float handScale, out GameObject arm)
	{		
		// An even Joint lead count, zero included, selects front joints, and an odd count selects
		// side joints.
		bool front = (nJoints%2)==0;
		// Folds the division count into 1..3 rods, because (nDiv*2)/3 mod 5 maps to 0,1,2,2,1 and
		// then 1 is added. For example, nDiv 4 gives 8/3 = 2, so 3 rods, and yaw becomes 66/3 = 22
		// degrees per bend.
		nDiv = (nDiv*2)/3;
		nDiv %= 5;
		nDiv = 1 + (nDiv<3?nDiv:(5-nDiv));
		float yaw = 66f/nDiv;
		armX %= 5;
		// Each of armX, armY and armZ folds mod 5 to 0..2 (0,1,2,2,1) so rodIndex = 3*armX+armY stays
		// within 0..8.
		armX = armX<3?armX:(5-armX);
		armY %= 5;
		armY = armY<3?armY:(5-armY);
		armZ %= 5;
		armZ = armZ<3?armZ:(5-armZ);
		int rodIndex = 3*armX+armY;
		// Front joints vary only with armX (0..2). Side joints vary with armZ and armX (0..8).
		int jointIndex = front?armX:(3*armZ+armX);
		GameObject[] rods = ((armZ==0)?m_rodsLow:((armZ==1)?m_rodsMedium:m_rodsHigh));
		GameObject[] jointParts = (front?m_jointFront:m_jointSide);
		
		GameObject armObject = new GameObject("Interpreted Arm");
		armObject.transform.localScale = Vector3.one;
		Transform attachedRod = armObject.transform;
		Vector3 offset = Vector3.zero;
		// Each rod after the first is parented to the previous rod, placed at that rod's
		// dummy_rod_1_ child, and turned by yaw about local Z, so the bends add up along the
		// chain.
		for (int i=0; i<nDiv;i++)
		{
			GameObject rod = (GameObject)Instantiate(rods[rodIndex]);
			rod.name = "Arm";
			var rodT = rod.transform;
			rodT.parent = attachedRod;
			rodT.localPosition = offset;
			if (i==0)
			{
				rodT.localRotation = Quaternion.identity;
			}
			else
			{
				rodT.localEulerAngles = new Vector3(0,0,yaw);
			}
			
			GameObject nuJoint = (GameObject)Instantiate(jointParts[jointIndex]);
			var nuTransform = nuJoint.transform;
			nuTransform.parent = rodT;
			nuTransform.localPosition = Vector3.zero;
			nuTransform.localScale = (front?1.35f:1.5f)*nuTransform.localScale;			
			nuTransform.localRotation = Quaternion.identity;
			if (jointDetail) {
				// The detail joint is entry 3 of the front table or entry 9 of the side table. It
				// is nested inside the joint and recoloured with m_detailMaterial.
				var detailJoint = (GameObject)Instantiate(jointParts[front?3:9]);
				var detailT = detailJoint.transform;
				detailT.parent  = nuTransform;
				detailT.localPosition = Vector3.zero;
				detailT.localScale    = Vector3.one;
				detailT.localRotation = Quaternion.identity;
				ApplyMaterial(detailJoint,m_detailMaterial);
			}
			// If a rod has no child whose name starts with dummy_rod_1_, offset and attachedRod
			// keep their earlier values, and the next rod and the hand reuse that attach point.
			for (int j=0;j<rodT.childCount;j++)
			{
				if(rodT.GetChild(j).name.StartsWith("dummy_rod_1_"))
				{
					offset = rodT.GetChild(j).localPosition;
					attachedRod = rodT;
				}
			}
					
		}
		
		GameObject hand = null;
		// HandX folds mod 7 to 0..3 (0,1,2,3,2,1) and HandY folds mod 5 to 0..2. For example, 4
		// HandX leads give 2 and 4 HandY leads give 1.
		handX %= 7;
		handX = handX<4?handX:(6-handX);
		handY %= 5;
		handY = handY<3?handY:(5-handY);
		// HandY picks the shape (sphere, square, triangle) and HandX picks the variant.
		switch(handY)
		{
			case 0:
				if (handX == 0)
				{
					hand = (GameObject)Instantiate(m_handSphere0);
				}
				else if (handX ==1)
				{
					hand = (GameObject)Instantiate(m_handSphere1);
				}
				else if (handX == 2)
				{
					hand = (GameObject)Instantiate(m_handSphere2);
				}
				else if (handX == 3)
				{
					hand = (GameObject)Instantiate(m_handSphere3);
				}
				else
				{
					hand = (GameObject)Instantiate(m_handSphere0);
				}
				break;
			case 1:
				if (handX == 0)
				{
					hand = (GameObject)Instantiate(m_handSquare0);
				}
				else if (handX ==1)
				{
					hand = (GameObject)Instantiate(m_handSquare1);
				}
				else if (handX == 2)
				{
					hand = (GameObject)Instantiate(m_handSquare2);
				}
				else if (handX == 3)
				{
					hand = (GameObject)Instantiate(m_handSquare3);
				}
				else
				{
					hand = (GameObject)Instantiate(m_handSquare0);
				}
				break;
			case 2:
				if (handX == 0)
				{
					hand = (GameObject)Instantiate(m_handTriangle0);
				}
				else if (handX ==1)
				{
					hand = (GameObject)Instantiate(m_handTriangle1);
				}
				else if (handX == 2)
				{
					hand = (GameObject)Instantiate(m_handTriangle2);
				}
				else if (handX == 3)
				{
					hand = (GameObject)Instantiate(m_handTriangle3);
				}
				else
				{
					hand = (GameObject)Instantiate(m_handTriangle0);
				}
				break;
			default:
				Debug.LogError("nY only get up to 2");
				break;
		}
		// The hand is a direct child of armObject, not of the rod chain, and is placed in world
		// space at the last rod's end point. DoArm therefore has to move it back when it rescales
		// the rods.
		hand.name = "Hand";
		hand.transform.parent = armObject.transform;
		hand.transform.position = attachedRod.TransformPoint(offset);
		
		// Scale grows by half the averaged arm ScaleXY, so 0.4 gives 1.2 times the prefab scale.
		hand.transform.localScale = (1.0f+0.5f*handScale) * hand.transform.localScale;
		
		// Starts from the last rod's world rotation, then applies a fixed turn in the hand's own
		// axes.
		hand.transform.rotation = attachedRod.rotation;
		hand.transform.Rotate(-45,-110,0,Space.Self);
		
		arm = armObject;
	
		
	}

	/// <summary>
	/// Stretches the neck along Y by four times its averaged ScaleXY, so 0.25 gives a Y scale of 2.
	/// It then sets the neck's Torso attach point on the centre of the torso bound's top face. The
	/// neck prefab needs an AttachPointsInterface with a Torso entry.
	/// </summary>
	void DoNeck(List<Node> modifiers,GameObject robot, GameObject torso, out GameObject neck)
	{
		// get the parameters from the thingy encoding
		float scaleXY = 0f;
		float scaleCount = 0f;
		for (int i=0; i< modifiers.Count; i++)
		{
			if (modifiers[i].m_type.m_name == "ScaleXY")
			{
				scaleXY += modifiers[i].GetValue(0);
				scaleCount++;
			}
		}
		if (scaleCount > 0)
			scaleXY /= scaleCount;


		Vector3 scale = new Vector3(1f,1f+4f*scaleXY,1f);
		//Instantiate neck
		neck = (GameObject)Instantiate(m_neck);
		neck.name = "Neck";
		var neckT = neck.transform;

		//Find the attachment points
		
		AttachPointsInterface api = neckT.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();
		// The attach point is read in the freshly spawned neck's world frame and multiplied by the
		// new scale, so the Translate below shifts by the scaled offset.
		Vector3 neckPos = Vector3.Scale(scale,neckT.TransformPoint(api.m_aps.m_sortedAPs["Torso"].m_offset));

		Vector3 farTopLeft = m_torsoBound.GetFarTopLeft();
		Vector3 nearBottomRight = m_torsoBound.GetNearBottomRight();
		
		Vector3 farTopRight = nearBottomRight;
		farTopRight.y = farTopLeft.y;
		Vector3 nearBottomLeft = farTopLeft;
		nearBottomLeft.y = nearBottomRight.y;


		
		// farTopRight carries nearBottomRight's x and z, so this midpoint is the centre of the
		// bound's top face.
		Vector3 torsoPos = 0.5f*(farTopLeft+farTopRight);

		//Set the scale
		neckT.parent = robot.transform;
		neckT.position = torsoPos;
		neckT.localScale = scale;
		// Translating by the negated offset along the neck's own axes brings its Torso attach
		// point onto torsoPos.
		neckT.Translate(-neckPos,Space.Self);

	}
	/// <summary>
	/// Makes two copies of m_leg under the torso bound's bottom face. ScaleXY stretches only local
	/// Z, by 1 plus its average.
	/// </summary>
	void DoLeg(List<Node> modifiers,GameObject robot, GameObject torso)
	{
		
		float scaleXY = 0f;
		float scaleCount = 0f;
		for (int i=0; i< modifiers.Count; i++)
		{
			if (modifiers[i].m_type.m_name == "ScaleXY")
			{
				scaleXY += modifiers[i].GetValue(0);
				scaleCount++;
			}
		}
		if (scaleCount > 0)
			scaleXY /= scaleCount;

		float scaleHeight = 1f+scaleXY;
		//find attachment points of torso
		Vector3 farTopLeft = m_torsoBound.GetFarTopLeft();
		Vector3 nearBottomRight = m_torsoBound.GetNearBottomRight();
		
		Vector3 farBottomLeft = farTopLeft;
		farBottomLeft.y = nearBottomRight.y;
		Vector3 nearBottomLeft = nearBottomRight;
		nearBottomLeft.x = farTopLeft.x;
		
		Vector3 farBottomRight = farTopLeft;
		farBottomRight.z = nearBottomRight.z;
		Vector3 nearBottomRight2 = farBottomRight;
		nearBottomRight2.x = nearBottomRight.x;
		
		Vector3 farTopRight = farBottomLeft;
		farTopRight.x = nearBottomRight.x;
		
		Vector3 farTopLeft2 = farTopLeft;
		farTopLeft2.x = nearBottomRight.x;
		
		//Find centres of left and right torso
		Vector3 leftExtremityPoint = 0.5f*(nearBottomLeft+farBottomLeft);
		Vector3 rightExtremityPoint = 0.5f*(nearBottomRight+farTopRight);
		
		
		//for leg
		GameObject leg = (GameObject)Instantiate(m_leg);
		var legT = leg.transform;
		AttachPointsInterface api = legT.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();
		// Both legs are copies of the same prefab, so this one local offset serves for both.
		Vector3 connPoint = api.m_aps.m_sortedAPs["Torso"].m_offset;
		//for left leg
		Vector3 leftLegPos = 0.7f*leftExtremityPoint + 0.3f*rightExtremityPoint;
		legT.parent = robot.transform;
		leg.name = "LeftLeg";
		legT.localScale = new Vector3(1,1,scaleHeight);
		legT.position = leftLegPos;
		legT.Translate(-connPoint,Space.Self);
		
		//for right leg
		
		leg = ((GameObject)Instantiate(m_leg));
		var legT2 = leg.transform;
		Vector3 rightLegPos = 0.3f*leftExtremityPoint + 0.7f*rightExtremityPoint;
		legT2.parent = robot.transform;
		leg.name = "RightLeg";
		legT2.localScale = new Vector3(1,1,scaleHeight);
		legT2.position = rightLegPos;
		legT2.Translate(-connPoint,Space.Self);


	}

	void DoArm(List<Node> modifiers, int numArms,GameObject robot,GameObject torso, GameObject templateArm)
	{
		// get the parameters from the thingy encoding
		float scaleXY = 0f;
		float scaleCount = 0f;
		for (int i=0; i< modifiers.Count; i++)
		{
			if (modifiers[i].m_type.m_name == "ScaleXY")
			{
				scaleXY += modifiers[i].GetValue(0);
				scaleCount++;
			}
		}
		if (scaleCount > 0)
			scaleXY /= scaleCount;

		// Rod scale is 0.7 plus 0.4 times the averaged ScaleXY, so 0 gives 0.7 and 0.5 gives 0.9.
		float scaleHeight = 0.7f+0.4f*scaleXY;

		// get the 8 attachment points of the torso
		Vector3 farTopLeft = m_torsoBound.GetFarTopLeft();
		Vector3 nearBottomRight = m_torsoBound.GetNearBottomRight();
		
		Vector3 farBottomLeft = farTopLeft;
		farBottomLeft.y = nearBottomRight.y;
		Vector3 nearBottomLeft = nearBottomRight;
		nearBottomLeft.x = farTopLeft.x;
		
		Vector3 farBottomRight = farTopLeft;
		farBottomRight.z = nearBottomRight.z;
		Vector3 nearBottomRight2 = farBottomRight;
		nearBottomRight2.x = nearBottomRight.x;
		
		Vector3 farTopRight = farBottomLeft;
		farTopRight.x = nearBottomRight.x;
		
		Vector3 farTopLeft2 = farTopLeft;
		farTopLeft2.x = nearBottomRight.x;
		
		// leftTorsoMid and rightTorsoMid are the top and bottom of the left face's centre line
		// (left x, middle z). rightTorsoMid2 and leftTorsoMid2 are the same pair on the right
		// face.
		Vector3 leftTorsoMid = 0.5f*(farTopLeft+farBottomRight);
		Vector3 rightTorsoMid = 0.5f*(farBottomLeft+nearBottomLeft);
		Vector3 rightTorsoMid2 = 0.5f*(farTopLeft2+nearBottomRight2);
		Vector3 leftTorsoMid2 = 0.5f*(farTopRight+nearBottomRight);

		Vector3 leftExtremityPoint = 0.5f*(leftTorsoMid+rightTorsoMid);
		Vector3 rightExtremityPoint = 0.5f*(rightTorsoMid2+leftTorsoMid2);

		// Integer division by 4: 0..3 arms give 0 (classic pair) and 4..7 give 1 (front pair).
		// 8..11 and 16..19 give the four-arm layout, 20..23 the front pair, and 12..15 or 24 and
		// more the classic pair.
		numArms /= 4;
		ARMPOSE armPose;
		if ((numArms==0)|| (numArms>5)) // our default for arms if we don't have any
		{
			armPose = ARMPOSE.AP_2_CLASSIC;
		}
		else if((numArms==1)||(numArms==5))
		{
			armPose = ARMPOSE.AP_2_FRONT;
		}
		else if((numArms==2)||(numArms==4))
		{
			armPose = ARMPOSE.AP_4_CLASSIC;
		}
		else
			armPose = ARMPOSE.AP_2_CLASSIC;
		

		switch(armPose)
		{
		case ARMPOSE.AP_2_CLASSIC:
			//for left arm
			Vector3 leftArmPos = torso.transform.TransformPoint(torso.transform.InverseTransformPoint(0.7f*leftTorsoMid + 0.3f*rightTorsoMid));
			Vector3 rightArmPos = torso.transform.TransformPoint(torso.transform.InverseTransformPoint(0.7f*rightTorsoMid2 + 0.3f*leftTorsoMid2));
			Transform armT = ((GameObject)Instantiate(templateArm)).transform;
			armT.name = "LeftArm";
			armT.parent = robot.transform;
			armT.position = leftArmPos;
			Transform child = armT.FindChild("Arm");
			Transform hand = armT.FindChild("Hand");
			//THE ARMS MUST BE PARENT OBJECTS, NOT CHILDREN OF THE TEMPLATE SINCE THIS IS LATER DELETED
			Vector3 oldHandPos = child.InverseTransformPoint(hand.position);
			child.localScale = new Vector3(scaleHeight,scaleHeight,scaleHeight);
			hand.position = child.TransformPoint(oldHandPos);
			
			//for right arm
			armT = ((GameObject)Instantiate(templateArm)).transform;
			armT.name = "RightArm";
			armT.parent = robot.transform;
			armT.position = rightArmPos;
			child = armT.FindChild("Arm");
			hand = armT.FindChild("Hand");
			oldHandPos = child.InverseTransformPoint(hand.position);
			child.localScale = new Vector3(scaleHeight,scaleHeight,scaleHeight);
			hand.position = child.TransformPoint(oldHandPos);
			
			// The right arm is turned 180 degrees about Y and its local Z scale is negated,
			// mirroring the template arm onto the other side.
			armT.localEulerAngles = new Vector3(0,180,0);
			var mirroredScale = armT.localScale;
			mirroredScale.z *= -1;
			armT.localScale = mirroredScale;
			break;

			
		case ARMPOSE.AP_2_FRONT:
			//for left arm
			Vector3 leftArmPos4 = torso.transform.TransformPoint(torso.transform.InverseTransformPoint(0.7f*leftTorsoMid + 0.3f*rightTorsoMid));
			Vector3 rightArmPos4 = torso.transform.TransformPoint(torso.transform.InverseTransformPoint(0.7f*rightTorsoMid2 + 0.3f*leftTorsoMid2));
			armT = ((GameObject)Instantiate(templateArm)).transform;
			armT.name = "LeftArm";
			armT.parent = robot.transform;
			armT.position = leftArmPos4;
			child = armT.FindChild("Arm");
			hand = armT.FindChild("Hand");
			oldHandPos = child.InverseTransformPoint(hand.position);
			child.localScale = new Vector3(scaleHeight,scaleHeight,scaleHeight);
			hand.position = child.TransformPoint(oldHandPos);
			
			//for right arm
			armT = ((GameObject)Instantiate(templateArm)).transform;
			armT.name = "RightArm";
			armT.parent = robot.transform;
			armT.position = rightArmPos4;
			child = armT.FindChild("Arm");
			hand = armT.FindChild("Hand");
			oldHandPos = child.InverseTransformPoint(hand.position);
			child.localScale = new Vector3(scaleHeight,scaleHeight,scaleHeight);
			hand.position = child.TransformPoint(oldHandPos);
			
			armT.localEulerAngles = new Vector3(0,180,0);
			var frontMirroredScale = armT.localScale;
			frontMirroredScale.z *= -1;
			armT.localScale = frontMirroredScale;
			break;
			
		// Builds two pairs: an upper pair 25% down the side faces with a larger tilt, and a lower
		// pair halfway down with a smaller tilt. Both pairs reuse the names LeftArm and RightArm.
		// Each left arm is rotated before its rods are rescaled, and each right arm after.
		case ARMPOSE.AP_4_CLASSIC:
			//for left arm
			float divMag = 0.75f;
			Vector3 leftArmPos5 = torso.transform.TransformPoint(torso.transform.InverseTransformPoint(divMag*leftTorsoMid + (1-divMag)*rightTorsoMid));
			Vector3 rightArmPos5 = torso.transform.TransformPoint(torso.transform.InverseTransformPoint(divMag*rightTorsoMid2 + (1-divMag)*leftTorsoMid2));
			armT = ((GameObject)Instantiate(templateArm)).transform;
			armT.name = "LeftArm";
			armT.parent = robot.transform;
			armT.position = leftArmPos5;
			armT.localEulerAngles = new Vector3(45,0,-25);
			child = armT.FindChild("Arm");
			hand = armT.FindChild("Hand");
			oldHandPos = child.InverseTransformPoint(hand.position);
			child.localScale = new Vector3(scaleHeight,scaleHeight,scaleHeight);
			hand.position = child.TransformPoint(oldHandPos);
			
			//for right arm
			armT = ((GameObject)Instantiate(templateArm)).transform;
			armT.name = "RightArm";
			armT.parent = robot.transform;
			armT.position = rightArmPos5;
			child = armT.FindChild("Arm");
			hand = armT.FindChild("Hand");
			oldHandPos = child.InverseTransformPoint(hand.position);
			child.localScale = new Vector3(scaleHeight,scaleHeight,scaleHeight);
			hand.position = child.TransformPoint(oldHandPos);
			
			armT.localEulerAngles = new Vector3(-45,180,-25);
			var firstPairMirroredScale = armT.localScale;
			firstPairMirroredScale.z *= -1;
			armT.localScale = firstPairMirroredScale;
			
			divMag = 0.5f;
			leftArmPos5 = torso.transform.TransformPoint(torso.transform.InverseTransformPoint(divMag*leftTorsoMid + (1-divMag)*rightTorsoMid));
			rightArmPos5 = torso.transform.TransformPoint(torso.transform.InverseTransformPoint(divMag*rightTorsoMid2 + (1-divMag)*leftTorsoMid2));
			armT = ((GameObject)Instantiate(templateArm)).transform;
			armT.name = "LeftArm";
			armT.parent = robot.transform;
			armT.position = leftArmPos5;
			armT.localEulerAngles = new Vector3(15,0,20);
			child = armT.FindChild("Arm");
			hand = armT.FindChild("Hand");
			oldHandPos = child.InverseTransformPoint(hand.position);
			child.localScale = new Vector3(scaleHeight,scaleHeight,scaleHeight);
			hand.position = child.TransformPoint(oldHandPos);
			
			//for right arm
			armT = ((GameObject)Instantiate(templateArm)).transform;
			armT.name = "RightArm";
			armT.parent = robot.transform;
			armT.position = rightArmPos5;
			child = armT.FindChild("Arm");
			hand = armT.FindChild("Hand");
			oldHandPos = child.InverseTransformPoint(hand.position);
			child.localScale = new Vector3(scaleHeight,scaleHeight,scaleHeight);
			hand.position = child.TransformPoint(oldHandPos);
			
			armT.localEulerAngles = new Vector3(-15,180,20);
			var secondPairMirroredScale = armT.localScale;
			secondPairMirroredScale.z *= -1;
			armT.localScale = secondPairMirroredScale;
			break;

		case ARMPOSE.AP_6_CLASSIC:
			break;
		}
	}


	/// <summary>
	/// Scales the head uniformly by 1 plus its averaged ScaleXY. It then sets the centre of the
	/// head's bottom face, found from its FarTopLeft and NearBottomRight attach points, onto the
	/// neck's Head attach point.
	/// </summary>
	void DoHead(List<Node> modifiers,GameObject robot, GameObject neck)
	{	

		//Get the scaling parameters
		float scaleXY = 0f;
		float scaleCount = 0f;
		for (int i=0; i< modifiers.Count; i++)
		{
			if (modifiers[i].m_type.m_name == "ScaleXY")
			{
				scaleXY += modifiers[i].GetValue(0);
				scaleCount++;
			}
		}
		if (scaleCount > 0)
			scaleXY /= scaleCount;

		float scaleHead = 1f + scaleXY;
		Vector3 scale = new Vector3(scaleHead,scaleHead,scaleHead);

		//Instantiate head and get it's points
		var head = ((GameObject)Instantiate(m_head)).transform;		
		head.name = "Head";
		AttachPointsInterface api = head.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();
		Vector3 farTopLeft = api.m_aps.m_sortedAPs["FarTopLeft"].m_offset;
		Vector3 nearBottomRight = api.m_aps.m_sortedAPs["NearBottomRight"].m_offset;
		
		Vector3 farTopRight = nearBottomRight;
		farTopRight.y = farTopLeft.y;
		Vector3 nearBottomLeft = farTopLeft;
		nearBottomLeft.y = nearBottomRight.y;

		// nearBottomLeft carries farTopLeft's x and z, so its midpoint with nearBottomRight is the
		// bottom face centre. As in DoNeck, it is taken in the spawned head's frame and scaled
		// before the move.
		Vector3 headPos = Vector3.Scale(scale,head.TransformPoint(0.5f*(nearBottomLeft+nearBottomRight)));

		api = neck.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();

		Vector3 neckPos = neck.transform.TransformPoint(api.m_aps.m_sortedAPs["Head"].m_offset);
		
		head.parent = robot.transform;
		head.position = neckPos;
		head.localScale = scale;
		// Translating by the negated offset along the head's own axes brings the bottom face
		// centre onto neckPos.
		head.Translate(-headPos,Space.Self);
		
	}

	void DoTorso(List<Node> modifiers , int nX, int nY, int nZ, GameObject robotObject, out GameObject torso)
	{
		// get the parameters from the thingy encoding
		float scaleXY = 0f;
		float scaleCount = 0f;
		for (int i=0; i< modifiers.Count; i++)
		{
			if (modifiers[i].m_type.m_name == "ScaleXY")
			{
				scaleXY += modifiers[i].GetValue(0);
				scaleCount++;
			}
			else
			{
				//Ignore
			}
		}
		if (scaleCount > 0)
			scaleXY /= scaleCount;
	

		
		/// now do the actual multiple instances of the objects 
		nX %= 7;
		// Each count folds mod 7 to 0..3 (0,1,2,3,2,1). For example, 6 leads give 1 and 7 give 0.
		nX = nX<4?nX:(6-nX);
		nY %= 7;
		nY = nY<4?nY:(6-nY);
		nZ %= 7;
		nZ = nZ<4?nZ:(6-nZ);
		// A uniform scale of 1 plus the averaged ScaleXY, so 0.5 gives 1.5.
		float scale = 1+scaleXY;
		torso = null;
		// nZ picks the table and nY*4+nX picks the entry, 0..15.
		switch(nZ)
		{
			case 0:
				torso = ((GameObject)Instantiate(m_torsoParts0[nY*4+nX]));
				break;
			case 1:
				torso = ((GameObject)Instantiate(m_torsoParts1[nY*4+nX]));
				break;
			case 2:
				torso = ((GameObject)Instantiate(m_torsoParts2[nY*4+nX]));
				break;
			case 3:
				torso = ((GameObject)Instantiate(m_torsoParts3[nY*4+nX]));
				break;
			default:
				Debug.LogError("We shouldn't be here. Max z value is 3");
				break;
		}
		torso.name = "Torso";
		var torsoT = torso.transform;
		torsoT.parent = robotObject.transform;
		torsoT.localScale = new Vector3(scale,scale,scale);
		torsoT.localPosition = Vector3.zero;

		
		// The bound is measured after scaling and parenting, and neck, arm and leg placement later
		// read these corners, so DoTorso must run before DoNeck, DoArm and DoLeg.
		m_torsoBound = new Bound(torso);


		// Shifts the torso so its measured centre sits on the robot origin, then measures the
		// bound again so its corners follow the torso.
		torsoT.localPosition -= m_torsoBound.GetCenter();
		m_torsoBound.CalculateBound(torso);

	}




	/// <summary>
	/// Recursively assigns mat to the renderer of obj and of every descendant. An object without a
	/// renderer is skipped, but its children are still visited.
	/// </summary>
	private void ApplyMaterial(GameObject obj, Material mat)
	{
		if (obj.renderer != null)
		{
					obj.renderer.material = mat;
		}
		for (int i=0; i<obj.transform.childCount;i++)
		{
			GameObject child = obj.transform.GetChild(i).gameObject;
			ApplyMaterial(child,mat);	
		}
	}

}
