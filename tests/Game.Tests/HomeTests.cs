/*
 * Boots the game as a player would and checks the home screen and the screens it leads to. Boot
 * resets the server, lets a test change the first member, then loads the loading scene and keeps
 * tapping start until home is active. From there tests call scene methods by name through
 * Harness.Call and read the results from Harness.Texts, the scene's objects and the server's
 * recorded requests and member state. Dispose runs after each test, so guide state that a new
 * player's home turns on does not carry into the next test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : IDisposable
{
	/// <summary>A new player's home starts the guide; it is left off for the tests that come after.</summary>
	public void Dispose()
	{
		// HelpNum is reset along with the flags because the guide test moves it to 1.
		HelpController.Instance.isInGuide = false;
		HelpController.Instance.isduihua = false;
		HelpController.Instance.HelpNum = 0;
	}


	/// <summary>Starts the game as the player does (loading scene, tap to start, login) and waits on the home screen;
	/// `member` changes the server's member first.</summary>
	public static GameServer.Server Boot(Action<JsonObject> member = null)
	{
		var server = ServerFixture.Reset();
		// The member edit is applied to the server before login, so the login and member info
		// responses already carry it.
		member?.Invoke(server.State["members"][0].AsObject());
		// These values are set before Start loads the first scene, so that scene's first frame
		// sees them.
		HelpController.Instance.isInGuide = false;
		HelpController.Instance.HelpNum = 0;
		MusicSelectorController.Instance.CurrentMusicModel = null;
		Harness.Start("GameLoadingScene");
		// The loop tries at most 100 times with 0.1 s waits, about ten seconds of game time. Start
		// is tapped only while the loading scene is still active, and the Assert below fails the
		// test if home was never reached.
		for (int i = 0; i < 100 && Harness.ActiveScene != "GameHomeScene"; i++)
		{
			if (Harness.ActiveScene == "GameLoadingScene") Harness.Call("GameLoadingSceneModel.TapToStart");
			Harness.Wait(0.1f);
		}
		Harness.Wait(0.5f);
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
		return server;
	}

	/// <summary>
	/// Runs act with Console output sent to a buffer and returns what it printed. The finally block
	/// puts stdout back even if act throws, so later tests still print normally.
	/// </summary>
	static string Output(Action act)
	{
		var output = new StringWriter();
		var stdout = Console.Out;
		Console.SetOut(output);
		try { act(); }
		finally { Console.SetOut(stdout); }
		return output.ToString();
	}

	/// <summary>
	/// The order check keeps only the five named requests from the full log. Other requests may
	/// come in between, but these five must appear once each and in this order. One second later,
	/// finishImage should be shown and images gone.
	/// </summary>
	[Fact]
	public void HomeShowsTheMembersStatus()
	{
		var server = Boot();
		var texts = Harness.Texts();
		foreach (var line in new[] { "levelText: 3", "Name: Player", "Exp: 120", "cp: 1000", "Gem: 50", "Canvas/limitPanel/count: 10/10",
			"storyMessageCountGB_0: 5", "noReadMessage_0: 2", "RankTextOne: <color=#D6BB00>Rin\n", "RankTextMe: Player\n61000", "text: 500/500" })
			Assert.Contains(line, texts);
		var chain = new[] { "Login", "GetMemberInfo", "GetMusicRankingList", "GetTrainExp", "GetMemberCharacterInfo" };
		Assert.Equal(chain, server.Requests.Select(r => r.Name).Where(chain.Contains));
		Assert.Equal("3", server.Requests.Single(r => r.Name == "GetMusicRankingList").Form["size"]);
		Harness.Wait(1);
		Assert.NotNull(GameObject.Find("finishImage"));
		Assert.Null(GameObject.Find("images"));
	}

	/// <summary>The member's bonus plays used up and locked out until seconds from now.</summary>
	static void Lock(JsonObject m, int seconds)
	{
		m["bonusTimes"] = 0;
		// The 1000L factor makes the product a long, so large second counts cannot overflow int
		// before being added to the millisecond clock.
		m["noBonusDt"] = GameServer.Api.NowMs() + seconds * 1000L;
	}

	/// <summary>
	/// 3725 s is 1:02:05. After boot and the 1.5 s wait, the countdown should read 01:01 or 01:02
	/// minutes. Moving the end to now and reloading home should refill the bonus count to 10, both
	/// on screen and in the server's member.
	/// </summary>
	[Fact]
	public void LockoutCountsDownAndRunsOut()
	{
		var server = Boot(m => Lock(m, 3725));
		Harness.Wait(1.5f);
		Assert.Matches(@"noBonusTimeLeft: 01:0[12]:\d\d", Harness.Texts());
		Lock(server.State["members"][0].AsObject(), 0);  // its end reached, as if the server's clock had moved on
		Harness.Load("GameHomeScene");
		Harness.Wait(0.5f);
		Assert.Contains("Canvas/limitPanel/count: 10/10", Harness.Texts());
		Assert.Equal(10, (int)server.State["members"][0]["bonusTimes"]);
	}

	/// <summary>
	/// The home scene is reloaded without a frame and focus is raised right away. After 3.5 s the
	/// countdown must still match 3725 - 3.5 = 3721.5 s (01:02:01, with slack up to :05). The skill
	/// list must still hold its 6 entries, not a second copy.
	/// </summary>
	[Fact]
	public void FocusAgainKeepsOneCountdownAndOneSkillList()
	{
		var server = Boot();
		Lock(server.State["members"][0].AsObject(), 3725);
		Engine.LoadSceneNow("GameHomeScene");
		Engine.RaiseFocus(true);
		Harness.Wait(3.5f);
		Assert.Matches(@"noBonusTimeLeft: 01:02:0[0-5]", Harness.Texts());
		Assert.Equal(6, HeroSelectorController.Instance.heroSkillmodel.Count);
	}

	/// <summary>
	/// GetUseExp posts all 500 stored exp for character 1. The hint and member exp show 150 taken
	/// (120 + 150 = 270), the bar empties to 0/500, and no level-up layer opens.
	/// </summary>
	[Fact]
	public void CollectTrainingExp()
	{
		var server = Boot();
		Harness.Call("GameHomeLayer.ObtainExp");
		Harness.Wait(1.5f);
		var use = server.Requests.Single(r => r.Name == "GetUseExp").Form;
		Assert.Equal(("1", "1", "500"), (use["memberId"], use["characterId"], use["exp"]));
		var texts = Harness.Texts();
		foreach (var line in new[] { "obtainExpHint: +150EXP", "Exp: 270", "text: 0/500" })
			Assert.Contains(line, texts);
		Assert.Equal(300, (int)server.State["characters"][0]["totalExp"]);
		Assert.Null(GameObject.Find("levelUpLayer"));
	}

	/// <summary>
	/// A member at level 1 collects enough exp to reach level 2. The layer shows 100 CP and 5 gems,
	/// and the gem counter goes from 50 to 55.
	/// </summary>
	[Fact]
	public void LevelUpShowsItsBonusAndGoesToTheDraw()
	{
		Boot(m => m["level"] = 1);
		Harness.Call("GameHomeLayer.ObtainExp");
		Harness.Wait(1.5f);
		var texts = Harness.Texts();
		foreach (var line in new[] { "title: レベルが <color=#ece58bff><size=65>2</size></color> まで上がりました!", "cpText: 100", "baoshiText: 5", "levelText: 2", "Gem: 55" })
			Assert.Contains(line, texts);
		Harness.Call("GameLevelUpLayer.btnConfirm");
		Assert.Null(GameObject.Find("levelUpLayer"));
		// GameObject.Find does not return inactive objects, so the hidden layer is reached through
		// Canvas and activated again to test its second button.
		GameObject.Find("Canvas").transform.Find("levelUpLayer").gameObject.SetActive(true);
		Harness.Call("GameLevelUpLayer.GotoNiuDan");
		Harness.Wait(0.1f);
		Assert.Equal("GameDuBoScene", Harness.ActiveScene);
		Assert.Equal(SceneType.SceneType_Home, GamplingController.preScene);
	}

	/// <summary>
	/// With 49 paid gems and a 300 s lockout, the prompt asks for 2 gems. Confirming posts
	/// CancelNoBonus once, takes gems from 50 to 48, refills the count to 10 and prints one
	/// analytics event.
	/// </summary>
	[Fact]
	public void LiftTheLockoutWithGems()
	{
		var server = Boot(m => { Lock(m, 300); m["paidPoints"] = 49; });
		Harness.Call("GameHomeLayer.UnlockBonus");
		Assert.Equal("解除するには2DTIジュエルが必要です。よろしいですか？", Harness.Find<NormalPopMessageController>().messageText.text);
		var printed = Output(() => { Harness.Call("NormalPopMessageController.OK"); Harness.Wait(0.5f); });
		Assert.Equal(1, ServerFixture.Count("CancelNoBonus"));
		Assert.Contains("Gem: 48", Harness.Texts());
		Assert.Contains("Canvas/limitPanel/count: 10/10", Harness.Texts());
		Assert.Equal(10, (int)server.State["members"][0]["bonusTimes"]);
		Assert.Contains("GoogleAnalytics: event category=アイテム action=DRARITEC_diamond metric4=1", printed);
	}

	/// <summary>
	/// The header on the options screen lifts the lockout as well. Its count lives under
	/// Canvas/Header instead of the home layer's path.
	/// </summary>
	[Fact]
	public void HeaderLiftsTheLockoutOnOtherScreens()
	{
		Boot(m => Lock(m, 200));
		Harness.Load("GameOptions");
		Harness.Wait(1.5f);
		Harness.Call("UpdateLevelBar.UnlockBonus");
		Harness.Call("NormalPopMessageController.OK");
		Harness.Wait(0.5f);
		Assert.Equal(1, ServerFixture.Count("CancelNoBonus"));
		Assert.Contains("Gem: 48", Harness.Texts());
		Assert.Contains("Canvas/Header/limitPanel/count: 10/10", Harness.Texts());
	}

	/// <summary>
	/// With 5 gems the first OK shows the shortage prompt and posts nothing. The second OK sets
	/// istoshop and moves to the shop.
	/// </summary>
	[Fact]
	public void TooFewGemsOffersTheShop()
	{
		Boot(m => { Lock(m, 3600); m["points"] = 5; });
		Harness.Call("GameHomeLayer.UnlockBonus");
		Harness.Call("NormalPopMessageController.OK");
		Assert.Equal("DTIジュエルが不足しています\nショップに移動しますか？", Harness.Find<NormalPopMessageController>().messageText.text);
		Assert.Equal(0, ServerFixture.Count("CancelNoBonus"));
		Harness.Call("NormalPopMessageController.OK");
		Assert.Equal(1, PlayerPrefs.GetInt("istoshop"));
		Harness.Wait(0.1f);
		Assert.Equal("GameShopScene", Harness.ActiveScene);
	}

	/// <summary>
	/// Closing the guide saves guided = 1, so loading home again does not restart it.
	/// </summary>
	[Fact]
	public void GuideRunsForANewPlayerUntilClosed()
	{
		Boot();
		Assert.True(HelpController.Instance.isInGuide);
		Harness.Call("GuideCanvasController.NextStep");
		Assert.Equal(1, HelpController.Instance.HelpNum);
		Harness.Call("GuideCanvasController.CloseHelp");
		Assert.Equal(1, PlayerPrefs.GetInt("guided"));
		Assert.False(HelpController.Instance.isInGuide);
		Assert.Null(GameObject.Find("GuideCanvas"));
		Harness.Load("GameHomeScene");
		Assert.False(HelpController.Instance.isInGuide);
	}

	/// <summary>
	/// Closing the guide in the live leaves it on for a short time: at 0.5 s the game has not
	/// started yet, and by 1.5 s the guide is off.
	/// </summary>
	[Fact]
	public void GuideClosedInTheLiveStartsItAndEndsASecondLater()
	{
		Boot();
		Harness.Call("LoadHeroAndModel.loadBegin");
		Harness.Wait(2f);
		Assert.Equal("GamePlayScene", Harness.ActiveScene);
		Harness.Call("GuideCanvasController.CloseHelp");
		Harness.Wait(0.5f);
		Assert.True(HelpController.Instance.isInGuide);
		Assert.Equal(GameStatus.NotStart, Harness.Find<GamePlayController>().gameStatus);
		Harness.Wait(1f);
		Assert.False(HelpController.Instance.isInGuide);
	}

	[Fact]
	public void ButtonsReachEachScreen()
	{
		var server = Boot();
		var screens = new[] { ("chooseMusic", "GameChooseMusicScene"), ("ShowPlay", "GamePlayScene"), ("goToYucheng", "GameYuChengScene"),
			("selectHero", "GameChoosePlayerScene"), ("GoToRanking", "GameRankScene"), ("GoToStory", "GameStoryMainScene"),
			("GoToOptions", "GameOptions"), ("GoToInfo", "GameInfoScene"), ("GoToShop", "GameShopScene") };
		// Home is loaded fresh before each button, so every button is tested from the home scene.
		foreach (var (button, scene) in screens)
		{
			Harness.Load("GameHomeScene");
			Harness.Call("GameHomeLayer." + button);
			Harness.Wait(0.1f);
			Assert.Equal(scene, Harness.ActiveScene);
		}
		Harness.Load("GameHomeScene");
		Harness.Wait(0.5f);
		// Opening the training panel must end with a GetMemberCharacter request. FunctionBtn
		// toggles the settings button on, then off.
		Harness.Call("GameHomeLayer.openYuchengPanel");
		Harness.Wait(0.5f);
		Assert.Equal("GetMemberCharacter", server.Requests.Last().Name);
		Harness.Call("GameHomeLayer.FunctionBtn");
		Assert.NotNull(GameObject.Find("settingBtn"));
		Harness.Call("GameHomeLayer.FunctionBtn");
		Assert.Null(GameObject.Find("settingBtn"));
	}

	/// <summary>
	/// The song name is stored, home is loaded without a frame and focus is raised at once. The
	/// effect text must still show the name, with the spaces around it.
	/// </summary>
	[Fact]
	public void FocusWhileTheSongLoadsStillShowsIt()
	{
		Boot();
		PlayerPrefs.SetString("lastMusicName", "Focus Song");
		Engine.LoadSceneNow("GameHomeScene");
		Engine.RaiseFocus(true);
		Harness.Wait(0.5f);
		Assert.Contains("effectText1:  Focus Song ", Harness.Texts());
	}
}
