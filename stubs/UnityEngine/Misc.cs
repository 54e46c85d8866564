// Stand-in for the Unity engine API that the game's scripts call (written from those calls; not Unity's code).
// Time, Input, Screen, PlayerPrefs, Application, Debug, look and sound as plain state, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD;
		static float scale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get { return (float)timeD; } }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		internal static void Advance(float frameTime)
		{
			unscaledDeltaTime = frameTime;
			deltaTime = frameTime * scale;
			timeD += deltaTime;
		}
		internal static void Reset() { timeD = 0; scale = 1f; deltaTime = unscaledDeltaTime = 0f; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static bool heldNext, held;
		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled { get; set; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// Only button 0 is ever reported held here; any other button gives false, while Unity
		/// reports the other mouse buttons too.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }

		public static void SimulateKeyDown(KeyCode key) { pressed.Add(key); }
		public static void SimulateMouse(Vector3 position, bool buttonHeld) { mousePosition = position; heldNext = buttonHeld; }

		internal static void BeginFrame()
		{
			down.UnionWith(pressed);
			pressed.Clear();
			held = heldNext;
		}
		internal static void EndFrame() { down.Clear(); }
		internal static void Reset()
		{
			pressed.Clear(); down.Clear(); heldNext = held = false;
			mousePosition = Vector3.zero; multiTouchEnabled = false;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Plain fields with fixed starting values here, unlike Unity, where width and height are
		/// read-only and follow the real window size.
		/// </summary>
		public static int width = 1280;
		public static int height = 768;
	}

	public static class PlayerPrefs
	{
		public static string FilePath;
		static readonly Dictionary<string, string> values = new Dictionary<string, string>(); // "i:5", "f:0.5", "s:text"

		static string Get(string key, char type)
		{
			string v;
			return values.TryGetValue(key, out v) && v.Length >= 2 && v[0] == type ? v.Substring(2) : null;
		}
		/// <summary>
		/// Every set writes the whole file at once here (when FilePath is set), while Unity keeps
		/// changes in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, char type, string value) { values[key] = type + ":" + value; Save(); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, 'f');
			return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
		public static void DeleteAll() { values.Clear(); Save(); }

		// File: one "key<TAB>type:value" a line, with \\, \t, \n escaped; written to a temp file, then moved over.
		public static void Save()
		{
			if (FilePath == null) return;
			var sb = new StringBuilder();
			foreach (var kv in values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			string tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, sb.ToString());
			File.Move(tmp, FilePath, true);
		}

		public static void Load()
		{
			if (FilePath == null) return;
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public static class Application
	{
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			EngineHost.RequestLoad(name, op);
			return op;
		}
	}

	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
	}

	public class Sprite : Object { }

	public class Renderer : Component { public bool enabled = true; }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// Play only raises a flag that nothing clears but Pause or Stop, so isPlaying stays true;
		/// in Unity it turns false once the clip ends.
		/// </summary>
		public void Play() { playing = true; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }
	}

	public class Animator : Behaviour
	{
		// no animation is played here
		public void SetBool(string name, bool value) { }
		public void SetTrigger(string name) { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float farClipPlane = 1000f;
		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
		/// <summary>
		/// Treats the camera as orthographic and unrotated around its position, with the given z
		/// added unchanged; Unity applies the camera's full projection and rotation.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward); }
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	// Any address answers a blank 64x64 picture, at once (no network here).
	public class WWW
	{
		public bool isDone { get { return true; } }
		public Texture2D texture { get; private set; }
		public WWW(string url) { texture = new Texture2D(64, 64) { name = url ?? "" }; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The limits are dropped here; Unity keeps them in the attribute's min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
}
