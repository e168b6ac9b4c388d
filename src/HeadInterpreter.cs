/*
 * Builds a bear's head as a GameObject hierarchy from the graph nodes of a Head part. DoFace runs
 * first: it instantiates the "Head Shape" child that every later step searches, and it sets
 * m_isHeadSquare, which the mouth and teeth indices read. An eye template is built from the first
 * Eye and Pupil nodes, copied along the head's eye attach points, then pushed apart and shrunk to
 * fit the head width. Rivets, optional antennae and ears, and one mouth with teeth follow. The
 * result is wrapped in a "Head Translation" parent and lowered by half its height.
 */
using UnityEngine;
using System.Collections.Generic;


public partial class HeadInterpreter : MonoBehaviour
{
	// anteniiEnd shouldn't actually be a Unity Game Object
	public GameObject m_anteniiEnd1;
	public GameObject m_anteniiEnd2;
	public GameObject m_anteniiEnd3;
	public GameObject m_anteniiEnd4;

	// earSeg shouldn't actually be a Unity Game Object
	public GameObject m_earSegSphere;
	/// <summary>
	/// The three segment meshes DoEar blends in a MorphShape, in slot order square, sphere,
	/// triangle, using the summed shape weights of each segment group.
	/// </summary>
	public GameObject m_earSegSquare;
	public GameObject m_earSegTriangle;

	/// <summary>
	/// m_generalMaterial covers the head shape, rivets and antennae; m_eyeOutsideMaterial is used
	/// both for the eye surround and for the mouth.
	/// </summary>
	public Material m_generalMaterial;
	public Material m_eyeOutsideMaterial;
	public Material m_eyeInsideMaterial;
	public Material m_pupilMaterial;
	public Material m_teethMaterial;
	public Material m_earMaterial;
	public Material m_lipsMaterial;

	// Head shapes catégorized by number of APs
	public GameObject[] m_HeadShapeParts0;		// square touches
	/// <summary>
	/// DoFace indexes these arrays with nY * 4 + nX, after folding both counts into 0..3, and picks
	/// the array by the folded Z count; each array therefore needs at least 16 entries.
	/// </summary>
	public GameObject[] m_HeadShapeParts1;		// square touches
	public GameObject[] m_HeadShapeParts2;		// both keep aspect ratio, but differently
	public GameObject[] m_HeadShapeParts3;		// both deviate from aspect ratio, but differently

	// Eyes categorized by type
	public GameObject[] m_EyesTypeA;			// Inner map
	/// <summary>
	/// Type A feeds the "Eye White" morph and type B the "Eye Surround" morph; GetMorphedShape
	/// passes two weights, sphere then square, so only the first two entries of each array are
	/// read.
	/// </summary>
	public GameObject[] m_EyesTypeB;			// Outer map

	// Pupils
	public GameObject[] m_pupils;				// Sphere, Square template

	/// <summary>
	/// Instantiated once at every head-shape child whose name starts with "rivit_dummy_".
	/// </summary>
	public GameObject m_ribbet;

	// Mouth
	public GameObject[] m_mouthShapes;

	// Teeth
	public GameObject[] m_oneRowTeeth;
	/// <summary>
	/// Mouth shapes are indexed 4 * height band + 2 * square-head flag + round-or-straight, which
	/// gives 0..11. The teeth arrays are indexed 8 * square-head flag + 4 * round-or-straight +
	/// segment count, which gives 0..15.
	/// </summary>
	public GameObject[] m_twoRowsTeeth;

	// Antenii
	public GameObject[] m_antennaeSphere;
	/// <summary>
	/// Sphere and torus tubes are chosen by sphereCap and indexed antY * 3 + antX, with antY in
	/// 0..3 and antX in 0..2. The segment array is indexed antY - 1, so only antY values of 1 to 3
	/// reach it.
	/// </summary>
	public GameObject[] m_antennaeTorus;
	public GameObject[] m_antennaeSegment;

	// Debug flags
	public bool m_noEars = true;
	/// <summary>
	/// While these flags are true, which is their default, Interpretation skips the antennae block
	/// and the ear block entirely.
	/// </summary>
	public bool m_noAntenii = true;

	// Local data
	bool m_isHeadSquare = false;
	private LogGenTree m_logGenTree;

    void Awake()
    {
        // Requires a scene object named "LogGenTree" when the component wakes; GameObject.Find
        // returns null otherwise, and the GetComponent call then throws.
        m_logGenTree = GameObject.Find("LogGenTree").GetComponent<LogGenTree>();
    }

	/// <summary>
	/// Real interpretation function.
	/// It creates the head of the bear on the robotPart.m_hierarchy family of objects
	/// </summary>
	/// <param name="part">Head information</param>
	/// <param name="newObject">GameObject that holds the head (which will be attached to the general body)</param>
	public void Interpretation(Part part, out GameObject newObject)
	{
		// The part must really be a Head; any other type throws InvalidCastException at this cast.
		Head headPart = (Head)part;

		// nodes[0] holds the face modifiers, and every lead loop below starts at index 1, so the
		// list needs at least one element.
		List<GraphNode> nodes = headPart.m_nodes;

		// Global scale parameters. Just to how the face should be scaled on their X, Y respectively Z axes
		int numberOfLeadsX = RobotPart.GetNumberOfLeads(nodes, "HeadShapeX");
		// These counts pass to DoFace by value; DoFace folds its own copies, which is why the
		// antennae block folds these same variables again before reusing them.
		int numberOfLeadsY = RobotPart.GetNumberOfLeads(nodes, "HeadShapeY");
		int numberOfLeadsZ = RobotPart.GetNumberOfLeads(nodes, "HeadShapeZ");

        GameObject headObject = new GameObject("Head");

        // Must come before the eye code, because it creates the "Head Shape" child that the later
        // FindChild call and the attach-point lookups depend on.
        DoFace(nodes[0].m_modifiers, numberOfLeadsX, numberOfLeadsY, numberOfLeadsZ, headObject);

		// Coliding eyes testing...
		bool isSecondEyeFound = false;

		// Counts eyes by walking the leads. Each Eye adds one and sets the flag; a Pupil adds one
		// only if no Eye came since the last Pupil, then clears the flag. For example, Eye, Pupil,
		// Pupil gives 2, and Eye, Eye, Pupil also gives 2.
		int nEyes = 0;
		int i;
        for (i = 1; i < nodes.Count; i++)
        {
            if (nodes[i].m_lead.m_type.m_name == "Eye")
            {
                	nEyes ++;
					isSecondEyeFound = true;
            }
            
            if (nodes[i].m_lead.m_type.m_name == "Pupil")
			{
				if (!isSecondEyeFound)
					nEyes ++;
				isSecondEyeFound = false;
            }
        }

        // Single template that the placement loop copies; it is destroyed once all copies exist.
        GameObject eyeObject = new GameObject("Eye Template");

        // Reset because the counting loop can leave the flag set. With no eyes at all, DoEye gets
        // an empty list and builds a default sphere eye with a surround, and no pupil is added.
        isSecondEyeFound = false;

  		// Eye template if are no eyes at all
        if (nEyes == 0)
        	DoEye(new List<Node>(), eyeObject);
        else
        {
        	bool doEmbossTrick = false;
        	int foundEyes = -1;

        	// The scan stops at the first Pupil, at a second Eye, or once foundEyes reaches nEyes
        	// - 1. So the template holds at most one eye shape and one pupil, both taken from the
        	// earliest matching nodes.
        	for (i = 1 ; i < nodes.Count && foundEyes < nEyes - 1; i ++)
	        {
	            if (nodes[i].m_lead.m_type.m_name == "Eye")
	            {
	            	if (isSecondEyeFound)
	            		break;

	            	else
	            	{
	            		foundEyes ++;
						isSecondEyeFound = true;
	            		// DoEye returns true when it adds a surround; that flag makes DoPupil
	            		// stretch the pupil along Z.
	            		doEmbossTrick = DoEye(nodes[i].m_modifiers, eyeObject);
					}
	            }
	            if (nodes[i].m_lead.m_type.m_name == "Pupil")
	            {
					DoPupil(nodes[i].m_modifiers, eyeObject, doEmbossTrick);
					break;
	            }
	        }
	    }

		// Head APs
		int nEyesTransforms;
		// Integer division by 4 feeds the table. Counts 0..3 give 1 copy, 4..11 give 2, 12..15
		// give 1, 16..19 give 3, 20..23 give 4, and 24 or more give 2. The result is never 0, so
		// fullEyesObjects[0] always exists below.
		nEyes /= 4;

		int[] nEyesTransformsTable = new int[] {1, 2, 2, 1, 3, 4};

		if (nEyes > 5)
			nEyesTransforms = 2;
		else
			nEyesTransforms = nEyesTransformsTable[nEyes];

		// Getting head APs and computing for 'em
		Transform headShape = headObject.transform.FindChild("Head Shape");

		Transform leftAPTransform, middleAPTransform;

		// Needs children named "eye" plus one separator and then '0' or '1'; if either is missing
		// its transform stays null and the position reads below throw.
		GetDummyAPs(headShape, "eye", out leftAPTransform, out middleAPTransform);

		Vector3 position1 = leftAPTransform.position;
		Vector3 position2 = middleAPTransform.position;
		// The right end of the eye curve is the left attach point mirrored across world X = 0. Its
		// rotation is mirrored by negating the Euler Y angle, so the copies sweep left, middle,
		// mirrored left.
		Vector3 position3 = new Vector3(-position1.x, position1.y, position1.z);

		Quaternion rotation1 = leftAPTransform.rotation;
		Quaternion rotation2 = middleAPTransform.rotation;

		Vector3 eulerAngles = rotation1.eulerAngles;
		Quaternion symmetricalRotation = Quaternion.Euler(new Vector3(eulerAngles.x, -eulerAngles.y, eulerAngles.z));

		GameObject[] fullEyesObjects = new GameObject[nEyesTransforms];
		// The template's height turns each node's OffsetY into a world offset: an offset of 0.2 on
		// a template 1.5 tall raises that copy by 0.3.
		Bound eyeBound = new Bound(eyeObject);
		float eyeTemplateSizeY = eyeBound.GetSize().y;

		int eyeIndex = 0;
		int nodeIndex = 1;
		GraphNode eyeNode = new GraphNode();
		for (; eyeIndex < nEyesTransforms; eyeIndex ++)
		{
			for (; nodeIndex < nodes.Count; nodeIndex ++)
				if (nodes[nodeIndex].m_lead.m_type.m_name == "Eye" || nodes[nodeIndex].m_lead.m_type.m_name == "Pupil")
				{
					// The matched Eye or Pupil gives the scale and offset below, and nodeIndex
					// moves past it for the next copy. With no match the last one (or none) is kept.
					eyeNode = nodes[nodeIndex ++];
					break;
				}

			GameObject copy = (GameObject) Instantiate(eyeObject);
			copy.transform.parent = headObject.transform;

			// Copies sit at the centres of equal slices of 0..1. Two copies get t values of 0.25
			// and 0.75, three get 1/6, 0.5 and 5/6, and a single copy gets 0.5, which lands
			// exactly on the middle attach point.
			float t = ((float) eyeIndex + 0.5f) / nEyesTransforms;

			Quaternion interpolatedRotation = GetInterpolatedRotation(rotation1, rotation2, symmetricalRotation, t);
			copy.transform.rotation = interpolatedRotation;

			float offsetY = eyeTemplateSizeY * ExtractOffsetY(eyeNode);
			Vector3 interpolatedPosition = GetInterpolatedPosition(position1, position2, position3, t);
			copy.transform.position = interpolatedPosition + new Vector3(0, offsetY, 0);

			float scale = ExtractScale(eyeNode);
			// Only X and Y take the node scale; depth stays 1.
			copy.transform.localScale = new Vector3(scale, scale, 1.0f);

			fullEyesObjects[eyeIndex] = copy;
		}

		Bound headBound = new Bound(headObject);
		float headSizeX = headBound.GetSize().x;
		// The gap left between eyes after resolving overlaps: 2.5% of the head's width, so 0.1 on
		// a head 4 wide.
		float eps = 0.025f * headSizeX;

		// Retaining initial rotation
		Quaternion[] prevRot = new Quaternion[fullEyesObjects.Length];
		// Rotations are cleared so that the X extents and translations below run along the head's
		// axes; they are restored after scaling.
		for (i = 0; i < fullEyesObjects.Length; i ++)
		{
			prevRot[i] = fullEyesObjects[i].transform.localRotation;
			fullEyesObjects[i].transform.localRotation = Quaternion.identity;
		}

		// Translating 'till they don't have any collisions
		if (nEyesTransforms == 2)
		{
			// Copies are in t order, so each pair is checked as left then right. Two eyes split
			// the push: with an overlap of 0.2 and eps of 0.05, each eye moves 0.125 outward,
			// leaving a 0.05 gap.
			Bound eye1Bound = new Bound(fullEyesObjects[0]);
			Bound eye2Bound = new Bound(fullEyesObjects[1]);

			float overlap = GetOrderedOverlapX(eye1Bound, eye2Bound);
			if (overlap > 0)
			{
				float translation = 0.5f * (eps + overlap);
				fullEyesObjects[0].transform.Translate(- translation, 0, 0, Space.World);
				fullEyesObjects[1].transform.Translate(translation, 0, 0, Space.World);
			}
		}
		else if (nEyesTransforms == 3)
		{
			// With three eyes the middle one stays put and each outer eye takes the whole push of
			// overlap + eps. Because the middle eye does not move, its first bound is still valid
			// for the second check.
			Bound eye1Bound = new Bound(fullEyesObjects[0]);
			Bound eye2Bound = new Bound(fullEyesObjects[1]);

			float overlap = GetOrderedOverlapX(eye1Bound, eye2Bound);
			if (overlap > 0)
			{
				float translation = eps + overlap;
				fullEyesObjects[0].transform.Translate(- translation, 0, 0, Space.World);
			}

			Bound eye3Bound = new Bound(fullEyesObjects[2]);
			overlap = GetOrderedOverlapX(eye2Bound, eye3Bound);
			if (overlap > 0)
			{

				float translation = eps + overlap;
				fullEyesObjects[2].transform.Translate(translation, 0, 0, Space.World);
			}
		}
		else if (nEyesTransforms == 4)
		{
			Bound eye2Bound;
			Bound eye3Bound;

			// With four eyes the middle pair is separated first, half each. Bounds for eyes 1 and
			// 2 are rebuilt after that move, then each outer eye is pushed fully away from its
			// moved neighbour.
			eye2Bound = new Bound(fullEyesObjects[1]);
			eye3Bound = new Bound(fullEyesObjects[2]);

			float overlap = GetOrderedOverlapX(eye2Bound, eye3Bound);
			if (overlap > 0)
			{

				float translation = 0.5f * (eps + overlap);
				fullEyesObjects[1].transform.Translate(- translation, 0, 0, Space.World);
				fullEyesObjects[2].transform.Translate(translation, 0, 0, Space.World);
			}

			Bound eye1Bound = new Bound(fullEyesObjects[0]);
			eye2Bound = new Bound(fullEyesObjects[1]);

			overlap = GetOrderedOverlapX(eye1Bound, eye2Bound);
			if (overlap > 0)
			{
				float translation = eps + overlap;
				fullEyesObjects[0].transform.Translate(- translation, 0, 0, Space.World);
			}

			Bound eye4Bound = new Bound(fullEyesObjects[3]);
			eye3Bound = new Bound(fullEyesObjects[2]);
			overlap = GetOrderedOverlapX(eye3Bound, eye4Bound);
			if (overlap > 0)
			{
				float translation = eps + overlap;
				fullEyesObjects[3].transform.Translate(translation, 0, 0, Space.World);
			}
		}

		// Scaling them
		Bound firstEyeBound = new Bound(fullEyesObjects[0]);
		// Measures the eye row from the first eye's min X to the last eye's max X, and how far it
		// sticks out past the head on either side. A row 10 wide that sticks out 1 on the left and
		// 0.5 on the right gives a scale of 1 - 1.5 / 10 = 0.85; a row inside the head gives 1.
		Bound lastEyeBound = new Bound(fullEyesObjects[fullEyesObjects.Length - 1]);
		float minX = firstEyeBound.GetMin().x;
		float maxX = lastEyeBound.GetMax().x;

		float totalEyesArea = maxX - minX;

		float extremeEyesArea = Mathf.Max(0, headBound.GetMin().x - minX) + Mathf.Max(0, maxX - headBound.GetMax().x);

		float localScale = 1 - extremeEyesArea / totalEyesArea;

		// Each entry is the width an eye loses, measured before it shrinks: (1 - scale) * width.
		// Depth is left unchanged.
		float[] shrinkWidths = new float[nEyesTransforms];
		for (int j = 0 ; j < nEyesTransforms ; j++)
		{
			Bound bound = new Bound(fullEyesObjects[j]);
			Vector3 prevScale = fullEyesObjects[j].transform.localScale;

			shrinkWidths[j] = (1 - localScale) * bound.GetSize().x;

			fullEyesObjects[j].transform.localScale = new Vector3(prevScale.x * localScale, prevScale.y * localScale, prevScale.z);
		}

		// Eyes shrink about their own pivots, so the row is closed up again. Eye 0 moves +X and
		// the last eye moves -X. With two eyes each losing 0.2, the average is 0.2 and each eye
		// moves 0.1; one eye matches the default case and does not move.
		switch (nEyesTransforms)
		{
			case 2:
				float center = 0.5f * (shrinkWidths[0] + shrinkWidths[1]);
				fullEyesObjects[0].transform.Translate(0.5f * center, 0, 0);
				fullEyesObjects[1].transform.Translate(-0.5f * center, 0, 0);

				break;
			case 3:
				center = 0.5f * (shrinkWidths[0] + shrinkWidths[1]);
				fullEyesObjects[0].transform.Translate(center, 0, 0);

				center = 0.5f * (shrinkWidths[1] + shrinkWidths[2]);
				fullEyesObjects[2].transform.Translate(-center, 0, 0);
				break;
			case 4:
				// The middle pair each move a quarter of their combined loss. Each outer eye adds
				// half of its pair's loss on top, so it follows its shifted neighbour.
				float middleCenter = 0.5f * (0.5f * (shrinkWidths[1] + shrinkWidths[2]));
				fullEyesObjects[1].transform.Translate(middleCenter, 0, 0, Space.World);
				fullEyesObjects[2].transform.Translate(-middleCenter, 0, 0, Space.World);

				float globalLeftCenter = middleCenter + 0.5f * (shrinkWidths[0] + shrinkWidths[1]);
				fullEyesObjects[0].transform.Translate(globalLeftCenter, 0, 0, Space.World);

				float globalRightCenter = middleCenter + 0.5f * (shrinkWidths[2] + shrinkWidths[3]);
				fullEyesObjects[3].transform.Translate(-globalRightCenter, 0, 0, Space.World);

				break;
			default:
				// Do nothing
				break;
		}

		// Getting back my prev rotation
		for (i = 0; i < fullEyesObjects.Length; i ++)
		{
			// Puts back the interpolated rotations cleared before the overlap pass.
			fullEyesObjects[i].transform.localRotation = prevRot[i];
		}

		// The copies already exist as children of the head, so the template can go.
		DestroyImmediate(eyeObject);

		// Same transform as headShape; the antenna and mouth loops search its children.
		Transform head = headShape.transform;
		for (i = 0; i < headShape.childCount; i ++)
		{
			Transform child = headShape.GetChild(i);
			string childName = child.name;
			// Each rivet takes the dummy child's world position and rotation but is parented to
			// the head root, not to the shape.
			if (childName.StartsWith("rivit_dummy_"))
			{
				GameObject ear = (GameObject) Instantiate(m_ribbet);
				ear.transform.parent = headObject.transform;
				ear.transform.position = child.position;
				ear.transform.rotation = child.rotation;
				ApplyMaterial(ear, m_generalMaterial);
			}
		}

		// Antennae above heads. Top of the crop.
		int numberOfLeadsAntennae = RobotPart.GetNumberOfLeads(nodes, "Antennae");
		// Maps the antennae lead count to a mode in 0..3. Subtract 3 with a floor of 0, divide by
		// 3, take the result mod 7, then fold 4, 5 and 6 down to 2, 1 and 0. For example, 15 leads
		// gives 12 / 3 = 4, which folds to 2.
		numberOfLeadsAntennae = (System.Math.Max(0, numberOfLeadsAntennae - 3)) / 3;
		numberOfLeadsAntennae %= 7;
		numberOfLeadsAntennae = numberOfLeadsAntennae < 4 ? numberOfLeadsAntennae : 6 - numberOfLeadsAntennae;

		if (!m_noAntenii && numberOfLeadsAntennae != 0)
		{
			// perverseState remembers the last shape modifier seen, and each ScaleX or ScaleY is
			// filed by it. For example, ScaleX 0.4, Sphere, ScaleY, Segment, ScaleX gives
			// overallScale 0.4, one cap scale and one torus. The state is not reset between
			// Antennae nodes.
			int numberOfCapScales = 0;
			int numberOfTorus = 0;
			int numberOfSegments = 0;
			int numberOfSpheres = 0;
			int numberOfSquares = 0;
			int perverseState = 0;
			int numberOfFlips = 0;
			float overallScale = 0;
			int scaleAvails = 0;

			for (int i1 = 1; i1 < nodes.Count; i1++)
			{
				if (nodes[i1].m_lead.m_type.m_name == "Antennae")
				{
					List<Node> modifiers = nodes[i1].m_modifiers;
					for (int j = 0; j < modifiers.Count; j++)
					{
						switch (modifiers[j].m_type.m_name) {
							case "Sphere":
								numberOfSpheres ++;
								perverseState = 2;
								break;
							case "Square":
								numberOfSquares ++;
								perverseState = 2;
								break;
							case "Segment":
								numberOfSegments ++;
								perverseState = 1;
								break;
							case "Flip":
								perverseState = 3;
								break;
							case "ScaleY":
							case "ScaleX":
								if (perverseState == 0)
								{
									overallScale += modifiers[j].GetValue(0);
									scaleAvails ++;
								}
								else if (perverseState == 1)
								{
									numberOfTorus ++;
								}
								else if (perverseState == 2)
								{
									numberOfCapScales ++;
								}
								else if (perverseState == 3)
								{
									numberOfFlips ++;
								}
								
								break;
						}
					}
				}
			}

			// With one scale the value stays as is; with none it stays 0, which DoTemplateAntennae
			// turns into a scale of 1.
			if (scaleAvails > 1)
				overallScale /= scaleAvails;

			GameObject template;

			// Argument order matters: cap scales become antX, flips become antY, the segment count
			// sets parity, and the torus count becomes segmentScale. Spheres win ties against
			// squares.
			DoTemplateAntennae(numberOfSpheres >= numberOfSquares, overallScale, numberOfCapScales, numberOfFlips, numberOfSegments, numberOfTorus, out template);

			// Folds the head lead counts the same way DoFace did, so that mapKey equals the index
			// used to pick the head shape.
			numberOfLeadsY %= 7;
			numberOfLeadsY = numberOfLeadsY < 4 ? numberOfLeadsY : 6 - numberOfLeadsY;
			numberOfLeadsX %= 7;
			numberOfLeadsX = numberOfLeadsX < 4 ? numberOfLeadsX : 6 - numberOfLeadsX;
			numberOfLeadsZ %= 7;
			numberOfLeadsZ = numberOfLeadsZ < 4 ? numberOfLeadsZ : 6 - numberOfLeadsZ;

			int mapKey = 4 * numberOfLeadsY + numberOfLeadsX;

			// With a folded Z of 3 and one of these shape indices, the single antennae placed at
			// "ant_1_" children are skipped; the paired "ant_0_" placement is unaffected.
			bool hasNeckAPs =
				numberOfLeadsZ == 3 && (
					mapKey == 0 ||
					mapKey == 1 ||
					mapKey == 3 ||
					mapKey == 6 ||
					mapKey == 8 ||
					mapKey == 9 ||
					mapKey == 11 ||

					mapKey == 12 ||
					mapKey == 14 ||
					mapKey == 15);

			// Mode 1 places copies at "ant_1_" children, mode 2 places a mirrored pair at each
			// "ant_0_" child, and mode 3 does both.
			if (numberOfLeadsAntennae == 1 || numberOfLeadsAntennae == 3)
			{
				if (!hasNeckAPs)
				{
					for (int i1 = 0; i1 < head.childCount; i1 ++)
					{
						Transform child = head.GetChild(i1);
						string childName = child.name;
						if (childName.StartsWith("ant_1_"))
						{
							GameObject copy = (GameObject) Instantiate(template);
							copy.transform.parent = headObject.transform;
							copy.transform.position = child.position;
							copy.transform.rotation = child.rotation;

							ApplyMaterialNotUntagged(copy, m_generalMaterial);
						}
					}
				}
			}
			if (numberOfLeadsAntennae == 2 || numberOfLeadsAntennae == 3)
			{
				for (int i1 = 0; i1 < head.childCount; i1 ++)
				{
					Transform child = head.GetChild(i1);
					string childName = child.name;
					
					if (childName.StartsWith("ant_0_"))
					{
						GameObject copy = (GameObject) Instantiate(template);
						copy.transform.parent = headObject.transform;
						copy.transform.position = child.position;
						copy.transform.rotation = child.rotation;

						ApplyMaterialNotUntagged(copy, m_generalMaterial);
						// And the other one
						{
							Vector3 childLocalPosition = child.localPosition;
							// The mirror copy negates the child's local X inside the head shape
							// and converts back to world space. It also negates the local Euler Z,
							// passes that vector through TransformDirection, and uses the result
							// as Euler angles.
							Vector3 position = child.parent.TransformPoint(new Vector3(-childLocalPosition.x, childLocalPosition.y, childLocalPosition.z));
							
							Vector3 childLocalEulerRotation = child.localRotation.eulerAngles;
							Quaternion rotation = Quaternion.Euler(child.parent.TransformDirection(new Vector3(childLocalEulerRotation.x, childLocalEulerRotation.y, -childLocalEulerRotation.z)));
							// Yeah. That's horrible.
							copy = (GameObject) Instantiate(template);
							copy.transform.parent = headObject.transform;
							copy.transform.position = position;
							copy.transform.rotation = rotation;
							ApplyMaterialNotUntagged(copy, m_generalMaterial);
						}
					}
				}
			}

			// Every placement has been instantiated from the template by now, so it is removed.
			DestroyImmediate(template);
		}

		// Ears.
		if (!m_noEars)
		{
			// With numberOfLeadsEar at 1, only the first Ear node is used, built once as a left
			// ear and once as a right ear; idx 0 of total 1 puts it at t 0.5, the middle ear
			// attach point.
			int numberOfLeadsEar = 1; // How many leads in the model (as viewed by player), not how many leads in genetic encoding
			for (int i1 = 1, countEar = 0; i1 < nodes.Count && countEar < numberOfLeadsEar; i1 ++)
			{
				if (nodes[i1].m_lead.m_type.m_name == "Ear")
				{
					DoEar(nodes[i1].m_modifiers, countEar, numberOfLeadsEar, true, headObject);
					DoEar(nodes[i1].m_modifiers, countEar, numberOfLeadsEar, false, headObject);

					countEar ++;
				}
			}
		}

		// Mouths.
		float averageMouthScaleY = 0;
		// The mean lead value over all Mouth nodes, defaulting to 0.5. It later hides the mouth
		// mesh when it falls outside 0.45..0.65.
		float numberOfMouths = 0;

		{
			for (int i1 = 1; i1 < nodes.Count; i1 ++)
			{
				if (nodes[i1].m_lead.m_type.m_name == "Mouth")
				{
					averageMouthScaleY += nodes[i1].m_lead.GetValue(0);
					numberOfMouths ++;
				}
			}

			if (numberOfMouths > 0)
				averageMouthScaleY /= numberOfMouths;
			else
				averageMouthScaleY = 0.5f;
		}

		// Only the first Mouth node builds a mouth: the break at the end of this branch leaves the
		// loop.
		for (int i1 = 1; i1 < nodes.Count; i1++)
		{
			if (nodes[i1].m_lead.m_type.m_name == "Mouth")
			{
				// Computing model
				float lineCount = 0;
				float roundCount = 0;
				float triangleCount = 0;

				float scaleYCount = 0;
				float scaleYAccumulator = 0;

				int nFlips = 0;

				List<Node> modifiers = nodes[i1].m_modifiers;

				for (int j = 0; j < modifiers.Count; j++)
				{
					switch (modifiers[j].m_type.m_name)
					{
						case "Sphere":
							roundCount += modifiers[j].GetValue(0);
							break;
						
						case "Square":
							lineCount += modifiers[j].GetValue(0);
							break;

						case "Triangle":
							triangleCount += modifiers[j].GetValue(0);
							break;

						case "ScaleY":
							scaleYAccumulator += modifiers[j].GetValue(0);
							scaleYCount ++;
							break;

						case "Flip":
							nFlips ++;
							break;
					}
				}

				// Average ScaleY modifier value, defaulting to 0.5, which falls in the middle
				// height band.
				if (scaleYCount != 0)
					scaleYAccumulator /= scaleYCount;
				else
					scaleYAccumulator = 0.5f;

				// An odd number of Flip modifiers turns the mouth 180 degrees about world Z; the
				// teeth inherit this once they are parented to the mouth.
				bool isFlipped = (nFlips % 2 == 0) ? false : true;

				// Bands: below 0.3 gives 0, below 0.6 gives 1, and anything else gives 2. Round
				// wins only when its total is strictly greater than the straight total. For
				// example, 0.5 on a square head with more round weight gives 4 * 1 + 2 * 1 + 0 =
				// 6.
				int mouthHeightIndex = scaleYAccumulator < 0.3f ? 0 : scaleYAccumulator < 0.6f ? 1 : 2;
				int headCase = m_isHeadSquare ? 1 : 0;
				int roundOrStraight = roundCount > lineCount ? 0 : 1;

				// horrible approach
				int mouthTypeIndex = 4 * mouthHeightIndex + 2 * headCase + roundOrStraight;

				for (int childIndex = 0; childIndex < head.childCount; childIndex ++)
				{
					string childName = head.GetChild(childIndex).name;
					// The mouth attaches to the first child whose name starts with "mouth_1_", at
					// zero offset and unit scale; the break after the teeth stops at that child.
					if (childName.StartsWith("mouth_1_"))
					{
						Transform parent = head.GetChild(childIndex);
						GameObject mouth = (GameObject) Instantiate(m_mouthShapes[mouthTypeIndex]);
						Transform atMouth = mouth.transform;
						atMouth.parent = parent;
						
						atMouth.localPosition = Vector3.zero;
						atMouth.localScale = Vector3.one;

						if (isFlipped)
						{
							atMouth.Rotate(0, 0, 180, Space.World);
						}

						ApplyMaterial(mouth, m_eyeOutsideMaterial);
						// Only the mouth renderer is switched off; the teeth are still built and
						// shown.
						if (averageMouthScaleY < 0.45f || averageMouthScaleY > 0.65f)
							mouth.renderer.enabled = false;

						// Adding teeth
						int nSegments = RobotPart.GetNumberOfModifiers(nodes[i1], "Segment");
						// Segment counts above 3 clamp to 3. So nSegments is 0, 1, 2 or 3, and the
						// teeth prefabs must have that many children per row.
						if (nSegments > 3)
							nSegments = 3;

						float[] segmentAvailsArray = new float[nSegments];

						// Takes the values of the first nSegments Segment modifiers in modifier
						// order, one per tooth column.
						for (int j = 0, countS = 0; j < modifiers.Count && countS < nSegments; j++)
						{
							switch (modifiers[j].m_type.m_name)
							{
								case "Segment":
									segmentAvailsArray[countS] = modifiers[j].GetValue(0);
									countS ++;
									break;
							}
						}

						// A nefarious alliance
						int numberOfLeadsMouth = RobotPart.GetNumberOfLeads(nodes, "Mouth");

						// An even number of Mouth leads, including zero, picks one row of teeth;
						// an odd number picks two rows.
						bool oneRowTeeth = numberOfLeadsMouth % 2 == 0 ? true : false;

						// Vertical teeth scale per mouth height band: 0.3, 0.6 or 1.0.
						float scaleLogY = mouthHeightIndex == 0 ? 0.3f : mouthHeightIndex == 1 ? 0.6f : 1.0f;

						// Teeth index = 8 times the square-head flag, plus 4 times
						// round-or-straight, plus nSegments, which stays inside its block of 4.
						int tIndex = 8 * headCase + roundOrStraight * 4 + nSegments;

						GameObject teethGO;
						Transform teeth;

						if (oneRowTeeth)
						{
							teethGO = (GameObject) Instantiate(m_oneRowTeeth[tIndex]);
							teeth = teethGO.transform;

							// In one row, a segment value above 0.8 hides tooth j, which is child
							// j of the prefab.
							for (int j = 0 ; j < nSegments ; j ++)
							{
								if (segmentAvailsArray[j] > 0.8f)
								{
									GameObject g = teeth.GetChild(j).gameObject;
									g.renderer.enabled = false;
								}
							}
						}
						else
						{
							teethGO = (GameObject) Instantiate(m_twoRowsTeeth[tIndex]);
							teeth = teethGO.transform;

							// Two-row prefabs hold the first row as children 0..n-1 and the second
							// row as n..2n-1. Above 0.95 both teeth of column j are hidden, above
							// 0.85 only the second row, and above 0.75 only the first. For
							// example, 0.9 hides only child n + j.
							for (int j = 0 ; j < nSegments ; j ++)
							{
								if (segmentAvailsArray[j] > 0.95f)
								{
									GameObject g = teeth.GetChild(j).gameObject;
									g.renderer.enabled = false;

									g = teeth.GetChild(nSegments + j).gameObject;
									g.renderer.enabled = false;
								}
								else if (segmentAvailsArray[j] > 0.85f)
								{
									GameObject g = teeth.GetChild(nSegments + j).gameObject;
									g.renderer.enabled = false;
								}
								else if (segmentAvailsArray[j] > 0.75f)
								{
									GameObject g = teeth.GetChild(j).gameObject;
									g.renderer.enabled = false;
								}
							}
						}

						// Parenting to the mouth makes the teeth follow its position and any flip.
						teeth.parent = atMouth;
						teeth.localPosition = Vector3.zero;
						teeth.localScale = new Vector3(1, scaleLogY, 1);

						break;
					}
				}

				break;
			}
		}

		// The head goes under a new parent, then drops by half its height. The bound size, offset
		// from the head's position, is converted into head-local space, and its Y is halved and
		// negated.
		GameObject headTranslation = new GameObject("Head Translation");
		headObject.transform.parent = headTranslation.transform;
		Bound boundG = new Bound(headObject);
		
		Vector3 extents = headObject.transform.InverseTransformPoint(boundG.GetSize() + headObject.transform.position);
		headObject.transform.localPosition = new Vector3(0, extents.y * -0.5f, 0);

		newObject = headTranslation;
	}

	/// <summary>
	/// Computing the general face of the bear
	/// </summary>
	/// <param name="modifiers">Modifiers for the face lead</param>
	/// <param name="nX">Number of leads for the face along X axis (width)</param>
	/// <param name="nY">Number of leads for the face along Y axis (height)</param>
	/// <param name="nZ">Number of leads for the face along Z axis (cheek)</param>
	/// <param name="headObject">GameObject to be instantiated as the face of the bear</param>
	void DoFace(List<Node> modifiers, int nX, int nY, int nZ, GameObject headObject)
	{
		// Reads the face modifiers up to the first Segment modifier or the end of the list, then
		// builds one head shape and stops. The accumulators are reset whenever firstTime is set.
		bool firstTime = true;
		bool rightPart = true; // Right as in left and right (like opposed to center), not as in correct

		float widthAccumulator = 0;
		float heightAccumulator = 0;

		float widthOffsetAccumulator = 0;
		float heightOffsetAccumulator = 0;

		int widthCount = 0;
		int heightCount = 0;

		for (int j = 0; j < modifiers.Count; j ++)
		{
			if (firstTime)
			{
				widthAccumulator = 0;
				heightAccumulator = 0;

				widthOffsetAccumulator = 0;
				heightOffsetAccumulator = 0;

				widthCount = 0;
				heightCount = 0;

				firstTime = false;
			}

			if (modifiers[j].m_type.m_name == "ScaleX")
			{
				widthAccumulator += modifiers[j].GetValue(0);
				widthCount ++;
			}
			else if (modifiers[j].m_type.m_name == "ScaleY")
			{
				heightAccumulator += modifiers[j].GetValue(0);
				heightCount ++;
			}
			else if (modifiers[j].m_type.m_name == "OffsetX")
			{
				// Offsets are centred on 0.5, so a value of 0.7 adds 0.2.
				widthOffsetAccumulator += modifiers[j].GetValue(0) - 0.5f;
			}
			else if (modifiers[j].m_type.m_name == "OffsetY")
			{
				heightOffsetAccumulator += modifiers[j].GetValue(0) - 0.5f;
			}

			if (modifiers[j].m_type.m_name == "Segment" || j == modifiers.Count - 1)
			{
				if (widthCount > 0)
				{
					widthAccumulator /= widthCount;
					// Average scale v maps to 0.8 + 1.2v: v = 0.5 gives 1.4, and a missing scale
					// gives 1.
					widthAccumulator = 0.8f + widthAccumulator * 1.2f;
				}
				else
				{
					widthAccumulator = 1;
				}
				
				if (heightCount > 0)
				{
					heightAccumulator /= heightCount;
					heightAccumulator = 0.8f + heightAccumulator * 1.2f;
				}
				else
				{
					heightAccumulator = 1;
				}

                // Each count is folded into 0..3: take it mod 7, then map 4, 5 and 6 to 2, 1 and
                // 0. For example, 11 gives 4, which folds to 2.
                nX %= 7;
                nX = nX < 4 ? nX : 6 - nX;
                nY %= 7;
                nY = nY < 4 ? nY : 6 - nY;
                nZ %= 7;
                nZ = nZ < 4 ? nZ : 6 - nZ;

				// A square head means nX of 0 or 1 with nY in 1..3, or nX of 2 with nY in 2..3;
				// every other pair counts as not square.
				if (nX == 0 && (nY == +1 || nY == +2 || nY == +3) ||
					nX == +1 && (nY == +1 || nY == +2 || nY == +3) ||
					nX == +2 && (nY == +2 || nY == +3)			  )
					m_isHeadSquare = true;
				else
					m_isHeadSquare = false;

				GameObject headShape = null;
				// The folded Z picks the array and nY * 4 + nX picks the prefab: nX 2 with nY 1
				// gives index 6.
				switch(nZ)
				{
					case 0:
						headShape = (GameObject) Instantiate(m_HeadShapeParts0[nY * 4 + nX]);
						break;
					case 1:
						headShape = (GameObject) Instantiate(m_HeadShapeParts1[nY * 4 + nX]);
						break;
					case 2:
						headShape = (GameObject) Instantiate(m_HeadShapeParts2[nY * 4 + nX]);
						break;
					case 3:
						headShape = (GameObject) Instantiate(m_HeadShapeParts3[nY * 4 + nX]);
						break;
					default:
						Debug.LogError("We shouldn't be here. Max z value is 3");
						break;
				}

				headShape.name = "Head Shape";
				
				headShape.transform.parent = headObject.transform;
				
				Bound bb = new Bound(headShape);
				Vector3 size = bb.GetSize();
				
				// Width and height scale the shape; depth stays 1.
				headShape.transform.localScale = new Vector3(widthAccumulator, heightAccumulator, 1);
				if (!rightPart)
					headShape.transform.Translate(widthOffsetAccumulator * size.x, 0, heightOffsetAccumulator * size.y, Space.Self);

				firstTime = true;
				rightPart = false;
				break;
			}
		}

		// With no face modifiers the loop never runs, so a default shape is made from the first
		// entry of the Z = 0 array, widened to 1.5.
		if (modifiers.Count == 0)
		{
		    GameObject headShape = (GameObject) Instantiate(m_HeadShapeParts0[0]);
		    headShape.name = "Head Shape";
			headShape.transform.parent = headObject.transform;
			headShape.transform.localScale = new Vector3(1.5f, 1, 1);
		}

		ApplyMaterial(headObject, m_generalMaterial);
	}

	/// <summary>
	/// Compute model for ear/antenna
	/// </summary>
	/// <param name="modifiers">List of modifiers associated with the ear</param>
	/// <param name="idx">How many ears were already created (-1 if and creates only one ear)</param>
	/// <param name="total">How many ears in total there are (-1 if and creates only one ear)</param>
	/// <param name="isLeft">Whether it is right ear or left ear. Not applicable if creating only one ear</param>
	/// <param name="headObject">GameObject the ear is attached to</param>
	void DoEar(List<Node> modifiers, int idx, int total, bool isLeft, GameObject headObject)
	{
		// No modifier, no ear. How would you compute its model, anyway?
		if (modifiers.Count == 0)
			return;
		
		// Each run of modifiers ending at a Segment modifier, or at the end of the list, becomes
		// one morphed segment. The first segment sits at the ear attach points, and each later one
		// stacks on the previous segment. nStacks is reset per run, so only the last run's Joker
		// count picks the cap.
		bool firstTime = true;
		bool leftMostSegment = true;

		MorphShape previous = null;

		float squareWeight = 0;
		float sphereWeight = 0;
		float triangleWeight = 0;
		float scaleX = 1;
		float scaleY = 1;
		float offsetX = 0;
		float offsetY = 0;
		int nStacks = 0;

		for (int j = 0; j < modifiers.Count; j ++)
		{
			if (firstTime)
			{
				squareWeight = sphereWeight = triangleWeight = 0;
				scaleX = scaleY = 1;
				offsetX = offsetY = 0;
				nStacks = 0;

				firstTime = false;
			}

			switch (modifiers[j].m_type.m_name)
			{
				case "Sphere":
					sphereWeight += modifiers[j].GetValue(0);
					break;
				case "Square":
					squareWeight += modifiers[j].GetValue(0);
					break;
				case "Triangle":
					triangleWeight += modifiers[j].GetValue(0);
					break;
				case "ScaleX":
					// Each scale modifier multiplies by 1.5v + 0.5, so v = 0.5 gives 1.25 and two
					// such modifiers give 1.5625.
					scaleX *= 1.5f * modifiers[j].GetValue(0) + 0.5f;
					break;
				case "ScaleY":
					scaleY *= 1.5f * modifiers[j].GetValue(0) + 0.5f;
					break;
				case "OffsetX":
					offsetX += modifiers[j].GetValue(0) - 0.5f;
					break;
				case "OffsetY":
					offsetY += modifiers[j].GetValue(0) - 0.5f;
					break;
				case "Joker":
					nStacks ++;
					break;
			}

			if (modifiers[j].m_type.m_name == "Segment" || j == modifiers.Count - 1)
			{
				// If there is no shape weight at all, the shape falls back to a sphere so that the
				// weights can be normalised.
				if (squareWeight + sphereWeight + triangleWeight == 0)
					sphereWeight = 1;
					
				GameObject sphere = new GameObject("Ear");
				MorphShape morphedShape = sphere.AddComponent<MorphShape>();

				morphedShape.m_originalShapes = new MorphShape.OriginalShape[3];
				for (int i = 0 ; i < 3 ; i ++){
					morphedShape.m_originalShapes[i] = new MorphShape.OriginalShape();
				}

				morphedShape.m_originalShapes[0].m_shape = m_earSegSquare;
				morphedShape.m_originalShapes[0].m_weight = squareWeight;
				morphedShape.m_originalShapes[1].m_shape = m_earSegSphere;
				morphedShape.m_originalShapes[1].m_weight = sphereWeight;
				morphedShape.m_originalShapes[2].m_shape = m_earSegTriangle;
				morphedShape.m_originalShapes[2].m_weight = triangleWeight;

				morphedShape.NormalizeWeights();
				morphedShape.RecalculateMesh();
				
				// Stacking
				
				// First segment
				// This is one whole mess
				if (leftMostSegment)
				{
					// I feel bad ;(
					Transform headShape = headObject.transform.FindChild("Head Shape");
					sphere.transform.parent = headObject.transform;
					
					Vector3 position1 = new Vector3();
					Vector3 position2 = new Vector3();
					Vector3 position3 = new Vector3();
					
					Quaternion rotation1 = new Quaternion();
					Quaternion rotation2 = new Quaternion();
					Quaternion rotation3 = new Quaternion();
					
					for (int childIndex = 0 ; childIndex < headShape.childCount ; childIndex ++)
					{
						Transform aChild = headShape.GetChild(childIndex);
						
						string childName = aChild.name;
						
						if (childName.StartsWith("ear"))
						{
							// Ear attach children need at least five characters: "ear", one
							// separator, then '0' for the first point, '1' for the middle point,
							// and anything else for the third.
							if (childName[4] == '0')
							{
								position1 = aChild.position;
								rotation1 = aChild.rotation;
							}
							else if (childName[4] == '1')
							{
								position2 = aChild.position;
								rotation2 = aChild.rotation;
							}
							else
							{
								position3 = aChild.position;
								rotation3 = aChild.rotation;
							}
						}
					}

					// The middle attach rotation is turned 90 degrees about Y before
					// interpolation.
					rotation2 = Quaternion.Euler(new Vector3(0, 90, 0)) * rotation2;

					// Total idiocy
					if (!isLeft) 
					{
						// The right ear mirrors the attach points across world X = 0 and turns
						// each rotation 180 degrees about Y.
						position1.x *= -1;
						position2.x *= -1;
						position3.x *= -1;

						rotation1 = Quaternion.Euler(new Vector3(0, 180, 0)) * rotation1;
						rotation2 = Quaternion.Euler(new Vector3(0, 180, 0)) * rotation2;
						rotation3 = Quaternion.Euler(new Vector3(0, 180, 0)) * rotation3;

						sphere.name += " right";
					}
					else
					{
						sphere.name += " left";
					}

					// idx 0 of total 1 gives t = 0.5, so the segment sits exactly on the middle
					// ear attach point.
					float t = ((float) idx + 0.5f)/ total;

					// Done like this rather than to use Lerp because it'll avoid having to compute
					// separate functions for interpolation on Euler and Quaternion
					Vector3 interpolatedPosition = GetInterpolatedPosition(position1, position2, position3, t);
					sphere.transform.position = interpolatedPosition;
					sphere.name += " " + t;
					
					Quaternion interpolatedRotation = GetInterpolatedRotation(rotation1, rotation2, rotation3, t);
					sphere.transform.rotation = interpolatedRotation;
					
					leftMostSegment = false;
				}
				
				else
				{
					// Later segments hang off the previous one. Scale is (scaleX, scaleX, scaleY),
					// so ScaleY runs along local Z, the stacking direction. The segment starts at
					// the previous segment's "StackCenter" point and moves half its own scaled
					// length along its Z.
					morphedShape.transform.parent = previous.transform;
					morphedShape.transform.localRotation = Quaternion.identity;
					morphedShape.transform.localScale = new Vector3(scaleX, scaleX, scaleY);
					
					AttachPoint ap = previous.m_aps.m_sortedAPs["StackCenter"];
					
					morphedShape.transform.position = previous.transform.TransformPoint(ap.m_offset);
					sphere.transform.Translate(0, 0, 0.5f * morphedShape.GetLength() * morphedShape.transform.lossyScale.z, Space.Self);
					sphere.name += " stacked";
				}

				previous = morphedShape;
				firstTime = true;

				ApplyMaterial(sphere, m_earMaterial);
			}
		}

		if (nStacks > 0)
		{
	        GameObject antenna;
	        Quaternion rot = Quaternion.identity;

	        // A single cap prefab is picked by Joker count; only the two-Joker cap is turned 90
	        // degrees about Y. Each cap sits at the last segment's origin at 0.6 scale, with the
	        // teeth material.
	        if (nStacks == 1)
	        {
	            antenna = (GameObject) Instantiate(m_anteniiEnd1);
				rot.eulerAngles = new Vector3(0, 0, 0);
	        }
	        else if (nStacks == 2)
	        {
	            antenna = (GameObject) Instantiate(m_anteniiEnd2);
				rot.eulerAngles = new Vector3(0, 90, 0);
	        }
	        else if (nStacks == 3)
	        {
	            antenna = (GameObject) Instantiate(m_anteniiEnd3);
				rot.eulerAngles = new Vector3(0, 0, 0);
	        }
	        else
	        {
	            antenna = (GameObject) Instantiate(m_anteniiEnd4);
				rot.eulerAngles = new Vector3(0, 0, 0);
	        }

	        antenna.name = "EarCap";
			antenna.transform.parent = previous.transform;
			antenna.transform.localRotation = rot;
            antenna.transform.localPosition = Vector3.zero;
			antenna.transform.localScale = 0.6f * Vector3.one;

            ApplyMaterial(antenna, m_teethMaterial);
		}
    }

    void DoTemplateAntennae(bool sphereCap, float globalScale, int antX, int antY, int nSegment, int segmentScale, out GameObject template)
	{
		// Flips fold into 0..3 (mod 7, with 4..6 mapped to 2..0). Cap scales fold into 0..2 (mod
		// 5, with 3 and 4 mapped to 1 and 0). Torus counts fold into 0..3 and set a segment width
		// of 1 to about 2.
		antY %= 7;
		antY = antY < 4 ? antY : 6 - antY;
		antX %= 5;
		antX = antX < 3 ? antX : 4 - antX;
		segmentScale %= 7;
		segmentScale = segmentScale < 4 ? segmentScale : 6 - segmentScale;

		float segmentScaleFactor = 1f + segmentScale * 0.3333f;
		bool oddNSegments = nSegment % 2 == 0 ? false : true;

		GameObject[] tube = sphereCap ? m_antennaeSphere : m_antennaeTorus;
		
		// antY 2 with antX 1 gives tube 7 out of the 12 slots.
		int tubeIndex = antY * 3 + antX;
		
		GameObject antennaeGO = new GameObject();
		Transform antenna = ((GameObject) Instantiate(tube[tubeIndex])).transform;
		antenna.parent = antennaeGO.transform;
		
		int l = antenna.childCount;
		// Children whose names start with "Cylinder" are widened by 1.4 in X and Y.
		for (int i = 0 ; i < l ; i ++)
		{
			Transform child = antenna.GetChild(i);
			if (child.name.StartsWith("Cylinder"))
			{
				Vector3 localScale = child.localScale;
				localScale.x *= 1.4f;
				localScale.y *= 1.4f;
				child.localScale = localScale;
			}
		}
		
		// A segment piece is added only for an odd segment count with a nonzero folded flip count;
		// it is widened in X and Z by the torus factor.
		if (oddNSegments)
		{
			if (antY > 0)
			{
				GameObject segment = (GameObject) Instantiate(m_antennaeSegment[antY - 1]);
				segment.transform.parent = antenna;
				segment.transform.localPosition = Vector3.zero;
				segment.transform.localScale = new Vector3(segmentScaleFactor, 1, segmentScaleFactor);
				segment.transform.localRotation = Quaternion.identity;
			}
		}

		// The average antennae scale s maps to 1 + 0.5s: 0.4 gives 1.2 and 0 gives 1. The scale
		// goes on the tube, while the returned template is its unscaled wrapper.
		globalScale = 1 + 0.5f * globalScale;

		antenna.localScale = new Vector3(globalScale, globalScale, globalScale);

		template = antennaeGO;
	}

	/// <summary>
	/// Computing model for a single eye
	/// </summary>
	/// <param name="modifiers">List of modifiers associated with an eye (possibly empty)</param>
	/// <param name="eyeObject">GameObject to be instantiated with the eye</param>
	/// <returns>True if it was some bad deformation in there</returns>
	bool DoEye(List<Node> modifiers, GameObject eyeObject)
	{
		float squareWeight = 0;
		float sphereWeight = 0;
		float triangleWeight = 0;
		int segmentCount = 0;
		
		bool fuckingNothingInThere = (modifiers.Count == 0);

		for (int j = 0 ; j < modifiers.Count ; j ++)
		{
			Node modifier = modifiers[j];
			
			switch (modifier.m_type.m_name)
			{
				case "Sphere":
					sphereWeight += modifier.GetValue(0);
					break;
				case "Square":
					squareWeight += modifier.GetValue(0);
					break;
				case "Triangle":
					triangleWeight += modifier.GetValue(0);
					break;
				case "Segment":
					segmentCount ++;
					break;
			}
		}

		// With no sphere or square weight the eye falls back to a pure sphere.
		if (squareWeight + sphereWeight <= 0)
			sphereWeight = 1;
		
		GameObject eyeBall = new GameObject("Eye");
		eyeBall.transform.parent = eyeObject.transform;
		eyeBall.transform.localPosition = Vector3.zero;
		// The eyeball is shrunk to 85% in X and Y; depth is kept.
		eyeBall.transform.localScale = new Vector3(0.85f, 0.85f, 1.0f);
			
		GameObject fullEye = new GameObject("Eye White");
		fullEye.transform.parent = eyeBall.transform;
		eyeBall.transform.localPosition = Vector3.zero;
		
		MorphShape morphedShape = fullEye.AddComponent<MorphShape>();
		GetMorphedShape(m_EyesTypeA, new float[] {sphereWeight, squareWeight}, morphedShape);
		
		// The bound is taken before the 180 degree Z turn, and its height sets the depth offsets
		// below.
		Bound bb = new Bound(fullEye);
		fullEye.transform.Rotate(0, 0, 180, Space.Self);
		
		ApplyMaterial2(fullEye, m_eyeInsideMaterial);
		
		// A Segment modifier, or an empty list, pushes the white back 0.4 of its height and adds a
		// type B surround, then returns true. Otherwise the white goes back 0.75 of its height: a
		// height of 2 gives -0.8 against -1.5.
		if (segmentCount > 0 || fuckingNothingInThere)
		{
            fullEye.transform.localPosition = new Vector3(0, 0, -0.4f * bb.GetSize().y);

			GameObject eyeBorder = new GameObject("Eye Surround");
			eyeBorder.transform.parent = eyeBall.transform;
			eyeBorder.transform.Rotate(0,0,180, Space.Self);
			morphedShape = eyeBorder.AddComponent<MorphShape>();
			
			GetMorphedShape(m_EyesTypeB, new float[] {sphereWeight, squareWeight}, morphedShape);
			
			ApplyMaterial2(eyeBorder, m_eyeOutsideMaterial);

			return true;
		}

        fullEye.transform.localPosition = new Vector3(0, 0, -0.75f * bb.GetSize().y);

		return false;
	}

	/// <summary>
	/// Computing model for pupil
	/// </summary>
	/// <param name="modifiers">List of modifiers associated with the pupil (possibly empty)</param>
	/// <param name="eyeObject">GameObject to be instantiated with the pupil model (usually, eye model too)</param>
	/// <param name="doEmbossTrick">If the model is a Type A, and there's some crazy deformation, it should be used</param>
	void DoPupil(List<Node> modifiers, GameObject eyeObject, bool doEmbossTrick)
	{
		// Unlike the other modifiers, ScaleX and ScaleY values are summed rather than averaged,
		// and any sum above 1 is capped later.
		float squareWeight = 0;
		float sphereWeight = 0;
		float scale = 0;
		
		{
			Node modifier;
			for (int j = 0 ; j < modifiers.Count ; j ++)
			{
				modifier = modifiers[j];
				switch (modifier.m_type.m_name)
				{
					case "Sphere":
						sphereWeight += modifier.GetValue(0);
						break;
					case "Square":
						squareWeight += modifier.GetValue(0);
						break;
					case "ScaleX":
					case "ScaleY":
						scale += modifier.GetValue(0);
						break;
				}
			}
		}
		
		if (squareWeight + sphereWeight == 0)
			sphereWeight = 1;
		
		GameObject pupil;
		
		// Sphere wins only when strictly heavier, so a tie picks the square pupil.
		if (sphereWeight > squareWeight)
		{
			pupil = (GameObject) Instantiate(m_pupils[0]);
		}
		else
		{
			pupil = (GameObject) Instantiate(m_pupils[1]);
		}
		
		pupil.transform.parent = eyeObject.transform;
		pupil.transform.localPosition = Vector3.zero;
		
		// The "Eye/Eye White" path exists only if DoEye built into the same eyeObject. Without it,
		// or with a zero scale, the pupil keeps its prefab scale.
		Transform layerMorphShape = eyeObject.transform.Find("Eye/Eye White");
		
		if (layerMorphShape != null && scale != 0)
		{
			Bound bound1 = new Bound(layerMorphShape.gameObject);
			Bound bound2 = new Bound(pupil);
			
			Vector3 size1 = bound1.GetSize();
			Vector3 size2 = bound2.GetSize();
			
			float x  = size1.x - size2.x;
			float y  = size1.y - size2.y;
			
			// The pupil grows by half its relative margin inside the white. A 2 by 2 white around
			// a 1 by 1 pupil gives a factor of 1.5, and a scale of 0.6 then becomes 0.9.
			float factor = 1.0f + 0.5f * Mathf.Min(x/size2.x, y/size2.y);
			float newScale = Mathf.Min(1, scale) * factor;
			
			pupil.transform.localScale = new Vector3(newScale, newScale, 1.0f);
		}
		
		if (doEmbossTrick)
		{
			Vector3 localScale = pupil.transform.localScale;
			// The emboss flag doubles pupil depth to 2, whatever the X and Y scale.
			localScale.z = 2f;
			pupil.transform.localScale = localScale;
		}
		
		ApplyMaterial(pupil, m_pupilMaterial);
	}

	#region UTILITY FUNCTIONS

	// Interpolates between three vectors, "left, "center" and "right" 
	Vector3 GetInterpolatedPosition(Vector3 left, Vector3 center, Vector3 right, float t)
	{
		// Piecewise path through three points. t below 0.5 runs from left to center at double
		// speed, exactly 0.5 returns center, and above 0.5 runs from center to right; t of 0.25
		// gives the left-center midpoint.
		if (t < 0.5f)
		{
			return Vector3.Lerp(left, center, t * 2);
		}
		else if (t == 0.5f)
		{
			return center;
		}
		else
		{
			return Vector3.Lerp(center, right, (t - 0.5f) * 2);
		}
	}

	// Does the same thing, but for Euler angles
	Vector3 GetInterpolatedRotation(Vector3 left, Vector3 center, Vector3 right, float t)
	{
		// Same split, using Slerp between the converted rotations; at exactly 0.5 the center
		// angles are returned as given, without a round trip through a quaternion.
		Quaternion q1 = Quaternion.Euler(left);
		Quaternion q2 = Quaternion.Euler(center);
		Quaternion q3 = Quaternion.Euler(right);
		
		if (t < 0.5f)
		{
			return Quaternion.Slerp(q1, q2, t * 2).eulerAngles;
		}
		else if (t == 0.5f)
		{
			return center;
		}
		else
		{
			return Quaternion.Slerp(q2, q3, (t - 0.5f) * 2).eulerAngles;
		}
	}

	// Does the same thing, but for quaternions
	Quaternion GetInterpolatedRotation(Quaternion left, Quaternion center, Quaternion right, float t)
	{
		// Quaternion form of the same three-point split, used for eye copies and ear segments.
		if (t < 0.5f)
		{
			return Quaternion.Slerp(left, center, t * 2);
		}
		else if (t == 0.5f)
		{
			return center;
		}
		else
		{
			return Quaternion.Slerp(center, right, (t - 0.5f) * 2);
		}
	}
	
	void ApplyMaterial2(GameObject obj, Material mat)
	{
		// Sets the object's own renderer, then hands each direct child to ApplyMaterial.
		if (obj.renderer != null)
			obj.renderer.material = mat;
		
		int l = obj.transform.childCount;
		for (int i = 0 ; i < l ; i ++)
		{
			GameObject childObj = obj.transform.GetChild(i).gameObject;
			ApplyMaterial(childObj, mat);
		}
	}

	/// <summary>
	/// Finds the APs associated with a given name in the compound model 
	/// </summary>
	/// <param name="compundModelObject">Compound model where these APs may be found</param>
	/// <param name="name">Name of the AP</param>
	/// <param name="first">First AP</param>
	/// <param name="second">Second AP (not set if it doesn't exist (check before using! :3))</param>
    public static void GetDummyAPs(Transform compundModelObject, string name, out Transform first, out Transform second)
    {
		// Skips one separator after the name, so for "eye" the character at index 4 of "eye_0" is
		// checked. A later matching child overwrites an earlier one. Matching names must be at
		// least name.Length + 2 characters long or the index throws.
		int nameLength = name.Length + 1;

		first = null;
		second = null;

		for (int childIndex = 0 ; childIndex < compundModelObject.childCount ; childIndex ++)
		{
			Transform aChild = compundModelObject.GetChild(childIndex);
			
			string childName = aChild.name;

			if (childName.StartsWith(name))
			{
				char ch = childName[nameLength];
				if (ch == '0')
				{
					first = aChild;
				}
				else if (ch == '1')
				{
					second = aChild;
				}
			}
		}
	}

	/// <summary>
	/// Finds the APs associated with a given name in the compound model 
	/// </summary>
	/// <param name="compundModelObject">Compound model where these APs may be found</param>
	/// <param name="name">Name of the AP</param>
	/// <param name="first">First AP</param>
	/// <param name="second">Second AP (not set if it doesn't exist (check before using! :3))</param>
	/// <param name="third">Third AP (not set if it doesn't exist (check before using! :3))</param>
    public static void GetDummyAPs(Transform compundModelObject, string name, out Transform first, out Transform second, out Transform third)
    {
		int nameLength = name.Length + 1;

		first = null;
		second = null;
		third = null;
		
		for (int childIndex = 0 ; childIndex < compundModelObject.childCount ; childIndex ++)
		{
			Transform aChild = compundModelObject.GetChild(childIndex);
			
			string childName = aChild.name;

			if (childName.StartsWith(name))
			{
				// Same lookup, but any character other than '0' or '1' at that index fills the
				// third slot.
				char ch = childName[nameLength];
				if (ch == '0')
				{
					first = aChild;
				}
				else if (ch == '1')
				{
					second = aChild;
				}
				else 
				{
					third = aChild;
				}
			}
		}
	}
	
	/// <summary>
	/// Interpolates a set of GameObjects, specifying their respective weights, into a single GameObject
	/// NOT SORTED!
	/// </summary>
	/// <param name="originalShapes">Original shapes.</param>
	/// <param name="weights">Weights.</param>
	/// <param name="morphedShape">Shape that receives the result</param>
	private static void GetMorphedShape(GameObject[] originalShapes, float[] weights, MorphShape morphedShape)
	{
		// Just to make sure it doesn't break
		int length = Mathf.Min(originalShapes.Length, weights.Length);

		// Only as many shapes as the shorter array are used. Weights are normalised before the
		// mesh is rebuilt, the same order DoEar uses.
		morphedShape.m_originalShapes = new MorphShape.OriginalShape[length];

		for (int i = 0 ; i < length ; i ++)
		{
			morphedShape.m_originalShapes[i] = new MorphShape.OriginalShape();

			morphedShape.m_originalShapes[i].m_weight = weights[i];
			morphedShape.m_originalShapes[i].m_shape = originalShapes[i];
		}

		morphedShape.NormalizeWeights();
		morphedShape.RecalculateMesh();
	}

	// Extract the average of all scaling SCALERS given a node, mapped to a scale factor
	float ExtractScale(GraphNode node)
	{
		// Averages ScaleX and ScaleY values and maps v to 0.5 + 1.5v: 0.4 gives 1.1, and no scale
		// modifiers gives 1.
		float sumScale = 0, nScales = 0;
		for (int i = 0; i < node.m_modifiers.Count; i ++)
		{
			switch (node.m_modifiers[i].m_type.m_name)
			{
				case "ScaleX":
				case "ScaleY":
					sumScale += node.m_modifiers[i].GetValue(0);
					nScales ++;
					break;
			}
		}
		
		if (nScales > 0)
		{
			sumScale /= nScales;
			sumScale = 0.5f + 1.5f * sumScale;
		}
		else
		{
			sumScale = 1;
		}
		
		return sumScale;
	}

	// Returns the centered average of all the translations in a node. Y component only.
	float ExtractOffsetY(GraphNode node)
	{
		// Averages the OffsetY values and centres them on 0, so 0.7 gives 0.2; the caller
		// multiplies the result by the eye template height.
		float sumOffset = 0, nOffset = 0;
		for (int i = 0; i < node.m_modifiers.Count; i ++)
		{
			switch (node.m_modifiers[i].m_type.m_name)
			{
				case "OffsetY":
					sumOffset += node.m_modifiers[i].GetValue(0);
					nOffset ++;
					break;
			}
		}
		
		if (nOffset > 0)
		{
			sumOffset /= nOffset;
			sumOffset = -0.5f + 1f * sumOffset;
		}
		else
		{
			sumOffset = 0;
		}
		
		return sumOffset;
	}
	/// <summary>
	/// Test if two bounding boxes overlap on their X plane
	/// </summary>
	/// <param name="bb1">Bounding box of first object</param>
	/// <param name="bb2">Bounding box of second object</param>
	/// <returns>True if overlap. False if not.</returns>
	bool TestOverlapX(Bound bb1, Bound bb2)
	{
		Vector3 b1min = bb1.GetMin();
		Vector3 b2min = bb2.GetMin();
		Vector3 b1max = bb1.GetMax();
		Vector3 b2max = bb2.GetMax();

		// Comparisons are strict, so boxes that only touch on X still count as overlapping.
		if (b1max.x < b2min.x || b1min.x > b2max.x)
			return false;

		return true;
	}

	/// <summary>
	/// Test if two bounding boxes overlap on their X plane
	/// </summary>
	/// <param name="bb1">Bounding box of first object</param>
	/// <param name="bb2">Bounding box of second object</param>
	/// <returns>How far the end of the first object reaches past the beginning of the second object. Zero if they don't overlap</returns>
	float GetOrderedOverlapX(Bound bb1, Bound bb2)
	{
		Vector3 b1min = bb1.GetMin();
		Vector3 b2min = bb2.GetMin();
		Vector3 b1max = bb1.GetMax();
		Vector3 b2max = bb2.GetMax();

		// Reads bb1 as the left box: a bb1 max of 3 against a bb2 min of 2.5 gives 0.5, and any
		// gap gives 0.
		return Mathf.Max(0, b1max.x - b2min.x);
	}

	#endregion

}
