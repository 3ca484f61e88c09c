// Stand-in for the rest of the engine the scripts touch: audio (nothing is heard, a source remembers
// what it played), cameras, lines, particles, shader keywords, meshes, textures, GUI (draws
// nothing), the screen, the log, the application, the phone, saved preferences and input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name = "clip", float length = 1) { this.name = name; this.length = length; }
		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, isPlaying;
		public List<AudioClip> played = new List<AudioClip>();
		/// <summary>
		/// Nothing ends playback, so isPlaying stays true until Stop, whereas Unity clears it when
		/// a clip that does not loop finishes.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
			played.Add(clip);
		}
		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
		// A pinhole camera at the transform: (0.5, 0.5) looks straight ahead.
		public Ray ViewportPointToRay(Vector3 p)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
			Vector3 d = new Vector3((p.x - 0.5f) * 2 * h * aspect, (p.y - 0.5f) * 2 * h, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class LineRenderer : Component
	{
		public bool enabled = true;
		Vector3[] points = new Vector3[0];
		public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
		public void SetVertexCount(int count) { positionCount = count; }
		/// <summary>
		/// Both widths are ignored, unlike Unity, where they become the line's start and end width.
		/// </summary>
		public void SetWidth(float start, float end) { }
		public void SetPosition(int index, Vector3 position) { if (index < points.Length) points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
	}

	public class ParticleSystem : Component
	{
		public struct EmissionModule
		{
			internal ParticleSystem system;
			public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
		}
		/// <summary>
		/// Emission starts off here, while a new Unity particle system has emission enabled.
		/// </summary>
		bool emitting;
		public bool isPlaying { get; private set; }
		public EmissionModule emission { get { return new EmissionModule { system = this }; } }
		public void Play() { isPlaying = true; }
	}

	public static class Shader
	{
		static HashSet<string> keywords = new HashSet<string>();
		public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
	}

	// Reading vertices or normals gives a copy, as in the engine.
	public class Mesh : Object
	{
		Vector3[] v = new Vector3[0], n = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])v.Clone(); } set { v = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])n.Clone(); } set { n = (Vector3[])value.Clone(); } }
	}

	public class Texture : Object { }
	public class Sprite : Object { }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		public static void Label(Rect position, string text) { }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable sizes; Unity's Screen.width and height are read-only and report the
		/// actual window.
		/// </summary>
		public static int width = 1920, height = 1080;
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static void Write(object message, LogType type)
		{
			if (type == LogType.Error || type == LogType.Exception)
				Console.Error.WriteLine(type + ": " + message);
			Application.Log(string.Empty + message, type);
		}
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception exception) { Write(exception, LogType.Exception); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// The stack trace argument is always empty here, unlike Unity, which can pass the call
		/// stack.
		/// </summary>
		internal static void Log(string message, LogType type) { if (logMessageReceived != null) logMessageReceived(message, "", type); }

		// Nothing is opened or closed: the request is recorded and printed.
		public static string openedURL;
		public static bool quitRequested;
		public static void OpenURL(string url)
		{
			openedURL = url;
			Console.WriteLine("(opens " + url + ")");
		}
		public static void Quit()
		{
			quitRequested = true;
			Console.WriteLine("(application quit requested)");
		}
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	// Values by key in a plain text file in the working folder, read at first use and written by
	// Save and when the program ends.
	public static class PlayerPrefs
	{
		const string File = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (System.IO.File.Exists(File))
						foreach (string[] line in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(l => l.Length == 3))
							values[line[0]] = line[1] == "int" ? int.Parse(line[2]) : line[1] == "float" ? float.Parse(line[2], CultureInfo.InvariantCulture) : (object)line[2];
					AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static IEnumerable<string> keys { get { return Values.Keys.OrderBy(k => k, StringComparer.Ordinal); } }
		public static void Save()
		{
			System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}
	}

	public enum KeyCode { None, Space, Escape, Alpha1, Alpha2, C, E, G, R, S, W, X, LeftShift }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static KeyCode[] keys = new KeyCode[0];
		public static Touch[] touches { get; private set; } = new Touch[0];

		// Host entry point: the keys pressed and the touches of the next frame.
		public static void Set(KeyCode[] pressed, Touch[] current)
		{
			keys = pressed;
			touches = current;
		}
		/// <summary>
		/// GetKeyDown answers as GetKey does, true in every frame the key is in the set, whereas
		/// Unity's GetKeyDown is true only in the frame the key goes down; GetMouseButton is always
		/// false.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return false; }
	}
}
