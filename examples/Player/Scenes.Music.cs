// The host's part of the song scenes: the song list (GameChooseMusicScene) with its row and detail-panel prefabs, the
// download scene (GameDownloadScene) and the ranking (GameRankScene) with its row prefab and song dropdown.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterMusic()
	{
		Engine.RegisterScene(new SceneSpec("GameChooseMusicScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen")
			.Add("Canvas/Scroll/Content", null, "MusicSelecterController").Value("musicDifficulty", null)
			.Add("Canvas/BigImage", "bigimage", "BigImageController")
			.Add("Canvas/RhythmPanel", null, "RhythmPanel")
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Prefab("MusicItem", "ClickMusic")
			.Prefab("MusicItem/selected").Hidden()
			.Prefab("MusicFullItem", "MusicDecide").Array("starImage", 3)
			.Prefab("MusicFullItem/Pic")
			.Prefab("MusicFullItem/Info")
			.Prefab("MusicFullItem/Difficulty", "MusicDifficulty"));
		Engine.RegisterScene(new SceneSpec("GameDownloadScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "DownloadController")
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6"));
		Engine.RegisterScene(new SceneSpec("GameRankScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "HttpHandle", "GameRankController").Array("difImage", 4).Array("heroImageSprite", 6)
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/Ranking/Viewport/Content", null).Link("rankContent", "Canvas/Ranking/Viewport/Content").Link("scoreViewContent", "Canvas/Ranking/Viewport/Content")
			.Add("Canvas/Dropdown", null, "Dropdown")
			.Inactive("Canvas/Dropdown/Template")
			.Add("Canvas/Dropdown/Template/Viewport/Content/Item", null, "Toggle", "ClickMusicItem")
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Prefab("rankItem", "ClickRanking"));
	}
}
