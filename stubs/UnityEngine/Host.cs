// Stand-in for Unity's engine (UnityEngine): the host side that the start and the tests drive (scenes, prefabs, frames, input, errors).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A script that is busy (e.g. a one-shot tween) while HostPending is true; Host.RunUntilIdle waits for it.</summary>
	public interface IHostPending
	{
		bool HostPending { get; }
	}

	public static class Host
	{
		/// <summary>Forgets every object, asset, scene and prefab, the clock, input, errors and queued loads; PlayerPrefs are re-read from their file.</summary>
		public static void Reset() { Engine.Reset(); }

		/// <summary>Adds a scene in build order (its index is the order of registration).</summary>
		public static void RegisterScene(string name, Action build)
		{
			Engine.s_SceneNames.Add(name);
			Engine.s_SceneBuilds.Add(build);
		}

		/// <summary>A prefab for Resources.Load(name).</summary>
		public static void RegisterPrefab(string name, Object prefab) { Engine.s_Prefabs[name] = prefab; }

		/// <summary>Objects made inside build are assets: not in the scene, not found by GameObject.Find, no lifecycle calls.</summary>
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			Engine.s_AssetDepth++;
			try
			{
				return build();
			}
			finally
			{
				Engine.s_AssetDepth--;
			}
		}

		public static void LoadScene(string name) { Engine.LoadScene(name); }

		public static void LoadScene(int index) { Engine.LoadScene(index); }

		/// <summary>One frame; the clock then advances by Time.deltaTime.</summary>
		public static void Step() { Engine.Step(); }

		/// <summary>Steps (at least once) until nothing is pending or maxSeconds of simulated time have passed.</summary>
		public static void RunUntilIdle(float maxSeconds = 120f)
		{
			double end = Engine.s_Time + maxSeconds - Engine.Epsilon;
			do
				Engine.Step();
			while (Engine.Pending() && Engine.s_Time < end);
		}

		/// <summary>Steps for that many simulated seconds.</summary>
		public static void Run(float seconds)
		{
			double end = Engine.s_Time + seconds - Engine.Epsilon;
			while (Engine.s_Time < end)
				Engine.Step();
		}

		/// <summary>Input.GetKeyDown/GetKey give true for key during the next frame only; pressed again before each frame, the key is held.</summary>
		public static void PressKey(KeyCode key) { Engine.s_PendingKeys.Add(key); }

		/// <summary>GUI.Button/GUILayout.Button with that label give true during the next frame's OnGUI.</summary>
		public static void PressButton(string label) { Engine.s_PendingButtons.Add(label); }

		/// <summary>Debug.LogError/LogException calls plus exceptions caught from messages, callbacks and coroutines.</summary>
		public static int ErrorCount { get { return Engine.s_Errors.Count; } }

		public static List<string> Errors { get { return Engine.s_Errors; } }

		public static void SetReachability(NetworkReachability reachability) { Application.s_Reachability = reachability; }
	}
}
