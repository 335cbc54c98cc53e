/*
 * Checks the music, hero and companion selectors right after the config tables are loaded, without
 * any scene, plus one scene-level start of a live. The selector tests set values on the
 * singletons, then read the derived targets, levels and hero types.
 */
using System.IO;
using System.Linq;
using Xunit;

public class ModelTests
{
	// The config tables as the loading scene hands them to CSVController, and the skill JSON.
	static void LoadTables()
	{
		Harness.Start();
		Harness.Booted();
	}

	[Fact]
	public void TargetAndHighScoreFollowTheChosenSongAndLevel()
	{
		// Music 2 at level 2 is Hard, with target 1200 and companion target 400. A high score must
		// be strictly above BestScoreHard: 1500 fails and 1501 passes. At level 0 the target drops
		// to 400, and a score of 1 counts as high.
		LoadTables();
		MusicSelectorController selector = MusicSelectorController.Instance;
		selector.SetMusicID(2);
		selector.SetLevel(2);
		selector.CurrentMusicModel = new MusicModel();
		selector.CurrentMusicModel.BestScoreHard = 1500;
		Assert.True(selector.getLevel() == Difficulty.Hard && selector.getLevel() == DifLevel.Hard);
		Assert.Equal(1200f, selector.getTargetScore());
		Assert.Equal(400, selector.getModelTargetScore());
		Assert.False(selector.IsHighScore(1500));
		Assert.True(selector.IsHighScore(1501));
		selector.SetLevel(0);
		Assert.Equal(400f, selector.getTargetScore());
		Assert.True(selector.IsHighScore(1));
	}

	/// <summary>
	/// A threshold that is met exactly counts: 4.9 gives 0, 5 gives 1, and 5000 reaches the top
	/// level, 10.
	/// </summary>
	[Theory]
	[InlineData(4.9f, 0)]
	[InlineData(5f, 1)]
	[InlineData(5000f, 10)]
	public void IntimacyLevelCountsTheThresholdsReached(float point, int level)
	{
		LoadTables();
		Assert.Equal(level, HeroSelectorController.Instance.getIntimacyLevel(point));
	}

	[Fact]
	public void SetHeroMakesAFreshHeroWithTheServersLevels()
	{
		LoadTables();
		HeroSelectorController selector = HeroSelectorController.Instance;
		// SetHero(2) makes a Hero_Hairen with heroModel's level 5 and stamina from the named
		// config table cell. setHeroByType makes a fresh Chara_zun at level 0.
		selector.heroModel = new HttpHeroModel(2, "Kaito", 5, 100, 10, "skill", "des", 3, 4, 2, 0f, 0f, 0f);
		selector.SetHero(2);
		AbstractHero hero = selector.GetHero();
		Assert.Equal(CharacterType.Chara_hairen, selector.getHeroType());
		Assert.IsType<Hero_Hairen>(hero);
		Assert.Equal(5, hero.heroStrategy.getLevel());
		Assert.Equal(int.Parse(CSVController.Instance.GetDataByRowAndCol(13, 4, 3)), hero.heroStrategy.getStamina());
		selector.setHeroByType(CharacterType.Chara_zun);
		Assert.IsType<Hero_Zun>(selector.GetHero());
		Assert.Equal(0, selector.GetHero().heroStrategy.getLevel());
	}

	[Fact]
	public void CompanionsFromSlotsWithGapsCloseUp()
	{
		LoadTables();
		ModelSelectController models = ModelSelectController.Instance;
		HttpHeroModel kaito = new HttpHeroModel(2, "Kaito", 5, 100, 10, "skill", "des", 3, 4, 2, 0f, 0f, 0f);
		HttpHeroModel mikoto = new HttpHeroModel(1, "Mikoto", 1, 50, 50, "skill", "des", 1, 1, 1, 0f, 0f, 0f);
		models.Mtmodel = new[] { null, kaito, null };
		models.refreshModel();
		Assert.Equal(new[] { CharacterType.Chara_hairen }, models.Models);
		models.Mtmodel = new[] { mikoto, null, kaito };
		models.refreshModel();
		Assert.Equal(new[] { CharacterType.Chara_zun, CharacterType.Chara_hairen }, models.Models);
	}

	[Fact]
	public void TheFirstStartTakesTheDefaultCompanionsBondLevelAndRecord()
	{
		// Starting a live from home is expected to ask the server for character 2's intimacy as
		// the first companion. It then fills Mtmodel[0] with bond level 2 and an S count of 2.
		GameServer.Server server = HeroTests.Open("GameHomeScene");
		Harness.Call("LoadHeroAndModel.loadBegin");
		Harness.Wait(1f);
		Assert.Equal("2", server.Requests.Single(r => r.Name == "GetAllIntimacyValue").Form["character1Id"]);
		// Akari and Mikoto have 25 points (level 2 of Intimacy.csv); Mikoto holds two S items.
		HttpHeroModel mikoto = ModelSelectController.Instance.Mtmodel[0];
		Assert.Equal(2, mikoto.HeroQinmidu);
		Assert.Equal(2, mikoto.Scount);
	}
}
