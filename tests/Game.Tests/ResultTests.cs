/*
 * Tests what follows a play: the item draw that TapGetLayer gives by max combo, the
 * GameResultLayer screen, and the server-side exp, items and bonus plays. Setup writes the chart
 * and an 8 s track, and sets the player, the song and the hero and companion from the server's
 * characters. Play taps each note at 1.02 + i × 0.5 s and runs until the game is Over. Items
 * totals the five item counts of a character so a test can compare before and after.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResultTests
{
	/// <summary>What boot, home (its guide done) and song select leave: the tables and the unpacked zip, the member, Akari as hero with
	/// Mikoto as companion (as the server holds them), song 1 on Easy (target 400) with the chart and audio on disk.</summary>
	static GameServer.Server Setup(string notes = "", int bonusTimes = 10)
	{
		GameServer.Server server = ServerFixture.Reset();
		// bonusTimes is set on both the server's member and the local player so the two agree.
		server.State["members"][0]["bonusTimes"] = bonusTimes;
		Harness.Start();
		string dir = Harness.Booted();
		File.WriteAllText(Path.Combine(dir, "fullEasy1.json"), "{\"rhythms\":[" + notes + "]}");
		File.WriteAllBytes(Path.Combine(dir, "easymusic1.mp3"), GameServer.Blank.Wav(8));
		PlayerPrefs.SetInt("guided", 1);
		Player p = PlayerController.Instance.getPlayer();
		p.MemberId = 1;
		p.BonusTimes = bonusTimes;
		p.setLevel(3);
		p.setCp(1000);
		p.setBaoshi(50);
		MusicSelectorController.Instance.SetMusicID(1);
		MusicSelectorController.Instance.SetLevel(0);
		MusicSelectorController.Instance.CurrentMusicModel = new MusicModel(1, "Starlight Step", "");
		HeroSelectorController.Instance.heroSkillmodel.Clear();
		// Six hero skill models, ids 1 to 6.
		for (int i = 0; i < 6; i++) HeroSelectorController.Instance.heroSkillmodel.Add(new HeroSkillModel(i + 1, "", "skill", "", "1"));
		HeroSelectorController.Instance.heroModel = Character(server, 1);
		// Character passes id - 1, so server character 1 is hero 0 and character 2 is the
		// companion.
		HeroSelectorController.Instance.SetHero(0);
		ModelSelectController models = ModelSelectController.Instance;
		models.Mtmodel = new[] { Character(server, 2), null, null };
		models.refreshModel();
		models.init();
		return server;
	}

	static HttpHeroModel Character(GameServer.Server server, int id)
	{
		JsonNode c = ServerFixture.Character(server, id);
		return new HttpHeroModel(id - 1, (string)c["characterData"]["characterName"], (int)c["level"], (int)c["totalExp"], (int)c["exp"], "", "", 1, 1, 1, 0, 0, 0);
	}

	static string Tap(float time) { return "{\"time\":" + time + ",\"type\":0,\"hide\":false,\"lenth\":0}"; }

	/// <summary>Plays GamePlayScene, tapping each note on its time, until the song ends and the reward opens.</summary>
	static void Play(int taps, bool load = true)
	{
		if (load) Harness.Load("GamePlayScene");
		GamePlayController game = Harness.Find<GamePlayController>();
		for (int i = 0; i < taps; i++)
		{
			// Up to 3000 frames per note, until the song plays and reaches the note's time plus
			// 0.02 s, for example 1.52 for the second note.
			for (int f = 0; f < 3000 && !(game.gameStatus == GameStatus.playing && game.GetAudioTime() >= 1.02f + i * 0.5f); f++) Engine.Frame();
			HedgehogTeam.EasyTouch.EasyTouch.RaiseByName("tap");
		}
		// After the last tap, frames run until the status is Over, which opens the reward.
		for (int f = 0; f < 3000 && game.gameStatus != GameStatus.Over; f++) Engine.Frame();
	}

	/// <summary>
	/// Uses null-conditionals so a missing object yields null instead of throwing.
	/// </summary>
	static string Text(string path) { return GameObject.Find("Canvas").transform.Find(path)?.GetComponent<Text>()?.text; }

	static int Items(JsonNode c) { return new[] { "scount", "mcount", "lcount", "llCount", "zcount" }.Sum(k => (int)c[k]); }

	[Fact]
	public void MaxComboIsTappedDownIntoItemsThenTheResultOpens()
	{
		GameServer.Server server = Setup(string.Join(",", Enumerable.Range(0, 10).Select(i => Tap(1 + i * 0.5f))));
		// Item totals across characters 1 to 6 before the play.
		int before = Enumerable.Range(1, 6).Sum(i => Items(ServerFixture.Character(server, i)));
		Play(10);
		TapGetLayer tap = Harness.Find<TapGetLayer>();
		// The layer shows the max combo of 10, and its tap button appears after 1.1 s.
		Assert.Equal("10", tap.moveCombo.text.text);
		Harness.Wait(1.1f);
		Assert.True(tap.tapButton.gameObject.activeSelf);
		// Combo 10 on Easy: TapGetEasy's column 3 (combo 10..29) gives 1 item; 10 takes 3 taps.
		for (int i = 0; i < 3; i++) { Harness.Call("TapGetLayer.tapCallback"); Harness.Wait(0.6f); }
		// Three taps bring the combo to 0 and post a single ItemUpdate.
		Assert.Equal("0", tap.moveCombo.text.text);
		Assert.Equal(1, ServerFixture.Count("ItemUpdate"));
		string posted = server.Requests.Single(r => r.Name == "ItemUpdate").Form["characterItem"];
		// characterItem is parts joined by '|', each holding comma-separated counts after ':', and
		// all the counts add up to 1.
		Assert.Equal(1, posted.Split('|').Sum(part => part.Split(':')[1].Split(',').Sum(int.Parse)));
		Assert.Single(tap.horizontalLayout.transform.Cast<Transform>());
		// The server's totals rise by exactly that one item, and one icon is shown.
		Assert.Equal(before + 1, Enumerable.Range(1, 6).Sum(i => Items(ServerFixture.Character(server, i))));
		Harness.Call("TapGetLayer.tapCallback");
		Harness.Wait(1.5f);
		// The extra tap moves to the result without another ItemUpdate.
		Assert.Equal(1, ServerFixture.Count("ItemUpdate"));
		Assert.Equal("GameResultScene", Harness.ActiveScene);
	}

	[Fact]
	public void ResultShowsScoreRankStarsAndTheGainsTheServerGave()
	{
		GameServer.Server server = Setup(string.Join(",", Enumerable.Range(0, 3).Select(i => Tap(1 + i * 0.5f))));
		Play(3);
		// The strategy is taken before the scene changes.
		HeroStrategys strategy = HeroSelectorController.Instance.GetHero().heroStrategy;
		Harness.Wait(0.1f);
		// Combo 3 gives no item: straight to the result.
		Assert.Equal("GameResultScene", Harness.ActiveScene);
		Harness.Wait(1f);
		GameResultLayer result = Harness.Find<GameResultLayer>();
		// 381 of the target 400 is past three quarters: rank 3, whose star is the only one.
		Assert.Equal("=381", result.score.text);
		Assert.Equal(3, strategy.GetResultLevel());
		Assert.Single(result.starImage, i => i.enabled);
		var form = server.Requests.Single(r => r.Name == "GetGameResult").Form;
		// Exp: fail (10) by the target, +10 for a new best, times StarBonus.csv's 1.1 for one star.
		Assert.Equal(new[] { "1", "1", "1", "1", "22", "1", "2", "0", "0", "0" },
			new[] { form["memberId"], form["musicId"], form["musicLevel"], form["heroCharacterId"], form["heroExp"], form["starCount"], form["model1CharacterId"], form["model2CharacterId"], form["model3CharacterId"], form["isQuit"] });
		Assert.Equal("22", result.exp.text);
		// Companion exp is 11 and hero exp 22, and both are added to the characters' totalExp on
		// the server.
		Assert.Equal("11", result.modelExpText.text);
		Assert.Equal(150 + 22, (int)ServerFixture.Character(server, 1)["totalExp"]);
		Assert.Equal(50 + 11, (int)ServerFixture.Character(server, 2)["totalExp"]);
		Assert.Equal("Lv." + (int)ServerFixture.Character(server, 1)["level"], result.currentLv.text);
		Assert.Equal("Lv." + (int)ServerFixture.Character(server, 2)["level"], result.model1.levelText.text);
		// One play uses one bonus play: 10 becomes 9.
		Assert.Equal(9, PlayerController.Instance.getPlayer().BonusTimes);
		// Then the characters and intimacy are fetched again: Akari and Mikoto were at 25 points, one play adds 1.
		Assert.Equal(1, ServerFixture.Count("GetMemberCharacter"));
		// The hero model is refreshed from the server's counts after the result.
		Assert.Equal((int)ServerFixture.Character(server, 1)["scount"], HeroSelectorController.Instance.heroModel.Scount);
		Assert.Equal(HeroSelectorController.Instance.getIntimacyLevel(26).ToString(), result.model1.intimacyText.text);
		Assert.Equal("たまらないって…こういう気持ち？", result.SpeakText.text);
	}

	[Fact]
	public void PlayAgainBelowTheBestJustMadeGivesNoBestBonus()
	{
		GameServer.Server server = Setup(string.Join(",", Enumerable.Range(0, 3).Select(i => Tap(1 + i * 0.5f))));
		Play(3);
		Harness.Wait(1.1f);
		// PlayAgain loads GamePlayScene itself, so the second Play must not load it again.
		Harness.Call("GameResultLayer.PlayAgain");
		Harness.Wait(0.5f);
		Assert.Equal("GamePlayScene", Harness.ActiveScene);
		Play(2, false);
		Harness.Wait(1.1f);
		// 381 became the best; the replay's lower score fails the target without the +10: 10 times 1.0 for no star.
		Assert.Equal(new[] { "22", "10" }, server.Requests.Where(r => r.Name == "GetGameResult").Select(r => r.Form["heroExp"]));
	}

	[Fact]
	public void MissingTheTargetWithoutANewBestGivesTheFailExp()
	{
		GameServer.Server server = Setup(string.Join(",", Tap(1), Tap(1.5f)));
		// A best of 100000 rules out a new best, so the two taps only earn the fail exp of 10.
		MusicSelectorController.Instance.CurrentMusicModel.BestScoreEasy = 100000;
		Play(2);
		Harness.Wait(1f);
		Assert.True(HeroSelectorController.Instance.GetHero().heroStrategy.GetScore() < 400);
		Assert.Equal(10f, HeroSelectorController.Instance.GetHero().heroStrategy.getGainExp());
		var form = server.Requests.Single(r => r.Name == "GetGameResult").Form;
		// starCount indexes the rates 1, 1.1, 1.2 and 1.5. The 0.001 keeps float error, such as
		// 11.0000002, from rounding up to 12.
		float rate = new[] { 1f, 1.1f, 1.2f, 1.5f }[int.Parse(form["starCount"])];
		Assert.Equal(((int)System.Math.Ceiling(10 * rate - 0.001)).ToString(), form["heroExp"]);
	}

	[Fact]
	public void ComboZeroWithItemsToGiveDrawsThemOnce()
	{
		GameServer.Server server = Setup();
		// This table gives combo 0 a count of 2, all as S items, so the empty chart (combo 0)
		// still draws two items.
		CSVController.Instance.convertTextToArray("combo,0,10\ncount,2,3\nS,100%,100%\nM,0%,0%\nL,0%,0%\nLL,0%,0%\nZ,0%,0%", "TapGetEasy.csv");
		Play(0);
		Harness.Wait(1.1f);
		for (int i = 0; i < 3; i++) { Harness.Call("TapGetLayer.tapCallback"); Harness.Wait(0.6f); }
		Assert.Equal(1, ServerFixture.Count("ItemUpdate"));
		string posted = server.Requests.Single(r => r.Name == "ItemUpdate").Form["characterItem"];
		// Only the first count of each part is summed, the S count, which gives 2.
		Assert.Equal(2, posted.Split('|').Sum(part => int.Parse(part.Split(':')[1].Split(',')[0])));
		Harness.Wait(1f);
		Assert.Equal("GameResultScene", Harness.ActiveScene);
	}

	[Fact]
	public void WithNoBonusPlaysLeftThePlayGivesNothing()
	{
		GameServer.Server server = Setup(bonusTimes: 0);
		// The companion's exp is set to 0, and sendRequest opens the result directly without
		// playing.
		ModelSelectController.Instance.Mtmodel[0].CurrentEXP = 0;
		GameResultLayer.sendRequest = true;
		Harness.Load("GameResultScene");
		Harness.Wait(1f);
		GameResultLayer result = Harness.Find<GameResultLayer>();
		// With no bonus plays left, both exp texts show "0(報酬制限)". The server keeps totalExp 150
		// and bonusTimes 0, and the hero stays Lv.2.
		Assert.Equal(new[] { "0(報酬制限)", "0(報酬制限)", "Lv.2" }, new[] { result.exp.text, result.modelExpText.text, result.currentLv.text });
		Assert.Equal(150, (int)ServerFixture.Character(server, 1)["totalExp"]);
		Assert.Equal(HeroLvHelper.getLvPercent(50, 1), result.model1.levelSlider.value);
		Assert.Equal(0, (int)server.State["members"][0]["bonusTimes"]);
		Harness.Call("GameResultLayer.OpenMessage");
		Assert.True(result.messageImage.enabled);
		Harness.Call("GameResultLayer.CloseMessage");
		Assert.False(result.messageImage.enabled);
		Harness.Call("GameResultLayer.BackToHome");
		Harness.Wait(0.5f);
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
	}

	[Fact]
	public void AMemberLevelUpShowsItsBonus()
	{
		GameServer.Server server = Setup();
		// The member starts at level 1 on both sides, and the result raises it to 2, showing 100
		// cp and 5 baoshi.
		server.State["members"][0]["level"] = 1;
		PlayerController.Instance.getPlayer().setLevel(1);
		GameResultLayer.sendRequest = true;
		Harness.Load("GameResultScene");
		Harness.Wait(1f);
		GameLevelUpLayer levelUp = Harness.Find<GameLevelUpLayer>();
		Assert.Contains("<size=65>2</size>", levelUp.title.text);
		Assert.Equal(new[] { "100", "5" }, new[] { levelUp.cpText.text, levelUp.baoshiText.text });
		Harness.Call("GameLevelUpLayer.btnConfirm");
		Assert.Null(Harness.Find<GameLevelUpLayer>());
	}
}
