// The host's part of the boot scenes: GameLoadingScene (version and maintenance check, resource zip, config files,
// login) and the home scene it opens. Components whose types are not in the build yet are left out, so the scene
// loads while the files come in one by one.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static string[] Present(params string[] types)
	{
		return types.Where(t => Engine.FindType(t) != null).ToArray();
	}

	static void RegisterBoot()
	{
		Engine.RegisterScene(new SceneSpec("GameLoadingScene")
			.Add("Main Camera", "MainCamera", Present("Camera", "HttpHandle"))
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, Present("CanvasScaler", "SuitForScreen", "GameLoadingSceneModel", "GameLoadingZIP", "testZip", "AudioSource"))
			.Add("Canvas/LoginLayer", null, Present("GameLoginLayer"))
			.Add("Canvas/MaintencePanel", null, Present("Animator", "LoadMaintenceInfo"))
			.Add("Canvas/PopUp", null, Present("PopUpController"))
			.Add("Canvas/NormalPopMessage", null, Present("NormalPopMessageController"))
			.Add("Canvas/InterNetPanel", null, Present("InterNetPanelControl"))
			.Add("EventSystem", null, "EventSystem", "SuitForS6"));
		Engine.RegisterScene(new SceneSpec("GameHomeScene")
			.Add("Main Camera", "MainCamera", Present("Camera", "HttpHandle", "AudioSource"))
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, Present("CanvasScaler", "SuitForScreen", "GameHomeLayer", "AudioSource"))
			.Add("Canvas/PopUp", null, Present("PopUpController"))
			.Add("Canvas/NormalPopMessage", null, Present("NormalPopMessageController"))
			.Add("EventSystem", null, "EventSystem", "SuitForS6").HomeParts());
	}
}
