// Stand-in for Unity's audio device: clips read from WAV files, sources that print one line per sound they start.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		internal string path;

		internal static AudioClip FromWav(string path, byte[] data)
		{
			int rate = BitConverter.ToInt32(data, 24), bytesPerSecond = BitConverter.ToInt32(data, 28);
			int dataSize = BitConverter.ToInt32(data, 40);
			return new AudioClip { name = System.IO.Path.GetFileName(path), path = path, length = rate > 0 ? dataSize / (float)bytesPerSecond : 0 };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		bool m_Playing;
		float m_StartTime;

		public bool isPlaying => m_Playing && clip && (loop || Time.time - m_StartTime < clip.length);

		public void Play()
		{
			if (!clip) return;
			m_Playing = true;
			m_StartTime = Time.time;
			Engine.Print("sound: " + clip.path);
		}

		public void Stop() => m_Playing = false;

		/// <summary>
		/// volumeScale is ignored here, while Unity scales the one-shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
		{
			if (oneShot) Engine.Print("sound: " + oneShot.path);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}
}
