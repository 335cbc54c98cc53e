// The host's part of the hero and item scenes: the training panel's parts in the home scene; the choose screen
// (GameChoosePlayerScene: the hero and companion tabs, the three companion slots, tagged as the third's unlock looks for
// them, the detail panel, the item and ability panels, the header, the card prefabs); the older training layer that picks
// the hero and companions from dropdowns of the six heroes (GameYuChengScene, which home's goToYucheng opens); the item
// list (GameItemScene).
using UnityEngine;

public static partial class Scenes
{
	// The six heroes in CharacterType order, as the training layer's dropdowns list them.
	static readonly string[] Heroes = { "Akari", "Mikoto", "Kaito", "Shion", "Koki", "Hosho" };

	static SceneSpec With(this SceneSpec spec, System.Func<SceneSpec, SceneSpec> part) { return part(spec); }

	// The header's level bar: its bonus panel holds the count label (child 1) and the ten bonus marks (child 2).
	static SceneSpec LevelBar(SceneSpec spec)
	{
		spec.Add("Canvas/Header", null, "UpdateLevelBar")
			.Part("Canvas/Header/LimitPanel")
			.Part("Canvas/Header/LimitPanel/Title")
			.Part("Canvas/Header/LimitPanel/Count", "UnityEngine.UI.Text")
			.Link("limitPanel", "Canvas/Header/LimitPanel");
		for (int i = 0; i < 10; i++) spec.Part("Canvas/Header/LimitPanel/Marks/Mark" + i, "UnityEngine.UI.Image");
		return spec;
	}

	// The training panel's parts in the home scene (the panel itself is home's "Canvas/YuchengPanel", tagged YuchengTag
	// for its cards): the item and ability panels, their controllers, the power-up layer and the card prefab.
	static SceneSpec TrainingParts(this SceneSpec s)
	{
		return s.Add("Canvas/YuchengPanel/UseItemPanel", null, "UseItemPanel", "Animator").Link("useItemPanel", "Canvas/YuchengPanel/UseItemPanel")
			.Add("Canvas/YuchengPanel/AssignSkillPanel", null, "AssignSkillPanel").Value("detailPanel", null)
			.Add("Canvas/YuchengPanel/AbilityController", null, "AbilityController").Value("scene", "SceneType_Home").Value("gameChooseModelController", null)
			.Add("Canvas/YuchengPanel/ItemController", null, "ItemController").Value("sceneType", "SceneType_Home").Value("itemSceneController", null).Value("chooseModelPanel", null)
			.Inactive("Canvas/PowerUpLayer", "PowerUpLayer").Link("powerUpLayer", "Canvas/PowerUpLayer")
			.Prefab("YuchengHeroImage", "HttpYuchengPlayerChoose", "Button");
	}

	static void RegisterHero()
	{
		Engine.RegisterScene(new SceneSpec("GameChoosePlayerScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle", "AudioSource")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen")
			.With(LevelBar)
			.Add("Canvas/ChoosePlayer", "HeroTag", "HttpHandle", "GameChooseHeroController", "GameChooseModelController", "ShiftPage", "AudioSource").Array("modelCloum", 3)
			.Add("Canvas/ChoosePlayer/Slot1", null, "ModelCloum").Link("modelCloum0", "Canvas/ChoosePlayer/Slot1")
			.Add("Canvas/ChoosePlayer/Slot2", "ColumTwo", "ModelCloum").Link("modelCloum1", "Canvas/ChoosePlayer/Slot2")
			.Add("Canvas/ChoosePlayer/Slot3", "ColumThree", "ModelCloum").Link("modelCloum2", "Canvas/ChoosePlayer/Slot3")
			.Part("Canvas/ChoosePlayer/ModelNames/0", "UnityEngine.UI.Text", "GetModelName")
			.Part("Canvas/ChoosePlayer/ModelNames/1", "UnityEngine.UI.Text", "GetModelName")
			.Part("Canvas/ChoosePlayer/ModelNames/2", "UnityEngine.UI.Text", "GetModelName")
			.Add("Canvas/DetailPanel", null, "DetailPanel", "Animator")
			.Add("Canvas/UseItemPanel", null, "UseItemPanel", "Animator").Link("useItemPanel", "Canvas/UseItemPanel")
			.Add("Canvas/AssignSkillPanel", null, "AssignSkillPanel")
			.Inactive("Canvas/PowerUpLayer", "PowerUpLayer").Link("powerUpLayer", "Canvas/PowerUpLayer")
			.Inactive("Canvas/LevelUpLayer", "GameLevelUpLayer").Value("sceneType", "SceneType_ChoosePlayer").Link("levelUpLayer", "Canvas/LevelUpLayer")
			.Add("Canvas/AbilityController", null, "AbilityController").Value("scene", "SceneType_ChoosePlayer").Value("yuchengPanel", null)
			.Add("Canvas/ItemController", null, "ItemController").Value("sceneType", "SceneType_ChoosePlayer").Value("yuchengPanel", null).Value("itemSceneController", null)
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/NormalPopMessage", "normalpopmessage", "NormalPopMessageController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Prefab("HeroImage", "HttpPlayerChoose", "Button")
			.Prefab("ModelImage", "HttpModelChoose", "Button"));
		Engine.RegisterScene(new SceneSpec("GameYuChengScene")
			.Add("Main Camera", "MainCamera", "Camera")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameChoosePlayerLayer")
			.Add("Canvas/Power", null, "Dropdown").Value("options", Heroes).Link("dropdownPower", "Canvas/Power")
			.Add("Canvas/Model1", null, "Dropdown").Value("options", Heroes).Link("dropdownModel1", "Canvas/Model1")
			.Add("Canvas/Model2", null, "Dropdown").Value("options", Heroes).Link("dropdownModel2", "Canvas/Model2")
			.Add("Canvas/Model3", null, "Dropdown").Value("options", Heroes).Link("dropdownModel3", "Canvas/Model3")
			.Add("EventSystem", null, "EventSystem", "SuitForS6"));
		Engine.RegisterScene(new SceneSpec("GameItemScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle", "AudioSource")
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GameItemSceneController")
			.With(LevelBar)
			.Add("Canvas/Scroll/Content", null, "ItemSceneController")
			.Add("Canvas/ItemController", null, "ItemController").Value("sceneType", "SceneType_ItemScene").Value("yuchengPanel", null).Value("chooseModelPanel", null)
			.Add("Canvas/UseItemPanel", null, "UseItemPanel", "Animator")
			.Inactive("Canvas/LevelUpLayer", "GameLevelUpLayer").Value("sceneType", "SceneType_ItemScene").Link("levelUpLayer", "Canvas/LevelUpLayer")
			.Add("Canvas/PopMessage", null, "PopMessageController")
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/NormalPopMessage", "normalpopmessage", "NormalPopMessageController")
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Prefab("card", "Card"));
	}
}
