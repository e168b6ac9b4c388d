using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays Unity's part for the tests through the start's scene table, each test in a fresh data folder.
/// </summary>
public static class Play
{
	/// <summary>
	/// Forgets every scene, object and pref, points the data folder at a new empty folder and registers the scenes.
	/// </summary>
	public static string Fresh()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Host.Reset();
		Scenes.Register();
		return folder;
	}

	/// <summary>
	/// Loads a scene and runs the player loop until nothing is pending.
	/// </summary>
	public static void Load(string scene)
	{
		Host.LoadScene(scene);
		Host.RunUntilIdle();
	}

	/// <summary>
	/// Sends a message to the object at that path from inside a frame, as NGUI delivers a tap, then runs until idle.
	/// </summary>
	public static void Send(string path, string message = "OnClick")
	{
		TouchInput.Send(GameObject.Find(path), message);
		Host.RunUntilIdle();
	}
}
