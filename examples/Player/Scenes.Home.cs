// The host's part of the home screen (GameHomeScene, registered with the boot scenes): the header, the song name,
// the training exp bar and panel, the bonus count (label and ten slots), the level-up layer, the guide, the function
// menu and the 25-tile picture ("h,w" tiles that slide to their slots and spin; at 25 the picture shows).
using UnityEngine;

public static partial class Scenes
{
	static SceneSpec HomeParts(this SceneSpec s)
	{
		s.Add("Canvas/Header", null, Present("UpdateLevelBar", "AudioSource"))
			.Add("Canvas/MusicName", null, Present("TextEffect")).Array("musicStar", 4)
			.Add("Canvas/YuchengBar", null, Present("YuchengBar"))
			.Add("Canvas/YuchengPanel", "YuchengTag", Present("GameYuChengPanel", "Animator"))
			.Add("Canvas/FounctionLayer", null, Present("FounctionLayer", "Animator"))
			.LimitPanel("Canvas/limitPanel")
			.Inactive("Canvas/levelUpLayer", Present("GameLevelUpLayer")).Value("sceneType", "SceneType_Home").Link("levelUpLayer", "Canvas/levelUpLayer")
			.Add("GuideCanvas", null, Present("GuideCanvasController"))
			.Add("Canvas/Picture", null, Present("ImageController", "Animator"))
			.Inactive("Canvas/Picture/finishImage").Link("finishImage", "Canvas/Picture/finishImage").Link("images", "Canvas/Picture/images");
		for (int h = -2; h <= 2; h++)
			for (int w = -2; w <= 2; w++) s.Add("Canvas/Picture/images/" + h + "," + w, null, Present("CubeAnima"));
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
