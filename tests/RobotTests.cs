/*
 * Drives the robot screens end to end: each test starts from Play.Fresh, loads a scene, sends
 * clicks or messages to named objects, then checks the scene name, PlayerPrefs values, the save
 * files in the persistent data folder and the built transform trees. Part models are compared
 * through Shape, a text fingerprint built from child names, rounded local poses and vertex counts.
 * MakeRobot chains Choose's two picks so a test can build several saves in order, and Saves lists
 * the resulting files sorted by name. Every test ends by checking that the host logged no error.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Choosing, viewing, saving, browsing, opening, deleting, sharing and
/// exporting robots, through the start's scenes and the game's own messages.
/// </summary>
public class RobotTests
{
	/// <summary>
	/// The part model shown in a Choose slot (Slot i/a/b/part).
	/// </summary>
	static Transform SlotPart(int i)
	{
		// Slot i's first grandchild holds the part model. An empty slot leaves it without
		// children, so the result is null, which the eight-slot test uses to tell filled slots
		// from empty ones.
		Transform b = GameObject.Find("Stage/Slot " + i).transform.GetChild(0).GetChild(0);
		return b.childCount > 0 ? b.GetChild(0) : null;
	}

	/// <summary>
	/// Depth-first search by exact name. The root is tested before its children, and children are
	/// searched in sibling order, so the first match in that order wins. Returns null when nothing
	/// in the tree has the name.
	/// </summary>
	static Transform Below(Transform root, string name)
	{
		if (root.name == name)
			return root;
		for (int i = 0; i < root.childCount; i++)
		{
			Transform found = Below(root.GetChild(i), name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Everything below a part model (names, local poses, mesh sizes), leaving out the subtree
	/// named skip. Equal shapes mean the same chromosome was interpreted.
	/// </summary>
	static string Shape(Transform part, string skip = null)
	{
		// The part's own transform is never written, so the same part gives the same text whether
		// it sits in a slot, on a body or under a container.
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < part.childCount; i++)
		{
			Transform child = part.GetChild(i);
			// A skipped child drops its whole subtree, which lets a body be compared while a head
			// is mounted on it.
			if (child.name == skip)
				continue;
			MeshFilter filter = child.GetComponent<MeshFilter>();
			Quaternion r = child.localRotation;
			// Each child writes its name, ten pose numbers and a vertex count, then its subtree in
			// brackets. A child A holding B therefore gives "A …[B …[]]", so the nesting is part
			// of the text.
			text.Append(child.name).Append(Numbers(child.localPosition.x, child.localPosition.y, child.localPosition.z,
				r.x, r.y, r.z, r.w, child.localScale.x, child.localScale.y, child.localScale.z,
				filter != null && filter.sharedMesh != null ? filter.sharedMesh.vertices.Length : 0)).Append("[");
			text.Append(Shape(child, skip)).Append("]");
		}
		return text.ToString();
	}

	static string Numbers(params float[] values)
	{
		// "F3" with the invariant culture always writes three decimals and a dot, so 0.12345
		// becomes " 0.123" even while the UI culture is switched.
		return string.Concat(values.Select(v => " " + v.ToString("F3", CultureInfo.InvariantCulture)));
	}

	/// <summary>
	/// The evolved head of the robot below a container.
	/// </summary>
	static string HeadShape(string container)
	{
		Transform head = Below(GameObject.Find(container).transform, "Head Translation");
		// Null means the container shows no robot, which the empty-page asserts rely on.
		return head == null ? null : Shape(head);
	}

	/// <summary>
	/// Plays Choose (head, then body) into RobotView, as the player makes a robot. Returns the
	/// chosen head's shape.
	/// </summary>
	static string MakeRobot(int head, int body)
	{
		Play.Load("Choose");
		// The head's shape is read before the click, because the first pick refills every slot
		// with bodies.
		string shape = Shape(SlotPart(head));
		Play.Send("Stage/Slot " + head);
		Play.Send("Stage/Slot " + body);
		return shape;
	}

	static string[] Saves()
	{
		// The zero-padded numbers make name order match save order, for example "save 000.rf"
		// before "save 001.rf".
		return Directory.GetFiles(Application.persistentDataPath, "*.rf").Select(Path.GetFileName).OrderBy(f => f).ToArray();
	}

	[Fact]
	public void ChooseShowsHeadsThenBodiesAndKeepsThePicks()
	{
		Play.Fresh();
		Play.Load("Choose");
		// Before any pick, all ten slots hold heads.
		for (int i = 0; i < 10; i++)
			Assert.Equal("Head Translation", SlotPart(i).name);

		// The first pick stores the slot index under Head and stays in Choose, now showing bodies
		// in the same slots.
		Play.Send("Stage/Slot 2");
		Assert.Equal(2, PlayerPrefs.GetInt("Head"));
		Assert.Equal("Choose", Application.loadedLevelName);
		for (int i = 0; i < 10; i++)
			Assert.Equal("Body Translation", SlotPart(i).name);

		Play.Send("Stage/Slot 7");
		Assert.Equal(7, PlayerPrefs.GetInt("Body"));
		Assert.Equal(6, PlayerPrefs.GetInt("lastScene"));
		Assert.Equal("RobotView", Application.loadedLevelName);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void RobotViewAssemblesSavesAndAnimatesTheChosenRobot()
	{
		Play.Fresh();
		Play.Load("Choose");
		string head = Shape(SlotPart(1));
		Play.Send("Stage/Slot 1");
		// The body's shape is read after the head pick, when the slots show bodies.
		string body = Shape(SlotPart(4));
		// The body is picked through OnClick and then one step is run, so the robot can be
		// inspected before its idle animation wraps the parts.
		TouchInput.Send(GameObject.Find("Stage/Slot 4"), "OnClick");
		Host.Step();

		// Before the idle animation: the chosen head on the chosen body's Head, under RobotContainer/a/b.
		Transform robot = GameObject.Find("RobotContainer").transform.GetChild(0).GetChild(0).GetChild(0);
		Transform bodyPart = robot.GetChild(0);
		Transform headPart = Below(robot, "Head Translation");
		Assert.Equal("Body Translation", bodyPart.name);
		// The head is mounted under the body's Head, so it is skipped when the body's shape is
		// compared.
		Assert.Equal(body, Shape(bodyPart, "Head Translation"));
		Assert.Equal(head, Shape(headPart));
		Assert.Equal("Head", headPart.parent.name);
		Assert.Equal("Scaled Robot Body", headPart.parent.parent.name);

		Assert.Equal(new[] { "save 000.rf" }, Saves());
		// The clicked path is the save's name without the ".rf" extension.
		Assert.Equal("/save 000", PlayerPrefs.GetString("clicked robot"));
		// Rebuilding both parts from robot 0 of the saved file must give the same shapes that were
		// shown when they were picked.
		Robot saved = Xml<RobotStorage>.Deserialize("/save 000").GetRobot(0);
		PartsPopulation population = GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
		GameObject savedHead = population.CreatePhenom("Head", saved);
		GameObject savedBody = population.CreatePhenom("Body", saved);
		Assert.Equal(head, Shape(savedHead.transform));
		Assert.Equal(body, Shape(savedBody.transform));
		// Destroyed at once, so the rebuilt copies cannot be found by later searches.
		Object.DestroyImmediate(savedHead);
		Object.DestroyImmediate(savedBody);

		// Once idle, each body part sits below an idle animation clone, and every one of those
		// animations must be playing.
		Host.RunUntilIdle();
		Transform root = Below(robot, "Scaled Robot Body");
		string[] parts = { "Torso", "Head", "LeftLeg", "RightLeg", "LeftArm", "RightArm" };
		string[] idles = { "Idle_torso(Clone)", "Idle_head(Clone)", "Idle_leftLeg(Clone)", "Idle_rightLeg(Clone)", "Idle_leftArm(Clone)", "Idle_rightArm(Clone)" };
		for (int i = 0; i < parts.Length; i++)
		{
			Transform idle = Below(root, idles[i]);
			Assert.Equal(parts[i], idle.GetChild(0).name);
			Assert.True(idle.GetComponent<Animation>().isPlaying);
		}
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void MyRobotsPagesOverFourSavedRobots()
	{
		Play.Fresh();
		string[] heads = new string[4];
		for (int i = 0; i < 4; i++)
			heads[i] = MakeRobot(i, i);

		Play.Load("MyRobots");
		// With four saves the page starts at the newest one, so the containers show saves 3, 2 and
		// 1 from left to right.
		Assert.Equal(3, PlayerPrefs.GetInt("firstRobotOnPage"));
		Assert.Equal(heads[3], HeadShape("LeftContainer"));
		Assert.Equal(heads[2], HeadShape("MiddleContainer"));
		Assert.Equal(heads[1], HeadShape("RightContainer"));
		Assert.Equal("4 robots", GameObject.Find("RobotsCount").GetComponent<UILabel>().text);

		// Swiping right moves the page start from 3 to 0. Only save 0 is left to show, so the
		// middle and right containers stay empty.
		Play.Send("RightSwipe");
		Assert.Equal(0, PlayerPrefs.GetInt("firstRobotOnPage"));
		Assert.Equal(heads[0], HeadShape("LeftContainer"));
		Assert.Null(HeadShape("MiddleContainer"));
		Assert.Null(HeadShape("RightContainer"));

		// Swiping left goes back to the page that starts at 3.
		Play.Send("LeftSwipe");
		Assert.Equal(3, PlayerPrefs.GetInt("firstRobotOnPage"));
		Assert.Equal(heads[3], HeadShape("LeftContainer"));
		Assert.Equal(heads[1], HeadShape("RightContainer"));
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void ChooseAfterTheTutorialUsesEightSlotsInTwoRows()
	{
		Play.Fresh();
		// As FlowScreen's Choose case leaves it when leaving Tutorial2.
		PlayerPrefs.SetInt("lastScene", 4);
		Play.Load("Choose");
		for (int i = 0; i < 10; i++)
			Assert.Equal(i < 8, SlotPart(i) != null);
		// The slots are laid out in two rows of four, one row above the other: slot 0 at the upper
		// left, slot 7 at the lower right.
		Assert.Equal(new Vector3(-2.1f, 1f, 0f), GameObject.Find("Stage/Slot 0").transform.localPosition);
		Assert.Equal(new Vector3(3.9f, -1f, 0f), GameObject.Find("Stage/Slot 7").transform.localPosition);

		Play.Send("Stage/Slot 7");
		Assert.Equal("Body Translation", SlotPart(7).name);
		// After the head pick the rows are laid out again, and slot 3 moves to y 1.1.
		Assert.Equal(new Vector3(3.9f, 1.1f, 0f), GameObject.Find("Stage/Slot 3").transform.localPosition);
		Play.Send("Stage/Slot 0");
		Assert.Equal("RobotView", Application.loadedLevelName);
		Assert.Equal(new[] { "save 000.rf" }, Saves());
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void MyRobotsWithNoSavesShowsNoRobotAndCountsZero()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("lastScene", 1);
		PlayerPrefs.SetInt("avoidAnimation", 1);
		Play.Load("MyRobots");
		Assert.Equal("0 robots", GameObject.Find("RobotsCount").GetComponent<UILabel>().text);
		foreach (string container in new[] { "LeftContainer", "MiddleContainer", "RightContainer" })
		{
			Assert.Null(HeadShape(container));
			// The colliders of empty containers are disabled, so an empty container cannot be
			// opened.
			Assert.False(GameObject.Find(container).GetComponent<Collider>().enabled);
		}
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void OpeningASavedRobotRebuildsItFromItsFile()
	{
		Play.Fresh();
		string[] heads = new string[4];
		for (int i = 0; i < 4; i++)
			heads[i] = MakeRobot(i, i);

		// As the menu's Collect card leaves them (FlowScreen's MyRobots case).
		PlayerPrefs.SetInt("lastScene", 1);
		PlayerPrefs.SetInt("avoidAnimation", 1);
		Play.Load("MyRobots");
		// With the page starting at save 3, the middle container shows save 2, and clicking it
		// opens that file.
		Play.Send("MiddleContainer");

		Assert.Equal("RobotView", Application.loadedLevelName);
		Assert.Equal("/save 002", PlayerPrefs.GetString("clicked robot"));
		// The rebuilt head must match the head chosen for the third robot.
		Assert.Equal(heads[2], HeadShape("RobotContainer"));
		Assert.Equal(4, Saves().Length);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void DeletingARobotRenumbersTheRest()
	{
		Play.Fresh();
		for (int i = 0; i < 3; i++)
			MakeRobot(i, i);
		string folder = Application.persistentDataPath;
		// The bytes are kept so the test can show later saves are renamed, not rewritten.
		byte[] first = File.ReadAllBytes(folder + "/save 000.rf");
		byte[] last = File.ReadAllBytes(folder + "/save 002.rf");

		PlayerPrefs.SetInt("lastScene", 1);
		Play.Load("MyRobots");
		Play.Send("MiddleContainer");
		// With three saves, the middle container opens the second one.
		Assert.Equal("/save 001", PlayerPrefs.GetString("clicked robot"));
		Play.Send("DeleteButton");

		// After save 001 is deleted, save 002 moves down to 001 with its contents unchanged,
		// leaving no gap in the numbers.
		Assert.Equal(new[] { "save 000.rf", "save 001.rf" }, Saves());
		Assert.Equal(first, File.ReadAllBytes(folder + "/save 000.rf"));
		Assert.Equal(last, File.ReadAllBytes(folder + "/save 001.rf"));
		// The test also expects no leftover object with that default name.
		Assert.Null(GameObject.Find("New Game Object"));
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void ShareShowsThePictureAndCancelKeepsOneSave()
	{
		Play.Fresh();
		MakeRobot(1, 4);

		Play.Send("ShareButton");
		Assert.Equal("Share", Application.loadedLevelName);
		Texture picture = GameObject.Find("Picture").GetComponent<UITexture>().mainTexture;
		// The picture fills the whole screen.
		Assert.Equal(Screen.width, picture.width);
		Assert.Equal(Screen.height, picture.height);

		// Cancel goes back without adding a save and resets Sharing to 0. The robot is shown
		// again.
		Play.Send("CancelButton");
		Assert.Equal("RobotView", Application.loadedLevelName);
		Assert.Equal(new[] { "save 000.rf" }, Saves());
		Assert.Equal(0, PlayerPrefs.GetInt("Sharing"));
		Assert.NotNull(Below(GameObject.Find("RobotContainer").transform, "Head Translation"));

		// With no network, Share stays on RobotView and shows a fully opaque popup, which its
		// button then hides.
		Host.SetReachability(NetworkReachability.NotReachable);
		Play.Send("ShareButton");
		Assert.Equal("RobotView", Application.loadedLevelName);
		GameObject fail = GameObject.Find("FakeBackground/PopupMessage");
		Assert.NotNull(fail);
		Assert.Equal(1f, fail.GetComponent<UIPanel>().alpha);
		Play.Send("FakeBackground/PopupMessage/Buttonpopup/Collider");
		Assert.False(fail.activeSelf);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void ExportWritesTheBuiltHeadAsVrmlInAZip()
	{
		Play.Fresh();
		Play.Load("Choose");
		GameObject head = SlotPart(0).gameObject;
		// Vertices are counted before the exporter is added, across every mesh below the head.
		int vertices = head.GetComponentsInChildren<MeshFilter>().Sum(f => f.sharedMesh.vertices.Length);
		head.AddComponent<testVRMLExport>();
		// One step lets the exporter component run and write the zip.
		Host.Step();

		using (ZipArchive zip = ZipFile.OpenRead(Application.persistentDataPath + "/test.zip"))
		{
			// The archive must hold exactly one ".wrl" entry.
			ZipArchiveEntry wrl = zip.Entries.Single(e => e.Name.EndsWith(".wrl"));
			string[] lines = new StreamReader(wrl.Open()).ReadToEnd().Split('\n');
			Assert.StartsWith("#VRML V2.0", lines[0]);
			int points = 0;
			bool inPoints = false;
			// Each line between a "point [" line and the next line containing "]" counts as one
			// point. For a head with 24 vertices, the file must hold 24 such lines.
			foreach (string line in lines)
			{
				if (line.Contains("point ["))
					inPoints = true;
				else if (line.Contains("]"))
					inPoints = false;
				else if (inPoints)
					points++;
			}
			// This guards against 0 equalling 0 when nothing was built.
			Assert.True(vertices > 0);
			Assert.Equal(vertices, points);
		}
		Assert.Equal(0, Host.ErrorCount);
	}
}
