// The host's part of the play scene (GamePlayScene): the game controller with its factory, audio and skill parts, the
// scene model (countdown, pause, quit, game over), the guide, the rail and its note prefabs, touch input, the companions on stage
// (their appearance and face-change times as the scene sets them), the max-combo counter and the stamina bottle
// prefab (its collider on the "bottle" tag and layer); after the song, the max-combo reward (TapGetLayer, the moving
// combo, the item card prefab).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterPlay()
	{
		Engine.RegisterScene(new SceneSpec("GamePlayScene")
			.Add("Main Camera", "MainCamera", "Camera", "HttpHandle")
			.Add("GamePlay", null, "AudioSource", "GamePlayController", "GamePlayControllerFactory", "HeroSkillController", "GamePlayAudioModel", "MusicProcessBar")
				.Value("gameStatus", "NotStart")
			.Add("Canvas", null, "CanvasScaler", "SuitForScreen", "GamePlaySceneModel")
			.Add("Canvas/PopUp", null, "PopUpController")
			.Add("Canvas/PopMessage", null, "PopMessageController")
			.Add("GuideCanvas", null, "GuideCanvasController")
			.Add("Canvas/MaxCombo", null, "MaxComboModel")
			.Add("Canvas/TapLayer", null, "TapGetLayer")
			.Add("Canvas/TapLayer/MoveMaxCombo", null, "MoveMaxCombo")
			.Add("Canvas/TapLayer/ItemController", null, "ItemController")
				.Value("itemSceneController", null).Value("yuchengPanel", null).Value("chooseModelPanel", null).Value("updateLevelBar", null)
			.Add("GlobalBtnAudio", "GlobalBtnAudio", "AudioSource")
			.Add("Rail", null, "RhythmRailController")
			.Add("Rail/Factory", null, "RhythmFactory")
			.Add("Input", null, "EasyTouch", "IOModel", "EvaluationController")
			.Add("Models", null, "ModelsController", "ModelAppearanceInfo").Array("maskImage", 3).Array("heroImage", 3)
				.Value("model", null).Value("nextModel", null)
				.Value("appearanceTimes", new List<float> { 12f, 24f }).Value("motionTimes", new List<float> { 4f, 8f, 16f, 20f })
			.Add("EventSystem", null, "EventSystem", "SuitForS6")
			.Link("GamePlayControllerObject", "GamePlay").Link("sceneModelGameObject", "Canvas")
			.Link("TapLayer", "Canvas/TapLayer").Link("gamePlayController", "GamePlay")
			.Prefab("card", "Card")
			.Prefab("shortTapRhythm", "SpriteRenderer", "Animator", "ShortRhythm")
			.Prefab("directionRhythm", "SpriteRenderer", "DirectionRhythm")
			.Prefab("longTapRhythm", "LongRhythm")
			.Prefab("StaminaBottle", "StaminaBottle")
			.Prefab("StaminaBottle/bottle", "Collider").Tagged("bottle", "bottle"));
	}
}
