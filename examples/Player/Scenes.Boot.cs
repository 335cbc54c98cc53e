// The host's part of the boot scenes: GameLoadingScene (version and maintenance check, resource zip, config files,
// login; ZipFile's IMGUI buttons re-pack and unpack the resources) and the home scene it opens.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterBoot()
	{
		Engine.RegisterScene(new SceneSpec("GameLoadingScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameLoadingSceneModel", "GameLoadingZIP", "testZip", "ZipFile", "AudioSource")
			.Add("Canvas/LoginLayer", null, "GameLoginLayer")
			.Add("Canvas/MaintencePanel", null, "Animator", "LoadMaintenceInfo")
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/NormalPopMessage", null, "NormalPopMessageController")
			.Add("Canvas/InterNetPanel", null, "InterNetPanelControl")
			.Add("EventSystem", null, "EventSystem", "SuitForS6"));
		Engine.RegisterScene(new SceneSpec("GameHomeScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle", "AudioSource")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameHomeLayer", "AudioSource", "LoadHeroAndModel")
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/NormalPopMessage", null, "NormalPopMessageController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6").HomeParts().TrainingParts());
	}
}
