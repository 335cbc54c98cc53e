// The host's part of the result scene (GameResultScene): the result layer with its rank, star and hero pictures, the
// member's level bar, the member level-up layer (hidden until a level-up), the popup and the button sound.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterResult()
	{
		Engine.RegisterScene(new SceneSpec("GameResultScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameResultLayer")
				.Array("heroSprite", 6).Array("starImage", 3).Array("levelSprite", 5).Array("tuoyiLevelSprite", 5)
			.Add("Canvas/Header", null, "UpdateLevelBar").LimitPanel("Canvas/Header/limitPanel")
			.Inactive("Canvas/LevelUpLayer", "GameLevelUpLayer")
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Link("levelUpLayer", "Canvas/LevelUpLayer"));
	}
}
