// Stand-in for UnityEngine's services and plain state holders: Debug, Application, PlayerPrefs, Screen, Resources, assets, Animator, CanvasGroup, SceneManager, Analytics, EventSystems.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>To the console (thread-safe).</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		static string sDataPath;

		/// <summary>A setting; by default a folder under the temp dir. Created when read.</summary>
		public static string persistentDataPath
		{
			get
			{
				string lPath = sDataPath ?? Path.Combine(Path.GetTempPath(), "engine-standin", "persistent");
				Directory.CreateDirectory(lPath);
				return lPath;
			}
			set { sDataPath = value; }
		}

		public static bool runInBackground;
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath (written on every change and on Save).</summary>
	public static class PlayerPrefs
	{
		static readonly object sLock = new object();
		static Dictionary<string, string[]> sValues;
		static string sLoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string[]> Values()
		{
			string lPath = FilePath;
			if (sLoadedFrom != lPath)
			{
				sLoadedFrom = lPath;
				sValues = File.Exists(lPath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(lPath)) : new Dictionary<string, string[]>();
			}
			return sValues;
		}

		static string Get(string pKey, string pType)
		{
			lock (sLock)
			{
				string[] lEntry;
				return Values().TryGetValue(pKey, out lEntry) && lEntry[0] == pType ? lEntry[1] : null;
			}
		}

		static void Set(string pKey, string pType, string pValue)
		{
			lock (sLock)
			{
				Values()[pKey] = new[] { pType, pValue };
				// Unity keeps changes in memory until Save or until the application quits; this
				// stub writes the whole file here on each Set.
				Save();
			}
		}

		public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v); }
		public static void SetInt(string key, int value) { Set(key, "int", value.ToString()); }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "float");
			return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

		public static void Save()
		{
			lock (sLock) File.WriteAllText(FilePath, JsonSerializer.Serialize(Values()));
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class ScreenCapture
	{
		/// <summary>
		/// Writes no file, unlike Unity, which saves a PNG screenshot to the given path.
		/// </summary>
		public static void CaptureScreenshot(string filename) { Debug.Log("ScreenCapture: no screen to capture, " + filename + " not written"); }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class Resources
	{
		/// <summary>A setting: the folder the game's resources are read from.</summary>
		public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>A TextAsset of the file at path (name without extension) under RootPath, or null.</summary>
		public static Object Load(string path)
		{
			foreach (string lFile in Files(Path.GetDirectoryName(path)))
				if (Path.GetFileNameWithoutExtension(lFile) == Path.GetFileName(path))
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(lFile) };
			return null;
		}

		/// <summary>One asset per file in the folder RootPath/path: a blank Sprite, or a TextAsset with the file's text.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> lList = new List<T>();
			foreach (string lFile in Files(path))
			{
				// Any type other than TextAsset becomes a blank Sprite, unlike Unity, which loads
				// the asset stored in the file and returns only those of type T.
				Object lAsset = typeof(T) == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(lFile) } : (Object)new Sprite();
				lAsset.name = Path.GetFileNameWithoutExtension(lFile);
				if (lAsset is T lFound) lList.Add(lFound);
			}
			return lList.ToArray();
		}

		static string[] Files(string pFolder)
		{
			string lDir = Path.Combine(RootPath, pFolder ?? "");
			if (!Directory.Exists(lDir)) return new string[0];
			string[] lFiles = Directory.GetFiles(lDir);
			Array.Sort(lFiles, StringComparer.Ordinal);
			return lFiles;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			// The rect, pivot and pixelsPerUnit arguments are ignored here, while Unity builds the
			// sprite from them.
			return new Sprite { name = (object)texture == null ? "" : texture.name };
		}
	}

	/// <summary>Colour properties by name; a new material has "_Color" (white).</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> mColors = new Dictionary<string, Color> { { "_Color", Color.white } };

		public Color color { get { return GetColor("_Color"); } }
		public bool HasProperty(string name) { return mColors.ContainsKey(name); }
		public Color GetColor(string name) { Color c; return mColors.TryGetValue(name, out c) ? c : default(Color); }
		public void SetColor(string name, Color value) { mColors[name] = value; }
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Camera : Behaviour { }

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	/// <summary>Parameters kept in dictionaries (no state machine).</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, int> mInts = new Dictionary<string, int>();
		readonly Dictionary<string, bool> mBools = new Dictionary<string, bool>();

		public void SetInteger(string name, int value) { mInts[name] = value; }
		public int GetInteger(string name) { int v; return mInts.TryGetValue(name, out v) ? v : 0; }
		public void SetBool(string name, bool value) { mBools[name] = value; }
	}

	public static class RectTransformUtility
	{
		/// <summary>With no camera (an overlay canvas) the screen point is the world x and y.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return new Vector2(worldPoint.x, worldPoint.y); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Applied at the start of the next EngineLoop.Tick, with the builder registered for the name.</summary>
		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }

		public static Scene GetActiveScene() { return new Scene { name = EngineLoop.sActiveScene }; }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>Logs the event.</summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			// Unity sends the event to its analytics service and returns an AnalyticsResult; this
			// stub returns nothing and only logs the event.
			List<string> lParts = new List<string>();
			if (eventData != null) foreach (KeyValuePair<string, object> lKv in eventData) lParts.Add(lKv.Key + "=" + lKv.Value);
			Debug.Log("Analytics event " + customEventName + ": " + string.Join(", ", lParts));
		}
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>
	/// Empty, unlike Unity's Assert, which holds checks such as IsTrue and AreEqual.
	/// </summary>
	public static class Assert { }
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
