using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The frame, arm, leg and torso models, the procedural meshes and the screen effects.
/// </summary>
public class ModelTests
{
	/// <summary>
	/// The four interpreters on one prefab with the start's placeholder art, instantiated as a
	/// caller would.
	/// </summary>
	static GameObject Interpreters()
	{
		GameObject prefab = Host.BuildAsset(() =>
		{
			GameObject holder = new GameObject("Interpreters");
			Art.Frame(holder.AddComponent<FrameInterpreter>());
			Art.Arm(holder.AddComponent<ArmInterpreter>());
			Art.Leg(holder.AddComponent<LegInterpreter>());
			Art.Torso(holder.AddComponent<TorsoInterpreter>());
			return holder;
		});
		return (GameObject)Object.Instantiate(prefab);
	}

	static Vector3 Point(Transform owner, string name)
	{
		AttachPointsInterface points = owner.GetComponentInChildren<AttachPointsInterface>();
		points.m_aps.UpdateDictionary();
		return points.transform.TransformPoint(points.m_aps.m_sortedAPs[name].m_offset);
	}

	/// <summary>
	/// The middle of the box between FarTopLeft and NearBottomRight, at the height of the given one.
	/// </summary>
	static Vector3 Middle(Transform owner, string side)
	{
		Vector3 middle = 0.5f * (Point(owner, "FarTopLeft") + Point(owner, "NearBottomRight"));
		middle.y = Point(owner, side).y;
		return middle;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + ", got " + actual);
	}

	/// <summary>
	/// A node list made by the part's own factory: each lead followed by its modifiers, whose one
	/// parameter (if any) is value.
	/// </summary>
	internal static List<GraphNode> Nodes(RobotPart part, float value, params string[][] leads)
	{
		List<GraphNode> nodes = new List<GraphNode>();
		foreach (string[] lead in leads)
		{
			GraphNode node = new GraphNode();
			node.m_lead = part.m_factory.CreateNode(lead[0]);
			for (int i = 1; i < lead.Length; i++)
			{
				Node modifier = part.m_factory.CreateNode(lead[i]);
				if (modifier.m_values.Length > 0)
					modifier.SetValue(0, value);
				node.m_modifiers.Add(modifier);
			}
			nodes.Add(node);
		}
		return nodes;
	}

	#region Frame, arm, leg and torso models

	[Fact]
	public void FrameArmLegAndTorsoPartsGiveModels()
	{
		Play.Fresh();
		GameObject holder = Interpreters();

		GameObject model;
		holder.GetComponent<FrameInterpreter>().Interpretation(new Frame(20), out model);
		Assert.Equal("Robot Frame Top Container", model.name);
		Transform robot = model.transform.Find("Scaled Robot Frame");
		Assert.Equal(0.7f, robot.localScale.y, 4);
		Assert.Equal(new[] { "Head", "LeftArm", "LeftLeg", "Neck", "RightArm", "RightLeg", "Torso" },
			Enumerable.Range(0, robot.childCount).Select(i => robot.GetChild(i).name).OrderBy(n => n).ToArray());
		Transform torso = robot.Find("Torso");
		Transform neck = robot.Find("Neck");
		Transform head = robot.Find("Head");
		// The neck stands on the middle of the torso's top, the head's bottom middle on the neck.
		Near(Middle(torso, "FarTopLeft"), Point(neck, "Torso"));
		Near(Point(neck, "Head"), Middle(head, "NearBottomRight"));

		holder.GetComponent<ArmInterpreter>().Interpretation(new Arm(20), out model);
		Assert.Equal("Interpreted arm", model.name);
		Transform hand = model.transform.Find("Default Arm(Clone)/Interpreted Hand");
		Near(Point(model.transform, "Hand"), hand.position);
		Assert.NotNull(hand.GetComponent<MeshFilter>());

		holder.GetComponent<LegInterpreter>().Interpretation(new Leg(20), out model);
		Assert.Equal("Interpreted leg", model.name);
		Assert.NotNull(model.transform.Find("Complete Leg(Clone)/Shape").GetComponent<MeshFilter>());

		holder.GetComponent<TorsoInterpreter>().Interpretation(new Torso(20), out model);
		Assert.Equal("Interpreted torso", model.name);
		Assert.NotNull(model.transform.Find("Torso Square(Clone)/Shape").GetComponent<MeshFilter>());
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void FrameLeadsChooseTheArmsAndLegsHangFromTheScaledTorso()
	{
		Play.Fresh();
		FrameInterpreter frames = Interpreters().GetComponent<FrameInterpreter>();
		Frame part = new Frame(1);
		GameObject model;

		// No Arm lead: the default pair, as for every other missing lead. The torso is 1.5 wide
		// and tall, and the legs start at its bottom, 0.3 either side of the middle.
		part.m_nodes = Nodes(part, 0.5f, new[] { "Neck" }, new[] { "Torso", "ScaleXY" });
		frames.Interpretation(part, out model);
		Transform robot = model.transform.GetChild(0);
		Assert.NotNull(robot.Find("LeftArm"));
		Assert.NotNull(robot.Find("RightArm"));
		Transform torso = robot.Find("Torso");
		Assert.Equal(1.5f, torso.localScale.x, 4);
		Near(torso.TransformPoint(new Vector3(-0.2f, -0.6f, 0f)), Point(robot.Find("LeftLeg"), "Torso"));
		Near(torso.TransformPoint(new Vector3(0.2f, -0.6f, 0f)), Point(robot.Find("RightLeg"), "Torso"));

		// Four Arm leads turn the pair to the front.
		part.m_nodes = Nodes(part, 0.5f, new[] { "Neck" }, new[] { "Torso" }, new[] { "Arm" }, new[] { "Arm" }, new[] { "Arm" }, new[] { "Arm" });
		frames.Interpretation(part, out model);
		Near(new Vector3(0f, 270f, 310f), model.transform.GetChild(0).Find("LeftArm").localEulerAngles);

		// Eight ask for four arms, which don't fit this torso: no arm is attached, and none is left over.
		part.m_nodes = Nodes(part, 0.5f, new[] { new[] { "Neck" }, new[] { "Torso" } }.Concat(Enumerable.Repeat(new[] { "Arm" }, 8)).ToArray());
		frames.Interpretation(part, out model);
		Host.Step();
		Assert.Null(model.transform.GetChild(0).Find("LeftArm"));
		Assert.Null(GameObject.Find("Frame Arm(Clone)"));
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void ArmHandTakesTheLastShapeAndOneSizePerSegment()
	{
		Play.Fresh();
		ArmInterpreter arms = Interpreters().GetComponent<ArmInterpreter>();
		Arm part = new Arm(1);
		GameObject model;

		part.m_nodes = Nodes(part, 0f, new[] { "Divide", "Sphere" }, new[] { "Hand", "Sphere", "Segment", "Square", "Segment" });
		arms.Interpretation(part, out model);
		Transform hand = model.transform.Find("Default Arm(Clone)/Interpreted Hand");
		Assert.Equal(arms.m_handSquare2.transform.localScale, hand.localScale);
		Assert.Equal(24, hand.GetComponent<MeshFilter>().sharedMesh.vertexCount);

		// Four segments or more fall back to the plain hand.
		part.m_nodes = Nodes(part, 0f, new[] { "Hand", "Triangle", "Segment", "Segment", "Segment", "Segment" });
		arms.Interpretation(part, out model);
		Assert.Equal(arms.m_handTriangle0.transform.localScale, model.transform.Find("Default Arm(Clone)/Interpreted Hand").localScale);
		Assert.Equal(0, Host.ErrorCount);
	}

	#endregion

	#region Procedural meshes, outlines and paths

	/// <summary>
	/// A component added to an inactive object, given its fields, then enabled, as a caller sets a
	/// component up before its OnEnable.
	/// </summary>
	static T Enabled<T>(System.Action<T> set) where T : MonoBehaviour
	{
		GameObject owner = new GameObject(typeof(T).Name);
		owner.SetActive(false);
		T component = owner.AddComponent<T>();
		set(component);
		owner.SetActive(true);
		return component;
	}

	static Mesh MeshOf(Component component)
	{
		return component.GetComponent<MeshFilter>().sharedMesh;
	}

	[Fact]
	public void ProceduralMeshesFollowTheirFields()
	{
		Play.Fresh();

		// Capsule: two hemispheres of (rings+1)*(segments+1) vertices, their centres length apart.
		Capsule capsule = Enabled<Capsule>(c => { c.m_radio1 = 1f; c.m_radio2 = 0.5f; c.m_length = 2f; c.m_segments = 6; c.m_rings = 4; });
		Vector3[] v = MeshOf(capsule).vertices;
		Assert.Equal(2 * 5 * 7, v.Length);
		Assert.Equal(6 * (2 * 4 * 6 + 6), MeshOf(capsule).triangles.Length);
		Assert.All(v.Take(35), p => Assert.Equal(1f, (p - new Vector3(0f, 1f, 0f)).magnitude, 4));
		Assert.All(v.Skip(35), p => Assert.Equal(0.5f, (p - new Vector3(0f, -1f, 0f)).magnitude, 4));
		Assert.Equal(2f, v.Max(p => p.y), 4);
		Assert.Equal(-1.5f, v.Min(p => p.y), 4);

		// Torus: (segments+1) rings of sides vertices, each radioTube from the axis circle.
		Torus torus = Enabled<Torus>(t => { t.m_radioAxis = 2f; t.m_radioTube = 0.5f; t.m_segments = 12; t.m_sides = 6; });
		v = MeshOf(torus).vertices;
		Assert.Equal(13 * 6, v.Length);
		Assert.Equal(3 * 2 * 12 * 6, MeshOf(torus).triangles.Length);
		Assert.All(v, p => Assert.Equal(0.5f, new Vector2(new Vector2(p.x, p.z).magnitude - 2f, p.y).magnitude, 4));

		// Extruder: the shape (scaled) swept along a trefoil knot, one ring per path sample.
		Extruder extruder = Enabled<Extruder>(e => { e.m_shapeType = typeof(CircleShape); e.m_sides = 6; e.m_segments = 16; e.m_shapeScale = 0.3f; e.m_pathScale = 2f; });
		v = MeshOf(extruder).vertices;
		Assert.Equal(17 * 7, v.Length);
		Assert.Equal(3 * 2 * 16 * 6, MeshOf(extruder).triangles.Length);
		ParametricTrefoilKnot knot = new ParametricTrefoilKnot(2f);
		for (int i = 0; i <= 16; i++)
			for (int j = 0; j <= 6; j++)
				Assert.Equal(0.3f, (v[i * 7 + j] - knot.GetPoint(i / 16f)).magnitude, 3);
		Extruder quad = Enabled<Extruder>(e => { e.m_shapeType = typeof(QuadShape); e.m_sides = 8; e.m_segments = 16; });
		Assert.Equal(17 * 5, MeshOf(quad).vertexCount);

		// MorphShape: each vertex is the weighted sum of the shapes' vertices in world space.
		GameObject small = Host.BuildAsset(() => Art.Primitive("Small", PrimitiveType.Sphere, Vector3.one, null, Vector3.zero));
		GameObject wide = Host.BuildAsset(() => Art.Primitive("Wide", PrimitiveType.Sphere, new Vector3(3f, 1f, 1f), null, new Vector3(0f, 2f, 0f)));
		MorphShape morph = Enabled<MorphShape>(m => m.m_originalShapes = new[] {
			new MorphShape.OriginalShape { m_shape = small, m_weight = 0.25f },
			new MorphShape.OriginalShape { m_shape = wide, m_weight = 0.75f } });
		v = MeshOf(morph).vertices;
		Vector3[] a = MeshOf(small.transform).vertices;
		Vector3[] b = MeshOf(wide.transform).vertices;
		Assert.Equal(a.Length, v.Length);
		Assert.Equal(MeshOf(small.transform).triangles, MeshOf(morph).triangles);
		for (int i = 0; i < v.Length; i++)
			Near(0.25f * a[i] + 0.75f * wide.transform.TransformPoint(b[i]), v[i]);
		Assert.Equal(2.5f, morph.GetWidth(), 3);

		// A shared attach point turns by the shapes' weights: equal weights meet halfway.
		System.Func<float, GameObject> topTurnedBy = yaw => Host.BuildAsset(() =>
		{
			GameObject shape = Art.Primitive("Shape", PrimitiveType.Sphere, Vector3.one, null, Vector3.zero);
			Art.Points(shape, new[] { "Top" }, new[] { Vector3.up }).m_aps.m_data[0].m_localDirection = new Vector3(0f, yaw, 0f);
			return shape;
		});
		GameObject straight = topTurnedBy(0f), turned = topTurnedBy(90f);
		MorphShape blend = Enabled<MorphShape>(m => m.m_originalShapes = new[] {
			new MorphShape.OriginalShape { m_shape = straight, m_weight = 1f },
			new MorphShape.OriginalShape { m_shape = turned, m_weight = 1f } });
		Assert.Equal(45f, blend.m_aps.Get("Top").m_localDirection.y, 3);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void MeshBuffersFollowTheirCountsAndACopyBuildsItsOwn()
	{
		Play.Fresh();

		// Rings and segments swapped keep the capsule's vertex count, not its triangle count.
		Capsule capsule = Enabled<Capsule>(c => { c.m_segments = 6; c.m_rings = 4; });
		capsule.m_segments = 4;
		capsule.m_rings = 6;
		capsule.RecalculateMesh();
		Assert.Equal(6 * (2 * 6 * 4 + 4), MeshOf(capsule).triangles.Length);

		// A copy gets the public vertex array but not the other buffers, and builds them.
		Torus torus = Enabled<Torus>(t => { t.m_segments = 12; t.m_sides = 6; });
		Torus torusCopy = ((GameObject)Object.Instantiate(torus.gameObject)).GetComponent<Torus>();
		Assert.Equal(13 * 6, MeshOf(torusCopy).vertexCount);
		Assert.Equal(3 * 2 * 12 * 6, MeshOf(torusCopy).triangles.Length);

		Extruder extruder = Enabled<Extruder>(e => { e.m_shapeType = typeof(CircleShape); e.m_sides = 6; e.m_segments = 16; });
		extruder.gameObject.SetActive(false);
		Extruder extruderCopy = ((GameObject)Object.Instantiate(extruder.gameObject)).GetComponent<Extruder>();
		extruderCopy.m_shapeType = typeof(CircleShape);
		extruderCopy.gameObject.SetActive(true);
		Assert.Equal(17 * 7, MeshOf(extruderCopy).vertexCount);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void ExtruderFollowsThePathGivenToIt()
	{
		Play.Fresh();
		Extruder extruder = Enabled<Extruder>(e => { e.m_shapeType = typeof(CircleShape); e.m_sides = 5; e.m_segments = 12; e.m_shapeScale = 0.25f; });
		ParametricCircle circle = new ParametricCircle(3f);
		extruder.ChangePath(circle);
		Vector3[] v = MeshOf(extruder).vertices;
		Assert.Equal(13 * 6, v.Length);
		for (int i = 0; i <= 12; i++)
			for (int j = 0; j <= 5; j++)
				Assert.Equal(0.25f, (v[i * 6 + j] - circle.GetPoint(i / 12f)).magnitude, 3);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void ExtruderSweepsABezierPathThroughItsPoints()
	{
		Play.Fresh();
		Vector3[] points = { new Vector3(0f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(2f, 2f, 0f), new Vector3(4f, 2f, 1f) };
		ParametricBezierPath path = new ParametricBezierPath(points, false);
		for (int k = 0; k < 4; k++)
			Near(points[k], path.GetPoint(k / 3f));
		// Between the first two points the path bends away from the next one, off the x axis, and
		// leaves the second point as it came in.
		Assert.True(path.GetPoint(1f / 6f).y < -0.1f);
		Near(points[1] - path.GetPoint(1f / 3f - 0.001f), path.GetPoint(1f / 3f + 0.001f) - points[1]);
		// Closed, the first point's neighbour before it is the last point.
		Vector3 start = new ParametricBezierPath(points, true).GetPoint(0.001f) - points[0];
		Assert.True(Vector3.Dot(start.normalized, (points[1] - points[3]).normalized) > 0.999f);

		Extruder extruder = Enabled<Extruder>(e => { e.m_shapeType = typeof(CircleShape); e.m_sides = 5; e.m_segments = 12; e.m_shapeScale = 0.25f; e.m_closedLoop = false; });
		extruder.ChangePath(path);
		Vector3[] v = MeshOf(extruder).vertices;
		for (int i = 0; i <= 12; i++)
			for (int j = 0; j <= 5; j++)
				Assert.Equal(0.25f, (v[i * 6 + j] - path.GetPoint(i / 12f)).magnitude, 3);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void OutlinesAndCurvesGiveTheirPoints()
	{
		// The circle and square outlines are swept by the extruder above; the trebol's largest
		// coordinate is scaled to 1, its first point on the y axis.
		Vector2[] trebol = new TrebolShape(40).GetPoints();
		Assert.Equal(1f, trebol.Max(p => Mathf.Max(p.x, p.y)), 5);
		Assert.Equal(0f, trebol[0].x, 5);

		Vector3 p1 = new Vector3(0f, 0f, 0f), p2 = new Vector3(0f, 4f, 0f), p3 = new Vector3(4f, 4f, 0f), p4 = new Vector3(4f, 0f, 8f);
		ParametricBezierCurve bezier = new ParametricBezierCurve(p1, p2, p3, p4);
		Near(p1, bezier.GetPoint(0f));
		Near(p4, bezier.GetPoint(1f));
		Near(0.125f * p1 + 0.375f * p2 + 0.375f * p3 + 0.125f * p4, bezier.GetPoint(0.5f));
		Near(new Vector3(0f, 0f, 3f), new ParametricCircle(3f).GetPoint(0.25f));
		Near(new Vector3(-2f, 5f, 0f), new ParametricHelix(2f, 10f, 3f).GetPoint(0.5f));
		Near(new Vector3(0f, -2f, 0f), new ParametricTrefoilKnot(2f).GetPoint(0f));
		Near(new Vector3(2f, 4f, 2f), new ParametricTrefoilKnot(2f).GetPoint(0.25f));
	}

	#endregion

	#region Screen animations and effects

	static UIWidget Widget(string name)
	{
		return GameObject.Find(name).GetComponent<UIWidget>();
	}

	static bool[] Shown(string[] names)
	{
		return names.Select(n => Widget(n).enabled).ToArray();
	}

	static bool[] Robots()
	{
		Transform stage = GameObject.Find("Stage").transform;
		return Enumerable.Range(0, stage.childCount).Select(i => stage.GetChild(i).gameObject.activeSelf).ToArray();
	}

	[Fact]
	public void AnimationScriptsHideTheirScreensThenPopThemIn()
	{
		Play.Fresh();
		// Coming forward from the menu, FlowScreen asks for the animation.
		PlayerPrefs.SetInt("avoidAnimation", 1);
		Host.LoadScene("Build");
		Host.Step();
		string[] bar = { "MenuOverlay", "BackButton", "BackLabel", "Bombs", "MutagenLabel", "AssembleButton", "AssembleLabel" };
		Assert.All(Shown(bar), Assert.False);
		Assert.All(Robots(), Assert.False);
		Vector3 overlay = GameObject.Find("MenuOverlay").transform.localPosition;
		Host.Run(1.6f);
		Assert.All(Robots(), Assert.True);
		Assert.True(Widget("MenuOverlay").enabled);
		Assert.True(GameObject.Find("MenuOverlay").transform.localPosition.x < overlay.x - 100f);
		Host.RunUntilIdle();
		Assert.All(Shown(bar), Assert.True);
		Assert.Equal(overlay, GameObject.Find("MenuOverlay").transform.localPosition);
		Assert.Equal(Vector3.one, GameObject.Find("Stage/Slot 0/a/b").transform.localScale);

		Host.LoadScene("Choose");
		Host.Step();
		string[] dialog = { "FluffContainer", "Fluff", "DialogOverlay", "Content", "MenuOverlay", "BackButton", "BackLabel" };
		Assert.All(Shown(dialog), Assert.False);
		Assert.All(Robots(), Assert.False);
		Host.RunUntilIdle();
		Assert.All(Shown(dialog), Assert.True);
		Assert.All(Robots(), Assert.True);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void SceneEffectsTintDriftAndSparkle()
	{
		Play.Fresh();
		Play.Load("MyRobots");
		Assert.Equal(new Color(225f / 255f, 0f, 1f), Widget("Background").color);
		Play.Load("Build");
		Assert.Equal(new Color(1f, 0f, 242f / 255f), Widget("Background").color);

		// A cloud crosses to 0.9 of its width past the left edge while it sinks 100, then
		// restarts from 0.9 of its width on the right, looping at the first pass's speed.
		GameObject cloud = GameObject.Find("Cloud 0");
		TweenPosition drift = cloud.GetComponent<TweenPosition>();
		Assert.Equal(new Vector3(-180f, 100f, 0f), drift.to);
		Vector3 start = cloud.transform.localPosition;
		Host.Run(5f);
		Assert.True(cloud.transform.localPosition.x < start.x - 50f && cloud.transform.localPosition.y < start.y - 10f);
		cloud.SendMessage("restart");
		Assert.Equal(new Vector3(180f, 200f, 0f), cloud.transform.localPosition);
		Assert.Equal(360f / ((180f + 300f) / 20f), drift.duration, 3);
		Assert.Equal(UITweener.Style.Loop, drift.style);

		// The robot view puts a sparkle on one of the robot's parts other than the head. A pick
		// that falls on the head adds nothing, so picks are asked for again until one lands.
		Play.Load("Choose");
		Play.Send("Stage/Slot 1");
		Play.Send("Stage/Slot 4");
		GameObject container = GameObject.Find("RobotContainer");
		for (int i = 0; i < 20 && GameObject.Find("Sparkle(Clone)") == null; i++)
			container.SendMessage("InstantiateFx");
		Transform sparkle = GameObject.Find("Sparkle(Clone)").transform;
		Assert.Equal("Scaled Robot Body", sparkle.parent.parent.name);
		Assert.NotEqual("Idle_head(Clone)", sparkle.parent.name);
		Assert.Equal(new Vector3(0f, 0f, -0.25f), sparkle.localPosition);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void EffectComponentsMoveTurnHideAndSwitch()
	{
		Play.Fresh();
		GameObject panel = new GameObject("Panel");

		// FloatingEffectX sways about y, up to 40 degrees either way.
		FloatingEffectX floating = new GameObject("Floating").AddComponent<FloatingEffectX>();
		// MoveLeft slides to its local target over 1.5 s.
		GameObject mover = new GameObject("Mover");
		mover.transform.parent = panel.transform;
		mover.AddComponent<MoveLeft>().to = new Vector3(-300f, 20f, 0f);
		float widest = 0f;
		for (int i = 0; i < 500; i++)
		{
			Host.Step();
			Vector3 angles = floating.transform.localEulerAngles;
			widest = Mathf.Max(widest, Mathf.Min(angles.y, 360f - angles.y));
			Assert.Equal(0f, angles.x + angles.z);
			if (i == 37)
				Assert.InRange(mover.transform.localPosition.x, -299f, -1f);
		}
		Assert.InRange(widest, 30f, 40.01f);
		Assert.Equal(new Vector3(-300f, 20f, 0f), mover.transform.localPosition);

		// SpinWithMouse turns its target by half the drag, against it.
		SpinWithMouse spin = new GameObject("Spin").AddComponent<SpinWithMouse>();
		spin.target = new GameObject("Turntable").transform;
		Host.Step();
		spin.gameObject.SendMessage("OnDrag", new Vector2(100f, 0f));
		Assert.Equal(310f, spin.target.localEulerAngles.y, 3);
		Assert.Equal(UICamera.ClickNotification.None, UICamera.currentTouch.clickNotification);

		// TriggerRender hides everything drawn in what enters it.
		GameObject visitor = Art.Primitive("Visitor", PrimitiveType.Cube, Vector3.one, null, Vector3.zero);
		Art.Primitive("Part", PrimitiveType.Sphere, Vector3.one, visitor, Vector3.up);
		new GameObject("Trigger").AddComponent<TriggerRender>().gameObject.SendMessage("OnTriggerEnter", visitor.GetComponent<Collider>());
		Assert.All(visitor.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));

		// LoadLabs shows only its tab's screen; SetIndexObject stores its index under its key.
		LoadLabs labs = new GameObject("Labs").AddComponent<LoadLabs>();
		labs.labScreen = new[] { new GameObject("Head Lab"), new GameObject("Body Lab"), new GameObject("Torso Lab") };
		labs.tabs = LoadLabs.TABSCREEN.TS_TORSO;
		labs.gameObject.SendMessage("OnClick");
		Assert.Equal(new[] { false, false, true }, labs.labScreen.Select(s => s.activeSelf).ToArray());
		SetIndexObject index = new GameObject("Index").AddComponent<SetIndexObject>();
		index.m_keyName = "Head";
		index.m_index = 7;
		index.gameObject.SendMessage("OnClick");
		Assert.Equal(7, PlayerPrefs.GetInt("Head"));
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void HoveringAGenerationFadesTheOthersAndSpreadsItsNodes()
	{
		Play.Fresh();
		GameObject background = new GameObject("Background");
		GameObject[] containers = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			containers[i] = new GameObject("GenContainer_" + i);
			containers[i].transform.parent = background.transform;
			containers[i].AddComponent<UIPanel>();
		}
		GameObject button = containers[1];
		button.AddComponent<BoxCollider>();
		button.AddComponent<LogGenButton>();
		for (int i = 0; i < 3; i++)
		{
			GameObject node = new GameObject("Node " + i);
			node.transform.parent = button.transform;
			node.transform.localPosition = new Vector3(10f * i, 5f, 0f);
			new GameObject("Child").transform.parent = node.transform;
		}
		Host.Step();

		button.SendMessage("OnHover", true);
		Assert.Equal(new[] { 0.1f, 1f, 0.1f }, containers.Select(c => c.GetComponent<UIPanel>().alpha).ToArray());
		Assert.Equal(1.5f * Vector3.one, button.GetComponent<BoxCollider>().size);
		// Nodes go round a circle of m_rad, each one's children further out on its ray.
		Near(new Vector3(150f, 0f, 0f), button.transform.GetChild(1).localPosition);
		Near(new Vector3(112.5f, 0f, 0f), button.transform.GetChild(1).GetChild(0).localPosition);

		button.SendMessage("OnHover", false);
		Assert.Equal(new[] { 1f, 1f, 1f }, containers.Select(c => c.GetComponent<UIPanel>().alpha).ToArray());
		Near(Vector3.one, button.GetComponent<BoxCollider>().size);
		Near(new Vector3(10f, 5f, 0f), button.transform.GetChild(1).localPosition);
		Assert.Equal(0, Host.ErrorCount);
	}

	#endregion
}
