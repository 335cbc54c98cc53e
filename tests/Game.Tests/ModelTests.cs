using System.IO;
using Xunit;

public class ModelTests
{
	static void LoadTables(params string[] names)
	{
		foreach (string name in names) {
			string path = Path.Combine(Harness.RepoRoot(), "stubs", "GameServer", "data", "files", "configFiles", name);
			CSVController.Instance.convertTextToArray(File.ReadAllText(path), name);
		}
	}

	[Fact]
	public void TargetAndHighScoreFollowTheChosenSongAndLevel()
	{
		LoadTables("PlayResultNormal.csv", "PlayResultHigh.csv");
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

}
