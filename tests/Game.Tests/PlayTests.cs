using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>Puts what song select, download and the boot zip leave on disk and in the selectors, then opens GamePlayScene.</summary>
	static GamePlayController Start(string rhythms, int heroId = 1, int heroLevel = 0, params int[] companions)
	{
		Harness.Start();
		string dir = Harness.Booted();
		File.WriteAllText(Path.Combine(dir, "fullEasy1.json"), "{\"rhythms\":[" + rhythms + "]}");
		File.WriteAllBytes(Path.Combine(dir, "easymusic1.mp3"), GameServer.Blank.Wav(30));
		MusicSelectorController.Instance.SetMusicID(1);
		MusicSelectorController.Instance.SetLevel(0);
		MusicSelectorController.Instance.CurrentMusicModel = new MusicModel { MusicId = 1 };
		HeroSelectorController.Instance.heroModel = new HttpHeroModel(heroId, "hero", heroLevel, 0, 0, "", "", 0, 0, 0, 0, 0, 0);
		HeroSelectorController.Instance.SetHero(heroId);
		ModelSelectController models = ModelSelectController.Instance;
		for (int i = 0; i < 3; i++)
			models.Mtmodel[i] = i < companions.Length ? new HttpHeroModel(companions[i], "companion", 1, 0, 0, "", "", 0, 0, 0, 0, 0, 0) : null;
		models.refreshModel();
		models.init();
		HelpController.Instance.isInGuide = false;
		Harness.Load("GamePlayScene");
		return Harness.Find<GamePlayController>();
	}

	static string Note(float time, UserGestureType type, float lenth = 0)
	{
		return "{\"time\":" + time.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",\"type\":" + (int)type + ",\"hide\":false,\"lenth\":" + lenth.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}";
	}

	/// <summary>Runs frames until the song has reached that time.</summary>
	static void PlayTo(GamePlayController game, float time)
	{
		for (int i = 0; i < 6000 && !(game.gameStatus == GameStatus.playing && game.GetAudioTime() >= time); i++)
			Engine.Frame();
	}

	static void Touch(string kind)
	{
		HedgehogTeam.EasyTouch.EasyTouch.RaiseByName(kind);
	}

	static RhythmEvaluate[] Judged()
	{
		return Harness.Find<GamePlayControllerFactory>().GetDataModel().gameDataModel.rhythms.Select(r => r.evaluate).ToArray();
	}

	[Fact]
	public void NotesAreJudgedByTheTouchesAndScored()
	{
		ServerFixture.Reset();
		// Hero level 0 (no level points), judging level 1 (windows 0.132 / 0.225 / 0.457 / 0.55 s); each hit after the
		// first of a combo adds 1; a hold is judged when pressed and again by its held length when released.
		GamePlayController game = Start(string.Join(",", Note(2, UserGestureType.Tap), Note(3, UserGestureType.Tap), Note(4, UserGestureType.SwipLeft), Note(5, UserGestureType.Tap), Note(6, UserGestureType.Tap), Note(8, UserGestureType.Long, 1)), 1, 0, 2);
		PlayTo(game, 2.05f);
		Touch("tap");
		PlayTo(game, 3.2f);
		Touch("tap");
		PlayTo(game, 4f);
		Touch("swipeleft");
		PlayTo(game, 6.3f);
		Touch("tap");
		PlayTo(game, 8f);
		Touch("touchstart");
		PlayTo(game, 9f);
		Touch("touchup");
		Harness.Wait(0.2f);
		Assert.Equal(new[] { RhythmEvaluate.Excellent, RhythmEvaluate.Good, RhythmEvaluate.Excellent, RhythmEvaluate.Miss, RhythmEvaluate.Bad, RhythmEvaluate.Excellent }, Judged());
		Assert.Equal(2, game.GetCombo());
		Assert.Equal(3, game.GetMaxCombo());
		// Excellent 100, Good 50 + 1, Excellent 100 + 2, Miss, Bad 10 (combo reset), hold pressed 100, released 100 + 1.
		Assert.Equal(464f, game.GetScore());
		Assert.Equal("3", Harness.Find<MaxComboModel>().GetComponent<UnityEngine.UI.Text>().text);
		// The song's end moves on to the reward (none for a max combo under 10) and the result.
		PlayTo(game, 29.9f);
		Harness.Wait(1.5f);
		Assert.Equal("GameResultScene", Harness.ActiveScene);
	}

	[Fact]
	public void AReleaseJudgesOnlyTheHoldItsOwnPressTook()
	{
		GamePlayController game = Start(string.Join(",", Note(2, UserGestureType.Long, 1), Note(4, UserGestureType.SwipLeft), Note(6, UserGestureType.Tap), Note(6.2f, UserGestureType.Long, 1)), 1, 0, 2);
		PlayTo(game, 2.02f);
		Touch("touchstart");
		PlayTo(game, 3.02f);
		Touch("touchup");
		// The swipe's own touch up has no hold to judge.
		PlayTo(game, 4f);
		Touch("swipeleft");
		Assert.Equal(new[] { RhythmEvaluate.Excellent, RhythmEvaluate.Excellent }, Judged().Take(2));
		Assert.Equal(3, game.GetCombo());
		// A second finger presses the hold while the tap's release is pending: the press is not judged, and the
		// tap's release leaves the hold alone.
		PlayTo(game, 6.02f);
		Touch("touchstart");
		PlayTo(game, 6.22f);
		Touch("touchstart");
		PlayTo(game, 6.3f);
		Touch("touchup");
		Assert.Equal(new[] { RhythmEvaluate.Excellent, RhythmEvaluate.NoEvaluate }, Judged().Skip(2));
		Assert.Equal(4, game.GetCombo());
	}

	[Fact]
	public void AFullGaugeLaunchesTheHerosSkillForItsTableTimeAcrossPauses()
	{
		// Shion (table skill score x1.2), skill level 0: 5 s (SkillTime); 20 Excellents (+5 each) fill the gauge of 100.
		string notes = string.Join(",", Enumerable.Range(0, 20).Select(i => Note(1 + i * 0.5f, UserGestureType.Tap))) + "," + Note(12, UserGestureType.Tap) + "," + Note(18, UserGestureType.Tap);
		GamePlayController game = Start(notes, 3, 0, 2);
		for (int i = 0; i < 20; i++)
		{
			PlayTo(game, 1.02f + i * 0.5f);
			Touch("tap");
		}
		Harness.Wait(0.1f);
		Assert.Equal(0, game.getSkillGauge());
		Assert.True(Harness.Find<HeroSkillController>().ActionOnPic.activeSelf);
		Assert.Equal(2190f, game.GetScore());
		Harness.Call("GamePlayController.StartSkill");
		float started = game.GetAudioTime();
		Assert.True(game.skillLaunched);
		PlayTo(game, 12.02f);
		Touch("tap");
		Assert.Equal(2190f + 120 * 1.2f, game.GetScore(), 3);
		// A pause stops the skill's clock; it runs on for what was left once play resumes, however often it pauses.
		PlayTo(game, started + 2f);
		Harness.Call("GamePlaySceneModel.Pause");
		Harness.Wait(1f);
		Harness.Call("GamePlaySceneModel.Continue");
		PlayTo(game, started + 3f);
		Harness.Call("GamePlaySceneModel.Pause");
		Harness.Wait(1f);
		Harness.Call("GamePlaySceneModel.Continue");
		PlayTo(game, started + 4.9f);
		Assert.True(game.skillLaunched);
		PlayTo(game, started + 5.1f);
		Assert.False(game.skillLaunched);
		Assert.Equal(1f, game.targetLevel);
		PlayTo(game, 18.02f);
		Touch("tap");
		Assert.Equal(2190f + 144 + 121, game.GetScore(), 3);
	}

	static GameObject Face(ModelController model, string name)
	{
		ModelMotionController motion = model.motionController.GetComponent<ModelMotionController>();
		return (GameObject)typeof(ModelMotionController).GetFields().First(f => f.Name.StartsWith(name)).GetValue(motion);
	}

	[Fact]
	public void CompanionsComeInChangeFaceWithTheScoreAndLeaveOnASwipe()
	{
		// The scene's companion times: next companion due at 12 s, faces change at 4, 8, 16 and 20 s; target 400 / 3 per companion.
		GamePlayController game = Start(string.Join(",", Note(1, UserGestureType.Tap), Note(2, UserGestureType.Tap), Note(3, UserGestureType.Tap)), 1, 0, 2, 4);
		ModelsController stage = Harness.Find<ModelsController>();
		PlayTo(game, 0.5f);
		Assert.Equal("Kaito(Clone)", stage.model.name);
		Assert.True(Face(stage.model, "magao").activeSelf);
		for (int i = 1; i <= 3; i++)
		{
			PlayTo(game, i + 0.02f);
			Touch("tap");
		}
		PlayTo(game, 4.05f);
		// 303 of 133 is over 0.8 of the companion's target.
		Assert.Equal(303f, game.GetModelScore(stage.model.appearanceTime, stage.model.modelId));
		Assert.True(Face(stage.model, "kokoto").activeSelf);
		PlayTo(game, 7f);
		Touch("swipeleft");
		PlayTo(game, 9.5f);
		Touch("swiperight");
		PlayTo(game, 10.1f);
		Assert.Equal("Kaito(Clone)", stage.model.name);
		PlayTo(game, 12.4f);
		Assert.Equal("Kaito(Clone)", stage.model.name);
		PlayTo(game, 12.6f);
		Assert.Equal("Koki(Clone)", stage.model.name);
		Assert.Equal(0f, game.GetModelScore(stage.model.appearanceTime, stage.model.modelId));
	}

	[Fact]
	public void PauseStopsTheSongContinueCountsInAndQuitReportsAndGoesHome()
	{
		GameServer.Server server = ServerFixture.Reset();
		GamePlayController game = Start(Note(5, UserGestureType.Tap), 1, 0, 2);
		PlayerController.Instance.getPlayer().MemberId = 1;
		PlayTo(game, 2f);
		Harness.Call("GamePlaySceneModel.Pause");
		float at = game.GetAudioTime();
		Harness.Wait(2f);
		Assert.Equal(GameStatus.Pause, game.gameStatus);
		Assert.Equal(at, game.GetAudioTime());
		Harness.Call("GamePlaySceneModel.Continue");
		Harness.Wait(2.9f);
		Assert.Equal(at, game.GetAudioTime());
		Harness.Wait(0.5f);
		Assert.Equal(GameStatus.playing, game.gameStatus);
		Assert.True(game.GetAudioTime() > at);
		Harness.Call("GamePlaySceneModel.Quit");
		Harness.Call("PopMessageController.OK");
		Harness.Wait(0.5f);
		GameServer.Request quit = server.Requests.Last(r => r.Name == "GetGameResult");
		Assert.Equal("1", quit.Form["isQuit"]);
		Assert.Equal("0", quit.Form["score"]);
		Assert.Equal("2", quit.Form["heroCharacterId"]);
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
	}

	[Fact]
	public void TouchesCostStaminaAndAnEmptyGaugeDropsThem()
	{
		// Level 0 stamina: 100 (Stamina table).
		GamePlayController game = Start(Note(5, UserGestureType.Tap), 1, 0, 2);
		PlayTo(game, 0.5f);
		for (int i = 0; i < 100; i++)
		{
			Touch("touchstart");
			Touch("touchup");
		}
		Assert.Equal(0, game.getStamina());
		Assert.Equal("0", game.staminaText.text);
		PlayTo(game, 5.02f);
		Touch("tap");
		PlayTo(game, 6f);
		Assert.Equal(RhythmEvaluate.Miss, Judged()[0]);
	}

	[Fact]
	public void ATappedBottleAddsItsTwentyOnce()
	{
		// A bottle after 19 s of play (Intimacy table, companion intimacy 1) gives 20 (Parameter table). The tap's touch
		// start takes the bottle; its touch up, a frame later, hits nothing and is the one gesture swallowed after it.
		GamePlayController game = Start(Note(25, UserGestureType.Tap), 1, 0, 2);
		PlayTo(game, 0.5f);
		for (int i = 0; i < 30; i++)
			Touch("touchstart");
		PlayTo(game, 18.5f);
		Assert.Null(Harness.Find<StaminaBottle>());
		PlayTo(game, 19.5f);
		Transform bottle = Harness.Find<StaminaBottle>().transform;
		Touch("tap at " + bottle.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + bottle.position.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.Equal(90, game.getStamina());
		Assert.Null(Harness.Find<StaminaBottle>());
		PlayTo(game, 25.02f);
		Touch("tap at 0 0");
		Assert.Equal(RhythmEvaluate.Excellent, Judged()[0]);
		Assert.Equal("89", game.staminaText.text);
	}

	[Fact]
	public void ABottleTakenOnAReleaseSwallowsOnlyTheNextTouch()
	{
		// A finger slid onto the bottle takes it as it lifts; the next touch's start is swallowed, its swipe scores.
		GamePlayController game = Start(Note(21, UserGestureType.SwipLeft), 1, 0, 2);
		PlayTo(game, 19.5f);
		Transform bottle = Harness.Find<StaminaBottle>().transform;
		Touch("touchstart at 0 0");
		Touch("touchup at " + bottle.position.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + bottle.position.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
		PlayTo(game, 21f);
		Assert.Null(Harness.Find<StaminaBottle>());
		Touch("swipeleft at 0 0");
		Assert.Equal(RhythmEvaluate.Excellent, Judged()[0]);
	}

	[Fact]
	public void TheRailScrollsItsTexture()
	{
		Start(Note(5, UserGestureType.Tap), 1, 0, 2);
		Harness.Call("RhythmRailController.UpdateOffset");
		Harness.Wait(0.1f);
		Harness.Call("RhythmRailController.UpdateOffset");
		Assert.Equal(2 * Time.deltaTime * 0.02f, Harness.Find<RhythmRailController>().GetComponent<Renderer>().material.mainTextureOffset.x, 6);
	}
}
