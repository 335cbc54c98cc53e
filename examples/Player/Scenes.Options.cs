// The host's part of the options scene (SceneType_Option): rename (the name field: `call InputField.set_text NAME`
// types into it), volumes, support mail and the legal pages in the web view, with the header bar; "GlobalAudio" is the
// BGM source the volume slider previews.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterOptions()
	{
		Engine.RegisterScene(new SceneSpec("GameOptions")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("GlobalAudio", "GlobalAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameOptionController", "UseWithCodeSceneManager")
			.Add("Canvas/Header", null, "UpdateLevelBar", "AudioSource")
			.LimitPanel("Canvas/Header/limitPanel")
			.Add("Canvas/ChangeNamePanel/NameInput", null, "UnityEngine.UI.InputField")
			.Add("Canvas/ChangeNamePanel/NameInput/Text", null).Link("changeNameText", "Canvas/ChangeNamePanel/NameInput/Text")
			.Add("Canvas/VolumPanel", null, "VolumPanlController", "Animator")
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/NormalPopMessage", "normalpopmessage", "NormalPopMessageController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6"));
	}
}
