// Stand-in for the Unity engine (UnityEngine.dll), which can't run here: the components and assets
// the game's scripts call. Nothing is drawn and no sound is played; each keeps its plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class Texture : Object
	{
	}

	public class MovieTexture : Texture
	{
		public bool loop;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}
	}

	public class Mesh : Object
	{
		Vector3[] points = new Vector3[0];

		// Handed out and taken in as copies, as Unity does.
		public Vector3[] vertices {
			get { return (Vector3[])points.Clone(); }
			set { points = (Vector3[])value.Clone(); }
		}

		// Nothing is culled here, so there are no bounds to keep.
		public void RecalculateBounds()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class GUIText : Component
	{
		public string text = "";
	}

	public enum PlayMode
	{
		StopSameLayer,
		StopAll
	}

	/// <summary>
	/// A placeholder clip: a name and a length in seconds.
	/// </summary>
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float length => clip.length;
	}

	public class Animation : Component
	{
		public AnimationClip clip;
		public AnimationState playing;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : null;

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { clip = clip };
		}

		// Plays the default clip.
		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			playing = this[animation];
			return playing != null;
		}

		public void Stop()
		{
			playing = null;
		}
	}

	public class AudioClip : Object
	{
		float[] data;
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => samples / (float)frequency;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}

		// Reads interleaved samples from offsetSamples on; reads past the end give zeros.
		public bool GetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			for (int i = 0; i < data.Length; i++)
				data[i] = start + i < this.data.Length ? this.data[start + i] : 0;
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			Array.Copy(data, 0, this.data, start, Math.Min(data.Length, this.data.Length - start));
			return true;
		}
	}

	/// <summary>
	/// Plays nothing aloud: a clip counts as playing from Play until its length has passed in game
	/// time, at the source's pitch.
	/// </summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public float pan;
		public bool mute;
		bool playing;
		float played;
		float checkedAt;
		float pitchValue = 1;

		public float pitch {
			get { return pitchValue; }
			set {
				Advance();
				pitchValue = value;
			}
		}

		public bool isPlaying {
			get {
				Advance();
				return playing && clip != null && played < clip.length;
			}
		}

		public void Play()
		{
			playing = true;
			played = 0;
			checkedAt = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}

		void Advance()
		{
			played += (Time.time - checkedAt) * Math.Abs(pitchValue);
			checkedAt = Time.time;
		}
	}
}
