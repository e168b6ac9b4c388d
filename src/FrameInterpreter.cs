/*
 * Builds a robot body as a GameObject hierarchy from a list of GraphNodes, where each node has a
 * lead body part and its modifier nodes. Both public entry points feed the private Interpretation
 * method: one passes an empty list, the other passes the node list of a Frame. Parts are spawned
 * in a fixed order. The torso comes first, then the neck and head, which each depend on the part
 * spawned before them, then arms and legs, which both read the torso. Each Do method averages its
 * ScaleXY modifiers, reads attach points from the prefab's AttachPointsInterface, and places the
 * part so a chosen local point lands on a world point taken from the part it hangs from.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrameInterpreter : MonoBehaviour
{
	// this structure defines the possible options for placing arms
	enum ARMPOSE
	{
		AP_2_CLASSIC	= 0,	// pair of classical arms, level with the rib cage
		AP_2_FRONT,				// pair of arms at the front, like a pair of floating hands
		AP_4_CLASSIC,			// two pair of arms, each arm level with the ribs one above the other
		AP_6_CLASSIC			// three pairs of arms, not implemented
	};


	/// <summary> the head prefab for instantiation
	/// </summary>
	public GameObject m_head;
	/// <summary> the torso prefab for instantiation
	/// </summary>
	public GameObject m_torso;
	/// <summary> the arm prefab for instantiation
	/// </summary>
	public GameObject m_arm;
	/// <summary> the leg prefab for instantiation
	/// </summary>	
	public GameObject m_leg;
	/// <summary> the neck prefab for instantiation
	/// </summary>
	public GameObject m_neck;
	
	/// <summary> spawn the default robot frame from an empty node path
	/// </summary>
	/// <param name="newObject"> the container object holding the spawned robot
	/// </param>
	public void DefaultInterpretation(out GameObject newObject)
	{
		// With an empty list every lead count is zero, so each part is built with no modifiers:
		// scale factors stay at 1, and DoArm gets zero arms, which selects the two classic arms.
		List<GraphNode> nodes=new List<GraphNode>();
		Interpretation(nodes,out newObject);
	}
	
	/// <summary> interpret, effectively the same as general interpetation, but with preloaded nodes
	/// </summary>
	/// <param name="part"> node path representing the robot build, including joint count
	/// </param>
	/// <param name="newObject"> the container object holding the spawned robot
	/// </param>
	public void Interpretation(Part part, out GameObject newObject)
	{
		// A part that is not a Frame throws InvalidCastException here. The nodes are the list that
		// Frame.Generate builds, so Generate has to have run first.
		Frame frame=(Frame)part;	
		List<GraphNode> nodes=frame.m_nodes;
	
		Interpretation(nodes,out newObject);
	}
	
	
	
	private void Interpretation(List<GraphNode> nodes,out GameObject newObject)
	{
		// Every spawned part is parented to this object, so the final 0.7 scale applies to the
		// whole body at once.
		GameObject robot = new GameObject("Scaled Robot Frame");
	
		// spawn and dissect torso (if none connected, spawn default shape)
		
		int torsoCount = RobotPart.GetNumberOfLeads(nodes, "Torso");
		// Stays null only if no torso is spawned. Every later step dereferences it, so the torso
		// must be built before anything else.
		GameObject torso=null;

		// No Torso lead still yields a torso, built from an empty modifier list so its scale stays
		// 1.
		if (torsoCount==0)
		{
			List<Node> modifiers=new List<Node>();
			DoTorso(modifiers,robot, 0,out torso); 		
		}
		else
		{
			// Only the first Torso lead is interpreted. Any later Torso leads count towards
			// torsoCount but their modifiers are ignored.
			for (int i=0;i<nodes.Count;i++)
			{
				GraphNode gn = nodes[i];
				if (gn.m_lead.m_type.m_name=="Torso")
				{
					DoTorso(gn.m_modifiers,robot, torsoCount,out torso); 
					break;
				}
			}
		}
		
		// neck
		GameObject neck=null;
		
		// The neck is placed on the torso's top face, so this has to run after the torso step.
		int neckCount  = RobotPart.GetNumberOfLeads(nodes, "Neck");
		if (neckCount==0)
		{
			List<Node> modifiers=new List<Node>();
			DoNeck(modifiers, robot, torso, out neck);		
		}
		else
		{
			for (int i=0;i<nodes.Count;i++)
			{
				GraphNode gn = nodes[i];
				if (gn.m_lead.m_type.m_name=="Neck")
				{
					DoNeck(gn.m_modifiers, robot, torso, out neck);	
					break;
				}
			}
		}		
		
		// spawn and dissect head
		int headCount = RobotPart.GetNumberOfLeads(nodes, "Head");
		// The head is positioned from the neck's Head attach point, so this must follow the neck
		// step.
		if (headCount==0)
		{
			List<Node> modifiers=new List<Node>();
			DoHead(modifiers,robot, neck);		
		}
		else
		{
			for (int i=0;i<nodes.Count;i++)
			{
				GraphNode gn = nodes[i];
				if (gn.m_lead.m_type.m_name=="Head")
				{
					DoHead(gn.m_modifiers,robot,neck);	
					break;
				}
			}
		}		
		
		// spawn and dissect arm
		int armCount = RobotPart.GetNumberOfLeads(nodes, "Arm");
		// With no Arm lead, a count of 0 is passed, which DoArm maps to the two classic arms.
		if (armCount==0)
		{
			List<Node> modifiers=new List<Node>();
			DoArm(modifiers, 0, robot, torso); 		
		}
		else
		{
			for (int i=0;i<nodes.Count;i++)
			{
				GraphNode gn = nodes[i];
				if (gn.m_lead.m_type.m_name=="Arm")
				{
					// The total Arm lead count, not the index, is passed. DoArm divides it by 4 to
					// choose a pose.
					DoArm(gn.m_modifiers, armCount, robot, torso); 
					break;
				}
			}
		}
		
		
		// spawn and dissect leg
		int legCount = RobotPart.GetNumberOfLeads(nodes, "Leg");
		// Legs ignore the lead count: exactly two are always spawned.
		if (legCount==0)
		{
			List<Node> modifiers=new List<Node>();
			this.DoLeg(modifiers, robot, torso); 		
		}
		else
		{
			for (int i=0;i<nodes.Count;i++)
			{
				GraphNode gn = nodes[i];
				if (gn.m_lead.m_type.m_name=="Leg")
				{
					this.DoLeg(gn.m_modifiers, robot, torso); 
					break;
				}
			}
		}
		
		// Parts were placed in world units at scale 1. Shrinking the parent afterwards scales
		// their positions and sizes together about the robot's origin.
		robot.transform.localScale=0.7f*Vector3.one; 
		
		// Wrapping the scaled robot in an unscaled container leaves the caller a parent with
		// identity scale to move or rescale freely.
		GameObject topContainer = new GameObject();
		topContainer.name =  "Robot Frame Top Container";
		
		robot.transform.parent = topContainer.transform;
		
		newObject = topContainer;		

		
	}

	/// <summary>
	/// Averages the first value of every ScaleXY modifier and stretches only the neck's y axis by
	/// 1+4*average. Example: values 0.2 and 0.4 give an average of 0.3, so y scale = 2.2. With no
	/// ScaleXY modifiers the scale is (1,1,1).
	/// </summary>
	private void DoNeck(List<Node> modifiers, GameObject robot, GameObject torso, out GameObject neck)
	{
		float ScaleXY=0;
		float count=0;
		for (int i=0;i<modifiers.Count;i++)
		{
			if (modifiers[i].m_type.m_name=="ScaleXY")
			{
				ScaleXY=ScaleXY+modifiers[i].GetValue(0);
				count=count+1;
			}
		}
		if (count>0)
		{
			ScaleXY=ScaleXY/count;
		}
	
		Vector3 scale=new Vector3(1.0f,1.0f+4*ScaleXY,1.0f);
		
		// clone
		
		neck=(GameObject)GameObject.Instantiate(this.m_neck);
		neck.name="Neck";
		
		// attach points
	
		Transform neckTransform=neck.transform;
		AttachPointsInterface api = neckTransform.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();
		// Taken while the neck is still unparented at its spawn transform. Scaled component-wise
		// here because a self-space Translate rotates the vector but does not apply the local
		// scale.
		Vector3 topBoundingOffset = Vector3.Scale(scale, neckTransform.TransformPoint(api.m_aps.m_sortedAPs["Torso"].m_offset));
		
		api = torso.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();
		// These are opposite corners of the torso box in torso local space. The other corners are
		// built by mixing their x, y and z components.
		Vector3 attachFTL=api.m_aps.m_sortedAPs["FarTopLeft"].m_offset;
		Vector3 attachNBR=api.m_aps.m_sortedAPs["NearBottomRight"].m_offset;
		
		Vector3 FTR=attachNBR;
		FTR.y=attachFTL.y;
		
		Vector3 NBL=attachFTL;
		NBL.y=attachNBR.y;	
		
		
		// The midpoint of FTL and FTR has FTL's height and averaged x and z, which is the centre
		// of the torso's top face, converted to world space.
		Vector3 neckPosition=torso.transform.TransformPoint(0.5f*(attachFTL+FTR));
		
		// now simply transform the neck (specifically topBoundingOffset, taking centre offset into account
		neckTransform.parent = robot.transform;		
		// Order matters: position first, then scale, then shift back by the scaled attach offset
		// so the neck's Torso point sits on the top-face centre.
		neckTransform.position=neckPosition;
		neckTransform.localScale=scale;		
		neckTransform.Translate(-topBoundingOffset,Space.Self);
		
		
	}

	/// <summary>
	/// Spawns two legs under the torso. The averaged ScaleXY only stretches each leg's local z
	/// axis, by 1+average.
	/// </summary>
	private void DoLeg(List<Node> modifiers,  GameObject robot, GameObject torso)
	{
		float ScaleXY=0;
		float count=0;
		for (int i=0;i<modifiers.Count;i++)
		{
			if (modifiers[i].m_type.m_name=="ScaleXY")
			{
				ScaleXY=ScaleXY+modifiers[i].GetValue(0);
				count=count+1;
			}
		}
		if (count>0)
		{
			ScaleXY=ScaleXY/count;
		}
	
		float UniformScale=1+ScaleXY;
		
		// get attach points and calculate centres
		
		AttachPointsInterface api = torso.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();
		Vector3 attachNBR=api.m_aps.m_sortedAPs["NearBottomRight"].m_offset;
		Vector3 attachFTL=api.m_aps.m_sortedAPs["FarTopLeft"].m_offset;
		
		// Derived corners reuse one component set from each known corner, for example attachBL =
		// (FTL.x, NBR.y, FTL.z).
		Vector3 attachBL=attachFTL;
		attachBL.y=attachNBR.y;
		
		Vector3 attachBR=attachNBR;
		attachBR.x=attachFTL.x;
		
		Vector3 attachTR=attachFTL;
		attachTR.z=attachNBR.z;
		
		Vector3 attachTL=attachTR;
		attachTL.x=attachNBR.x;
		
		Vector3 attachFL=attachBL;
		attachFL.x=attachNBR.x;
		
		Vector3 attachFR=attachFTL;
		attachFR.x=attachNBR.x;
			
		
		
		// aPos is the bottom-face edge midpoint on FTL's x side, and aNeg is the one on NBR's x
		// side; both sit at NBR's y.
		Vector3 aPos=0.5f*(attachBR+attachBL);
		Vector3 aNeg=0.5f*(attachFL+attachNBR);
		
		// clone two limbs
		Transform limb;
		
		// LEFT LEG
		
		limb=((GameObject)GameObject.Instantiate(this.m_leg)).transform;
		api=limb.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();
		// Read once from the left leg and reused for the right leg, since both come from the same
		// prefab.
		Vector3 torsoAttach = api.m_aps.m_sortedAPs["Torso"].m_offset; // in local space
		
		// Example: with FTL.x = -1 and NBR.x = 1, the left leg attaches at x = -0.4 and the right
		// at x = 0.4, both on the bottom face.
		Vector3 middle=0.7f*aPos+0.3f*aNeg;// weighted to spread the legs apart
		
		limb.parent=robot.transform;
		limb.name="LeftLeg";
		limb.localScale=new Vector3(1.0f,1.0f,UniformScale);
		limb.position=torso.transform.TransformPoint(middle);
		// A self-space move by the negative attach offset puts the leg's Torso point on the torso
		// attach point.
		limb.Translate(-torsoAttach,Space.Self);		
		
		// RIGHT LEG
		
		limb=((GameObject)GameObject.Instantiate(this.m_leg)).transform;
		
		middle=0.3f*aPos+0.7f*aNeg;// weighted to spread the legs apart
		
		limb.parent=robot.transform;
		limb.name="RightLeg";
		limb.localScale=new Vector3(1.0f,1.0f,UniformScale);
		limb.position=torso.transform.TransformPoint(middle);
		limb.Translate(-torsoAttach,Space.Self);	
	}
	
	private void DoArm(List<Node> modifiers, int numArms, GameObject robot, GameObject torso)
	{
		float ScaleXY=0;
		float count=0;
		for (int i=0;i<modifiers.Count;i++)
		{
			if (modifiers[i].m_type.m_name=="ScaleXY")
			{
				ScaleXY=ScaleXY+modifiers[i].GetValue(0);
				count=count+1;
			}
		}
		if (count>0)
		{
			ScaleXY=ScaleXY/count;
		}
	
		float UniformScale=1+ScaleXY;
		
		// Integer division picks the pose. 0-3 arms or 24+ give the classic pair, 4-7 and 20-23
		// give front arms, 8-11 and 16-19 give four arms, and 12-15 falls to the final else and
		// also gets the classic pair.
		numArms =numArms /4;
		
		ARMPOSE armPose;
		
		if (numArms==0 || numArms >5)
		{
			armPose=ARMPOSE.AP_2_CLASSIC;
		}
		else if (numArms==1 || numArms==5)
		{
			armPose=ARMPOSE.AP_2_FRONT;
		}
		else if(numArms==2 || numArms==4)
		{
			armPose=ARMPOSE.AP_4_CLASSIC;
		}
		else
		{
			armPose=ARMPOSE.AP_2_CLASSIC;
		}
	
		// get attach points
		
		AttachPointsInterface api=torso.GetComponent<AttachPointsInterface>();
		
		api.m_aps.UpdateDictionary();
		Vector3 attachNBR=api.m_aps.m_sortedAPs["NearBottomRight"].m_offset;
		Vector3 attachFTL=api.m_aps.m_sortedAPs["FarTopLeft"].m_offset;
		
		Vector3 attachBL=attachFTL;
		attachBL.y=attachNBR.y;
		
		Vector3 attachBR=attachNBR;
		attachBR.x=attachFTL.x;
		
		Vector3 attachTR=attachFTL;
		attachTR.z=attachNBR.z;
		
		Vector3 attachTL=attachTR;
		attachTL.x=attachNBR.x;
		
		Vector3 attachFL=attachBL;
		attachFL.x=attachNBR.x;
		
		Vector3 attachFR=attachFTL;
		attachFR.x=attachNBR.x;
		
		// boundCentre works out to (FTL.x, mid y, mid z), the centre of one side face. backCentre
		// is (NBR.x, mid y, mid z), the centre of the opposite side face.
		Vector3 boundingCNear=0.5f*(attachFTL+attachTR);
		Vector3 boundingCFar=0.5f*(attachBL+attachBR);
		Vector3 boundCentre=0.5f*(boundingCNear+boundingCFar);
		
		Vector3 backCFar=0.5f*(attachFR+attachTL);
		Vector3 backCNear=0.5f*(attachFL+attachNBR);
		Vector3 backCentre=0.5f*(backCFar+backCNear);
		

		// These side-face centres are used as-is only by the four-arm pose. The two-arm poses
		// overwrite them below.
		Vector3 newPos1 = torso.transform.TransformPoint(boundCentre);// converts to work space
		Vector3 newPos2 = torso.transform.TransformPoint(backCentre);// converts to work space
		
		Transform newArm;
		
		switch (armPose)
		{
			
		case ARMPOSE.AP_2_CLASSIC:
			
			// left arm
			newPos1=torso.transform.TransformPoint(0.7f*boundingCNear+0.3f*boundingCFar);
			// A 0.7/0.3 blend of top and bottom edge midpoints puts the shoulder 70% of the way up
			// the side. Example: bottom y 0, top y 1 gives y 0.7.
			newPos2= torso.transform.TransformPoint(0.7f*backCFar+0.3f*backCNear);
			
			newArm=((GameObject)GameObject.Instantiate(m_arm)).transform;
			newArm.name="LeftArm";
			api=newArm.GetComponent<AttachPointsInterface>();
			api.m_aps.UpdateDictionary();
			
			Vector3 newTL=api.m_aps.m_sortedAPs["TopLeft"].m_offset;
			Vector3 newBR=api.m_aps.m_sortedAPs["BottomRight"].m_offset;		
			// Local centre of the arm's TopLeft/BottomRight box. The right arm reuses it because
			// it is the same prefab.
			Vector3 newCentre=0.5f*(newTL+newBR);
			
			newArm.parent = robot.transform;
			newArm.localScale=new Vector3(UniformScale,UniformScale,1.0f);
			// Only the left arm is turned 180 degrees about y to mirror it. The right arm keeps
			// the prefab's orientation.
			newArm.localEulerAngles=new Vector3(0.0f,180.0f,0.0f); // actually rotates around centre point, not axis
			newArm.position=newPos1;
			newArm.Translate(-newCentre,Space.Self);
			
			// right arm
			
			newArm=((GameObject)GameObject.Instantiate(m_arm)).transform;
			newArm.name="RightArm";
			newArm.parent = robot.transform;
			newArm.localScale=new Vector3(UniformScale,UniformScale,1.0f);
			newArm.position=newPos2;
			newArm.Translate(-newCentre,Space.Self);
		break;
		
		case ARMPOSE.AP_2_FRONT:
			
			// LEFT ARM
			newPos1=torso.transform.TransformPoint(0.7f*boundingCNear+0.3f*boundingCFar);
			newPos2= torso.transform.TransformPoint(0.7f*backCFar+0.3f*backCNear);
			
			newArm=((GameObject)GameObject.Instantiate(m_arm)).transform;
			newArm.name="LeftArm";
			api=newArm.GetComponent<AttachPointsInterface>();
			api.m_aps.UpdateDictionary();
			
			Vector3 aleft=api.m_aps.m_sortedAPs["LeftAxis"].m_offset;
			Vector3 aright=api.m_aps.m_sortedAPs["RightAxis"].m_offset;
			
			newArm.parent = robot.transform;
			newArm.localScale=new Vector3(UniformScale,UniformScale,1.0f);
			newArm.localEulerAngles=new Vector3(0.0f,270.0f,310.0f);
			newArm.position=newPos1;
			// The front pose anchors each arm by an axis point instead of its centre: the left arm
			// by RightAxis, the right arm by LeftAxis.
			newArm.Translate(-aright,Space.Self);
			
			// RIGHT ARM
			
			newArm=((GameObject)GameObject.Instantiate(m_arm)).transform;
			newArm.name="RightArm";
			newArm.parent = robot.transform;
			newArm.localScale=new Vector3(UniformScale,UniformScale,1.0f);
			newArm.localEulerAngles=new Vector3(0.0f,270.0f,310.0f);
			newArm.position=newPos2;
			newArm.Translate(-aleft,Space.Self);
		break;
		
		case ARMPOSE.AP_4_CLASSIC:
			Transform newArms;
			
			// This first instance doubles as a probe for measuring the arm height and, if the fit
			// test passes, becomes the top-left arm.
			newArms=((GameObject)GameObject.Instantiate(m_arm)).transform;
			api=newArms.GetComponent<AttachPointsInterface>();
			api.m_aps.UpdateDictionary();
			
			newTL=api.m_aps.m_sortedAPs["TopLeft"].m_offset;
			newBR=api.m_aps.m_sortedAPs["BottomRight"].m_offset;		
			newCentre=0.5f*(newTL+newBR);
			
			// World height of the arm box at its spawn transform, times the scale it will receive.
			float limbHeight=UniformScale*(newArms.TransformPoint(newTL).y-newArms.TransformPoint(newBR).y);
			float diameter=2.4f*limbHeight; //1.2+arm total distance + 1.2 margin.
			Vector3 height=torso.transform.TransformPoint(backCFar)-torso.transform.TransformPoint(backCNear);
			float torsoHeight=height.y;
			float testHeight=0.9f*torsoHeight;
			
			
			// Four arms are built only if 2.4 limb heights fit in 90% of the torso height.
			// Example: limb 1 and torso 3 gives 2.4 <= 2.7, so they are built. A torso of 2.5
			// gives 2.25, so no arms at all are spawned.
			if (diameter<=testHeight)
			{				
				// top left
				
				Vector3 newArmPos=newPos1;
				// Upper arms sit 0.7 limb heights above the side-face centre and lower arms the
				// same distance below it.
				newArmPos.y=newArmPos.y+0.7f*limbHeight;
			
				newArms.parent = robot.transform;
				newArms.name="LeftArm";
				newArms.localScale=new Vector3(UniformScale,UniformScale,1.0f);
				newArms.position=newArmPos;
				newArms.localEulerAngles=new Vector3(0.0f,180.0f,45.0f);
				
				newArms.Translate(-newCentre,Space.Self);
				
				float offset=newArms.TransformPoint(newBR).x-newArms.TransformPoint(newCentre).x;
				
				// After rotation, the arm is shifted along world x by 1.2 times the horizontal
				// distance from its centre to its BottomRight corner. The lower arms measure to
				// TopLeft instead.
				newArms.Translate(-1.2f*offset,0,0,Space.World);
				
				// bottom left
				
				newArms=((GameObject)GameObject.Instantiate(m_arm)).transform;
				
				newArmPos=newPos1;
				newArmPos.y=newArmPos.y-0.7f*limbHeight;
				
				newArms.parent = robot.transform;
				newArms.name="LeftArm";
				newArms.localScale=new Vector3(UniformScale,UniformScale,1.0f);
				newArms.position=newArmPos;
				newArms.localEulerAngles=new Vector3(0.0f,180.0f,-15.0f);
				
				newArms.Translate(-newCentre,Space.Self);			
				
				offset=newArms.TransformPoint(newTL).x-newArms.TransformPoint(newCentre).x;
				
				newArms.Translate(-1.2f*offset,0,0,Space.World);
				
				// top right
				
				newArmPos=newPos2;
				newArmPos.y=newArmPos.y+0.7f*limbHeight;
				
				newArms=((GameObject)GameObject.Instantiate(m_arm)).transform;
				newArms.parent = robot.transform;
				newArms.name="RightArm";
				newArms.localScale=new Vector3(UniformScale,UniformScale,1.0f);
				newArms.position=newArmPos;
				newArms.localEulerAngles=new Vector3(0.0f,0.0f,45.0f);
				
				newArms.Translate(-newCentre,Space.Self);			
				
				offset=newArms.TransformPoint(newBR).x-newArms.TransformPoint(newCentre).x;
				
				newArms.Translate(-1.2f*offset,0,0,Space.World);
				
				// bottom right
				
				newArms=((GameObject)GameObject.Instantiate(m_arm)).transform;
				
				newArmPos=newPos2;
				newArmPos.y=newArmPos.y-0.7f*limbHeight;
				
				newArms.parent = robot.transform;
				newArms.name="RightArm";
				newArms.localScale=new Vector3(UniformScale,UniformScale,1.0f);
				newArms.position=newArmPos;
				newArms.localEulerAngles=new Vector3(0.0f,0.0f,-15.0f);
				
				newArms.Translate(-newCentre,Space.Self);			
			
				offset=newArms.TransformPoint(newTL).x-newArms.TransformPoint(newCentre).x;
				
				newArms.Translate(-1.2f*offset,0,0,Space.World);
				
			}
			else
			{
				// The arm made to measure the fit is not used, so it is destroyed.
				Destroy(newArms.gameObject);
			}
		break;
		
		case ARMPOSE.AP_6_CLASSIC:
		break;
		}
	}
	
	/// <summary>
	/// The averaged ScaleXY scales the head uniformly on all three axes.
	/// </summary>
	private void DoHead(List<Node> modifiers, GameObject robot, GameObject neck)
	{
		// this function will perform interpretation on modifiers, then the building of the head for attachment to the robot, and do offsetting all at the same time
		
		float ScaleXY=0;
		float count=0;
		for (int i=0;i<modifiers.Count;i++)
		{
			if (modifiers[i].m_type.m_name=="ScaleXY")
			{
				ScaleXY=ScaleXY+modifiers[i].GetValue(0);
				count=count+1;
			}
		}
		if (count>0)
		{
			ScaleXY=ScaleXY/count;
		}
	
		float UniformScale=1+ScaleXY;
		
		Vector3 scale=new Vector3(UniformScale,UniformScale,UniformScale);
		
		// clone
		
		Transform headTransform=((GameObject)GameObject.Instantiate(this.m_head)).transform;
		headTransform.name="Head";
		
		// attach points
	
		AttachPointsInterface api = headTransform.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();
		Vector3 attachFTL=api.m_aps.m_sortedAPs["FarTopLeft"].m_offset;
		Vector3 attachNBR=api.m_aps.m_sortedAPs["NearBottomRight"].m_offset;
		
		Vector3 FTR=attachNBR;
		FTR.y=attachFTL.y;
		
		Vector3 NBL=attachFTL;
		NBL.y=attachNBR.y;	
		
		// The midpoint of NBL and NBR is (mid x, NBR.y, mid z), the centre of the head box's
		// bottom face. That is the point that gets seated on the neck.
		Vector3 topBoundingOffset = 0.5f*(NBL+attachNBR);
		topBoundingOffset = Vector3.Scale(scale, headTransform.TransformPoint(topBoundingOffset));

		api = neck.GetComponent<AttachPointsInterface>();
		api.m_aps.UpdateDictionary();
		// Uses the neck's final transform, so DoNeck must already have parented, scaled and placed
		// the neck.
		Vector3 headPosition = neck.transform.TransformPoint(api.m_aps.m_sortedAPs["Head"].m_offset);
		
		// now simply transform the head (specifically topBoundingOffset, taking centre offset into account
		headTransform.parent = robot.transform;
		headTransform.position=headPosition;
		headTransform.localScale=scale;		
		headTransform.Translate(-topBoundingOffset,Space.Self);
	}
	
	/// <summary>
	/// Creates the torso that every other part is positioned against. It is stretched in x and y by
	/// 1+average ScaleXY with z left at 1; for example, an average of -0.5 halves the width and
	/// height.
	/// </summary>
	private void DoTorso(List<Node> modifiers, GameObject robotObject, int count,out GameObject newObject)
	{
		// interpet modifiers first
		
		float ScaleXY=0;
		float ScaleXYcount=0;

		for (int i=0;i<modifiers.Count;i++)
		{
			if (modifiers[i].m_type.m_name=="ScaleXY")
			{
				ScaleXY=ScaleXY+modifiers[i].GetValue(0);
				ScaleXYcount=ScaleXYcount+1;
			}
		}
	
		if (ScaleXYcount>0)
		{
			ScaleXY=ScaleXY/ScaleXYcount;
		}
		//end modifiers
		float UniformScale=1+ScaleXY;
		
		Transform torsoTransform=((GameObject)GameObject.Instantiate(this.m_torso)).transform;
		torsoTransform.name = "Torso";

		//attachments
		torsoTransform.parent = robotObject.transform;
		torsoTransform.localScale=new Vector3(UniformScale,UniformScale,1.0f);
		// Placing the torso at the robot's origin makes the final 0.7 scale shrink the body about
		// the torso.
		torsoTransform.localPosition=Vector3.zero;
		
		newObject = torsoTransform.gameObject;
	}

}
