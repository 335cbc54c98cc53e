// Stand-in for Unity's services around the objects: Time (a simulated clock), Debug (standard output),
// PlayerPrefs (a file in persistentDataPath), Application, Resources (files under the Resources folder),
// scene management, yield instructions, the main Camera and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Gives the simulated unscaled clock that Advance moves, not the real time since startup
		/// as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledTime += step;
			deltaTime = step * timeScale; time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = 0; frameCount = 0; timeScale = 1f; }
	}

	public static partial class Debug
	{
		public static event Action<string> Logged;
		static void Write(string kind, object message)
		{
			var line = kind + (message == null ? "Null" : message.ToString());
			Console.WriteLine(line);
			Logged?.Invoke(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, JsonElement>();
					if (File.Exists(FilePath))
						s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? s_Values;
				}
				return s_Values;
			}
		}
		internal static void Reload() { s_Values = null; }
		static void Put(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// Each set writes the whole file at once; Unity keeps changes in memory until Save or
			// quit.
			Save();
		}
		public static void Save() { if (s_Values != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Values)); }
		public static void SetInt(string key, int value) { Put(key, value); }
		public static void SetFloat(string key, float value) { Put(key, value); }
		public static void SetString(string key, string value) { Put(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static partial class Application
	{
		static string s_DataPath;
		/// <summary>The folder the host sets (GAME_DATA_PATH, default a folder under the system's temp).</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_DataPath == null)
					s_DataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "idolgame");
				Directory.CreateDirectory(s_DataPath);
				return s_DataPath;
			}
			set { s_DataPath = value; PlayerPrefs.Reload(); }
		}
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Prints the address instead of opening it; Unity opens it in the default browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		/// <summary>
		/// Only prints; Unity closes the running player.
		/// </summary>
		public static void Quit() { Console.WriteLine("Application.Quit"); }
		[Obsolete] public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
	}

	public partial class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];
		public TextAsset() { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public static partial class Engine
	{
		static string s_ResourcesRoot;
		/// <summary>The folder that Resources.Load reads (GAME_RESOURCES, default the Resources folder beside src/).</summary>
		public static string ResourcesRoot
		{
			get
			{
				if (s_ResourcesRoot == null)
				{
					s_ResourcesRoot = Environment.GetEnvironmentVariable("GAME_RESOURCES");
					foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
						for (var d = new DirectoryInfo(start); s_ResourcesRoot == null && d != null; d = d.Parent)
							if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "src")))
								s_ResourcesRoot = Path.Combine(d.FullName, "Resources");
					s_ResourcesRoot = s_ResourcesRoot ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources");
				}
				return s_ResourcesRoot;
			}
			set { s_ResourcesRoot = value; }
		}

		/// <summary>Makes the asset of type t that a file on disk holds (art and sound are blank placeholders).</summary>
		public static Object LoadAsset(Type t, string name, string file)
		{
			if (t == typeof(TextAsset) || ((t == typeof(Object) || t == null) && file != null && IsText(file)))
				return file == null ? null : new TextAsset(name, File.ReadAllBytes(file));
			if (t == null || t == typeof(Object)) t = typeof(TextAsset);
			var make = t.GetMethod("CreateFromFile", new[] { typeof(string), typeof(string) });
			if (make != null && make.IsStatic) return (Object)make.Invoke(null, new object[] { name, file });
			if (t == typeof(GameObject)) return new GameObject(name, false, true) { IsBlank = true };
			if (t.IsAbstract) return null;
			var o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}
		static bool IsText(string file) { return new[] { ".txt", ".json", ".csv", ".bytes", ".xml", ".html" }.Contains(Path.GetExtension(file).ToLowerInvariant()); }
	}

	public static partial class Resources
	{
		static string FileFor(string path)
		{
			var full = Path.Combine(Engine.ResourcesRoot, path.Replace('\\', '/'));
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			var name = Path.GetFileName(full);
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name).OrderBy(f => f).FirstOrDefault();
		}
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			var file = FileFor(path);
			// Only an Object or TextAsset request gives null for a missing file; other types reach
			// LoadAsset with no file and can get a placeholder, such as a blank GameObject, where
			// Unity gives null.
			if (file == null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))) return null;
			return Engine.LoadAsset(systemTypeInstance, Path.GetFileName(path), file);
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object[] LoadAll(string path, Type type)
		{
			var dir = Path.Combine(Engine.ResourcesRoot, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
				.Select(f => Engine.LoadAsset(type, Path.GetFileNameWithoutExtension(f), f)).Where(o => o != null).ToArray();
		}
		/// <summary>
		/// Unloads nothing and returns an operation that is already done; Unity frees unreferenced
		/// assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public partial class YieldInstruction { }
	public sealed partial class Coroutine : YieldInstruction { internal Engine.Routine m_Routine; }
	public sealed partial class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public event Action<AsyncOperation> completed;
		internal void Complete() { isDone = true; completed?.Invoke(this); }
	}

	public partial class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var go = GameObject.FindGameObjectWithTag("MainCamera");
				if (go == null) return null;
				// A tagged object with no Camera gets one added here; Unity returns only an
				// existing enabled Camera on an object tagged MainCamera, and null otherwise.
				return go.GetComponent<Camera>() ?? go.AddComponent<Camera>();
			}
		}
		/// <summary>
		/// The ray starts at the screen point itself and points along world forward, with no
		/// projection through the camera as in Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public partial struct Scene
	{
		public string name { get; internal set; }
	}

	public static partial class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() { return new Scene { name = Engine.s_ActiveScene }; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName); }
		internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
	}
}
