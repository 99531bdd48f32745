// Stand-in for the Unity engine, not the engine itself: vectors, time, input, random numbers,
// PlayerPrefs and Resources, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 right => new Vector3(1, 0);
		public static Vector3 up => new Vector3(0, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		/// <summary>
		/// Prints only x and y; Unity's Vector3 also prints z.
		/// </summary>
		public override string ToString() => $"({x:0.##}, {y:0.##})";
	}

	/// <summary>Turns about z only, the one axis the game uses.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion Euler(float x, float y, float z) => new Quaternion(0, 0, Mathf.Sin(z * Mathf.PI / 360), Mathf.Cos(z * Mathf.PI / 360));
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
		public Vector3 eulerAngles => new Vector3(0, 0, ((float)(Math.Atan2(z, w) * 360 / Math.PI) + 360) % 360);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float cos = q.w * q.w - q.z * q.z, sin = 2 * q.z * q.w;
			return new Vector3(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		// Both ends can come out.
		public static float Range(float min, float max) => min + (max - min) * random.Next(16777217) / 16777216f;
	}

	/// <summary>Scaled time: each frame is 1/60 s times timeScale.</summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { None, Return, Escape, Space, UpArrow, DownArrow, LeftArrow, RightArrow, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public static class Input
	{
		public static bool anyKeyDown => Engine.down.Count > 0;
		public static bool GetKey(KeyCode key) => Engine.held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
		public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
		// "a" is A, "space" Space, "up" the up arrow.
		internal static KeyCode Key(string name) => Enum.TryParse(name, true, out KeyCode key) ? key : Enum.Parse<KeyCode>(name + "Arrow", true);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored here; Unity adds the required component when a script carrying this
		/// attribute is added.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}

	/// <summary>Ints and strings by key, written to the host's file by Save.</summary>
	public static class PlayerPrefs
	{
		static string path;
		static Dictionary<string, object> prefs = new Dictionary<string, object>();

		/// <summary>Reads what was saved to the file, if anything.</summary>
		public static void Load(string file)
		{
			path = file;
			prefs = !File.Exists(file) ? new Dictionary<string, object>() : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
				.ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString());
		}

		/// <summary>
		/// Written only when Save is called; Unity also saves PlayerPrefs when the application
		/// quits.
		/// </summary>
		public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(prefs));
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static int GetInt(string key) => prefs.GetValueOrDefault(key) is int value ? value : 0;
		public static string GetString(string key) => prefs.GetValueOrDefault(key) as string ?? "";
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static void DeleteKey(string key) => prefs.Remove(key);
	}

	public static class Resources
	{
		public static readonly Dictionary<string, Object> items = new Dictionary<string, Object>();
		public static Object Load(string path) => items.GetValueOrDefault(path);
	}
}
