// Stand-in for the Unity engine, not the engine itself: the components, art, UI and scene loading
// that the game's scripts use. Nothing is drawn or heard: a sound that starts is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }
	public class Texture : Object { }

	public class MovieTexture : Texture
	{
		public float duration;
		float? start;
		public void Play() => start = Time.time;
		public bool isPlaying => Time.time < start + duration;
	}

	/// <summary>Only the empty curve is made, and it gives 0 everywhere.</summary>
	public class AnimationCurve
	{
		public float Evaluate(float time) => 0;
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1);
	}

	public class AudioSource : Behaviour
	{
		public void Play() => Console.WriteLine("sound " + name);
		// The delay is in samples at 44100 Hz.
		public void Play(ulong delay) => Engine.Schedule(this, delay / 44100f, Play);
	}

	public class Animator : Behaviour
	{
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => bools[name] = value;
	}

	public class LineRenderer : Behaviour
	{
		Vector3[] positions = new Vector3[0];
		public Color endColor;
		public int numPositions { get => positions.Length; set => Array.Resize(ref positions, value); }
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public void SetPositions(Vector3[] positions) => this.positions = positions;
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	/// <summary>A collider is a circle of size round its offset, turned and moved by its transform.</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		internal virtual float size => 0;
		public Vector3 centre => transform.position + transform.rotation * offset;
	}

	public class EdgeCollider2D : Collider2D { }

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override float size => radius;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Color color = new Color(1, 1, 1);
	}

	public class RawImage : Behaviour
	{
		public Texture texture;
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The scene is changed after the current frame, from the scenes the host registered.</summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.pending = sceneName;
	}
}
