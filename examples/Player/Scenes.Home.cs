// The host's part of the home screen (GameHomeScene, registered with the boot scenes): the header, the song name,
// the training exp bar and panel, the bonus count (label and ten slots), the level-up layer, the guide, the function
// menu and the 25-tile picture ("h,w" tiles that slide to their slots and spin; at 25 the picture shows).
using UnityEngine;

public static partial class Scenes
{
	static SceneSpec HomeParts(this SceneSpec s)
	{
		s.Add("Canvas/Header", null, "UpdateLevelBar", "AudioSource")
			.Add("Canvas/MusicName", null, "TextEffect").Array("musicStar", 4)
			.Add("Canvas/YuchengBar", null, "YuchengBar")
			.Add("Canvas/YuchengPanel", "YuchengTag", "GameYuChengPanel", "Animator")
			.Add("Canvas/FounctionLayer", null, "FounctionLayer", "Animator")
			.LimitPanel("Canvas/limitPanel")
			.Inactive("Canvas/levelUpLayer", "GameLevelUpLayer").Value("sceneType", "SceneType_Home").Link("levelUpLayer", "Canvas/levelUpLayer")
			.Add("GuideCanvas", null, "GuideCanvasController")
			.Add("Canvas/Picture", null, "ImageController", "Animator")
			.Inactive("Canvas/Picture/finishImage").Link("finishImage", "Canvas/Picture/finishImage").Link("images", "Canvas/Picture/images");
		for (int h = -2; h <= 2; h++)
			for (int w = -2; w <= 2; w++) s.Add("Canvas/Picture/images/" + h + "," + w, null, "CubeAnima");
		return s;
	}

	/// <summary>The bonus count the header and the home layer fill: child 1 the "n/10" label, child 2 ten slots.</summary>
	static SceneSpec LimitPanel(this SceneSpec s, string path)
	{
		s.Add(path + "/icon", null).Add(path + "/count", null).Link("limitPanel", path);
		for (int i = 0; i < 10; i++) s.Part(path + "/slots/" + i, "UnityEngine.UI.Image");
		return s;
	}
}
