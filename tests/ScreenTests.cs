/*
 * Plays the menu, intro, print, medal, modal and XP screens through loaded scenes and checks
 * labels, PlayerPrefs, active objects and the current scene name. WithSpanish adds a Spanish
 * language file for the length of a test body and then restores the UI culture and English, so one
 * test's language cannot leak into the next. Press clicks a labelled button and steps one frame so
 * its handler runs. The XP and level tests set the XP pref directly and read the level tag, the
 * level number and the next threshold from it, tracing every threshold edge.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu, navigation, intro, print, medal, modal and XP screens, played through the start's scenes.
/// </summary>
public class ScreenTests
{
	static UILabel Label(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>();
	}

	/// <summary>
	/// Runs body with a second language file ("es") beside English and the system language set to
	/// system; removes the file and goes back to English afterwards.
	/// </summary>
	static void WithSpanish(string system, Action body)
	{
		// The Spanish file is written next to the test binaries, under Resources, with three
		// key=value lines.
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Language.es.txt");
		CultureInfo culture = CultureInfo.CurrentUICulture;
		File.WriteAllLines(file, new[] { "Intro.01=Hola robot", "Level.level_3=Ingeniero", "Bar.robots=robots" });
		// The culture is changed after the file exists, so a scene loaded inside body can find
		// Spanish.
		CultureInfo.CurrentUICulture = new CultureInfo(system);
		try
		{
			body();
		}
		finally
		{
			// The culture is restored before the file is deleted, and English is selected last, so
			// no text from the removed file stays in use.
			CultureInfo.CurrentUICulture = culture;
			File.Delete(file);
			LanguageManager.Instance.ChangeLanguage("en");
		}
	}

	static void Press(string label)
	{
		Host.PressButton(label);
		// One step lets the pressed button's handler run.
		Host.Step();
	}

	[Fact]
	public void MainMenuTakesTheSystemLanguageLocksTheExpiredDemoAndFillsTheStats()
	{
		string folder = Play.Fresh();
		PlayerPrefs.SetInt("XP", 120);
		// An empty "robot.rf" file counts as one robot on the stats label.
		File.WriteAllText(Path.Combine(folder, "robot.rf"), "");

		WithSpanish("es-ES", () =>
		{
			Play.Load("Main");
			Assert.Equal("es", LanguageManager.Instance.language);
			// 120 XP lies at or above the 100 threshold and below 200, so the tag is level_3,
			// which the Spanish file turns into "Ingeniero".
			Assert.Equal("Ingeniero", Label("LevelLabel").text);
		});

		// The start's demo expired on 2026-08-01: the overlay is up and no menu button answers.
		GameObject background = GameObject.Find("Background");
		Assert.True(background.transform.FindChild("ModalOverlay").gameObject.activeSelf);
		Collider[] buttons = background.GetComponentsInChildren<Collider>();
		// The menu has four colliders, and all of them are disabled.
		Assert.Equal(4, buttons.Length);
		Assert.All(buttons, c => Assert.False(c.enabled));
		// The XP label shows XP over the next threshold: 120 of 200.
		Assert.Equal("120/200", Label("XPLabel").text);
		Assert.Equal("1 robots", Label("RobotsLabel").text);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void ScreensLoadWithTheirPrefsAndBackGoesToTheScreenBefore()
	{
		Play.Fresh();
		Play.Load("Intro");
		Play.Send("StartButton");
		Assert.Equal("Main", Application.loadedLevelName);
		// Start sets avoidAnimation to 1, and leaving Trophies by Back resets it to 0.
		Assert.Equal(1, PlayerPrefs.GetInt("avoidAnimation"));

		// The menu's buttons are locked by the expired demo; the screens behind them are loaded as they would be.
		Play.Load("Trophies");
		Play.Send("BackButton");
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("avoidAnimation"));

		Play.Load("Tutorial");
		FlowScreen next = GameObject.Find("NextButton").GetComponent<FlowScreen>();
		// The trigger is switched so the OnMouseDown message sent below fires the button.
		next.trigger = FlowScreen.Trigger.OnMouseDown;
		Play.Send("NextButton", "OnMouseDown");
		Assert.Equal("Tutorial2", Application.loadedLevelName);
		Assert.Equal(3, PlayerPrefs.GetInt("lastScene"));
		Assert.Equal(4, PlayerPrefs.GetInt("preLastScene"));
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));

		Play.Load("Build");
		Play.Send("AssembleButton");
		Assert.Equal("Choose", Application.loadedLevelName);
		Play.Send("Stage/Slot 1");
		Play.Send("Stage/Slot 4");
		Assert.Equal("RobotView", Application.loadedLevelName);
		// On RobotView, the Back button points to Choose.
		Assert.Equal(FlowScreen.MenuScreen.Choose, GameObject.Find("BackButton").GetComponent<FlowScreen>().nextScreen);

		Play.Send("BackButton");
		Assert.Equal("Choose", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("avoidAnimation"));
		Assert.Equal(5, PlayerPrefs.GetInt("lastScene"));

		// Escape returns to the screen loaded before, here RobotView.
		Host.PressKey(KeyCode.Escape);
		Host.RunUntilIdle();
		Assert.Equal("RobotView", Application.loadedLevelName);

		// Held over three frames, the key goes back one screen only.
		for (int frame = 0; frame < 3; frame++)
		{
			Host.PressKey(KeyCode.Escape);
			Host.Step();
		}
		Host.RunUntilIdle();
		Assert.Equal("Choose", Application.loadedLevelName);
		Assert.Equal(0, Host.ErrorCount);

		// Started in a scene other than the first, there is nothing to go back to.
		Play.Fresh();
		Play.Load("Main");
		// The keeper is added after Main has loaded, so its first screen is Main and it has
		// nothing to go back to.
		new GameObject("Keeper").AddComponent<BackButtonAndroid>();
		Host.RunUntilIdle();
		Host.PressKey(KeyCode.Escape);
		Host.RunUntilIdle();
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void IntroTypesItsTextAndALanguageButtonRetypesIt()
	{
		Play.Fresh();
		Play.Load("Intro");
		UILabel label = Label("IntroLabel");
		Assert.Equal(LanguageManager.Instance.GetTextValue("Intro.01"), label.text);

		WithSpanish("en-US", () =>
		{
			Press(new CultureInfo("es").NativeName);
			Assert.Equal("es", LanguageManager.Instance.language);
			// Right after the press the label is cleared and typing starts again. Running until
			// idle finishes the Spanish text.
			Assert.True(label.text.Trim().Length < 2);
			Host.RunUntilIdle();
			Assert.Equal("Hola robot", label.text.Trim());
		});
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void PrintOptionsSlideInAndTheMailCarriesTheModelPath()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("avoidAnimation", 1);
		Host.LoadScene("Print");
		// Half a second in, the texture is still hidden. A second later the container is still
		// above its place. Once idle it rests at x -300 and everything is shown.
		Host.Run(0.5f);
		GameObject sw = GameObject.Find("SWContainer");
		Assert.False(sw.GetComponent<UITexture>().enabled);
		Host.Run(1f);
		Assert.InRange(sw.transform.localPosition.y, 1f, 999f);
		Host.RunUntilIdle();
		Assert.Equal(new Vector3(-300f, 0f, 0f), sw.transform.localPosition);
		Assert.True(sw.GetComponent<UITexture>().enabled);
		Assert.True(Label("PrintLabel1").enabled);
		Assert.True(Label("Content").enabled);

		Play.Send("MailButton");
		// Exactly one mail launch is recorded, and its last arguments are the model's STL path and
		// the current activity.
		string mail = AndroidJavaObject.Calls.Single(c => c.StartsWith("com.example.emailsender.MainActivity.launchMail("));
		Assert.EndsWith(", " + Application.persistentDataPath + "/model.stl, com.unity3d.player.UnityPlayer.currentActivity)", mail);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void AMedalPopsUpAndIsSavedARepeatGetsTheGenericMessageAndTheRoomLaysThemOut()
	{
		Play.Fresh();
		Play.Load("Trophies");
		// Calling this twice must still leave a MedalsSystem object.
		MedalsSystem.CheckExistence();
		MedalsSystem.CheckExistence();
		Assert.NotNull(GameObject.Find("MedalsSystem"));

		MedalsSystem.PopupMessage("Medal.one", 1);
		Transform popup = GameObject.Find("Background/PopupMessage").transform;
		Assert.Equal("Medal.one", popup.FindChild("MedalName").GetComponent<UILabel>().text);
		Assert.True(popup.FindChild("Sprite").GetComponent<UISprite>().enabled);
		// The medal is saved under the number it was given, as a string key.
		Assert.Equal("Medal.one", PlayerPrefs.GetString("1"));
		Play.Send("Background/PopupMessage/Buttonpopup/Collider");
		Assert.Null(GameObject.Find("PopupMessage"));

		// Repeating a medal shows the generic mastered text and hides the medal sprite.
		MedalsSystem.PopupMessage("Medal.one", 1);
		popup = GameObject.Find("Background/PopupMessage").transform;
		Assert.Equal(LanguageManager.Instance.GetTextValue("Popup.mastered"), popup.FindChild("InfoMessage").GetComponent<UILabel>().text);
		Assert.False(popup.FindChild("Sprite").GetComponent<UISprite>().enabled);
		Play.Send("Background/PopupMessage/Buttonpopup/Collider");
		MedalsSystem.PopupMessage("Medal.two", 2);

		Play.Load("Trophies");
		MedalsSystem.LoadMedals();
		Transform stage = GameObject.Find("Stage").transform;
		Assert.Equal(2, stage.childCount);
		Assert.Equal("Medal.one", stage.GetChild(0).FindChild("Label").GetComponent<UILabel>().text);
		Assert.Equal("Medal.two", stage.GetChild(1).FindChild("Label").GetComponent<UILabel>().text);
		// Neighbouring medals sit 0.75 apart along x, checked to three decimals.
		Assert.Equal(-0.75f, stage.GetChild(1).position.x - stage.GetChild(0).position.x, 3);
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void AModalOpensOverAHiddenStageAndClosesAgain()
	{
		Play.Fresh();
		Play.Load("Trophies");
		MedalsSystem.PopupMessage("Medal.one", 1);
		GameObject popup = GameObject.Find("PopupMessage");

		// Opening a modal hides Stage, so Find no longer returns it, and disables the popup
		// button's FlowScreen.
		ModalManager.openModal();
		Assert.Null(GameObject.Find("Stage"));
		Assert.False(popup.transform.FindChild("Buttonpopup/Collider").GetComponent<FlowScreen>().enabled);

		// A close button is built by hand under the popup to test CloseModal.
		GameObject close = new GameObject("CloseButton");
		close.transform.parent = popup.transform;
		close.AddComponent<BoxCollider>();
		close.AddComponent<CloseModal>();
		Play.Send("PopupMessage/CloseButton");
		Assert.Null(GameObject.Find("PopupMessage"));
		Assert.NotNull(GameObject.Find("Stage"));
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void XPAddsUpAndTheLevelFollowsTheThresholds()
	{
		Play.Fresh();
		// Together, the three awards come to 60 XP, which gives level_2 and a next threshold of
		// 100.
		XPManager.addGenerationXP();
		XPManager.addShareXP();
		XPManager.addPrintXP();
		Assert.Equal(60, PlayerPrefs.GetInt("XP"));
		Assert.Equal("level_2", LevelCalculator.ThisLevelTag());
		Assert.Equal(100, XPManager.XPToNextLevel());

		// The assemble award brings the total to 110, past the 100 threshold.
		XPManager.addAssembleXP();
		Assert.Equal(110, PlayerPrefs.GetInt("XP"));
		Assert.Equal("level_3", LevelCalculator.ThisLevelTag());
		Assert.Equal(200, XPManager.XPToNextLevel());
	}

	[Fact]
	public void LevelThresholdsAtTheirEdges()
	{
		Play.Fresh();
		// xp, tag, level number, next threshold (the top one stays the last threshold)
		var cases = new[]
		{
			(-1, "level_1", 0, 0), (0, "level_1", 1, 50), (49, "level_1", 1, 50), (50, "level_2", 2, 100),
			(199, "level_3", 3, 200), (200, "level_4", 4, 500), (499, "level_4", 4, 500), (500, "level_5", 5, 500),
		};
		// Each case gives xp, tag, level number and next threshold. At -1 XP both the level number
		// and the threshold are 0, and at the top level the threshold stays 500.
		foreach (var c in cases)
		{
			PlayerPrefs.SetInt("XP", c.Item1);
			Assert.Equal(c.Item2, LevelCalculator.ThisLevelTag());
			Assert.Equal(c.Item3, LevelCalculator.LevelNumber());
			Assert.Equal(c.Item4, XPManager.XPToNextLevel());
		}
	}

	[Fact]
	public void AForcedLanguageBeatsTheSystemOneAndAnUnsupportedSystemLanguageFallsBackToEnglish()
	{
		WithSpanish("es-ES", () =>
		{
			Play.Fresh();
			// A forced language set on the configuration before the menu wakes.
			Host.RegisterScene("Forced", () =>
			{
				Scenes.MainScene();
				GameObject.Find("GlobalConfiguration").GetComponent<GlobalConfiguration>().m_forcedLanguage = GlobalConfiguration.FORCED_LANGUAGE.ENGLISH;
			});
			Host.LoadScene("Forced");
			Assert.Equal("en", LanguageManager.Instance.language);

			// There is no French file, so loading Main falls back to English, even though Spanish
			// was selected just before.
			CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
			LanguageManager.Instance.ChangeLanguage("es");
			Host.LoadScene("Main");
			Assert.Equal("en", LanguageManager.Instance.language);
		});
	}

	[Fact]
	public void TheDemoLocksFromMidnightOfItsLastDay()
	{
		Play.Fresh();
		Host.LoadScene("Main");
		GlobalConfiguration configuration = GameObject.Find("GlobalConfiguration").GetComponent<GlobalConfiguration>();
		// The expiry is set to today, and the demo must already be locked.
		configuration.m_expirationYear = DateTime.Today.Year;
		configuration.m_expirationMonth = DateTime.Today.Month;
		configuration.m_expirationDay = DateTime.Today.Day;
		Host.RunUntilIdle();

		Assert.True(GameObject.Find("Background").transform.FindChild("ModalOverlay").gameObject.activeSelf);
		Assert.All(GameObject.Find("Background").GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
		// When locked, no PartsPopulation is created.
		Assert.Null(GameObject.Find("PartsPopulation"));
		Assert.Equal(0, Host.ErrorCount);
	}

	[Fact]
	public void ALanguageButtonPressedWhileTypingRetypesOnlyTheNewText()
	{
		Play.Fresh();
		Host.LoadScene("Intro");
		// The language button is pressed one second into the typing. Afterwards only the Spanish
		// text must remain.
		Host.Run(1f);
		WithSpanish("en-US", () =>
		{
			Press(new CultureInfo("es").NativeName);
			Host.RunUntilIdle();
			Assert.Equal("Hola robot", Label("IntroLabel").text.Trim());
		});
	}

	[Fact]
	public void MedalsWonOutOfOrderAreAllLaidOut()
	{
		Play.Fresh();
		Play.Load("Trophies");
		// The medals are saved in reverse order, yet they are laid out in order of their numbers.
		MedalsSystem.SaveMedal("Medal.two", 2);
		MedalsSystem.SaveMedal("Medal.one", 1);
		MedalsSystem.LoadMedals();
		Transform stage = GameObject.Find("Stage").transform;
		Assert.Equal(new[] { "Medal.one", "Medal.two" },
			Enumerable.Range(0, stage.childCount).Select(i => stage.GetChild(i).FindChild("Label").GetComponent<UILabel>().text));
	}
}
