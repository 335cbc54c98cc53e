/*
 * Exercises the song-select scene against the test game server. Open resets the server, can make
 * the next GetMusicList answer fail or edit the server state, sets the player's member id and
 * name, then loads GameChooseMusicScene and waits for the list to arrive. Each test then calls
 * scene methods by name through Harness.Call. It checks the rows, the decide panel, the files
 * saved under persistentDataPath and the PlayerPrefs keys a decision writes. ScenesLoadedBy
 * records which scenes an action loads, which tells a first start that has to download from a
 * later one that plays from disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MusicTests
{
	/// <summary>
	/// failListWith is the message the next GetMusicList fails with, and data may edit server.State
	/// before the scene asks for it. The server is returned so tests can read its Requests and
	/// State.
	/// </summary>
	static GameServer.Server Open(string failListWith = null, System.Action<GameServer.Server> data = null)
	{
		GameServer.Server server = ServerFixture.Reset();
		if (failListWith != null) server.FailNext("GetMusicList", failListWith);
		Harness.Start();
		if (data != null) data(server);
		// Member id 1 and the name are set before the scene loads, so the scene already sees them
		// on its first frame.
		PlayerController.Instance.getPlayer().MemberId = 1;
		PlayerController.Instance.getPlayer().Name = "Player";
		Harness.Load("GameChooseMusicScene");
		// Half a second lets the list answer arrive and the rows be built, because every test
		// reads the rows straight after Open.
		Harness.Wait(0.5f);
		return server;
	}

	/// <summary>
	/// For example, Saved("musicPic3.png") is the full path of the third song's list picture.
	/// </summary>
	static string Saved(string file) { return Path.Combine(Application.persistentDataPath, file); }

	/// <summary>
	/// Plain concatenation, so the path is passed without a leading separator, as in
	/// "music/1/easy.wav".
	/// </summary>
	static string Url(GameServer.Server server, string path) { return server.Root + path; }

	/// <summary>The scenes loaded while the act's effect runs out (at most 3 s, until GamePlayScene has loaded).</summary>
	static string[] ScenesLoadedBy(System.Action act)
	{
		// The listener is added before act runs, so a scene that act loads at once is still
		// recorded, in load order.
		var names = new System.Collections.Generic.List<string>();
		System.Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> loaded = (scene, mode) => names.Add(scene.name);
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += loaded;
		act();
		// The loop stops at 180 frames or as soon as GamePlayScene appears, so scenes loaded after
		// it are never listed.
		for (int i = 0; i < 180 && !names.Contains("GamePlayScene"); i++) Engine.Frame();
		// Removing the handler keeps later loads in the same test from adding to this list.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= loaded;
		return names.ToArray();
	}

	[Fact]
	public void SongListShowsEverySongAndOpensTheTappedOne()
	{
		Open();
		ClickMusic[] rows = Engine.ActiveComponents<ClickMusic>().ToArray();
		// The rows follow the server's song order, and musicPic3.png on disk shows that each row's
		// picture was saved.
		Assert.Equal(new[] { "Starlight Step", "Blue Horizon", "Morning Bell" }, rows.Select(r => r.transform.Find("musicName").GetComponent<Text>().text));
		Assert.True(File.Exists(Saved("musicPic3.png")));
		// Before any tap, only the first row carries the selected marker.
		Assert.True(rows[0].transform.Find("selected").gameObject.activeSelf);

		rows[1].SelectMusic();
		Harness.Wait(0.1f);
		MusicDecide panel = Harness.Find<MusicDecide>();
		// The panel's title is padded with one space on each side, the type is shown in brackets,
		// and a song never played shows musicNotPlayed.
		Assert.Equal(" Blue Horizon ", panel.textEffect.effectText1.text);
		Assert.Equal("[ROCK]", panel.musicType.text);
		Assert.Equal(DRARITECGameConfig.musicNotPlayed, panel.playedText.text);
		// A tapped row moves to the anchored position (1000, -280).
		Assert.Equal(new Vector2(1000, -280), rows[1].GetComponent<RectTransform>().anchoredPosition);

		// SetMusic moves the marker: row 0 loses it and the tapped row 1 gains it.
		Harness.Call("MusicSelecterController.SetMusic");
		Assert.False(rows[0].transform.Find("selected").gameObject.activeSelf);
		Assert.True(rows[1].transform.Find("selected").gameObject.activeSelf);

		Harness.Call("MusicSelecterController.BackToHome");
		Harness.Wait(0.2f);
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
	}

	[Fact]
	public void DecidingMarksTheSongWhenIdsAreNotTheRowNumbers()
	{
		// The list starts at song 2 and the last song decided was song 3, the second row.
		Open(data: server => { server.State["musics"].AsArray().RemoveAt(0); PlayerPrefs.SetInt("lastMusic", 3); });
		// After RemoveAt(0), row 0 is song 2 and row 1 is song 3. Marking by row number would
		// light the wrong row, so only the decided row 0 may show the marker.
		ClickMusic[] rows = Engine.ActiveComponents<ClickMusic>().ToArray();
		rows[0].SelectMusic();
		Harness.Wait(0.1f);
		Harness.Call("MusicDecide.decide");
		Assert.Equal(new[] { true, false }, rows.Select(r => r.transform.Find("selected").gameObject.activeSelf));
	}

	[Fact]
	public void FailedSongListShowsTheMessageAndRetryAsksAgain()
	{
		// "busy" comes back as the popup text and no rows are built.
		Open("busy");
		Assert.Equal("busy", Harness.Find<PopUpController>().messageText.text);
		Assert.Empty(Engine.ActiveComponents<ClickMusic>());
		Harness.Call("PopUpController.Retry");
		Harness.Wait(0.5f);
		// Two list requests are counted, the failed one and the retry's, and the retry builds all
		// three rows.
		Assert.Equal(2, ServerFixture.Count("GetMusicList"));
		Assert.Equal(3, Engine.ActiveComponents<ClickMusic>().Count());
	}

	[Fact]
	public void DifficultyShowsItsScoresAndKeepsTheLevelWhileDownloading()
	{
		GameServer.Server server = Open();
		// set_SelectId is the SelectId setter, called by name with the string "0" to pick the
		// first row.
		Harness.Call("MusicSelecterController.set_SelectId", "0");
		Harness.Wait(0.1f);
		MusicDecide panel = Harness.Find<MusicDecide>();
		// 52000 is the last score at the level the panel opens on.
		Assert.Equal("52000", panel.lastScore.text);
		Harness.Call("MusicDifficulty.SelectDifficult", "1");
		// Level 1 shows 40000 as both last and best score, the preScore label, and one full star
		// out of three.
		Assert.Equal(new[] { "40000", DRARITECGameConfig.preScore, "40000" }, new[] { panel.lastScore.text, panel.playedText.text, panel.bestScore.text });
		Assert.Equal(new[] { panel.fullStar, panel.emptyStar, panel.emptyStar }, panel.starImage.Select(i => i.sprite));
		Harness.Call("MusicDifficulty.SelectDifficult", "2");
		// Level 2 has no play yet: the last score is empty, the best is "0" and the label is
		// musicNotPlayed.
		Assert.Equal(new[] { "", DRARITECGameConfig.musicNotPlayed, "0" }, new[] { panel.lastScore.text, panel.playedText.text, panel.bestScore.text });

		// The list's own download: the level chosen before it starts is kept until it ends.
		Harness.Call("MusicDifficulty.DownloadingSelectDifficult", "1");
		Harness.Call("MusicDecide.DownFullMusic");
		// A level picked while the download runs changes neither the panel's label nor the
		// selector, which keeps Normal.
		Harness.Call("MusicDifficulty.DownloadingSelectDifficult", "3");
		Assert.True(Harness.Find<MusicSelecterController>().isDownLoading);
		Assert.Equal(DRARITECGameConfig.musicNotPlayed, panel.playedText.text);
		Assert.True(MusicSelectorController.Instance.getLevel() == Difficulty.Normal);
		// Another song decided on Hard before the chart is fetched: this download still takes Normal's chart.
		Harness.Call("MusicSelecterController.set_SelectId", "1");
		// One frame lets the new selection take effect before the level is changed.
		Engine.Frame();
		Harness.Call("MusicDifficulty.SelectDifficult", "2");
		Harness.Call("MusicDecide.decide");
		Harness.Wait(0.5f);
		// After half a second the download has finished, with song 1's easy track and Normal chart
		// saved and no Hard chart. PlayerPrefs keep each file's source URL under keys such as
		// easymusic1 and normalconfig1.
		Assert.False(Harness.Find<MusicSelecterController>().isDownLoading);
		Assert.True(File.Exists(Saved("easymusic1.mp3")) && File.Exists(Saved("fullNormal1.json")));
		Assert.False(File.Exists(Saved("fullHard1.json")));
		Assert.Equal(Url(server, "music/1/easy.wav"), PlayerPrefs.GetString("easymusic1"));
		Assert.Equal(Url(server, "music/1/normal.json"), PlayerPrefs.GetString("normalconfig1"));
	}

	[Fact]
	public void DecidedSongIsDownloadedOnceThenPlayedFromDisk()
	{
		// HomeTests.Boot reaches the home scene, and chooseMusic opens song select from there, as
		// a player would.
		GameServer.Server server = HomeTests.Boot();
		Harness.Call("GameHomeLayer.chooseMusic");
		Harness.Wait(0.5f);
		// SelectId 1 is the second row, which is song id 2.
		Harness.Call("MusicSelecterController.set_SelectId", "1");
		Harness.Wait(0.1f);
		Harness.Call("MusicDifficulty.SelectDifficult", "1");
		Harness.Call("MusicDecide.decide");
		// Deciding stores lastMusic 2, lastMusicLevel 1 and bonus id 3, along with the song's name
		// and its bonus of 1.2.
		Assert.Equal(new[] { 2, 1, 3 }, new[] { PlayerPrefs.GetInt("lastMusic"), PlayerPrefs.GetInt("lastMusicLevel"), PlayerPrefs.GetInt("lastMusicBonusId") });
		Assert.Equal("Blue Horizon", PlayerPrefs.GetString("lastMusicName"));
		Assert.Equal(1.2f, PlayerPrefs.GetFloat("lastMusicBouns"));

		Harness.Call("MusicSelecterController.BackToHome");
		Harness.Wait(1f);
		// Nothing is on disk yet, so the first start passes through GameDownloadScene. It sends
		// GetMusicInfo for song 2 and fetches intimacy once.
		Assert.Equal(new[] { "GameDownloadScene", "GamePlayScene" }, ScenesLoadedBy(() => Harness.Call("LoadHeroAndModel.loadBegin")));
		GameServer.Request info = server.Requests.Last(r => r.Name == "GetMusicInfo");
		Assert.Equal("2", info.Form["musicId"]);
		Assert.Equal(1, ServerFixture.Count("GetAllIntimacyValue"));
		// Normal plays the easy track.
		Assert.True(File.Exists(Saved("easymusic2.mp3")) && File.Exists(Saved("fullNormal2.json")));
		// The saved URLs point at song 2's easy track and Normal chart.
		Assert.Equal(Url(server, "music/2/easy.wav"), PlayerPrefs.GetString("easymusic2"));
		Assert.Equal(Url(server, "music/2/normal.json"), PlayerPrefs.GetString("normalconfig2"));

		// The second start finds both on disk and opens the live at once.
		Harness.Load("GameHomeScene");
		Harness.Wait(1f);
		// With both files on disk, the download scene is skipped and only GamePlayScene loads.
		Assert.Equal(new[] { "GamePlayScene" }, ScenesLoadedBy(() => Harness.Call("LoadHeroAndModel.loadBegin")));
		// easy.wav is fetched once across both starts.
		Assert.Equal(1, ServerFixture.Count("easy.wav"));
	}

	[Fact]
	public void BigPictureIsDownloadedOnceThenReadFromDisk()
	{
		Open();
		// SelectId 2 is the third row, so the big picture is saved as musicBigPic3.png.
		Harness.Call("MusicSelecterController.set_SelectId", "2");
		Harness.Wait(0.1f);
		BigImageController big = Harness.Find<BigImageController>();
		Harness.Call("MusicDecide.WatchBigImage");
		Harness.Wait(0.3f);
		// The downloaded picture is 1024 wide, and the loading object is hidden once it has
		// arrived.
		Assert.Equal(1024f, big.bigImage.sprite.rect.width);
		Assert.True(File.Exists(Saved("musicBigPic3.png")));
		Assert.False(big.LoadingGb.activeSelf);
		Harness.Call("BigImageController.StopWatchImage");
		// StopWatchImage disables the viewer's backing Image.
		Assert.False(big.GetComponent<Image>().enabled);
		Harness.Call("MusicDecide.WatchBigImage");
		Harness.Wait(0.3f);
		// The second view reads the saved file, so detail.png is requested only once in total.
		Assert.Equal(1, ServerFixture.Count("detail.png"));
		Assert.Equal(Color.white, big.bigImage.color);
	}

	[Fact]
	public void RhythmSpeedPanelShowsHalfTheStoredSpeed()
	{
		Open();
		RhythmPanel panel = Harness.Find<RhythmPanel>();
		Harness.Call("RhythmPanel.OpenRhythmSpeed");
		// A stored speed shows as half its value: the slider at 0.5 shows "3", and at 1 it shows
		// "5" while storing 10.
		Assert.Equal("3", panel.speedText.text);
		Assert.Equal(0.5f, panel.slider.value);
		panel.slider.value = 1f;
		Harness.Call("RhythmPanel.changeRhythmSpeed");
		Assert.Equal("5", panel.speedText.text);
		Assert.Equal(10f, Persistent.GameSetting.GetRhythmSpeed());
		Harness.Call("RhythmPanel.CloseRhythmPanel");
		Assert.False(panel.backImage.enabled);
	}
}
