// The host's part of the mailbox and story scenes: GameInfoScene (message list with its row prefab, the open message
// with its three reward cards (no item panel here), the gift rows and the two tabs, the header bar), GameStoryMainScene
// (a button per character, its unread badge hidden until the list says so, and the episode panel) and GameStoryScene
// (the episode player with its own voice, sound-effect and BGM sources, and the layer whose button goes home).
using UnityEngine;

public static partial class Scenes
{
	static void RegisterMail()
	{
		Engine.RegisterScene(new SceneSpec("GameInfoScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GiftInfoLayerController")
			.With(LevelBar)
			.Add("Canvas/InfoTab", null, "InfoButtonController")
			.Add("Canvas/GiftTab", null, "GiftButtonController")
			.Add("Canvas/InfoView/Content", null, "GameInfoController")
			.Add("Canvas/GiftView/Content", null, "GameGiftController")
			.Add("Canvas/GiftInfo", null, "Animator", "LoadGiftInfo")
			.Part("Canvas/GiftInfo/Item/Title").Link("item", "Canvas/GiftInfo/Item")
			.Add("Canvas/GiftInfo/Item/Cards/Card0", null, "Card").Value("useItemPanel", null)
			.Add("Canvas/GiftInfo/Item/Cards/Card1", null, "Card").Value("useItemPanel", null)
			.Add("Canvas/GiftInfo/Item/Cards/Card2", null, "Card").Value("useItemPanel", null)
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/NormalPopMessage", "normalpopmessage", "NormalPopMessageController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Prefab("InfoItem", "ClickInfo")
			.Prefab("GiftItem", "ClickGift"));
		Engine.RegisterScene(new SceneSpec("GameStoryMainScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "Animator", "GameStoryMainLayer").Array("stroyBtn", 6)
			.Add("Canvas/Hero1", null, "Button").Inactive("Canvas/Hero1/New").Link("stroyBtn0", "Canvas/Hero1")
			.Add("Canvas/Hero2", null, "Button").Inactive("Canvas/Hero2/New").Link("stroyBtn1", "Canvas/Hero2")
			.Add("Canvas/Hero3", null, "Button").Inactive("Canvas/Hero3/New").Link("stroyBtn2", "Canvas/Hero3")
			.Add("Canvas/Hero4", null, "Button").Inactive("Canvas/Hero4/New").Link("stroyBtn3", "Canvas/Hero4")
			.Add("Canvas/Hero5", null, "Button").Inactive("Canvas/Hero5/New").Link("stroyBtn4", "Canvas/Hero5")
			.Add("Canvas/Hero6", null, "Button").Inactive("Canvas/Hero6/New").Link("stroyBtn5", "Canvas/Hero6")
			.Add("Canvas/StoryPanl", null, "StoryPanl").Array("heroSprites", 6).Array("nameSprites", 6).Array("storyBtn", 4).Array("storyText", 4)
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6"));
		Engine.RegisterScene(new SceneSpec("GameStoryScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameStoryLayer", "StorySceneController")
			.Array("fullSprite", 6).Array("halfSprite", 6).Array("conSprite", 2)
			.Link("audioSource", "Canvas/Voice").Link("SeaudioSource", "Canvas/Se").Link("bgmAudioSource", "Canvas/Bgm")
			.Add("Canvas/Voice", null, "AudioSource")
			.Add("Canvas/Se", null, "AudioSource")
			.Add("Canvas/Bgm", null, "AudioSource")
			.Add("EventSystem", null, "EventSystem", "SuitForS6"));
	}
}
