/*
 * Drives the hero and companion choosing screens, performance training and the older training
 * layer, checking both what the scene shows and what the game server recorded. Every test starts
 * with Open, which resets the server, lets the test change the server's state, then rebuilds the
 * client state that boot and home would leave and loads the scene. After that the test taps
 * controls directly and waits game time so queued requests can be answered. Assertions read the
 * scene's components as well as the server's requests and state.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using LitJson;
using UnityEngine;
using Xunit;

public class HeroTests
{
	/// <summary>The state boot and home leave: config tables and skills loaded, member 1 logged in, the guide seen, no
	/// hero or companions picked yet. Then the scene is loaded and its first requests are answered.</summary>
	public static GameServer.Server Open(string scene, System.Action<GameServer.Server> prepare = null)
	{
		GameServer.Server server = ServerFixture.Reset();
		// prepare runs on the fresh server before the game starts, so its edits are what the
		// scene's first requests see.
		if (prepare != null) prepare(server);
		// Start comes before any singleton is touched, because it sets the game's statics back to
		// their defaults and would wipe what the lines below set.
		Harness.Start();
		// The guide is marked as seen so that it does not start over the controls under test.
		PlayerPrefs.SetInt("guided", 1);
		HelpController.Instance.isInGuide = false;
		Harness.Booted();
		// The same skill file that Booted gave JsonController is parsed again here: each row's ID,
		// character, name, description and parameter become one HeroSkillModel.
		string skills = File.ReadAllText(Path.Combine(Harness.RepoRoot(), "stubs", "GameServer", "data", "files", "configFiles", "skill.json"));
		ArrayList skillModels = HeroSelectorController.Instance.heroSkillmodel;
		// The list is cleared first so that it holds exactly one entry per JSON row.
		skillModels.Clear();
		JsonData jd = JsonMapper.ToObject(skills);
		for (int i = 0; i < jd.Count; i++)
			skillModels.Add(new HeroSkillModel(int.Parse(jd[i]["ID"].ToString()), jd[i]["character"].ToString(), jd[i]["skill_name"].ToString(), jd[i]["skill_des"].ToString(), jd[i]["parameter"].ToString()));
		// No hero is picked yet: both hero models are null and all three companion slots are
		// empty.
		HeroSelectorController.Instance.heroModel = null;
		HeroSelectorController.Instance.currentheroModel = null;
		ModelSelectController.Instance.CurrentMtmodel = new HttpHeroModel[3];
		// The player copies the first server member's training character, level, exp, CP and gems,
		// with member id 1.
		Player player = PlayerController.Instance.getPlayer();
		JsonNode member = server.State["members"][0];
		player.MemberId = 1;
		player.TrainCharacterId = (int)member["trainCharacterId"];
		player.setLevel((int)member["level"]);
		player.Exp = (int)member["exp"];
		player.setCp((int)member["cp"]);
		player.setBaoshi((int)member["points"]);
		Harness.Load(scene);
		// Half a second of game time lets the scene's first requests be answered before the test
		// reads anything.
		Harness.Wait(0.5f);
		return server;
	}

	/// <summary>
	/// Opening the screen is expected to post GetMemberCharacter twice and lay out six cards. The
	/// card at index 2 selects hero id 3, Kaito. Cancelling goes home without saving currentHeroId
	/// and leaves heroModel at id 0. Deciding and submitting saves 3 and the Chara_hairen type.
	/// </summary>
	[Fact]
	public void ChooseTheLeadHero()
	{
		Open("GameChoosePlayerScene");
		GameChooseHeroController hero = Harness.Find<GameChooseHeroController>();
		Assert.Equal(2, ServerFixture.Count("GetMemberCharacter"));
		HttpPlayerChoose[] cards = Engine.ActiveComponents<HttpPlayerChoose>().ToArray();
		Assert.Equal(6, cards.Length);
		Assert.Equal("Akari", hero.HeroName.text);
		Assert.Equal("Lv.2", hero.HeroLevel.text);
		hero.showDetails();
		Assert.Equal("Judging is easier for 5 seconds", Harness.Find<DetailPanel>().HeroSkillContext.text);
		cards[2].HitHero();
		Harness.Wait(0.1f);
		Assert.Equal("Kaito", hero.HeroName.text);
		Assert.Equal("『Wave』", hero.HeroSkillName.text);
		hero.CancleTOHome();
		Harness.Wait(0.1f);
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
		Assert.False(PlayerPrefs.HasKey("currentHeroId"));
		Assert.Equal(0, HeroSelectorController.Instance.heroModel.HeroID);

		// The scene is reloaded so the second half starts from a fresh card list rather than the
		// cancelled choice.
		Harness.Load("GameChoosePlayerScene");
		Harness.Wait(0.5f);
		hero = Harness.Find<GameChooseHeroController>();
		Engine.ActiveComponents<HttpPlayerChoose>().ElementAt(2).HitHero();
		hero.DecideHero();
		hero.SubmitToHome();
		Harness.Wait(0.1f);
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
		Assert.Equal(3, PlayerPrefs.GetInt("currentHeroId"));
		Assert.Equal(CharacterType.Chara_hairen, HeroSelectorController.Instance.getHeroType());
	}

	/// <summary>
	/// Character 2 is removed from the server before the scene loads. The details panel must still
	/// name the hero that the tapped second card selected.
	/// </summary>
	[Fact]
	public void DetailsFollowTheChosenHeroWhenOneIsNotOwned()
	{
		Open("GameChoosePlayerScene", server => server.State["characters"].AsArray().Remove(ServerFixture.Character(server, 2)));
		GameChooseHeroController hero = Harness.Find<GameChooseHeroController>();
		Engine.ActiveComponents<HttpPlayerChoose>().ElementAt(1).HitHero();
		Harness.Wait(0.1f);
		hero.showDetails();
		Assert.Equal("Kaito", Harness.Find<DetailPanel>().HeroName.text);
	}

	/// <summary>
	/// Two loads run back to back, then a third one fails with "busy". Retry must post exactly one
	/// more GetMemberCharacter, and the card list must still hold six cards rather than a card set
	/// for each load.
	/// </summary>
	[Fact]
	public void RetryAfterRefreshesPostsOnceAndKeepsOneSetOfCards()
	{
		GameServer.Server server = Open("GameChoosePlayerScene");
		GameChooseHeroController hero = Harness.Find<GameChooseHeroController>();
		hero.loadCurrentCharacter();
		hero.loadCurrentCharacter();
		Harness.Wait(0.5f);
		server.FailNext("GetMemberCharacter", "busy");
		hero.loadCurrentCharacter();
		Harness.Wait(0.5f);
		// The count is taken after the failure so the assertion measures only what Retry sends.
		int posts = ServerFixture.Count("GetMemberCharacter");
		hero.popUpController.Retry();
		Harness.Wait(0.5f);
		Assert.Equal(posts + 1, ServerFixture.Count("GetMemberCharacter"));
		Assert.Equal(6, Engine.ActiveComponents<HttpPlayerChoose>().Count());
	}

	/// <summary>
	/// The third slot stays disabled until the second one is filled. Card index i gives id i+1, so
	/// the first slot keeps 2 and cards 2 and 3 give 3 and 4. Six GetGameIntimacyValue posts are
	/// expected in all. retryChooseModel empties slot 1 and re-enables its card.
	/// </summary>
	[Fact]
	public void ChooseThreeCompanions()
	{
		GameServer.Server server = Open("GameChoosePlayerScene");
		GameChooseModelController models = Harness.Find<GameChooseModelController>();
		Assert.Equal("Mikoto", models.modelCloum[0].ModelName.text);
		Assert.False(models.modelCloum[2].GetComponent<UnityEngine.UI.Button>().interactable);
		HttpModelChoose[] cards = Engine.ActiveComponents<HttpModelChoose>().ToArray();
		Assert.False(cards[1].GetComponent<UnityEngine.UI.Button>().interactable);
		// A slot is made current before a card is tapped, because HitModel fills whichever slot is
		// current.
		models.CurrentmodelCloum = models.modelCloum[1];
		cards[2].HitModel();
		Assert.True(models.modelCloum[2].GetComponent<UnityEngine.UI.Button>().interactable);
		models.CurrentmodelCloum = models.modelCloum[2];
		cards[3].HitModel();
		models.DecideBtn();
		Assert.Equal(new[] { 2, 3, 4 }, new[] { 1, 2, 3 }.Select(i => PlayerPrefs.GetInt("currentModelId" + i)));
		models.refreshModelQMD();
		Harness.Wait(0.5f);
		Assert.Equal(6, ServerFixture.Count("GetGameIntimacyValue"));
		// Akari and Mikoto have 25 points (level 2 of Intimacy.csv), Akari and Kaito 5 (level 1).
		Assert.Equal("2", models.modelCloum[0].Qinmidu.text);
		Assert.Equal("1", models.modelCloum[1].Qinmidu.text);
		models.retryChooseModel();
		Assert.Null(models.modelCloum[1].HttpMtModel);
		Assert.True(cards[2].GetComponent<UnityEngine.UI.Button>().interactable);
	}

	/// <summary>
	/// Akari has 150 exp. The box offers 100, the cost of performance level 2. The server is left
	/// with 150 - 100 = 50 exp, and the refresh after training brings the GetMemberCharacter count
	/// to 3.
	/// </summary>
	[Fact]
	public void SpendExperienceOnPerformance()
	{
		GameServer.Server server = Open("GameChoosePlayerScene");
		GameChooseHeroController hero = Harness.Find<GameChooseHeroController>();
		hero.performanceLayer.performanceClick();
		AssignSkillPanel panel = Harness.Find<AssignSkillPanel>();
		// Akari has 150 exp; 100 takes performance to level 2.
		Assert.Equal(100, panel.box.getCurrent());
		panel.confirm();
		Harness.Wait(0.5f);
		GameServer.Request train = server.Requests.Single(r => r.Name == "GetMemberTrain");
		Assert.Equal("100", train.Form["performanceExp"]);
		Assert.Equal("2", train.Form["performanceLevel"]);
		Assert.Equal(50, (int)ServerFixture.Character(server, 1)["exp"]);
		Assert.Contains(" 2 ", Harness.Find<PowerUpLayer>().title.text);
		Assert.Equal(3, ServerFixture.Count("GetMemberCharacter"));
		Assert.Equal("Lv.2", hero.performanceLayer.performanceLevel.text);
		Assert.Equal("50", hero.performanceLayer.currentExp.text);
	}

	/// <summary>
	/// Level 30 with 2900 exp is past the last level, so the box offers 0 and confirming must post
	/// no GetMemberTrain.
	/// </summary>
	[Fact]
	public void NothingToSpendPastTheLastLevelSendsNothing()
	{
		Open("GameChoosePlayerScene", server => { ServerFixture.Character(server, 1)["performanceLevel"] = 30; ServerFixture.Character(server, 1)["performanceExp"] = 2900; });
		Harness.Find<GameChooseHeroController>().performanceLayer.performanceClick();
		AssignSkillPanel panel = Harness.Find<AssignSkillPanel>();
		Harness.Wait(0.3f);
		Assert.Equal(0, panel.box.getCurrent());
		Assert.Equal("+0", panel.skillBar.addExpText.text);
		panel.confirm();
		Harness.Wait(0.3f);
		Assert.Equal(0, ServerFixture.Count("GetMemberTrain"));
	}

	/// <summary>
	/// Dropdown value 1 selects Chara_zun, and 250 performance exp shows level 3.
	/// </summary>
	[Fact]
	public void OldTrainingLayerEditsExpAndGoesToTheSongs()
	{
		Open("GameYuChengScene");
		GameChoosePlayerLayer layer = Harness.Find<GameChoosePlayerLayer>();
		layer.dropdownPower.value = 1;
		layer.onPowerValueChanged();
		Assert.Equal(CharacterType.Chara_zun, HeroSelectorController.Instance.getHeroType());
		layer.performanceLevelupExp.text = "250";
		layer.editPerformanceEnd();
		Assert.Equal("3", layer.performanceLv.text);
		// A cleared field keeps its stat and does not stop the move on.
		layer.skillLevelupExp.text = "";
		layer.Choose();
		Assert.Equal("3", layer.performanceLv.text);
		Harness.Wait(0.1f);
		Assert.Equal("GameChooseMusicScene", Harness.ActiveScene);
	}
}
