// Stand-in for Unity's engine (UnityEngine): Time on the simulated clock, and a fixed Screen.
using System;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Seconds of simulated time at the start of this frame.</summary>
		public static float time { get { return (float)Engine.s_Time; } }
		/// <summary>Fixed 0.02 s per frame.</summary>
		public static float deltaTime { get { return Engine.DeltaTime; } }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}
}
