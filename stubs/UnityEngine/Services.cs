// Stand-in for Unity 3.x's static services, written from the game's call sites: Time (a fixed 1/30 s
// step), Input (set by the start from typed commands), Screen, PlayerPrefs (kept in a file), Application,
// Resources (text files beside the assembly), WWW (fetched in the background) and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public const float step = 1f / 30f;
		private static int frames;

		public static float deltaTime
		{
			get { return step; }
		}

		public static float time
		{
			get { return frames * step; }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		internal static void Advance()
		{
			frames++;
		}

		internal static void Reset()
		{
			frames = 0;
		}
	}

	public enum KeyCode
	{
		None,
		Space,
		Escape,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		RightControl,
		LeftControl,
		JoystickButton0,
		JoystickButton1,
		JoystickButton2
	}

	/// <summary>What the start sets from typed commands; GetKeyDown is true on the first frame a key is held.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		private static bool mouseHeld;

		public static Vector3 acceleration;
		public static Vector3 mousePosition;
		public static int touchCount;

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key))
			{
				down.Add(key);
			}
			else if (!pressed)
			{
				held.Remove(key);
			}
		}

		/// <summary>A finger on the screen at x, seen as mouse button 0 as on a phone; a negative x lifts it.</summary>
		public static void SetTouch(float x)
		{
			mouseHeld = x >= 0;
			touchCount = mouseHeld ? 1 : 0;
			if (mouseHeld)
			{
				mousePosition = new Vector3(x, Screen.height * 0.5f, 0);
			}
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			mouseHeld = false;
			touchCount = 0;
			acceleration = Vector3.zero;
			mousePosition = Vector3.zero;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>A phone's landscape screen.</summary>
	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
		public static int sleepTimeout;
	}

	/// <summary>
	/// Kept in the file named by the PLAYERPREFS_FILE environment variable (default: playerprefs.txt in
	/// the working folder), one "key=value" a line, written on every change.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				return string.IsNullOrEmpty(path) ? "playerprefs.txt" : path;
			}
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int split = line.IndexOf('=');
							if (split > 0)
							{
								values[line.Substring(0, split)] = line.Substring(split + 1);
							}
						}
					}
				}
				return values;
			}
		}

		internal static void Reload()
		{
			values = null;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			int result;
			return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values)
			{
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(FilePath, lines);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		OSXDashboardPlayer,
		WindowsWebPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android
	}

	public static class Application
	{
		/// <summary>Android, the game's own platform; tests alone may set another.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static bool isEditor
		{
			get { return false; }
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			Engine.LoadScene(levelName);
			AsyncOperation operation = new AsyncOperation();
			operation.isDone = true;
			return operation;
		}

		public static void LoadLevel(string levelName)
		{
			Engine.LoadScene(levelName);
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("Application.OpenURL " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Engine.quitRequested = true;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Loads src/Resources/&lt;path&gt;.txt as copied beside the assembly.</summary>
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file))
			{
				return null;
			}
			TextAsset asset = new TextAsset();
			asset.name = Path.GetFileName(path);
			asset.text = File.ReadAllText(file);
			return asset;
		}
	}

	/// <summary>Fetches file:// and http:// addresses in the background.</summary>
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly Task<string> fetch;

		public WWW(string url)
		{
			fetch = Task.Run(() =>
			{
				Uri uri = new Uri(url);
				return uri.IsFile ? File.ReadAllText(uri.LocalPath) : client.GetStringAsync(uri).Result;
			});
		}

		public bool isDone
		{
			get { return fetch.IsCompleted; }
		}

		public string error
		{
			get { return fetch.IsFaulted ? fetch.Exception.InnerException.Message : null; }
		}

		public string text
		{
			get { return fetch.IsCompletedSuccessfully ? fetch.Result : ""; }
		}
	}

	/// <summary>Log and warning lines go to standard output, errors to standard error.</summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
