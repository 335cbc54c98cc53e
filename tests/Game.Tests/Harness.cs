// Test helpers: a fresh engine stand-in with the host's scene table and an empty data folder,
// scene loading, frames, and what the scene shows.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	/// <summary>Resets the engine, points persistentDataPath at a new empty folder and loads the scene.</summary>
	public static void Start(string scene = null)
	{
		Engine.Reset();
		ResetStatics();
		Engine.ResourcesRoot = Path.Combine(RepoRoot(), "Resources");
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "gametest", Guid.NewGuid().ToString("N"));
		Scenes.RegisterAll();
		if (scene != null) Load(scene);
	}

	/// <summary>
	/// Each test starts as a new run of the game does: the game's singletons and the statics that
	/// scenes hand on to each other go back to their defaults (HttpHandle keeps its roots and versions).
	/// </summary>
	static void ResetStatics()
	{
		foreach (var type in typeof(GameTopLayer).Assembly.GetTypes())
		{
			if (type == typeof(HttpHandle) || type == typeof(HeroLevelStrategy) || type.IsGenericTypeDefinition) continue;
			foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<"))
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		}
	}

	/// <summary>The checkout this file sits in, found from its source path.</summary>
	public static string RepoRoot([CallerFilePath] string file = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
	}

	/// <summary>What boot leaves: the config tables and skill JSON loaded, the resource zip unpacked; gives persistentDataPath.</summary>
	public static string Booted()
	{
		string root = Path.Combine(RepoRoot(), "stubs", "GameServer", "data");
		foreach (string csv in Directory.GetFiles(Path.Combine(root, "files", "configFiles"), "*.csv"))
			CSVController.Instance.convertTextToArray(File.ReadAllText(csv), Path.GetFileName(csv));
		JsonController.Instance.convertTextToJson(File.ReadAllText(Path.Combine(root, "files", "configFiles", "skill.json")), "skill.json");
		string dir = Application.persistentDataPath;
		foreach (string file in Directory.GetFiles(Path.Combine(root, "zip"), "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dir, Path.GetRelativePath(Path.Combine(root, "zip"), file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.WriteAllBytes(to, GameServer.Blank.ReadFile(file));
		}
		return dir;
	}

	public static void Load(string scene)
	{
		Engine.LoadSceneNow(scene);
		Engine.Frame();
	}

	public static void Wait(float seconds) { Engine.Run(seconds); }

	public static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

	public static T Find<T>() where T : Component { return Engine.ActiveComponents<T>().FirstOrDefault(); }

	/// <summary>Calls a method of the first active component of that type, as a button wired in the scene does.</summary>
	public static string Call(string target, params string[] args) { return Program.Call(target, args); }

	public static string Texts() { return Program.Texts(); }
}
