// Stand-in for Unity's platform classes: Application (an Android player, not the editor),
// PlayerPrefs (a file under the data folder), Screen, Input (no touches unless the host
// gives one), SystemInfo, Random, Handheld, Caching and AndroidJavaObject (no Java VM: each call is
// kept in AndroidJavaObject.Calls and reaches no plugin).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string s_dataPath;

		/// <summary>The folder that holds PlayerPrefs and persistentDataPath; the host may point it elsewhere.</summary>
		public static string DataRoot
		{
			get { return s_dataPath ?? (s_dataPath = Path.Combine(Path.GetTempPath(), "Quavibex")); }
			set { s_dataPath = value; PlayerPrefs.Reload(); }
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { var p = Path.Combine(DataRoot, "persistent"); Directory.CreateDirectory(p); return p; } }
		public static string temporaryCachePath { get { var p = Path.Combine(DataRoot, "cache"); Directory.CreateDirectory(p); return p; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string bundleIdentifier { get { return "com.quavibex.app"; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// <summary>URLs the game asked the device to open (a browser is not started).</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
		public static void ExternalEval(string script) { }
		/// <summary>A call to the web page's JavaScript (a WebGL build's page; none is here): it is logged.</summary>
		public static void ExternalCall(string functionName, params object[] args) { Debug.Log("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")"); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string FilePath { get { Directory.CreateDirectory(Application.DataRoot); return Path.Combine(Application.DataRoot, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get {
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, string>();
				if (File.Exists(FilePath)) {
					foreach (var line in File.ReadAllLines(FilePath)) {
						var i = line.IndexOf('\t');
						if (i > 0) s_values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
					}
				}
				return s_values;
			}
		}
		internal static void Reload() { s_values = null; }
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
		// Unity writes the values to disk when the player quits; here each change is written at once.
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}
	}

	public static class Screen
	{
		public static int width { get { return 1136; } }
		public static int height { get { return 640; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

	public static class Input
	{
		// A press the host made (Frames.Press): down on the next frame, up on the one after.
		internal static int s_downFrame = -1;
		// A key the host pressed (Frames.PressKey), held during the next frame.
		internal static KeyCode s_key;
		internal static int s_keyFrame = -1;
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index", "Index out of bounds."); }
		public static bool GetMouseButton(int button) { return button == 0 && Frames.FrameCount == s_downFrame; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Frames.FrameCount == s_downFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Frames.FrameCount == s_downFrame + 1; }
		public static bool GetKey(KeyCode key) { return key == s_key && Frames.FrameCount == s_keyFrame; }
		public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
		public static float GetAxis(string name) { return 0f; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Quavibex Player"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static string processorType { get { return "stand-in"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "none"; } }
	}

	public static class Random
	{
		static System.Random s_random = new System.Random(1);
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public static class Handheld
	{
		// The player pauses while the movie plays (not drawn: it ends at once), so every script hears
		// OnApplicationPause(true) and then OnApplicationPause(false).
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("PlayFullScreenMovie " + path);
			Pause(true);
			Pause(false);
			return true;
		}
		static void Pause(bool paused)
		{
			foreach (var script in Object.FindObjectsOfType<MonoBehaviour>()) {
				var m = Messages.Find(script.GetType(), "OnApplicationPause", 1);
				if (m != null && script.isActiveAndEnabled) Messages.Call(script, m, new object[] { paused });
			}
		}
	}

	public class AndroidJavaObject
	{
		/// <summary>Every call made through an AndroidJavaObject, as "class.method(arg, ...)".</summary>
		public static readonly List<string> Calls = new List<string>();

		readonly string m_className;

		public AndroidJavaObject(string className, params object[] args) { m_className = className; }

		public void Call(string methodName, params object[] args)
		{
			Calls.Add(m_className + "." + methodName + "(" + string.Join(", ", args.Select(a => Convert.ToString(a))) + ")");
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache()
		{
			var p = Path.Combine(Application.DataRoot, "cache");
			if (Directory.Exists(p)) Directory.Delete(p, true);
			return true;
		}
	}
}
