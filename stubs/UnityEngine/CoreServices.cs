// Stand-in for Unity's services around the objects: Time (a simulated clock), Debug (standard output),
// PlayerPrefs (a file in persistentDataPath), Application, Resources (files under the Resources folder),
// scene management, yield instructions, the main Camera and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class Time
	{
		static float s_SceneStart;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return time; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - s_SceneStart; } }
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step; unscaledTime += step;
			deltaTime = step * timeScale; time += deltaTime;
		}
		internal static void SceneLoaded() { s_SceneStart = time; }
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f; s_SceneStart = 0; }
	}

	public static partial class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static event Action<string> Logged;
		static void Write(string kind, object message)
		{
			var line = kind + (message == null ? "Null" : message.ToString());
			Console.WriteLine(line);
			Logged?.Invoke(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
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
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Unknown = 42 }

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
		public static string dataPath { get { return Engine.ResourcesRoot; } }
		public static string streamingAssetsPath { get { return Path.Combine(Engine.ResourcesRoot, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return persistentDataPath; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "Game"; } }
		public static string identifier { get { return "game"; } }
		public static string bundleIdentifier { get { return identifier; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Console.WriteLine("Application.Quit"); }
		[Obsolete] public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		[Obsolete] public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		[Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		[Obsolete] public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		[Obsolete] public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
	}

	public partial class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return m_Bytes; } }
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
			if (file == null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))) return null;
			return Engine.LoadAsset(systemTypeInstance, Path.GetFileName(path), file);
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			var dir = Path.Combine(Engine.ResourcesRoot, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
				.Select(f => Engine.LoadAsset(type, Path.GetFileNameWithoutExtension(f), f)).Where(o => o != null).ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).OfType<T>().ToArray(); }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
		public static void UnloadAsset(Object asset) { }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1f }; }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
	}

	public partial class YieldInstruction { }
	public sealed partial class Coroutine : YieldInstruction { internal Engine.Routine m_Routine; }
	public sealed partial class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class WaitForFixedUpdate : YieldInstruction { }
	public partial class CustomYieldInstruction : IEnumerator
	{
		public virtual bool keepWaiting { get { return false; } }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed partial class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime;
		readonly float m_Until;
		public WaitForSecondsRealtime(float time) { waitTime = time; m_Until = Time.unscaledTime + time; }
		public override bool keepWaiting { get { return Time.unscaledTime + 1e-5f < m_Until; } }
	}
	public sealed partial class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}
	public sealed partial class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}
	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;
		internal void Complete() { isDone = true; progress = 1f; completed?.Invoke(this); }
	}
	public partial class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

	public partial class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var go = GameObject.FindGameObjectWithTag("MainCamera");
				if (go == null) return null;
				return go.GetComponent<Camera>() ?? go.AddComponent<Camera>();
			}
		}
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; }
		public int cullingMask { get; set; } = -1;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return p; }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
		public void Render() { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } public RequireComponent(Type t, Type t2) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public partial struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return IsValid(); } }
		public string path { get { return name; } }
		public bool IsValid() { return !string.IsNullOrEmpty(name); }
		public GameObject[] GetRootGameObjects() { return Engine.LiveObjects().Where(g => g.transform.parent == null).ToArray(); }
	}

	public static partial class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static int sceneCount { get { return 1; } }
		public static int sceneCountInBuildSettings { get { return Engine.SceneNames.Count(); } }
		public static Scene GetActiveScene() { return new Scene { name = Engine.s_ActiveScene, buildIndex = Engine.s_SceneIndex }; }
		public static Scene GetSceneByName(string name) { return name == Engine.s_ActiveScene ? GetActiveScene() : new Scene(); }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.SceneNames.ElementAtOrDefault(sceneBuildIndex) ?? ""); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			Engine.RequestLoad(sceneName);
			sceneLoaded += Done;
			void Done(Scene s, LoadSceneMode m) { sceneLoaded -= Done; op.Complete(); }
			return op;
		}
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Engine.SceneNames.ElementAtOrDefault(sceneBuildIndex) ?? ""); }
		internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return new AsyncOperation { isDone = true, progress = 1f }; }
	}
}
