/*
 * Tests the story list, episode locks and story playback against the in-process game server.
 * MailServer.Open reloads the data set, lets a test change the server state or queue a failure,
 * then boots as member 1 and loads the scene. MailServer.Form reads a field of the last request
 * posted to an API. Tests drive the screens through Harness.Call and turnNextPage, with waits for
 * the timed layers and page changes.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>For the mail and story tests: the server's data set reloaded, the member of the data set logged in and the resource zip unpacked as boot leaves it.</summary>
static class MailServer
{
	public static GameServer.Server Open(string scene, System.Action<GameServer.Server> before = null)
	{
		GameServer.Server server = ServerFixture.Reset();
		// The hook runs before the scene loads, so changed levels or a queued failure shape the
		// scene's first replies.
		if (before != null) before(server);
		Harness.Start();
		Harness.Booted();
		PlayerController.Instance.getPlayer().MemberId = 1;
		Harness.Load(scene);
		Harness.Wait(0.2f);
		return server;
	}

	public static string Form(GameServer.Server s, string api, string key)
	{
		// Last throws if that API has not been posted to yet.
		return s.Requests.Last(r => r.Name == api).Form[key];
	}
}

public class StoryTests
{
	static GameStoryMainLayer Main() { return Harness.Find<GameStoryMainLayer>(); }

	static void SetLevel(GameServer.Server s, int characterId, int level)
	{
		// Sets the level on every character of member 1 with that character id.
		foreach (JsonNode c in s.State["characters"].AsArray())
			if ((int)c["memberId"] == 1 && (int)c["characterData"]["characterId"] == characterId) c["level"] = level;
	}

	[Fact]
	public void ListEnablesEachCharacterAndMarksUnreadOnes()
	{
		GameServer.Server s = MailServer.Open("GameStoryMainScene");
		Assert.Equal("1", MailServer.Form(s, "GetStoryList", "memberId"));
		// Child 0 of each list button is its unread mark; only the first character's mark is off.
		Assert.Equal(new[] { false, true, true, true, true, true }, Main().stroyBtn.Select(b => b.transform.GetChild(0).gameObject.activeSelf));
		// Button index 1 opens hero 1, whose character id is 2.
		Harness.Call("GameStoryMainLayer.ClickBtn", "1");
		StoryPanl panel = Harness.Find<StoryPanl>();
		Assert.Equal(1, panel.HeroId);
		Assert.Equal(2, panel.storyLockModel.CharacterId);
		Assert.Equal("heroSprites1", panel.heroImage.sprite.name);
	}

	[Fact]
	public void EpisodesLockByLevelWithHintsAndUnreadMarks()
	{
		// At level 7 the first three episodes are open and the fourth stays locked.
		MailServer.Open("GameStoryMainScene", s => SetLevel(s, 1, 7));
		Harness.Call("GameStoryMainLayer.ClickBtn", "0");
		StoryPanl panel = Harness.Find<StoryPanl>();
		Assert.Equal(new[] { "第1話  キャンドルは必然", "第2話  俺はクズ石", "第3話  脱がせたいから光りたい", "第4話  続きはキャラのレベルを15にしてね" }, panel.storyText.Select(t => t.text));
		Assert.Equal(new[] { true, true, true, false }, panel.storyBtn.Select(b => b.interactable));
		// A locked episode's text is drawn at half alpha, and its button is not interactable.
		Assert.Equal(0.5f, panel.storyText[3].color.a);
		Assert.Equal(new[] { false, true, true, false }, panel.storyBtn.Select(b => b.transform.GetChild(1).gameObject.activeSelf));
		Harness.Call("StoryPanl.setherostoryID", "3");
		Harness.Wait(3f);
		StorySceneController story = Harness.Find<StorySceneController>();
		// Two taps bring episode 3 to its end layer.
		for (int tap = 0; tap < 2; tap++) { story.turnNextPage(); Harness.Wait(1f); }
		Assert.Equal("アカリの第3話 おわり", story.endText.text);
	}

	[Fact]
	public void ReadingAnEpisodePlaysItToTheEndWithTaps()
	{
		GameServer.Server s = MailServer.Open("GameStoryMainScene");
		Harness.Call("GameStoryMainLayer.ClickBtn", "1");
		Harness.Call("StoryPanl.setherostoryID", "1");
		Harness.Wait(0.5f);
		Assert.Equal("5", MailServer.Form(s, "ReadStory", "storyId"));
		Assert.Equal("2", CSVController.Instance.heroID);
		Assert.NotNull(PlayerController.Instance.jieping);
		Assert.Equal("GameStoryScene", Harness.ActiveScene);
		StorySceneController story = Harness.Find<StorySceneController>();
		Assert.Equal("「ステージの灯り」", story.startText.text);
		Assert.True(story.startLayer.activeSelf);
		// The start layer shows the title for about two seconds before the story layer takes over.
		Harness.Wait(2.1f);
		Assert.True(story.storyLayer.activeSelf);
		Assert.Equal("story_bgm1", story.bgmAudioSource.clip.name);
		Assert.Equal("ミコト", story.SpeakerNameText.text);
		story.turnNextPage();
		Harness.Wait(0.05f);
		Assert.Equal("「今日もレッスンだ。」", story.storyText.text);
		string[] speakers = { "カイト", "ミコト" };
		for (int page = 0; page < 2; page++) {
			story.turnNextPage();
			Harness.Wait(1f);
			Assert.Equal(speakers[page], story.SpeakerNameText.text);
		}
		Assert.Equal("story_bgm2", story.bgmAudioSource.clip.name);
		// By the third page the music has changed and the right hero image is drawn at twice its
		// scale.
		Assert.Equal(2f, story.rightHeroImage.transform.localScale.x);
		story.turnNextPage();
		Assert.True(story.endLayer.activeSelf);
		Assert.Equal("ミコトの第1話 おわり", story.endText.text);
		Harness.Call("StorySceneController.BackToMain");
		Harness.Wait(0.5f);
		Assert.Equal("GameStoryMainScene", Harness.ActiveScene);
		// After reading episode 1, hero 1's unread mark in the list is off.
		Assert.False(Main().stroyBtn[1].transform.GetChild(0).gameObject.activeSelf);
	}

	/// <summary>Hero 2's episode 1 with its first line bracketless (effect 8) and its second page without text.</summary>
	[Fact]
	public void BracketlessLinesShowWholeAndTextlessPagesTurn()
	{
		MailServer.Open("GameStoryMainScene");
		// Copies the resource tree into persistent storage so one story script can be edited
		// without touching the shared resources.
		string from = Engine.ResourcesRoot, root = Path.Combine(Application.persistentDataPath, "Resources");
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) {
			string to = Path.Combine(root, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
		string script = Path.Combine(root, "Story", "2-1.json");
		// Gives the first line effect "8" and empties the text of one line in hero 2's episode 1.
		File.WriteAllText(script, File.ReadAllText(script)
			.Replace("\"v2-1_1\", \"se\": \"\", \"effect\": \"\"", "\"v2-1_1\", \"se\": \"\", \"effect\": \"8\"").Replace("\"待ってたよ！\"", "\"\""));
		// From here on resources are read from the edited copy.
		Engine.ResourcesRoot = root;
		Harness.Call("GameStoryMainLayer.ClickBtn", "1");
		Harness.Call("StoryPanl.setherostoryID", "1");
		Harness.Wait(3f);
		StorySceneController story = Harness.Find<StorySceneController>();
		// With effect 8 the first line is shown whole, without its brackets.
		Assert.Equal("今日もレッスンだ。", story.storyText.text);
		// The textless page turns like any other, and the second tap reaches the following text
		// line.
		for (int tap = 0; tap < 2; tap++) { story.turnNextPage(); Harness.Wait(1.5f); }
		Assert.Equal("「よし、行こう！」", story.storyText.text);
	}

	[Fact]
	public void FailedListShowsTheErrorAndRetryLoadsIt()
	{
		// The first GetStoryList reply is an error, and its message is shown in the popup.
		MailServer.Open("GameStoryMainScene", s => s.FailNext("GetStoryList", "maintenance"));
		Assert.Equal("maintenance", Harness.Find<PopUpController>().messageText.text);
		Harness.Call("PopUpController.Retry");
		Harness.Wait(0.2f);
		Harness.Call("GameStoryMainLayer.ClickBtn", "0");
		// After Retry the list has loaded, so button 0 opens character 1.
		Assert.Equal(1, Harness.Find<StoryPanl>().storyLockModel.CharacterId);
	}
}
