// Stand-in for the Unity engine: audio sources, clips, the listener and its chorus; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float seconds;

		public float length { get { return seconds; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, seconds = lengthSamples / (float)frequency };
		}
	}

	/// <summary>
	/// Plays by the clock: a sound plays from its start until its clip's length has passed (Time.time), or for ever when it loops.
	/// With playOnAwake, on by default, a source with a clip starts playing when its object awakes.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		[System.NonSerialized] internal bool awoken;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float start, oneShotsEnd = float.NegativeInfinity;

		public bool isPlaying
		{
			get
			{
				float t = Time.time;
				if (t < oneShotsEnd) return true;
				return playing && clip != null && t >= start && (loop || t < start + clip.length);
			}
		}

		internal void Awake()
		{
			awoken = true;
			if (playOnAwake && clip != null) Play();
		}

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay)
		{
			playing = true;
			start = Time.time + delay;
		}
		public void Stop()
		{
			playing = false;
			oneShotsEnd = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) oneShotsEnd = Mathf.Max(oneShotsEnd, Time.time + clip.length);
		}

		/// <summary>Plays the clip on a new object "One shot audio" at the position, destroyed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length);
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioChorusFilter : Behaviour
	{
		public float dryMix = 0.5f, wetMix1 = 0.5f, wetMix2 = 0.5f, wetMix3 = 0.5f;
		public float delay = 40f, rate = 0.8f, depth = 0.03f;
	}
}
