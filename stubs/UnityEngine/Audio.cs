// Stand-in for Unity's engine (UnityEngine): audio sources and clips (bookkeeping; nothing is heard).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public AudioClip() { name = ""; }

		public float length { get { return 0f; } }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }

		public void Stop() { isPlaying = false; }

		/// <summary>Fire and forget: clips are empty here, so nothing keeps playing.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

		internal override void CopyFrom(Component source)
		{
			base.CopyFrom(source);
			clip = ((AudioSource)source).clip;
			volume = ((AudioSource)source).volume;
		}
	}
}
