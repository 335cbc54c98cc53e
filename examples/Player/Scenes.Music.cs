// The host's part of the song scenes: the song list (GameChooseMusicScene) with its row and detail-panel prefabs, the
// download scene (GameDownloadScene) and the ranking (GameRankScene) with its row prefab and song dropdown.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterMusic()
	{
		Engine.RegisterScene(new SceneSpec("GameChooseMusicScene")
			.Add("Main Camera", "MainCamera", Present("Camera", "HttpHandle"))
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, Present("CanvasScaler", "SuitForScreen"))
			.Add("Canvas/Scroll/Content", null, Present("MusicSelecterController")).Value("musicDifficulty", null)
			.Add("Canvas/BigImage", "bigimage", Present("BigImageController"))
			.Add("Canvas/RhythmPanel", null, Present("RhythmPanel"))
			.Add("Canvas/PopUp", null, Present("PopUpController"))
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Prefab("MusicItem", Present("ClickMusic"))
			.Prefab("MusicFullItem", Present("MusicDecide")).Array("starImage", 3)
			.Prefab("MusicFullItem/Pic")
			.Prefab("MusicFullItem/Info")
			.Prefab("MusicFullItem/Difficulty", Present("MusicDifficulty")));
		Engine.RegisterScene(new SceneSpec("GameDownloadScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, Present("CanvasScaler", "SuitForScreen", "DownloadController"))
			.Add("Canvas/PopUp", null, Present("PopUpController"))
			.Add("EventSystem", null, "EventSystem", "SuitForS6"));
		Engine.RegisterScene(new SceneSpec("GameRankScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, Present("CanvasScaler", "SuitForScreen", "HttpHandle", "GameRankController")).Array("difImage", 4).Array("heroImageSprite", 6)
			.Add("Canvas/PopUp", null, Present("PopUpController"))
			.Add("Canvas/Ranking/Viewport/Content", null).Link("rankContent", "Canvas/Ranking/Viewport/Content").Link("scoreViewContent", "Canvas/Ranking/Viewport/Content")
			.Add("Canvas/Dropdown", null, "Dropdown")
			.Inactive("Canvas/Dropdown/Template")
			.Add("Canvas/Dropdown/Template/Viewport/Content/Item", null, Present("Toggle", "ClickMusicItem"))
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Prefab("rankItem", Present("ClickRanking")));
	}
}
