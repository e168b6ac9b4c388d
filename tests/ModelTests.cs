using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 21-23: the frame, arm, leg and torso models, the procedural meshes and the screen effects.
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
	static List<GraphNode> Nodes(RobotPart part, float value, params string[][] leads)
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

	#region Job 21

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

	#endregion

	#region Job 22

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
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void OutlinesAndCurvesGiveTheirPoints()
	{
		Assert.Equal(5, new CircleShape(5).GetPoints().Length);
		Near(new Vector3(Mathf.Cos(0.8f * Mathf.PI), Mathf.Sin(0.8f * Mathf.PI), 0f), new CircleShape(5).GetPoints()[2]);
		Assert.Equal(new[] { new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(-1f, 0f), new Vector2(0f, -1f) },
			new QuadShape(9).GetPoints().Select(p => new Vector2(System.MathF.Round(p.x), System.MathF.Round(p.y))).ToArray());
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
}
