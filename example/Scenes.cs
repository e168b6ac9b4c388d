using UnityEngine;

/// <summary>
/// The game's scenes and Resources prefabs, as Unity would load them: each scene holds the minimal
/// objects and components that its scripts look up, built in build order.
/// Register() puts them in the host; tests call Host.Reset() and then Register().
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The scene names in build order; the index is FlowScreen.MenuScreen's value.
	/// </summary>
	public static readonly string[] s_names = { "Intro", "Main", "MyRobots", "Tutorial", "Tutorial2", "Build", "Choose", "RobotView", "Print", "Trophies", "Share" };

	/// <summary>
	/// Assets that scene objects point at without Resources: the tutorial hand and the robot
	/// view's effect.
	/// </summary>
	static GameObject s_hand;
	static GameObject s_sparkle;

	public static void Register()
	{
		Host.RegisterScene("Intro", IntroScene);
		Host.RegisterScene("Main", MainScene);
		Host.RegisterScene("MyRobots", MyRobotsScene);
		Host.RegisterScene("Tutorial", TutorialScene);
		Host.RegisterScene("Tutorial2", Tutorial2Scene);
		Host.RegisterScene("Build", BuildScene);
		Host.RegisterScene("Choose", ChooseScene);
		Host.RegisterScene("RobotView", RobotViewScene);
		Host.RegisterScene("Print", PrintScene);
		Host.RegisterScene("Trophies", TrophiesScene);
		Host.RegisterScene("Share", ShareScene);

		Host.RegisterPrefab("PartsPopulation", Host.BuildAsset(PartsPopulationPrefab));
		Host.RegisterPrefab("PopupMessage", Host.BuildAsset(() => PopupMessage(null)));
		Host.RegisterPrefab("Medal", Host.BuildAsset(MedalPrefab));
		Host.RegisterPrefab("MedalsSystem", Host.BuildAsset(MedalsSystemPrefab));
		Host.RegisterPrefab("Idle_torso", Host.BuildAsset(() => Idle("Idle_torso", "idle_torso")));
		Host.RegisterPrefab("Idle_head", Host.BuildAsset(() => Idle("Idle_head", "idle_head")));
		Host.RegisterPrefab("Idle_leftLeg", Host.BuildAsset(() => Idle("Idle_leftLeg", "idle_leg")));
		Host.RegisterPrefab("Idle_rightLeg", Host.BuildAsset(() => Idle("Idle_rightLeg", "idle_leg")));
		Host.RegisterPrefab("Idle_leftArm", Host.BuildAsset(() => Idle("Idle_leftArm", "idle_armL")));
		Host.RegisterPrefab("Idle_rightArm", Host.BuildAsset(() => Idle("Idle_rightArm", "idle_armR")));

		s_hand = Host.BuildAsset(HandPrefab);
		s_sparkle = Host.BuildAsset(() => Art.Primitive("Sparkle", PrimitiveType.Sphere, new Vector3(0.1f, 0.1f, 0.1f), null, Vector3.zero));
	}

	#region Helpers

	static GameObject Node(string name, GameObject parent, float x, float y)
	{
		GameObject node = new GameObject(name);
		if (parent != null)
			node.transform.parent = parent.transform;
		node.transform.localPosition = new Vector3(x, y, 0f);
		return node;
	}

	static GameObject Node(string name, GameObject parent)
	{
		return Node(name, parent, 0f, 0f);
	}

	static GameObject Label(string name, GameObject parent, float x, float y, string text)
	{
		GameObject node = Node(name, parent, x, y);
		node.AddComponent<UILabel>().text = text;
		return node;
	}

	static GameObject Sprite(string name, GameObject parent, float x, float y)
	{
		GameObject node = Node(name, parent, x, y);
		node.AddComponent<UISprite>();
		return node;
	}

	static GameObject Texture(string name, GameObject parent, float x, float y)
	{
		GameObject node = Node(name, parent, x, y);
		node.AddComponent<UITexture>();
		return node;
	}

	/// <summary>
	/// A clickable object: NGUI sends OnClick to the object with the collider.
	/// </summary>
	static GameObject Clickable(string name, GameObject parent, float x, float y)
	{
		GameObject node = Node(name, parent, x, y);
		node.AddComponent<BoxCollider>();
		return node;
	}

	static FlowScreen Flow(GameObject button, FlowScreen.MenuScreen next)
	{
		FlowScreen flow = button.AddComponent<FlowScreen>();
		flow.nextScreen = next;
		return flow;
	}

	/// <summary>
	/// A back button: FlowScreen, with SetBackButton pointing it at the screen the player came
	/// from.
	/// </summary>
	static GameObject BackButton(GameObject parent, FlowScreen.MenuScreen next)
	{
		GameObject back = Clickable("BackButton", parent, -450f, 300f);
		back.AddComponent<UISprite>();
		Flow(back, next);
		back.AddComponent<SetBackButton>();
		return back;
	}

	/// <summary>
	/// "UI Root (3D)" with "Panel" as its child 0, the path ModalManager and FlowScreen follow to
	/// Stage.
	/// </summary>
	static GameObject UiRoot()
	{
		GameObject root = Node("UI Root (3D)", null);
		return Node("Panel", root);
	}

	/// <summary>
	/// The dialog text: a UILabel revealed by the TypewriterEffect, starting with the line of key
	/// (none if null).
	/// </summary>
	static GameObject Content(GameObject parent, string key)
	{
		GameObject content = Label("Content", parent, 0f, 0f, "");
		if (key != null)
			content.AddComponent<SmartLocalize>().key = key;
		content.AddComponent<TypewriterEffect>();
		return content;
	}

	/// <summary>
	/// HeadInterpreter.Awake looks it up wherever PartsPopulation is first created.
	/// </summary>
	static void LogGenTree()
	{
		Node("LogGenTree", null).AddComponent<LogGenTree>();
	}

	/// <summary>
	/// A part slot: "Slot i/a/b", where b holds the part.
	/// </summary>
	static GameObject Slot(GameObject stage, int i, float x, float y)
	{
		GameObject slot = Clickable("Slot " + i, stage, x, y);
		Node("b", Node("a", slot));
		return slot;
	}

	static float SlotX(int i)
	{
		return -4.1f + 2f * (i % 5);
	}

	static float SlotY(int i)
	{
		return i < 5 ? 1.25f : -1.25f;
	}

	#endregion

	#region Scenes

	/// <summary>
	/// Intro (0): the typed intro text with one button per language, and the way to the menu.
	/// </summary>
	public static void IntroScene()
	{
		GameObject panel = UiRoot();
		Label("IntroLabel", panel, 0f, 100f, "").AddComponent<TypeTextAnimation>();
		Flow(Clickable("StartButton", panel, 0f, -200f), FlowScreen.MenuScreen.Main);
		Node("BackButtonAndroid", null).AddComponent<BackButtonAndroid>();
	}

	/// <summary>
	/// Main (1): the menu cards and the stats bar, behind the demo expiry check of a demo that
	/// expired on 2026-08-01.
	/// </summary>
	public static void MainScene()
	{
		GameObject panel = UiRoot();
		GameObject background = Node("Background", panel);
		Sprite("ModalOverlay", background, 0f, 0f).SetActive(false);

		Card(background, "Learn", -300f, FlowScreen.MenuScreen.Tutorial);
		Card(background, "Build", 0f, FlowScreen.MenuScreen.Build);
		Card(background, "Collect", 300f, FlowScreen.MenuScreen.MyRobots);

		GameObject stats = Sprite("StatsBarOverlay", background, 0f, 300f);
		Sprite("LevelIcon", stats, -400f, 0f);
		Label("LevelLabel", stats, -330f, 0f, "").AddComponent<LevelFormatter>();
		Sprite("XPIcon", stats, -100f, 0f);
		Label("XPLabel", stats, -30f, 0f, "").AddComponent<XPFormatter>();
		Sprite("RobotsIcon", stats, 200f, 0f);
		Label("RobotsLabel", stats, 270f, 0f, "").AddComponent<RobotFormatter>();

		GameObject menu = Sprite("MenuOverlay", background, 0f, -300f);
		Sprite("SupportButton", menu, -400f, 0f);
		Label("SupportLabel", menu, -330f, 0f, "");
		Label("ThinkerThingLabel", menu, 0f, 0f, "");
		Flow(Clickable("TrophiesButton", menu, 400f, 0f), FlowScreen.MenuScreen.Trophies);

		GlobalConfiguration configuration = Node("GlobalConfiguration", null).AddComponent<GlobalConfiguration>();
		configuration.m_demo = true;
		configuration.m_expirationYear = 2026;
		configuration.m_expirationMonth = 8;
		configuration.m_expirationDay = 1;

		GameObject animations = Node("Menu", panel);
		animations.AddComponent<AudioSource>();
		animations.AddComponent<MainAnimations>().m_globalConfiguration = configuration;

		LogGenTree();
	}

	/// <summary>
	/// A menu card: "&lt;name&gt;Container" (UITexture, and the AudioSource its card button plays
	/// on), its label and its button.
	/// </summary>
	static void Card(GameObject background, string name, float x, FlowScreen.MenuScreen next)
	{
		GameObject container = Texture(name + "Container", background, x, 0f);
		container.AddComponent<AudioSource>();
		Label(name + "Label", container, 0f, -120f, "");
		Flow(Clickable(name + "Button", container, 0f, 0f), next).card = true;
	}

	/// <summary>
	/// MyRobots (2): three containers on Stage showing the saved robots, swipe buttons and the
	/// robot count.
	/// </summary>
	public static void MyRobotsScene()
	{
		GameObject panel = UiRoot();
		GameObject stage = Node("Stage", panel);
		stage.AddComponent<AudioSource>();
		stage.AddComponent<MyRobotsFlow>();
		string[] containers = { "LeftContainer", "MiddleContainer", "RightContainer" };
		for (int i = 0; i < containers.Length; i++)
		{
			GameObject container = Clickable(containers[i], stage, -3f + 3f * i, 0f);
			container.AddComponent<AnimationManager>();
			container.AddComponent<SoundManager>();
			Flow(container, FlowScreen.MenuScreen.RobotView);
			Node("b", Node("a", container));
		}
		Clickable("LeftSwipe", panel, -5f, 0f).AddComponent<Swipe>();
		Clickable("RightSwipe", panel, 5f, 0f).AddComponent<Swipe>();
		Content(Node("DialogContainer", panel, 0f, -300f), null);
		Label("RobotsCount", panel, 0f, 300f, "").AddComponent<RobotFormatter>();
		Texture("Background", panel, 0f, 0f).AddComponent<ChangeColorBackground>();
		BackButton(panel, FlowScreen.MenuScreen.Main);

		Node("Animations", null).AddComponent<RobotsAnimations>().doRobotPop = true;
		LogGenTree();
	}

	/// <summary>
	/// Tutorial (3): only its way on to the tutorial build is known.
	/// </summary>
	public static void TutorialScene()
	{
		GameObject panel = UiRoot();
		Flow(Clickable("NextButton", panel, 400f, -300f), FlowScreen.MenuScreen.Tutorial2);
	}

	/// <summary>
	/// Tutorial2 (4): the guided build screen with 8 slots.
	/// </summary>
	public static void Tutorial2Scene()
	{
		BuildScreen(true);
	}

	/// <summary>
	/// Build (5): the build screen with 10 slots and bombs.
	/// </summary>
	public static void BuildScene()
	{
		BuildScreen(false);
	}

	static void BuildScreen(bool tutorial)
	{
		GameObject panel = UiRoot();
		GameObject stage = Node("Stage", panel);
		stage.AddComponent<AudioSource>();
		BuildFlow flow = stage.AddComponent<BuildFlow>();
		int slots = tutorial ? 8 : 10;
		for (int i = 0; i < slots; i++)
		{
			GameObject slot = Slot(stage, i, SlotX(i), SlotY(i));
			slot.AddComponent<PickController>();
			slot.AddComponent<Spin>().enabled = false;
		}

		GameObject tabs = Node("TabsContainer", panel, 0f, 350f);
		GameObject headTab = Tab(tabs, "HeadTab", -100f, 0f, true, "Head");
		Node("Lock", headTab).SetActive(false);
		GameObject bodyTab = Tab(tabs, "BodyTab", 100f, 1f, !tutorial, "Body");
		bodyTab.transform.FindChild("Label").gameObject.AddComponent<UIPanel>();
		Sprite("Line", bodyTab, 0f, -30f);
		Node("Lock", bodyTab).SetActive(false);

		GameObject swirl = Sprite("Swirl", panel, 0f, 0f);
		swirl.GetComponent<UISprite>().enabled = false;
		TweenAlpha swirlTween = swirl.AddComponent<TweenAlpha>();
		swirlTween.from = 0f;
		swirlTween.to = 1f;
		swirlTween.enabled = false;

		GameObject clouds = Node("Clouds", panel);
		for (int i = 0; i < 2; i++)
		{
			GameObject cloud = Texture("Cloud " + i, clouds, 300f, 200f - 150f * i);
			cloud.GetComponent<UITexture>().width = 200;
			TweenPosition drift = cloud.AddComponent<TweenPosition>();
			drift.from = new Vector3(300f, 200f - 150f * i, 0f);
			drift.to = new Vector3(-300f, 200f - 150f * i, 0f);
			drift.duration = 20f;
			drift.onFinished.Add(new EventDelegate(cloud.AddComponent<RestartCloud>().restart));
		}

		GameObject background = Node("Background", panel);
		if (!tutorial)
		{
			background.AddComponent<UITexture>();
			background.AddComponent<ChangeColorBackground>();
		}
		GameObject evolving = Node("EvolvingContainer", background, 0f, -300f);
		for (int i = 1; i <= 8; i++)
			Node("Gen" + i, evolving, -450f + 100f * i, 0f).tag = "EvolvingNumber";
		evolving.SetActive(false);
		GameObject loading = Node("LoadingStrip", background, 0f, -350f);
		TweenScale overlay = Sprite("Overlay", loading, 0f, 0f).AddComponent<TweenScale>();
		overlay.from = new Vector3(0f, 1f, 1f);
		overlay.to = Vector3.one;
		overlay.duration = 2.5f;
		loading.SetActive(false);

		GameObject dialog = Node("DialogContainer", panel, 0f, -300f);
		if (tutorial)
			Sprite("DialogOverlay", dialog, 0f, 0f);
		Content(dialog, tutorial ? "Tutorial2.dialog1" : null);

		if (tutorial)
		{
			GameObject fluff = Sprite("Fluff", Sprite("FluffContainer", panel, -400f, -250f), 0f, 0f);
			flow.fluff = fluff;
			flow.hand = s_hand;
			GameObject assemble = Clickable("AssembleButton", Node("MenuContainer", panel, 400f, -300f), 0f, 0f);
			Flow(assemble, FlowScreen.MenuScreen.Choose);
			assemble.SetActive(false);
			Node("HandStage", panel);
			Clickable("SkipButton", dialog, 300f, 0f).AddComponent<AutoCompleteText>();
			Clickable("PopupButton", background, 0f, -100f).AddComponent<CloseTutorialPopup>();
			Clickable("PopupButton2", background, 0f, -150f).AddComponent<CloseTuorialPopup2>();
			Node("Main Camera", null, 0f, 0f).AddComponent<Camera>();
			Node("HandCamera", null, 0f, 0f).AddComponent<Camera>();
		}
		else
		{
			Sprite("MenuOverlay", panel, 0f, -350f);
			BackButton(panel, FlowScreen.MenuScreen.Main);
			Label("BackLabel", panel, -400f, 300f, "");
			GameObject bombs = Sprite("Bombs", panel, 300f, 300f);
			for (int i = 0; i < 5; i++)
			{
				GameObject bomb = Clickable("Bomb " + i, bombs, 50f * i, 0f);
				bomb.AddComponent<UISprite>();
				bomb.AddComponent<MutateParts>();
				bomb.SetActive(false);
			}
			Label("MutagenLabel", panel, 200f, 300f, "");
			GameObject assemble = Clickable("AssembleButton", panel, 400f, -300f);
			assemble.AddComponent<UISprite>();
			Flow(assemble, FlowScreen.MenuScreen.Choose);
			Label("AssembleLabel", panel, 400f, -300f, "");
			Clickable("RestartButton", panel, -400f, -300f).AddComponent<RestartGeneration>();
			Node("Animations", null).AddComponent<BuildAnimations>();
		}
		LogGenTree();
	}

	/// <summary>
	/// A tab: UISprite (alpha 0 marks the selected one) with its Collider, Label and Lock.
	/// </summary>
	static GameObject Tab(GameObject tabs, string name, float x, float alpha, bool colliderActive, string text)
	{
		GameObject tab = Sprite(name, tabs, x, 0f);
		tab.GetComponent<UISprite>().alpha = alpha;
		GameObject collider = Clickable("Collider", tab, 0f, 0f);
		collider.AddComponent<ChangeBackground>();
		collider.SetActive(colliderActive);
		Label("Label", tab, 0f, 0f, text);
		return tab;
	}

	/// <summary>
	/// Choose (6): 10 slots on Stage to pick a head, then a body, from the live population.
	/// </summary>
	public static void ChooseScene()
	{
		GameObject panel = UiRoot();
		GameObject stage = Node("Stage", panel);
		stage.AddComponent<ChooseFlow>();
		for (int i = 0; i < 10; i++)
		{
			GameObject slot = Slot(stage, i, SlotX(i), SlotY(i));
			slot.AddComponent<SelectRobot>();
			Flow(slot, FlowScreen.MenuScreen.RobotView);
		}

		GameObject fluffContainer = Sprite("FluffContainer", panel, -400f, -250f);
		fluffContainer.AddComponent<UIAnchor>();
		fluffContainer.AddComponent<UIStretch>();
		Sprite("Fluff", fluffContainer, 0f, 0f);
		GameObject dialog = Node("DialogContainer", panel, 0f, -300f);
		GameObject overlay = Sprite("DialogOverlay", dialog, 0f, 0f);
		overlay.AddComponent<UIStretch>();
		overlay.AddComponent<UIAnchor>();
		Content(dialog, "Choose.dialog1");
		Sprite("MenuOverlay", panel, 0f, 350f);
		BackButton(panel, FlowScreen.MenuScreen.Build);
		Label("BackLabel", panel, -400f, 300f, "");

		Node("Animations", null).AddComponent<ChooseAnimations>();
		LogGenTree();
	}

	/// <summary>
	/// RobotView (7): the assembled robot under RobotContainer/a/b, with share, delete and back.
	/// </summary>
	public static void RobotViewScene()
	{
		GameObject panel = UiRoot();
		GameObject view = Node("View", panel);
		view.AddComponent<RobotViewFlow>();
		GameObject container = Node("RobotContainer", view);
		Node("b", Node("a", container));
		container.AddComponent<AnimationManager>();
		container.AddComponent<FxManager>().m_containerFX = new GameObject[] { s_sparkle };

		GameObject fail = PopupMessage(Node("FakeBackground", panel));
		fail.GetComponent<UIPanel>().alpha = 0f;
		fail.transform.FindChild("InfoMessage").GetComponent<UILabel>().text = "No connection";
		fail.SetActive(false);

		Flow(Clickable("ShareButton", panel, 400f, -300f), FlowScreen.MenuScreen.Share);
		Clickable("DeleteButton", panel, 400f, 300f).AddComponent<DeleteRobots>();
		BackButton(panel, FlowScreen.MenuScreen.Main);
		LogGenTree();
	}

	/// <summary>
	/// Print (8): the print options, and the button that mails the model.
	/// </summary>
	public static void PrintScene()
	{
		GameObject panel = UiRoot();
		GameObject sw = Texture("SWContainer", panel, -300f, 0f);
		Label("SWLabel", sw, 0f, 100f, "");
		Label("PrintLabel1", sw, 0f, 0f, "");
		Label("WithLabel1", sw, 0f, -50f, "");
		GameObject materialise = Texture("MaterialiseContainer", panel, 0f, 0f);
		Label("MaterialiseLabel", materialise, 0f, 100f, "");
		Label("PrintLabel2", materialise, 0f, 0f, "");
		Clickable("MailButton", materialise, 0f, -100f).AddComponent<MailSender>();
		GameObject yourself = Texture("YourselfContainer", panel, 300f, 0f);
		Label("YourselfLabel", yourself, 0f, 100f, "");
		Label("PrintLabel3", yourself, 0f, 0f, "");
		Label("WithLabel3", yourself, 0f, -50f, "");

		Sprite("MenuOverlay", panel, 0f, 350f);
		BackButton(panel, FlowScreen.MenuScreen.Main);
		Label("BackLabel", panel, -400f, 300f, "");
		GameObject dialog = Node("DialogContainer", panel, 0f, -300f);
		Sprite("DialogOverlay", dialog, 0f, 0f);
		Content(dialog, null);
		Sprite("Fluff", Sprite("FluffContainer", panel, -400f, -250f), 0f, 0f);

		Node("Animations", null).AddComponent<PrintAnimations>();
	}

	/// <summary>
	/// Trophies (9): Stage holds the medals, Background the medal popup.
	/// </summary>
	public static void TrophiesScene()
	{
		GameObject panel = UiRoot();
		Node("Stage", panel);
		Node("Background", panel);
		// Only the menu leads here and nothing records that in lastScene, so Back goes to Main
		// without SetBackButton.
		GameObject back = Clickable("BackButton", panel, -450f, 300f);
		back.AddComponent<UISprite>();
		Flow(back, FlowScreen.MenuScreen.Main);
	}

	/// <summary>
	/// Share (10): the preview of the robot's picture, with Post and Cancel. Everything exists
	/// before the Post FacebookShare wakes.
	/// </summary>
	public static void ShareScene()
	{
		GameObject panel = UiRoot();
		GameObject poster = Texture("Poster", Node("FakeBackground", panel), 0f, 0f);
		poster.GetComponent<UITexture>().width = 800;
		poster.GetComponent<UITexture>().height = 600;
		GameObject modal = Node("FacebookModal", panel);
		GameObject picture = Texture("Picture", modal, 0f, 50f);
		picture.AddComponent<UIStretch>().relativeSize = new Vector2(0.5f, 0.5f);
		Clickable("PostButton", modal, 150f, -250f).AddComponent<FacebookShare>().action = FacebookShare.PerformAction.Post;
		Clickable("CancelButton", modal, -150f, -250f).AddComponent<FacebookShare>().action = FacebookShare.PerformAction.Cancel;
		Label("Content", Node("DialogContainer", panel, 0f, -350f), 0f, 0f, "");
		Sprite("MenuOverlay", panel, 0f, 350f);
	}

	#endregion

	#region Prefabs

	/// <summary>
	/// PartsPopulation: the population (10 heads, 10 bodies) and its two interpreters with their
	/// placeholder art.
	/// </summary>
	public static GameObject PartsPopulationPrefab()
	{
		GameObject prefab = new GameObject("PartsPopulation");
		HeadInterpreter head = prefab.AddComponent<HeadInterpreter>();
		Art.Head(head);
		BodyInterpreter body = prefab.AddComponent<BodyInterpreter>();
		Art.Body(body);
		PartsPopulation population = prefab.AddComponent<PartsPopulation>();
		population.m_sizeOfPopulation = 10;
		population.m_headChromosomeSize = 60;
		population.m_bodyChromosomeSize = 200;
		population.m_crossOverRate = 0.75f;
		population.m_mutationRate = 0.1f;
		population.m_headInterpretationParameters = head;
		population.m_bodyInterpretationParameters = body;
		return prefab;
	}

	/// <summary>
	/// The popup window (bomb, medal, and the fail modal when built under FakeBackground).
	/// </summary>
	public static GameObject PopupMessage(GameObject parent)
	{
		GameObject popup = Node("PopupMessage", parent);
		popup.AddComponent<UIPanel>();
		Label("Title", popup, 0f, 150f, "");
		Sprite("Sprite", popup, 0f, 50f);
		Label("InfoMessage", popup, 0f, 0f, "");
		Label("MedalMessage", popup, 0f, -40f, "");
		Label("MedalName", popup, 0f, -80f, "");
		Sprite("Fluff", popup, -250f, -50f);
		Flow(Clickable("Collider", Node("Buttonpopup", popup, 0f, -150f), 0f, 0f), FlowScreen.MenuScreen.CloseMessage);
		return popup;
	}

	public static GameObject MedalPrefab()
	{
		GameObject medal = new GameObject("Medal");
		Sprite("Sprite", medal, 0f, 0f);
		Label("Label", medal, 0f, -0.6f, "");
		return medal;
	}

	public static GameObject MedalsSystemPrefab()
	{
		GameObject system = new GameObject("MedalsSystem");
		system.AddComponent<MedalsSystem>();
		return system;
	}

	/// <summary>
	/// An idle animation holder: an Animation with clips "&lt;clip&gt; 00" and "&lt;clip&gt; 01".
	/// </summary>
	public static GameObject Idle(string name, string clip)
	{
		GameObject idle = new GameObject(name);
		Animation animation = idle.AddComponent<Animation>();
		for (int k = 0; k < 2; k++)
			animation.AddClip(new AnimationClip(), clip + " 0" + k);
		return idle;
	}

	/// <summary>
	/// The tutorial's pointing hand. Not named RobotHand: that is the name of its copy.
	/// </summary>
	public static GameObject HandPrefab()
	{
		GameObject hand = new GameObject("HandPointer");
		Art.Primitive("Shape", PrimitiveType.Cube, new Vector3(0.2f, 0.2f, 0.6f), hand, Vector3.zero);
		TweenPosition tween = hand.AddComponent<TweenPosition>();
		tween.style = UITweener.Style.PingPong;
		tween.enabled = false;
		return hand;
	}

	#endregion
}
