// Stand-in for Unity's engine (UnityEngine): Application (data folder, scene loading, network reachability).
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		internal static int s_LoadedLevel = -1;
		internal static string s_LoadedLevelName = "";
		internal static NetworkReachability s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The GAME_DATA_PATH environment variable, else ./save; the folder is created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "save" : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>This is a player, not the editor.</summary>
		public static bool isEditor { get { return false; } }

		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static NetworkReachability internetReachability { get { return s_Reachability; } }

		/// <summary>Loads a registered scene at the end of the current frame (at once outside a frame).</summary>
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
	}
}
