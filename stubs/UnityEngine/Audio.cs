// Stands in for the engine (UnityEngine): audio without sound. A clip knows its length from its WAV
// header; a source plays for that long by the game's clock (Time.time), or on and on when looping.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private float	m_Length;

		private AudioClip(string name, float length)
		{
			this.name = name;
			m_Length  = length;
		}

		public float length { get { return m_Length; } }

		/** a clip from WAV file data (RIFF/WAVE with fmt and data chunks), or null for other data */
		internal static AudioClip fromWav(string name, byte[] data)
		{
			if (data.Length < 12 || !tag(data, 0, "RIFF") || !tag(data, 8, "WAVE"))
				return null;

			int frequency = 0, blockAlign = 0;
			int pos = 12;
			while (pos + 8 <= data.Length)
			{
				int size = BitConverter.ToInt32(data, pos + 4);
				if (tag(data, pos, "fmt ") && pos + 24 <= data.Length)
				{
					frequency  = BitConverter.ToInt32(data, pos + 12);
					blockAlign = BitConverter.ToInt16(data, pos + 20);
				}
				else if (tag(data, pos, "data"))
				{
					if (blockAlign <= 0)
						return null;
					// a short file counts only the bytes it has
					int bytes = Math.Min(size, data.Length - pos - 8);
					int samples = bytes / blockAlign;
					return new AudioClip(name, frequency > 0 ? (float)samples / frequency : 0);
				}
				pos += 8 + size + (size & 1);
			}
			return null;
		}

		private static bool tag(byte[] data, int pos, string id)
		{
			for (int i = 0; i < 4; i++)
				if (data[pos + i] != id[i])
					return false;
			return true;
		}
	}

	public enum AudioVelocityUpdateMode
	{
		Auto,
		Fixed,
	}

	public class AudioSource : Behaviour
	{
		private AudioClip	m_Clip;
		private bool		playing;
		private bool		paused;
		private float		startTime;		// Time.time at which the clip would have begun
		private float		pausedAt;		// play position at Pause

		public float					volume               = 1;
		public bool						loop;
		public float					dopplerLevel         = 1;
		public AudioVelocityUpdateMode	velocityUpdateMode   = AudioVelocityUpdateMode.Auto;
		public float					minDistance          = 1;
		public float					maxDistance          = 500;
		public bool						ignoreListenerVolume;

		/** a new clip stops the source */
		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (value != m_Clip)
					Stop();
				m_Clip = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!playing)
					return false;
				if (loop)
					return true;
				if (Time.time - startTime < m_Clip.length)
					return true;
				playing = false;
				return false;
			}
		}

		/** play position in seconds */
		public float time
		{
			get
			{
				if (paused)
					return pausedAt;
				if (!isPlaying)
					return 0;
				float t = Time.time - startTime;
				return m_Clip.length > 0 ? t % m_Clip.length : 0;
			}
		}

		/** plays the clip from the start, or on from where Pause left it */
		public void Play()
		{
			if (m_Clip == null)
				return;
			startTime = paused ? Time.time - pausedAt : Time.time;
			paused    = false;
			playing   = true;
		}

		public void Stop()
		{
			playing = false;
			paused  = false;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			pausedAt = time;
			paused   = true;
			playing  = false;
		}
	}
}
