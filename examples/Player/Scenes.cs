// The host's part of the scenes: for each scene name in SceneName.cs, the root objects and
// components that the scene holds, and the empty scenes of Resources/SceneManagerTest (the
// scene-manager configuration with levels). Each area adds its scenes in a file Scenes.<Area>.cs with a
// static method whose name starts with "Register"; RegisterAll calls them all.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static void RegisterAll()
	{
		foreach (var m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
			if (m.Name.StartsWith("Register") && m.Name != "RegisterAll") m.Invoke(null, null);
	}

	static void RegisterBase()
	{
		Engine.RegisterScene(new SceneSpec("GameTopScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameTopLayer")
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Add("MemoryControl", null, "MemoryControl"));
		Engine.RegisterScene(new SceneSpec("GameTopInfoScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameInfoLayer", "TopSceneManager")
			.Inactive("Canvas/webview", "UniWebView").Link("webview", "Canvas/webview"));
		Engine.RegisterScene(new SceneSpec("GameYinJiMaScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameYinjimaLayer"));
		Engine.RegisterScene(new SceneSpec("GameChooseStoryScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameChooseStoryLayer"));
		Engine.RegisterScene(new SceneSpec("GameSettingScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameSettingLayer"));
		foreach (var name in new[] { "Menu", "WorldMap", "Ending", "Level1", "Level2", "Level3" })
			Engine.RegisterScene(new SceneSpec(name));
	}
}
