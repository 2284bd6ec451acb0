// Stand-in for UnityEngine.Application, Time, Debug, Screen and SystemInfo (the engine is not in the repository).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		static int frameRate = -1;

		/// <summary>
		/// platform is fixed at Android, isEditor at false and isMobilePlatform at true here,
		/// whatever machine runs the code, and internetReachability is always the local network;
		/// Unity reports the real runtime and connection.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string loadedLevelName { get { return EngineHost.CurrentLevel; } }
		public static bool isLoadingLevel { get { return EngineHost.LoadPending; } }
		public static string dataPath { get { return Folder("data"); } }
		public static string streamingAssetsPath { get { return Folder("streaming"); } }
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }

		public static int targetFrameRate
		{
			get { return frameRate; }
			set { frameRate = value; }
		}

		static string Folder(string name)
		{
			string path = Path.Combine(EngineHost.DataPath, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static void LoadLevel(string name) { EngineHost.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { EngineHost.QueueLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.QueueLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.QueueLoad(name, true); }

		public static void OpenURL(string url) { EngineHost.OpenURL(url); }

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			Debug.Log("Application.Quit");
		}
	}

	public static class Time
	{
		static float timeValue, unscaledValue;

		public static float time { get { return timeValue; } }
		public static float unscaledTime { get { return unscaledValue; } }
		public static float realtimeSinceStartup { get { return unscaledValue; } }
		public static float timeSinceLevelLoad { get { return timeValue - levelLoadTime; } }
		public static float deltaTime { get { return frameDuration * timeScale; } }
		public static float unscaledDeltaTime { get { return frameDuration; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static float levelLoadTime;

		// 1 / Application.targetFrameRate (30 when unset).
		internal static float frameDuration
		{
			get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); }
		}

		/// <summary>
		/// Each call moves time by one fixed frame step, not by the wall clock as in Unity; at
		/// targetFrameRate 60 and timeScale 0.5, time gains about 0.0083 and unscaled time about
		/// 0.0167. realtimeSinceStartup is that unscaled total.
		/// </summary>
		internal static void Advance()
		{
			timeValue += deltaTime;
			unscaledValue += frameDuration;
			frameCount++;
		}

		internal static void Reset()
		{
			timeValue = unscaledValue = levelLoadTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		static void Write(string kind, object message)
		{
			Console.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " | "));
		}

		public static void Log(object message) { Write("Log", message); }
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogException(Exception exception) { Write("Exception", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception); }
		public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Screen
	{
		/// <summary>
		/// width and height can be set here and start at 640 by 1136, and dpi is fixed at 320; in
		/// Unity these are read-only and come from the display.
		/// </summary>
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		// A stable id per data folder, as a device keeps its own.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(EngineHost.DataPath, "device-id");
				if (!File.Exists(file))
				{
					Directory.CreateDirectory(EngineHost.DataPath);
					File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(file).Trim();
			}
		}

		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}

	public enum FogMode
	{
		Linear = 1, Exponential = 2, ExponentialSquared = 3
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; }
	}

	public enum FullScreenMovieControlMode
	{
		Full, Minimal, CancelOnInput, Hidden
	}

	public static class Handheld
	{
		// No video here: the movie "plays" and ends at once.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("PlayFullScreenMovie: " + path + " (" + controlMode + ")");
			return true;
		}

		public static bool PlayFullScreenMovie(string path)
		{
			return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full);
		}

		public static void Vibrate() { }
	}

	public enum TouchScreenKeyboardType
	{
		Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress
	}

	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard current;

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }
		public static bool hideInput { get; set; }
		public static bool visible { get { return current != null && current.active; } }

		/// <summary>
		/// No keyboard appears: text stays as given until the caller changes it, and done and
		/// wasCanceled stay false unless set.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			current = new TouchScreenKeyboard { text = text, active = true };
			return current;
		}
	}
}
