// Stand-in for Unity's AudioSource and AudioClip (engine stand-in, see README). No sound: a source records what it plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name };
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1;
		[NonSerialized] bool playing, paused;

		/// <summary>Host side: every clip this source was asked to play (Play and PlayOneShot), in order.</summary>
		[NonSerialized] public List<AudioClip> playedClips = new List<AudioClip>();

		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		/// <summary>Kept in 0..1.</summary>
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

		/// <summary>True after Play until Stop or Pause (clips have no real length here).</summary>
		public bool isPlaying => playing && !paused;

		/// <summary>Starts the clip from its beginning, paused or not.</summary>
		public void Play() { playing = true; paused = false; if (m_Clip != null) playedClips.Add(m_Clip); }

		public void PlayOneShot(AudioClip clip) { if (clip != null) playedClips.Add(clip); }

		public void Pause() { if (playing) paused = true; }

		/// <summary>Resumes a paused source only; a stopped one stays stopped.</summary>
		public void UnPause() { paused = false; }
	}
}
