/*
 * Drives the Build and Tutorial2 screens with the same messages their controls send (OnClick,
 * fadeElements), then checks the parts population, the models in the stage's slots, the progress
 * saved in PlayerPrefs and that Host logged no errors. Each test starts with Play.Fresh and then
 * Play.Load of a screen. The helpers walk the scene by name and child index, so they depend on the
 * Stage hierarchy of a slot, two containers and then the model. The assembly turns off xUnit
 * parallel runs, which these tests rely on because scene state, PlayerPrefs and some flags are
 * static.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The Build and Tutorial2 screens as the start builds them, driven by the game's own messages.
/// </summary>
public class BuildTests
{
	/// <summary>
	/// Found afresh on every call rather than cached, so each read sees the stage after a rebuild
	/// or a reload.
	/// </summary>
	static Transform Stage()
	{
		return GameObject.Find("Stage").transform;
	}

	/// <summary>
	/// The model slot i shows: Slot i/a/b's child 0.
	/// </summary>
	static GameObject Model(int slot)
	{
		return Stage().GetChild(slot).GetChild(0).GetChild(0).GetChild(0).gameObject;
	}

	/// <summary>
	/// One model per stage child, in slot order, so index i here lines up with index i of GetHead
	/// and GetBody, as the tests below assume.
	/// </summary>
	static GameObject[] Models()
	{
		return Enumerable.Range(0, Stage().childCount).Select(Model).ToArray();
	}

	static PartsPopulation Population()
	{
		return GameObject.Find("PartsPopulation").GetComponent<PartsPopulation>();
	}

	/// <summary>
	/// Writes the part's genes to an XML string through Part.ToXML, so two parts can be compared by
	/// content rather than by reference.
	/// </summary>
	static string Genes(Part part)
	{
		StringWriter text = new StringWriter();
		using (XmlWriter w = XmlWriter.Create(text))
			part.ToXML(w);
		return text.ToString();
	}

	/// <summary>
	/// Assertions compare against the localised text for a key, so they don't depend on which
	/// language is loaded.
	/// </summary>
	static string Text(string key)
	{
		return LanguageManager.Instance.GetTextValue(key);
	}

	/// <summary>
	/// The label named Content holds the tutorial's current dialog line.
	/// </summary>
	static string Dialog()
	{
		return GameObject.Find("Content").GetComponent<UILabel>().text;
	}

	[Fact]
	public void OpeningBuildShowsTenHeadsFromRandomChromosomes()
	{
		Play.Fresh();
		Play.Load("Build");

		Head[] heads = Population().GetHead();
		Assert.Equal(10, Stage().childCount);
		for (int i = 0; i < 10; i++)
		{
			Assert.Equal("Head Translation", Model(i).name);
			Assert.NotNull(Model(i).transform.Find("Head/Head Shape"));
			Assert.NotNull(heads[i]);
		}
		// Ten distinct objects, one per slot, not one head shared by every slot.
		Assert.Equal(10, heads.Distinct().Count());
		// At least two different gene strings, so the chromosomes are not all copies of one.
		Assert.True(heads.Select(Genes).Distinct().Count() > 1);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void TwoPicksAndFadeElementsEvolveTheHeads()
	{
		Play.Fresh();
		Play.Load("Build");
		// Array.Clone copies the array, so the epoch replacing entries in the population cannot
		// change the references kept here.
		Head[] before = (Head[])Population().GetHead().Clone();
		// Kept so the test can check later that they were destroyed; Unity's overloaded == makes a
		// destroyed object compare equal to null.
		GameObject[] oldModels = Models();

		Play.Send("Stage/Slot 2", "OnClick");
		Play.Send("Stage/Slot 5", "OnClick");
		// The first pick sets slot 2 spinning at once.
		Assert.True(Stage().GetChild(2).GetComponent<Spin>().enabled);
		// Sent with SendMessage rather than Play.Send, so the fitness checks below see the state
		// before Host.RunUntilIdle runs the rest.
		GameObject.Find("Stage").SendMessage("fadeElements");

		// Scored at once: picked 80, the rest 0 (read back as 1, the lowest fitness).
		for (int i = 0; i < 10; i++)
			Assert.Equal(i == 2 || i == 5 ? 80 : 1, before[i].Fitness);
		Host.RunUntilIdle();

		// The epoch keeps only the picked originals; everything else is bred anew, and every slot is rebuilt.
		Head[] after = Population().GetHead();
		// Where keeps the order of before, so this checks that exactly the heads of slots 2 and 5,
		// in that order, live on.
		Assert.Equal(new[] { before[2], before[5] }, before.Where(h => after.Contains(h)).ToArray());
		Assert.All(oldModels, m => Assert.True(m == null));
		Assert.All(Models(), m => Assert.Equal("Head Translation", m.name));
		Assert.All(Stage().GetComponentsInChildren<PickController>(), p => Assert.False(p.m_picked));
		// A generation gives 20 XP; the next test reaches 100 after five.
		Assert.Equal(20, PlayerPrefs.GetInt("XP"));
		// One generation is not enough to earn a bomb.
		Assert.Equal(0, PlayerPrefs.GetInt("bombs"));
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void FifthGenerationEarnsABombAndTheFirstShowsItsPopup()
	{
		Play.Fresh();
		Play.Load("Build");
		// Four generations with no picks: still no bomb and no popup.
		for (int generation = 1; generation <= 4; generation++)
			Play.Send("Stage", "fadeElements");
		Assert.Equal(0, PlayerPrefs.GetInt("bombs"));
		Assert.Null(GameObject.Find("PopupMessage(Clone)"));

		// The fifth generation earns the first bomb.
		Play.Send("Stage", "fadeElements");

		Assert.Equal(1, PlayerPrefs.GetInt("bombs"));
		// The children of Bombs are the bomb icons, one per bomb held, so with one bomb only child
		// 0 shows.
		Assert.True(GameObject.Find("Bombs").transform.GetChild(0).gameObject.activeSelf);
		Assert.False(GameObject.Find("Bombs").transform.GetChild(1).gameObject.activeSelf);
		// This saved flag marks the bomb popup as shown, which is why the later screen shows none.
		Assert.Equal("True", PlayerPrefs.GetString("PopupMessageBomb"));
		GameObject popup = GameObject.Find("Background/PopupMessage(Clone)");
		Assert.Equal(Text("Bomb.title"), popup.transform.Find("Title").GetComponent<UILabel>().text);
		Assert.Equal(Text("Bomb.alert1"), popup.transform.Find("MedalName").GetComponent<UILabel>().text);
		Assert.Equal(FlowScreen.MenuScreen.ClosePopup, popup.GetComponentInChildren<FlowScreen>().nextScreen);
		// 5 generations × 20 XP = 100, the same rate as the single generation of the previous
		// test.
		Assert.Equal(100, PlayerPrefs.GetInt("XP"));
		Assert.Equal(0, Host.ErrorCount);

		// A later screen with that bomb saved: five more generations earn the second one, with no popup.
		Play.Load("Build");
		Assert.True(GameObject.Find("Bombs").transform.GetChild(0).gameObject.activeSelf);
		for (int generation = 1; generation <= 5; generation++)
			Play.Send("Stage", "fadeElements");
		// Ten generations in all give the second bomb, which shows child 1.
		Assert.Equal(2, PlayerPrefs.GetInt("bombs"));
		Assert.True(GameObject.Find("Bombs").transform.GetChild(1).gameObject.activeSelf);
		Assert.Null(GameObject.Find("PopupMessage(Clone)"));
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void TabsRebuildEverySlotAsBodiesThenHeads()
	{
		Play.Fresh();
		Play.Load("Build");
		BuildFlow flow = GameObject.Find("Stage").GetComponent<BuildFlow>();

		// A click on the Body tab's collider switches BuildingTab and rebuilds every slot with a
		// body model.
		Play.Send("TabsContainer/BodyTab/Collider", "OnClick");

		Assert.Equal(PartType.Body, flow.BuildingTab);
		// Ten distinct bodies with no null among them, one for each slot.
		Assert.Equal(10, Population().GetBody().Distinct().Count(b => b != null));
		foreach (GameObject model in Models())
		{
			Assert.Equal("Body Translation", model.name);
			Transform body = model.transform.Find("Robot Frame Top Container/Scaled Robot Body");
			foreach (string part in new[] { "Torso", "Neck", "LeftArm", "RightArm", "LeftLeg", "RightLeg" })
				Assert.NotNull(body.Find(part));
		}
		// The chosen tab's sprite is faded to alpha 0.
		Assert.Equal(0f, GameObject.Find("BodyTab").GetComponent<UISprite>().alpha);

		Play.Send("TabsContainer/HeadTab/Collider", "OnClick");

		Assert.Equal(PartType.Head, flow.BuildingTab);
		foreach (GameObject model in Models())
		{
			Assert.Equal("Head Translation", model.name);
			// The heads rebuilt after switching back are tilted to 345 degrees about x, compared
			// to three decimal places.
			Assert.Equal(345f, model.transform.localEulerAngles.x, 3);
		}
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void TheNeckStandsOnATorsoWhoseMeshIsOffItsPivot()
	{
		Play.Fresh();
		Play.Load("Build");
		BodyInterpreter interpreter = Population().m_bodyInterpretationParameters;
		// A torso whose only shape is a cube set off its pivot.
		GameObject offPivot = Host.BuildAsset(() =>
		{
			GameObject torso = new GameObject("Off Pivot Torso");
			Art.Primitive("Shape", PrimitiveType.Cube, Vector3.one, torso, new Vector3(0.5f, 1f, 0f));
			return torso;
		});
		// Sixteen copies fill the torso set, so whichever index the body's genes choose, it gets
		// the off-pivot torso.
		interpreter.m_torsoParts0 = Enumerable.Repeat(offPivot, 16).ToArray();

		GameObject model;
		interpreter.DefaultInterpretation(out model);
		Transform body = model.transform.Find("Robot Frame Top Container/Scaled Robot Body");
		Bound torso = new Bound(body.Find("Torso").gameObject);
		// Top centre of the torso's bounds: the centre, with y raised to the top of the bounds.
		Vector3 top = torso.GetCenter();
		top.y = torso.GetMax().y;
		AttachPointsInterface neck = body.Find("Neck").GetComponent<AttachPointsInterface>();
		// The neck's Torso attach point, taken from neck-local to world space, which should sit on
		// that top centre rather than on the torso's pivot.
		Vector3 foot = neck.transform.TransformPoint(neck.m_aps.m_sortedAPs["Torso"].m_offset);
		// 1e-4 allows for float rounding; on failure the message prints both points.
		Assert.True((top - foot).magnitude < 1e-4f, "neck at " + foot + ", torso top at " + top);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void BombMutatesTheCurrentTab()
	{
		Play.Fresh();
		// Two bombs are saved before loading, so the screen starts with both and one can be spent.
		PlayerPrefs.SetInt("bombs", 2);
		Play.Load("Build");
		// Used on the Body tab, so the bomb should mutate bodies and leave heads alone.
		Play.Send("TabsContainer/BodyTab/Collider", "OnClick");
		Body[] before = (Body[])Population().GetBody().Clone();
		Head[] heads = (Head[])Population().GetHead().Clone();
		GameObject[] oldModels = Models();

		// Clicking Bomb 1 spends a bomb: the count drops from 2 to 1 and the second icon, child 1,
		// hides.
		Play.Send("Bombs/Bomb 1", "OnClick");

		Assert.Equal(1, PlayerPrefs.GetInt("bombs"));
		Assert.False(GameObject.Find("Bombs").transform.GetChild(1).gameObject.activeSelf);
		// The two parents stay in slots 0 and 5; every other slot shows a mutant of its part.
		Body[] after = Population().GetBody();
		for (int i = 0; i < 10; i++)
			Assert.Equal(i == 0 || i == 5, after[i] == before[i]);
		// Only two old bodies remain anywhere, so the other slots hold new bodies, not old ones
		// moved around.
		Assert.Equal(2, before.Count(b => after.Contains(b)));
		Assert.All(oldModels, m => Assert.True(m == null));
		Assert.All(Models(), m => Assert.Equal("Body Translation", m.name));
		// Heads unchanged element for element: the bomb touches only the current tab.
		Assert.Equal(heads, Population().GetHead());
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void RestartRunsAnEpochWithoutThePicks()
	{
		Play.Fresh();
		Play.Load("Build");
		Head[] before = (Head[])Population().GetHead().Clone();
		GameObject[] oldModels = Models();
		Play.Send("Stage/Slot 3", "OnClick");

		// The restart follows a pick on slot 3, to show that the pick is dropped, not scored.
		Play.Send("RestartButton", "OnClick");

		// A new generation, bred with no part scored or protected: every fitness is still the lowest.
		Head[] after = Population().GetHead();
		// Compared as sets, so order is ignored: the population holds other heads.
		Assert.False(after.ToHashSet().SetEquals(before));
		Assert.All(after, h => Assert.Equal(1, h.Fitness));
		// The head picked before the restart kept the lowest fitness, so the pick was never
		// scored.
		Assert.Equal(1, before[3].Fitness);
		Assert.All(oldModels, m => Assert.True(m == null));
		Assert.All(Models(), m => Assert.Equal("Head Translation", m.name));
		// The pick on slot 3 is cleared and its spin stopped.
		Assert.False(Stage().GetChild(3).GetComponent<PickController>().m_picked);
		Assert.False(Stage().GetChild(3).GetComponent<Spin>().enabled);
		// A restart gives no XP, unlike a generation from fadeElements.
		Assert.Equal(0, PlayerPrefs.GetInt("XP"));
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void Tutorial2GuidesFromHeadsToBodiesToAssemble()
	{
		Play.Fresh();
		// Off, so the dialog types out step by step and the test can see it unfinished; the flag
		// is static, so the test sets it back to false at its end.
		AutoCompleteText.AutoComplete = false;
		Play.Load("Tutorial2");
		// The tutorial stage has eight slots, not ten.
		Assert.Equal(8, Stage().childCount);
		Assert.Equal(Text("Tutorial2.dialog1"), Dialog());
		// The Body tab's collider is off, so the tab cannot be clicked yet.
		Assert.False(GameObject.Find("BodyTab").transform.Find("Collider").gameObject.activeSelf);

		// Steps 2 to 4: each pick and generation moves the dialog on by one line, with no hand
		// shown.
		for (int step = 2; step <= 4; step++)
		{
			Play.Send("Stage/Slot 1", "OnClick");
			Play.Send("Stage", "fadeElements");
			Assert.Equal(Text("Tutorial2.dialog" + step), Dialog());
			Assert.Null(GameObject.Find("RobotHand"));
		}

		// Step 5: the hand points at the Body tab, which opens while the parts stay locked.
		Play.Send("Stage", "fadeElements");
		Assert.Equal(Text("Tutorial2.dialog5"), Dialog());
		Assert.NotNull(GameObject.Find("HandStage/RobotHand"));
		Transform bodyTab = GameObject.Find("BodyTab").transform;
		Assert.True(bodyTab.Find("Collider").gameObject.activeSelf);
		Assert.False(bodyTab.GetChild(2).gameObject.activeSelf);
		// Every collider under the stage is off, so no part can be picked before the Body tab is
		// used.
		Assert.All(Stage().GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));

		// The body tab click frees the parts, drops the hand and types the body dialog; the skip button fills it.
		GameObject.Find("TabsContainer/BodyTab/Collider").SendMessage("OnClick");
		Host.Step();
		Assert.NotEqual(Text("Tutorial2.dialog5-2"), Dialog());
		GameObject.Find("SkipButton").SendMessage("OnClick");
		Assert.Equal(Text("Tutorial2.dialog5-2"), Dialog());
		// The skip button turned AutoComplete on.
		Assert.True(AutoCompleteText.AutoComplete);
		// Running until idle does the rest: the hand goes, bodies are built and the parts'
		// colliders come back on.
		Host.RunUntilIdle();
		Assert.Null(GameObject.Find("RobotHand"));
		Assert.All(Models(), m => Assert.Equal("Body Translation", m.name));
		Assert.All(Stage().GetComponentsInChildren<Collider>(), c => Assert.True(c.enabled));

		Play.Send("Stage", "fadeElements");
		Assert.Equal(Text("Tutorial2.dialog6"), Dialog());
		// At step 6 the assemble button is still hidden.
		Assert.False(GameObject.Find("MenuContainer").transform.Find("AssembleButton").gameObject.activeSelf);

		// Last step: the assemble button shows, and the hand points at it.
		Play.Send("Stage", "fadeElements");
		Assert.Equal(Text("Tutorial2.dialog7"), Dialog());
		Assert.True(GameObject.Find("MenuContainer").transform.Find("AssembleButton").gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("HandStage/RobotHand"));
		// Six generations ran here (three, then steps 5, 6 and 7), more than the five that earn a
		// bomb on Build, yet no bomb is earned.
		Assert.Equal(0, PlayerPrefs.GetInt("bombs"));
		Assert.Equal(0, Host.ErrorCount);
		AutoCompleteText.AutoComplete = false;
	}

	[Fact]
	public void HeadsWithNoEyeLeadEndingOnAnEyeOrWithManyMouthSegmentsBuild()
	{
		Play.Fresh();
		Play.Load("Build");
		HeadInterpreter interpreter = Population().m_headInterpretationParameters;

		// A 60-gene head with every node led by Eye or Pupil removed.
		Head noEye = new Head(60);
		noEye.m_nodes.RemoveAll(n => n.m_lead != null && (n.m_lead.m_type.m_name == "Eye" || n.m_lead.m_type.m_name == "Pupil"));
		GameObject model;
		interpreter.Interpretation(noEye, out model);
		// Single demands exactly one eye template, so a head with no eye lead still gets one eye.
		Assert.Single(model.transform.Find("Head").Cast<Transform>(), t => t.name == "Eye Template(Clone)");

		Head lastEye = new Head(60);
		// Drawn again until there is an Eye lead, so the move below has one to move.
		while (!lastEye.m_nodes.Any(n => n.m_lead != null && n.m_lead.m_type.m_name == "Eye"))
			lastEye = new Head(60);
		GraphNode eye = lastEye.m_nodes.First(n => n.m_lead != null && n.m_lead.m_type.m_name == "Eye");
		// Moved to the end, so the node list ends on an eye lead.
		lastEye.m_nodes.Remove(eye);
		lastEye.m_nodes.Add(eye);
		interpreter.Interpretation(lastEye, out model);
		// Contains rather than Single, since this head may hold more than one eye.
		Assert.Contains(model.transform.Find("Head").Cast<Transform>(), t => t.name == "Eye Template(Clone)");

		// A square head (one HeadShapeY lead) with a straight mouth of six Segments takes the
		// last teeth of its block: one Mouth lead gives two rows of three.
		Head mouthed = new Head(1);
		mouthed.m_nodes = ModelTests.Nodes(mouthed, 0.5f, new[] { "HeadShapeY" }, new[] { "Mouth", "Segment", "Segment", "Segment", "Segment", "Segment", "Segment" });
		mouthed.m_nodes.Insert(0, new GraphNode());
		interpreter.Interpretation(mouthed, out model);
		// Single also fails if more than one Teeth Two Rows clone was built; its six children are
		// the two rows of three.
		Assert.Equal(6, model.GetComponentsInChildren<Transform>().Single(t => t.name == "Teeth Two Rows(Clone)").childCount);
		Assert.Equal(0, Host.ErrorCount);
	}
}
