// Stand-in for the Unity engine: animations, particles, text meshes, GUI textures and scriptable objects, which keep what is set.
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		float seconds;

		/// <summary>The host's (not Unity's): a clip of that length in seconds.</summary>
		public AnimationClip(float length) { seconds = length; }

		public float length { get { return seconds; } }
	}

	/// <summary>Plays its clip by the clock: until the clip's length has passed, or for ever when it loops.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float start;

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null) return false;
				return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || Time.time < start + clip.length;
			}
		}

		/// <summary>Plays the default clip; false when there is none.</summary>
		public bool Play()
		{
			if (clip == null) return false;
			playing = true;
			start = Time.time;
			return true;
		}
		public void Stop() { playing = false; }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool enableEmission = true;
		[System.NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public class ScriptableObject : Object { }
}
