// Stand-in for Unity's engine (UnityEngine): Resources.Load of the prefabs the host registers, else blank placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>
		/// The prefab registered under path when it is of the type asked for; else a blank asset made
		/// once per name: an AudioClip when a clip is asked for, an empty GameObject otherwise
		/// (null for any other type).
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found;
			if (Engine.s_Prefabs.TryGetValue(path, out found) && systemTypeInstance.IsInstanceOfType(found))
				return found;
			bool clip = systemTypeInstance == typeof(AudioClip);
			if (!clip && !systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
				return null;
			string key = (clip ? "clip:" : "object:") + path;
			if (!s_Placeholders.TryGetValue(key, out found))
			{
				if (clip)
					found = new AudioClip();
				else
				{
					Engine.s_AssetDepth++;
					try
					{
						found = new GameObject();
					}
					finally
					{
						Engine.s_AssetDepth--;
					}
				}
				found.name = path.Substring(path.LastIndexOf('/') + 1);
				s_Placeholders[key] = found;
			}
			return found;
		}
	}
}
