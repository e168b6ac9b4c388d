// Stand-in for Unity's engine (UnityEngine): the engine's random numbers, from one shared generator.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random s_Rng = new System.Random();

		/// <summary>min..max-1; min when max is not above min.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			lock (s_Rng) return s_Rng.Next(min, max);
		}

		/// <summary>min..max, both ends included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>0..1, both ends included.</summary>
		public static float value
		{
			get { lock (s_Rng) return s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
		}
	}
}
