// Stand-in for the rest of the UnityEngine API that the scripts call: values, assets, PlayerPrefs,
// Resources, Application, Screen, Input, Time, Mathf, Debug and AudioListener. What the host sets
// or asks for (the screen, the touches, the time, a level to load, quitting) is held here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public static readonly Vector2 zero = new Vector2(0, 0);

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x; this.y = y; this.width = width; this.height = height;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Font : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Mathf
	{
		public static float Floor(float f) { return MathF.Floor(f); }
		public static int CeilToInt(float f) { return (int)MathF.Ceiling(f); }
		public static float Abs(float f) { return MathF.Abs(f); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = 1f / 60f;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		// The touches of the current frame, set by the host.
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static int GetInt(string key) { return prefs.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key) { return prefs.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}

	// Loads from the Resources folder beside the build: a .png as a Texture2D of the file's own size,
	// an .xml as a TextAsset; a missing path gives null.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".png"))
			{
				byte[] png = File.ReadAllBytes(file + ".png");
				return new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = name };
			}
			if (File.Exists(file + ".xml"))
				return new TextAsset { name = name, text = File.ReadAllText(file + ".xml") };
			return null;
		}

		static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
	}

	public static class Application
	{
		public static bool isEditor;
		// The level a script asked for (a name or a build index), loaded by the host after the frame.
		public static object levelRequested;
		public static bool quitRequested;

		public static void LoadLevel(string name) { Request("LoadLevel", name); }
		public static void LoadLevel(int index) { Request("LoadLevel", index); }
		public static void LoadLevelAsync(string levelName) { Request("LoadLevelAsync", levelName); }

		public static void Quit()
		{
			quitRequested = true;
			Console.WriteLine("[Unity] Quit");
		}

		// No streaming here: every level counts as downloaded and loadable.
		public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
		public static float GetStreamProgressForLevel(string levelName) { return 1; }

		static void Request(string how, object level)
		{
			levelRequested = level;
			Console.WriteLine("[Unity] " + how + " " + level);
		}
	}
}
