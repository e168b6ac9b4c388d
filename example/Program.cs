using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays Unity's part: dotnet run --project example -- &lt;Scene&gt; [step ...]
/// Loads the scene, runs the player loop until nothing is pending, does each step, then prints
/// the loaded scene, the PlayerPrefs, the files in the data folder and the error count.
/// </summary>
public static class Program
{
	/// <summary>
	/// NGUI events: these reach an object only through an enabled collider on it.
	/// </summary>
	static readonly string[] s_nguiEvents = { "OnClick", "OnPress", "OnHover", "OnDrag", "OnDoubleClick", "OnSelect" };

	/// <summary>
	/// The PlayerPrefs keys the game reads and writes.
	/// </summary>
	static readonly string[] s_keys = { "lastScene", "preLastScene", "avoidAnimation", "selected key", "tutorial", "XP",
		"Sharing", "bombs", "PopupMessageBomb", "Head", "Body", "clicked robot", "firstRobotOnPage", "Number Robots", "counter" };

	const string Usage = "usage: dotnet run --project example -- <Scene> [step ...]\n" +
		"  scenes: Intro Main MyRobots Tutorial Tutorial2 Build Choose RobotView Print Trophies Share\n" +
		"  steps:  Path.Message   send a message (OnClick needs an active object with an enabled collider),\n" +
		"                         e.g. \"Stage/Slot 0.OnClick\"\n" +
		"          wait:N         run N simulated seconds\n" +
		"          key:Name       press a key (KeyCode name), e.g. key:Escape\n" +
		"          gui:Label      press an OnGUI button\n" +
		"          tree:Path      print that object and everything below it\n" +
		"          offline        no connection from now on";

	public static int Main(string[] args)
	{
		if (args.Length == 0 || Array.IndexOf(Scenes.s_names, args[0]) < 0)
		{
			Console.WriteLine(Usage);
			return 2;
		}

		Scenes.Register();
		Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Console.WriteLine("> load " + args[0]);
		Host.LoadScene(args[0]);
		Host.RunUntilIdle();

		for (int i = 1; i < args.Length; i++)
		{
			Console.WriteLine("> " + args[i]);
			Step(args[i]);
		}

		PrintEnd();
		return Host.ErrorCount == 0 ? 0 : 1;
	}

	static void Step(string step)
	{
		if (step == "offline")
		{
			Host.SetReachability(NetworkReachability.NotReachable);
		}
		else if (step.StartsWith("wait:"))
		{
			Host.Run(float.Parse(step.Substring(5), CultureInfo.InvariantCulture));
		}
		else if (step.StartsWith("key:"))
		{
			Host.PressKey(Enum.Parse<KeyCode>(step.Substring(4)));
			Host.Step();
			Host.RunUntilIdle();
		}
		else if (step.StartsWith("gui:"))
		{
			Host.PressButton(step.Substring(4));
			Host.Step();
			Host.RunUntilIdle();
		}
		else if (step.StartsWith("tree:"))
		{
			GameObject root = Locate(step.Substring(5));
			if (root == null)
				Console.WriteLine("  not found: " + step.Substring(5));
			else
				Tree(root.transform, "  ");
		}
		else
		{
			int dot = step.LastIndexOf('.');
			if (dot <= 0)
			{
				Console.WriteLine("  unknown step: " + step);
				return;
			}
			string path = step.Substring(0, dot);
			string message = step.Substring(dot + 1);
			GameObject target = Locate(path);
			if (target == null)
			{
				Console.WriteLine("  not found: " + path);
				return;
			}
			if (Array.IndexOf(s_nguiEvents, message) >= 0)
			{
				Collider collider = target.GetComponent<Collider>();
				if (collider == null || !collider.enabled || !target.activeInHierarchy)
				{
					Console.WriteLine("  ignored: " + path + " has no enabled collider, or is inactive");
					return;
				}
			}
			TouchInput.Send(target, message);
			Host.RunUntilIdle();
		}
	}

	/// <summary>
	/// Finds an object by name or path. Below the deepest active object that GameObject.Find
	/// reaches, the rest of the path is followed with Transform.Find, so inactive objects are
	/// found too.
	/// </summary>
	static GameObject Locate(string path)
	{
		GameObject found = GameObject.Find(path);
		if (found != null)
			return found;
		string[] parts = path.Split('/');
		for (int n = parts.Length - 1; n >= 1; n--)
		{
			GameObject top = GameObject.Find(string.Join("/", parts, 0, n));
			if (top != null)
			{
				Transform below = top.transform.Find(string.Join("/", parts, n, parts.Length - n));
				return below != null ? below.gameObject : null;
			}
		}
		return null;
	}

	/// <summary>
	/// One line per object: name, inactive flag, local position, label text, sprite name, texture
	/// size, panel alpha, hidden renderer and mesh vertex count.
	/// </summary>
	static void Tree(Transform node, string indent)
	{
		GameObject obj = node.gameObject;
		StringBuilder line = new StringBuilder(indent + obj.name);
		if (!obj.activeSelf)
			line.Append(" [inactive]");
		Vector3 p = node.localPosition;
		line.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.###}, {1:0.###}, {2:0.###})", p.x, p.y, p.z));
		UILabel label = obj.GetComponent<UILabel>();
		if (label != null)
			line.Append(" text=\"" + label.text + "\"");
		UISprite sprite = obj.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
			line.Append(" sprite=" + sprite.spriteName);
		UITexture texture = obj.GetComponent<UITexture>();
		if (texture != null && texture.mainTexture != null)
			line.Append(" texture=" + texture.mainTexture.width + "x" + texture.mainTexture.height);
		UIPanel panel = obj.GetComponent<UIPanel>();
		if (panel != null)
			line.Append(" alpha=" + panel.alpha.ToString(CultureInfo.InvariantCulture));
		Renderer renderer = obj.GetComponent<Renderer>();
		if (renderer != null && !renderer.enabled)
			line.Append(" [hidden]");
		MeshFilter filter = obj.GetComponent<MeshFilter>();
		if (filter != null && filter.sharedMesh != null)
			line.Append(" vertices=" + filter.sharedMesh.vertices.Length);
		Console.WriteLine(line);
		for (int i = 0; i < node.childCount; i++)
			Tree(node.GetChild(i), indent + "  ");
	}

	static void PrintEnd()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);

		Console.WriteLine("prefs:");
		foreach (string key in s_keys)
			PrintPref(key);
		for (int i = 0; i < 1000; i++)
			PrintPref("/save " + i);
		for (int i = 1; i <= PlayerPrefs.GetInt("counter"); i++)
			PrintPref(i.ToString());

		string folder = Application.persistentDataPath;
		Console.WriteLine("files in " + folder + ":");
		if (Directory.Exists(folder))
		{
			string[] files = Directory.GetFiles(folder);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
				Console.WriteLine("  " + Path.GetFileName(file) + " (" + new FileInfo(file).Length + " bytes)");
		}

		Console.WriteLine("errors: " + Host.ErrorCount);
	}

	/// <summary>
	/// A key's value, printed by its type: "text", a float, or an int.
	/// </summary>
	static void PrintPref(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return;
		string text = PlayerPrefs.GetString(key, null);
		float number = PlayerPrefs.GetFloat(key, float.NaN);
		if (text != null)
			Console.WriteLine("  " + key + " = \"" + text + "\"");
		else if (!float.IsNaN(number))
			Console.WriteLine("  " + key + " = " + number.ToString(CultureInfo.InvariantCulture));
		else
			Console.WriteLine("  " + key + " = " + PlayerPrefs.GetInt(key));
	}
}
