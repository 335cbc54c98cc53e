// The host's part of the result scene (GameResultScene): the result layer with its rank, star and hero pictures, the
// member's level bar, the member level-up layer (hidden until a level-up), the popup and the button sound.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterResult()
	{
		Engine.RegisterScene(new SceneSpec("GameResultScene")
			.Add("Main Camera", "MainCamera", Present("Camera", "HttpHandle"))
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, Present("CanvasScaler", "SuitForScreen", "GameResultLayer"))
				.Array("heroSprite", 6).Array("starImage", 3).Array("levelSprite", 5).Array("tuoyiLevelSprite", 5)
			.Add("Canvas/Header", null, Present("UpdateLevelBar")).LimitPanel("Canvas/Header/limitPanel")
			.Inactive("Canvas/LevelUpLayer", Present("GameLevelUpLayer"))
			.Add("Canvas/PopUp", null, Present("PopUpController"))
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Link("levelUpLayer", "Canvas/LevelUpLayer"));
	}
}
