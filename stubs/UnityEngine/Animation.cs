// Stand-in for Unity's engine (UnityEngine): legacy Animation component and clips (bookkeeping; nothing moves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public AnimationClip() { name = ""; }

		public float length { get; set; }
	}

	/// <summary>Clips by name; Play marks one as playing until Stop.</summary>
	public sealed class Animation : Behaviour
	{
		List<KeyValuePair<string, AnimationClip>> m_Clips = new List<KeyValuePair<string, AnimationClip>>();
		string m_Playing;

		/// <summary>The default clip.</summary>
		public AnimationClip clip { get; set; }
		/// <summary>Kept only; nothing plays on its own here.</summary>
		public bool playAutomatically { get; set; } = true;

		public bool isPlaying { get { return m_Playing != null; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			m_Clips.RemoveAll(c => c.Key == newName);
			m_Clips.Add(new KeyValuePair<string, AnimationClip>(newName, clip));
		}

		public int GetClipCount() { return m_Clips.Count; }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			if (!m_Clips.Exists(c => c.Key == animation))
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			m_Playing = animation;
			return true;
		}

		public void Stop() { m_Playing = null; }

		public bool IsPlaying(string name) { return m_Playing == name; }

		internal override void CopyFrom(Component source)
		{
			base.CopyFrom(source);
			Animation a = (Animation)source;
			m_Clips = new List<KeyValuePair<string, AnimationClip>>(a.m_Clips);
			clip = a.clip;
			playAutomatically = a.playAutomatically;
		}
	}
}
