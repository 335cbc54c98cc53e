// Test helpers: a fresh engine stand-in with the host's scene table and an empty data folder,
// scene loading, frames, and what the scene shows.
using System;
using System.IO;
using System.Linq;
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
		Engine.ResourcesRoot = Path.Combine(RepoRoot(), "Resources");
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "gametest", Guid.NewGuid().ToString("N"));
		Scenes.RegisterAll();
		if (scene != null) Load(scene);
	}

	/// <summary>The checkout this file sits in, found from its source path.</summary>
	public static string RepoRoot([CallerFilePath] string file = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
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
