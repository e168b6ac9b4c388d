/*
 * Builds simple primitive meshes, empty anchor objects, attach-point components and flat-coloured
 * materials, and writes them into every art field of the head, body, frame, arm, leg and torso
 * interpreters. Each public filler takes one interpreter and calls private builders for head
 * shapes, torsos, rods, joints, hands, teeth and ear segments. All of these go through Primitive,
 * Empty, Points and NewMaterial. Sizes grow in fixed steps with the array index, so neighbouring
 * entries differ by size. Repeat fills an array with one shared object. Nothing is kept between
 * calls, so each call makes new objects.
 */
using UnityEngine;

/// <summary>
/// Blank placeholder art for the interpreters' inspector fields: primitive meshes carrying the
/// named anchor children and attach points that the interpreters look up, in arrays as long as
/// they index. Call these inside Host.BuildAsset, so that the art is made of assets, not scene
/// objects.
/// </summary>
public static class Art
{
	/// <summary>
	/// A primitive mesh (with its collider), named, scaled and placed below parent.
	/// </summary>
	public static GameObject Primitive(string name, PrimitiveType type, Vector3 scale, GameObject parent, Vector3 position)
	{
		GameObject shape = GameObject.CreatePrimitive(type);
		shape.name = name;
		// The parent is set before the local position and scale because reparenting keeps the
		// world pose and rewrites the local values, so the other order would overwrite them. With
		// a null parent, the object stays at the root and its local values are world values.
		if (parent != null)
			shape.transform.parent = parent.transform;
		shape.transform.localPosition = position;
		shape.transform.localScale = scale;
		return shape;
	}

	/// <summary>
	/// An empty object below parent, e.g. an anchor child such as "eye_0_left".
	/// </summary>
	public static GameObject Empty(string name, GameObject parent, Vector3 position)
	{
		GameObject empty = new GameObject(name);
		// The order matches Primitive: parent first, then local position, so the position is
		// measured from the parent.
		if (parent != null)
			empty.transform.parent = parent.transform;
		empty.transform.localPosition = position;
		return empty;
	}

	/// <summary>
	/// Adds an AttachPointsInterface holding the named points (local offsets).
	/// </summary>
	public static AttachPointsInterface Points(GameObject owner, string[] names, Vector3[] offsets)
	{
		AttachPointsInterface points = owner.AddComponent<AttachPointsInterface>();
		points.m_aps = new AttachPoints();
		points.m_color = new Color[0];
		// The array is sized by names, so offsets needs at least as many entries as names. A
		// shorter offsets array throws IndexOutOfRangeException in the loop, and extra offsets are
		// ignored.
		points.m_aps.m_data = new AttachPoint[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			AttachPoint point = new AttachPoint();
			point.m_name = names[i];
			point.m_offset = offsets[i];
			point.m_localDirection = Vector3.zero;
			point.m_direction = Quaternion.identity;
			points.m_aps.m_data[i] = point;
		}
		return points;
	}

	public static Material NewMaterial(string name, Color color)
	{
		// Every material uses the shader found under the name "Diffuse", so the materials differ
		// only in name and colour.
		Material material = new Material(Shader.Find("Diffuse"));
		material.name = name;
		material.color = color;
		return material;
	}

	/// <summary>
	/// Every slot gets the same reference, so the array is count long but holds one object.
	/// Repeat(mouth, 12) gives twelve entries that all point to the single mouth, and a change to
	/// it shows through every index.
	/// </summary>
	static GameObject[] Repeat(GameObject item, int count)
	{
		GameObject[] items = new GameObject[count];
		for (int i = 0; i < count; i++)
			items[i] = item;
		return items;
	}

	static Vector3 V(float x, float y, float z)
	{
		return new Vector3(x, y, z);
	}

	#region Head

	/// <summary>
	/// Every field of a HeadInterpreter, ears and antennae included.
	/// </summary>
	public static void Head(HeadInterpreter head)
	{
		// These are four sets of 16 shapes, and depth grows with the set index nZ: 0.6, 0.75, 0.9
		// and 1.05.
		head.m_HeadShapeParts0 = HeadShapes(0);
		head.m_HeadShapeParts1 = HeadShapes(1);
		head.m_HeadShapeParts2 = HeadShapes(2);
		head.m_HeadShapeParts3 = HeadShapes(3);

		// Eyes are morphed by vertex index, so every eye mesh is a sphere (same vertex count);
		// [0] is the round one, [1] the flattened "square" one. Kept at the origin.
		head.m_EyesTypeA = new GameObject[] {
			Primitive("Eye A Sphere", PrimitiveType.Sphere, V(0.3f, 0.3f, 0.3f), null, Vector3.zero),
			Primitive("Eye A Square", PrimitiveType.Sphere, V(0.32f, 0.28f, 0.12f), null, Vector3.zero) };
		head.m_EyesTypeB = new GameObject[] {
			Primitive("Eye B Sphere", PrimitiveType.Sphere, V(0.36f, 0.36f, 0.2f), null, Vector3.zero),
			Primitive("Eye B Square", PrimitiveType.Sphere, V(0.38f, 0.34f, 0.1f), null, Vector3.zero) };
		head.m_pupils = new GameObject[] {
			Primitive("Pupil Sphere", PrimitiveType.Sphere, V(0.12f, 0.12f, 0.12f), null, Vector3.zero),
			Primitive("Pupil Square", PrimitiveType.Cube, V(0.12f, 0.12f, 0.06f), null, Vector3.zero) };
		head.m_ribbet = Primitive("Ribbet", PrimitiveType.Sphere, V(0.06f, 0.06f, 0.06f), null, Vector3.zero);

		// Each of these arrays shares one object through Repeat: twelve mouth slots, and sixteen
		// slots for each kind of teeth.
		head.m_mouthShapes = Repeat(Primitive("Mouth", PrimitiveType.Cube, V(0.4f, 0.08f, 0.05f), null, Vector3.zero), 12);
		head.m_oneRowTeeth = Repeat(Teeth("Teeth One Row", 1), 16);
		head.m_twoRowsTeeth = Repeat(Teeth("Teeth Two Rows", 2), 16);

		GameObject antennaSphere = Primitive("Antenna Sphere", PrimitiveType.Sphere, V(0.1f, 0.1f, 0.1f), null, Vector3.zero);
		// The stalk is a child, so its scale multiplies with the sphere's: 0.02 wide and 0.3 long
		// along z, centred on the sphere. Under the torus (0.12, 0.12, 0.04), the same child ends
		// up 0.024 wide and 0.12 long.
		Primitive("Cylinder", PrimitiveType.Cube, V(0.2f, 0.2f, 3f), antennaSphere, V(0f, 0f, 0f));
		GameObject antennaTorus = Primitive("Antenna Torus", PrimitiveType.Cube, V(0.12f, 0.12f, 0.04f), null, Vector3.zero);
		Primitive("Cylinder", PrimitiveType.Cube, V(0.2f, 0.2f, 3f), antennaTorus, V(0f, 0f, 0f));
		head.m_antennaeSphere = Repeat(antennaSphere, 12);
		head.m_antennaeTorus = Repeat(antennaTorus, 12);
		head.m_antennaeSegment = Repeat(Primitive("Antenna Segment", PrimitiveType.Cube, V(0.03f, 0.2f, 0.03f), null, Vector3.zero), 3);

		// Each ear kind is a separate sphere with its own one-point AttachPointsInterface, whose
		// "StackCenter" point lies half a unit above its origin.
		head.m_earSegSphere = EarSegment("Ear Sphere", V(0.2f, 0.2f, 0.2f));
		head.m_earSegSquare = EarSegment("Ear Square", V(0.2f, 0.2f, 0.08f));
		head.m_earSegTriangle = EarSegment("Ear Triangle", V(0.2f, 0.12f, 0.12f));
		head.m_anteniiEnd1 = Primitive("Antenna End 1", PrimitiveType.Sphere, V(0.08f, 0.08f, 0.08f), null, Vector3.zero);
		head.m_anteniiEnd2 = Primitive("Antenna End 2", PrimitiveType.Cube, V(0.08f, 0.08f, 0.08f), null, Vector3.zero);
		head.m_anteniiEnd3 = Primitive("Antenna End 3", PrimitiveType.Sphere, V(0.12f, 0.06f, 0.06f), null, Vector3.zero);
		head.m_anteniiEnd4 = Primitive("Antenna End 4", PrimitiveType.Cube, V(0.05f, 0.12f, 0.05f), null, Vector3.zero);

		head.m_generalMaterial = NewMaterial("General", new Color(0.8f, 0.8f, 0.85f));
		head.m_eyeOutsideMaterial = NewMaterial("Eye Outside", new Color(0.2f, 0.2f, 0.25f));
		head.m_eyeInsideMaterial = NewMaterial("Eye Inside", Color.white);
		head.m_pupilMaterial = NewMaterial("Pupil", Color.black);
		head.m_teethMaterial = NewMaterial("Teeth", Color.white);
		head.m_earMaterial = NewMaterial("Ear", new Color(0.6f, 0.6f, 0.7f));
		head.m_lipsMaterial = NewMaterial("Lips", Color.red);
	}

	/// <summary>
	/// 16 head shapes, index nY*4+nX: wider with nX, taller with nY, deeper with nZ; a box where
	/// HeadInterpreter counts the shape as square, a sphere elsewhere.
	/// </summary>
	static GameObject[] HeadShapes(int nZ)
	{
		GameObject[] shapes = new GameObject[16];
		for (int nY = 0; nY < 4; nY++)
		{
			for (int nX = 0; nX < 4; nX++)
			{
				// && binds tighter than ||, so the condition gives boxes in columns 0 and 1 from
				// row 1 up and in column 2 from row 2 up, while row 0 and column 3 are always
				// spheres. For example, index 5 (nX 1, nY 1) is a box, index 6 (nX 2, nY 1) is a
				// sphere, and index 10 (nX 2, nY 2) is a box.
				bool square = nX == 0 && nY >= 1 || nX == 1 && nY >= 1 || nX == 2 && nY >= 2;
				// Sizes step by 0.15; for example, nX 3, nY 2 and nZ 1 give w 1.25, h 1.1 and d
				// 0.75.
				float w = 0.8f + 0.15f * nX;
				float h = 0.8f + 0.15f * nY;
				float d = 0.6f + 0.15f * nZ;
				// The named root stays unscaled and the mesh is its scaled child, so the anchors
				// below use plain units worked out from w, h and d instead of being stretched by
				// the mesh scale.
				GameObject shape = new GameObject("Head Shape " + nZ + "-" + (nY * 4 + nX));
				Primitive("Shape", square ? PrimitiveType.Cube : PrimitiveType.Sphere, V(w, h, d), shape, Vector3.zero);
				// Anchors are fractions of the size, so they follow every shape. Front anchors sit
				// at -0.45 to -0.48 of d, just inside the face at 0.5·d; with d 0.6, eye_0_left is
				// at z -0.27 and the face at -0.3. Ears sit at ±0.5·w, and the top anchors near
				// +0.5·h.
				Empty("eye_0_left", shape, V(-0.25f * w, 0.12f * h, -0.45f * d));
				Empty("eye_1_middle", shape, V(0f, 0.15f * h, -0.48f * d));
				Empty("mouth_1_front", shape, V(0f, -0.25f * h, -0.45f * d));
				Empty("ant_0_left", shape, V(-0.25f * w, 0.45f * h, 0f));
				Empty("ant_1_top", shape, V(0f, 0.5f * h, 0f));
				Empty("ear_0_left", shape, V(-0.5f * w, 0.05f * h, 0f));
				Empty("ear_1_right", shape, V(0.5f * w, 0.05f * h, 0f));
				Empty("ear_2_top", shape, V(0f, 0.5f * h, 0.1f * d));
				shapes[nY * 4 + nX] = shape;
			}
		}
		return shapes;
	}

	/// <summary>
	/// Teeth: 3 per row (the most a mouth asks for), each with its own renderer.
	/// </summary>
	static GameObject Teeth(string name, int rows)
	{
		// Each row has three cubes at x -0.12, -0.06 and 0, and rows are 0.06 apart (y 0.03, then
		// -0.03), all under one empty root. Two rows give six cubes.
		GameObject teeth = new GameObject(name);
		for (int row = 0; row < rows; row++)
			for (int i = 0; i < 3; i++)
				Primitive("Tooth " + row + "-" + i, PrimitiveType.Cube, V(0.05f, 0.05f, 0.03f), teeth, V(-0.12f + 0.06f * i, 0.03f - 0.06f * row, 0f));
		return teeth;
	}

	static GameObject EarSegment(string name, Vector3 scale)
	{
		GameObject segment = Primitive(name, PrimitiveType.Sphere, scale, null, Vector3.zero);
		Points(segment, new string[] { "StackCenter" }, new Vector3[] { V(0f, 0.5f, 0f) });
		return segment;
	}

	#endregion

	#region Body

	/// <summary>
	/// Every field of a BodyInterpreter.
	/// </summary>
	public static void Body(BodyInterpreter body)
	{
		body.m_torsoParts0 = Torsos(0);
		body.m_torsoParts1 = Torsos(1);
		body.m_torsoParts2 = Torsos(2);
		body.m_torsoParts3 = Torsos(3);

		body.m_neck = new GameObject("Neck Template");
		Primitive("Shape", PrimitiveType.Cube, V(0.25f, 0.3f, 0.25f), body.m_neck, Vector3.zero);
		// The two points sit on the bottom and top faces of the 0.3-tall mesh, at y -0.15 and
		// +0.15.
		Points(body.m_neck, new string[] { "Torso", "Head" }, new Vector3[] { V(0f, -0.15f, 0f), V(0f, 0.15f, 0f) });

		body.m_head = new GameObject("Head Mount");
		// The points mark opposite corners of a 0.6 cube around the origin, and the thin plate
		// lies at y -0.3, the bottom face of that cube.
		Primitive("Shape", PrimitiveType.Cube, V(0.4f, 0.05f, 0.4f), body.m_head, V(0f, -0.3f, 0f));
		Points(body.m_head, new string[] { "FarTopLeft", "NearBottomRight" }, new Vector3[] { V(-0.3f, 0.3f, 0.3f), V(0.3f, -0.3f, -0.3f) });

		// The leg's length runs along its local z, turned to point down.
		body.m_leg = new GameObject("Leg Template");
		// Euler(90, 0, 0) turns local +z to world -y, so FrameConector and FrameFoot lie 0.1 and
		// 0.9 along the leg from the Torso point at the origin.
		body.m_leg.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		Points(body.m_leg, new string[] { "Torso" }, new Vector3[] { Vector3.zero });
		Empty("FrameConector", body.m_leg, V(0f, 0f, 0.1f));
		Empty("FrameFoot", body.m_leg, V(0f, 0f, 0.9f));
		body.m_defaultLeg = new GameObject("Default Leg");
		// The default leg is not turned: its mesh spans local z 0 to 1, the same axis and unit
		// length that the template's frames use.
		Primitive("Shape", PrimitiveType.Cube, V(0.25f, 0.25f, 1f), body.m_defaultLeg, V(0f, 0f, 0.5f));

		body.m_rodsLow = Rods("Rod Low", 0.08f);
		body.m_rodsMedium = Rods("Rod Medium", 0.11f);
		body.m_rodsHigh = Rods("Rod High", 0.14f);
		// There are four sphere joints from 0.10 to 0.13 and ten box joints from 0.10 to 0.19,
		// each 0.01 larger than the one before.
		body.m_jointFront = Joints("Joint Front", 4, PrimitiveType.Sphere);
		body.m_jointSide = Joints("Joint Side", 10, PrimitiveType.Cube);

		// Hand size is 0.16 plus 0.03 per repetition, giving 0.16, 0.19, 0.22 and 0.25. The
		// triangle hands are cubes like the square ones, so the two kinds differ only in name.
		body.m_handSphere0 = Hand("Hand Sphere 0", PrimitiveType.Sphere, 0);
		body.m_handSphere1 = Hand("Hand Sphere 1", PrimitiveType.Sphere, 1);
		body.m_handSphere2 = Hand("Hand Sphere 2", PrimitiveType.Sphere, 2);
		body.m_handSphere3 = Hand("Hand Sphere 3", PrimitiveType.Sphere, 3);
		body.m_handSquare0 = Hand("Hand Square 0", PrimitiveType.Cube, 0);
		body.m_handSquare1 = Hand("Hand Square 1", PrimitiveType.Cube, 1);
		body.m_handSquare2 = Hand("Hand Square 2", PrimitiveType.Cube, 2);
		body.m_handSquare3 = Hand("Hand Square 3", PrimitiveType.Cube, 3);
		body.m_handTriangle0 = Hand("Hand Triangle 0", PrimitiveType.Cube, 0);
		body.m_handTriangle1 = Hand("Hand Triangle 1", PrimitiveType.Cube, 1);
		body.m_handTriangle2 = Hand("Hand Triangle 2", PrimitiveType.Cube, 2);
		body.m_handTriangle3 = Hand("Hand Triangle 3", PrimitiveType.Cube, 3);

		body.m_detailMaterial = NewMaterial("Detail", new Color(0.9f, 0.7f, 0.2f));
		body.m_tubeMaterial = NewMaterial("Tube", Color.gray);
	}

	/// <summary>
	/// 16 torsos, index nY*4+nX: wider with nX, taller with nY, deeper with nZ. The mesh is a
	/// child, since the interpreter sets the torso's own scale.
	/// </summary>
	static GameObject[] Torsos(int nZ)
	{
		GameObject[] torsos = new GameObject[16];
		for (int nY = 0; nY < 4; nY++)
		{
			for (int nX = 0; nX < 4; nX++)
			{
				GameObject torso = new GameObject("Torso " + nZ + "-" + (nY * 4 + nX));
				Primitive("Shape", PrimitiveType.Cube, V(0.8f + 0.15f * nX, 0.9f + 0.15f * nY, 0.5f + 0.12f * nZ), torso, Vector3.zero);
				torsos[nY * 4 + nX] = torso;
			}
		}
		return torsos;
	}

	/// <summary>
	/// 9 rods, index 3*armX+armY, hanging down, each with the "dummy_rod_1_" mount at its end.
	/// </summary>
	static GameObject[] Rods(string name, float thickness)
	{
		GameObject[] rods = new GameObject[9];
		for (int i = 0; i < rods.Length; i++)
		{
			// Lengths step by 0.03 from 0.3. Rod 8 is 0.54 long, and its mesh is centred at y
			// -0.27, so the top end is at the root and dummy_rod_1_end is at -0.54.
			float length = 0.3f + 0.03f * i;
			GameObject rod = new GameObject(name + " " + i);
			Primitive("Shape", PrimitiveType.Cube, V(thickness, length, thickness), rod, V(0f, -0.5f * length, 0f));
			Empty("dummy_rod_1_end", rod, V(0f, -length, 0f));
			rods[i] = rod;
		}
		return rods;
	}

	static GameObject[] Joints(string name, int count, PrimitiveType type)
	{
		GameObject[] joints = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			float size = 0.1f + 0.01f * i;
			joints[i] = Primitive(name + " " + i, type, V(size, size, size), null, Vector3.zero);
		}
		return joints;
	}

	static GameObject Hand(string name, PrimitiveType type, int repetitions)
	{
		float size = 0.16f + 0.03f * repetitions;
		return Primitive(name, type, V(size, size, size), null, Vector3.zero);
	}

	#endregion

	#region Frame, arm, leg and torso

	/// <summary>
	/// Every field of a FrameInterpreter: boxes with the attach points it reads.
	/// </summary>
	public static void Frame(FrameInterpreter frame)
	{
		frame.m_torso = new GameObject("Frame Torso");
		Primitive("Shape", PrimitiveType.Cube, V(1f, 1.2f, 0.6f), frame.m_torso, Vector3.zero);
		// The two points are opposite corners of the 1 × 1.2 × 0.6 box, at half its size on each
		// axis.
		Points(frame.m_torso, new string[] { "FarTopLeft", "NearBottomRight" }, new Vector3[] { V(-0.5f, 0.6f, 0.3f), V(0.5f, -0.6f, -0.3f) });

		frame.m_head = new GameObject("Frame Head");
		Primitive("Shape", PrimitiveType.Cube, V(0.8f, 0.8f, 0.8f), frame.m_head, Vector3.zero);
		Points(frame.m_head, new string[] { "FarTopLeft", "NearBottomRight" }, new Vector3[] { V(-0.4f, 0.4f, 0.4f), V(0.4f, -0.4f, -0.4f) });

		frame.m_neck = new GameObject("Frame Neck");
		Primitive("Shape", PrimitiveType.Cube, V(0.25f, 0.3f, 0.25f), frame.m_neck, Vector3.zero);
		Points(frame.m_neck, new string[] { "Torso", "Head" }, new Vector3[] { V(0f, -0.15f, 0f), V(0f, 0.15f, 0f) });

		frame.m_leg = new GameObject("Frame Leg");
		// Leg and arm meshes hang below their origin, so the "Torso" point at the origin is the
		// top end of the 1-long leg.
		Primitive("Shape", PrimitiveType.Cube, V(0.25f, 1f, 0.25f), frame.m_leg, V(0f, -0.5f, 0f));
		Points(frame.m_leg, new string[] { "Torso" }, new Vector3[] { Vector3.zero });

		frame.m_arm = new GameObject("Frame Arm");
		Primitive("Shape", PrimitiveType.Cube, V(0.15f, 0.8f, 0.15f), frame.m_arm, V(0f, -0.4f, 0f));
		// TopLeft and BottomRight are opposite corners of the 0.15 × 0.8 arm seen from the front.
		// LeftAxis and RightAxis are its two sides at the top, half the 0.15 width out from the
		// centre.
		Points(frame.m_arm, new string[] { "TopLeft", "BottomRight", "LeftAxis", "RightAxis" },
			new Vector3[] { V(-0.075f, 0f, 0f), V(0.075f, -0.8f, 0f), V(-0.075f, 0f, 0f), V(0.075f, 0f, 0f) });
	}

	/// <summary>
	/// Every field of an ArmInterpreter: a default arm with its "Hand" point, and 12 hands.
	/// </summary>
	public static void Arm(ArmInterpreter arm)
	{
		arm.m_defaultArm = new GameObject("Default Arm");
		Primitive("Shape", PrimitiveType.Cube, V(0.15f, 0.8f, 0.15f), arm.m_defaultArm, V(0f, -0.4f, 0f));
		Points(arm.m_defaultArm, new string[] { "Hand" }, new Vector3[] { V(0f, -0.8f, 0f) });
		// Both fields hold the same object, not a copy, so anything that changes one changes the
		// other.
		arm.m_defaultCompleteArm = arm.m_defaultArm;

		arm.m_handSphere0 = Hand("Hand Sphere 0", PrimitiveType.Sphere, 0);
		arm.m_handSphere1 = Hand("Hand Sphere 1", PrimitiveType.Sphere, 1);
		arm.m_handSphere2 = Hand("Hand Sphere 2", PrimitiveType.Sphere, 2);
		arm.m_handSphere3 = Hand("Hand Sphere 3", PrimitiveType.Sphere, 3);
		arm.m_handSquare0 = Hand("Hand Square 0", PrimitiveType.Cube, 0);
		arm.m_handSquare1 = Hand("Hand Square 1", PrimitiveType.Cube, 1);
		arm.m_handSquare2 = Hand("Hand Square 2", PrimitiveType.Cube, 2);
		arm.m_handSquare3 = Hand("Hand Square 3", PrimitiveType.Cube, 3);
		arm.m_handTriangle0 = Hand("Hand Triangle 0", PrimitiveType.Cube, 0);
		arm.m_handTriangle1 = Hand("Hand Triangle 1", PrimitiveType.Cube, 1);
		arm.m_handTriangle2 = Hand("Hand Triangle 2", PrimitiveType.Cube, 2);
		arm.m_handTriangle3 = Hand("Hand Triangle 3", PrimitiveType.Cube, 3);
		arm.m_tubeMaterial = NewMaterial("Tube", Color.gray);
	}

	public static void Leg(LegInterpreter leg)
	{
		leg.m_defaultCompleteLeg = new GameObject("Complete Leg");
		Primitive("Shape", PrimitiveType.Cube, V(0.25f, 1f, 0.25f), leg.m_defaultCompleteLeg, V(0f, -0.5f, 0f));
	}

	public static void Torso(TorsoInterpreter torso)
	{
		torso.m_torsoSquare0 = new GameObject("Torso Square");
		Primitive("Shape", PrimitiveType.Cube, V(1f, 1.2f, 0.6f), torso.m_torsoSquare0, Vector3.zero);
	}

	#endregion
}
