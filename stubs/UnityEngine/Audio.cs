// Stand-in for Unity's audio: AudioSource, AudioClip. No sound is made; a playing source's
// time advances with the simulated clock and stops at the clip's length (WAV header) unless it loops.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AudioClipLoadType { DecompressOnLoad }

	public partial class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;

		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }

		// A clip from the bytes of a WAV file: format and length from the RIFF "fmt " and "data" chunks.
		// Bytes that are no WAV give an empty clip.
		public static AudioClip FromWav(string name, byte[] bytes)
		{
			var clip = new AudioClip(name);
			if (bytes == null || bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
				return clip;
			int pos = 12, blockAlign = 0;
			while (pos + 8 <= bytes.Length)
			{
				string id = Encoding.ASCII.GetString(bytes, pos, 4);
				int size = BitConverter.ToInt32(bytes, pos + 4);
				int body = pos + 8;
				if (id == "fmt " && body + 16 <= bytes.Length)
				{
					clip.frequency = BitConverter.ToInt32(bytes, body + 4);
					blockAlign = BitConverter.ToInt16(bytes, body + 12);
				}
				else if (id == "data")
				{
					int len = Math.Min(size < 0 ? int.MaxValue : size, bytes.Length - body);
					if (blockAlign > 0) clip.samples = len / blockAlign;
					break;
				}
				if (size < 0) break;
				pos = body + size + (size & 1);
			}
			return clip;
		}
	}

	public partial class AudioSource : Behaviour
	{
		AudioClip _clip;
		float _time;
		bool paused;
		public AudioClip clip { get => _clip; set { if (_clip != value) { Stop(); _clip = value; } } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public float time
		{
			get => _time;
			set => _time = _clip == null ? 0f : Mathf.Clamp(value, 0f, _clip.length);
		}

		static readonly List<AudioSource> playing = new List<AudioSource>();

		public void Play()
		{
			if (isPlaying || paused) _time = 0f;
			paused = false;
			if (_clip == null) { Debug.LogWarning("AudioSource " + name + ": Play with no clip"); return; }
			isPlaying = true;
			Track();
		}

		public void Stop() { isPlaying = false; paused = false; _time = 0f; }

		public void Pause()
		{
			if (isPlaying) { isPlaying = false; paused = true; }
		}

		public void UnPause()
		{
			if (paused) { paused = false; isPlaying = true; Track(); }
		}

		// A one-shot overlaps whatever plays; nothing is heard, so there is nothing to keep.
		public void PlayOneShot(AudioClip clip) { }

		void Track()
		{
			if (!playing.Contains(this)) playing.Add(this);
			Engine.Ticked -= Tick;
			Engine.Ticked += Tick;
		}

		// Once per frame: every playing source moves on by the frame's time at its pitch.
		static void Tick()
		{
			for (int i = playing.Count - 1; i >= 0; i--)
			{
				var s = playing[i];
				if (s == null || !s.isPlaying) { playing.RemoveAt(i); continue; }
				if (!s.isActiveAndEnabled) continue;
				float len = s._clip == null ? 0f : s._clip.length;
				float t = s._time + Time.deltaTime * s.pitch;
				if (t >= len)
				{
					if (s.loop && len > 0f) t %= len;
					else if (s.loop) t = 0f;
					else { s.isPlaying = false; t = 0f; playing.RemoveAt(i); }
				}
				s._time = t;
			}
		}
	}
}
