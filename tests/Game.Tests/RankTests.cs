/*
 * Tests the ranking scene. Open resets the server, can reverse its song list, sets the member and
 * the lastMusic and lastMusicLevel prefs, then loads GameRankScene, which asks for the ranking of
 * that song and level. Rows collects the filled ranking rows in rank order, and LastRanking reads
 * the newest GetMusicRankingList request, so each check sees the query the last action sent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankTests
{
	static GameServer.Server Open(int lastMusic, int lastLevel, bool newestFirst = false)
	{
		GameServer.Server server = ServerFixture.Reset();
		// Each song is DeepCloned because a System.Text.Json node can have only one parent, and
		// the originals still belong to the old array.
		if (newestFirst) server.State["musics"] = new System.Text.Json.Nodes.JsonArray(server.State["musics"].AsArray().Reverse().Select(m => m.DeepClone()).ToArray());
		Harness.Start();
		PlayerController.Instance.getPlayer().MemberId = 1;
		PlayerController.Instance.getPlayer().Name = "Player";
		PlayerPrefs.SetInt("lastMusic", lastMusic);
		PlayerPrefs.SetInt("lastMusicLevel", lastLevel);
		Harness.Load("GameRankScene");
		Harness.Wait(0.5f);
		return server;
	}

	static ClickRanking[] Rows()
	{
		// Rows without a RankModel are left out, and sorting by Ranking makes the order
		// independent of the hierarchy's.
		return Engine.ActiveComponents<ClickRanking>().Where(r => r.RankModel != null).OrderBy(r => r.RankModel.Ranking).ToArray();
	}

	static GameServer.Request LastRanking(GameServer.Server server)
	{
		return server.Requests.Last(r => r.Name == "GetMusicRankingList");
	}

	[Fact]
	public void RankingOfTheLastSongShowsTheTopTwentyAndTheOwnRowBelow()
	{
		GameServer.Server server = Open(1, 0);
		GameRankController rank = Harness.Find<GameRankController>();
		GameServer.Request req = LastRanking(server);
		// The stored level is sent one higher: lastMusicLevel 0 goes out as level "1". The size
		// asked for is 20.
		Assert.Equal(new[] { "1", "1", "20" }, new[] { req.Form["musicId"], req.Form["level"], req.Form["size"] });
		Assert.Equal(new[] { "Starlight Step", "Blue Horizon", "Morning Bell" }, rank.dropdownList.options.Select(o => o.text));
		ClickRanking[] rows = Rows();
		// 21 rows: the top 20, then the player's own row last at rank 23.
		Assert.Equal(21, rows.Length);
		Assert.Equal("Rin", rows[0].nameText.text);
		Assert.Equal("90000", rows[0].scorPreText.text);
		// First place shows the numone sprite and hides its count text, while fourth place shows
		// "4".
		Assert.Same(rows[0].numone, rows[0].rankImage.sprite);
		Assert.False(rows[0].rankCountText.enabled);
		Assert.Equal("4", rows[3].rankCountText.text);
		ClickRanking own = rows[20];
		Assert.Equal(new[] { "23", "Player", "61000" }, new[] { own.rankCountText.text, own.nameText.text, own.scorPreText.text });
		// The player's own row uses the GreenBG sprite.
		Assert.Same(rank.GreenBG, own.GetComponent<Image>().sprite);
	}

	[Fact]
	public void ChangingDifficultyAndSongReloadsTheList()
	{
		GameServer.Server server = Open(1, 0);
		GameRankController rank = Harness.Find<GameRankController>();
		// ChangeDif "2" sends level "2" and whitens difImage[1], the image at one less than the
		// level.
		Harness.Call("GameRankController.ChangeDif", "2");
		Harness.Wait(0.5f);
		Assert.Equal("2", LastRanking(server).Form["level"]);
		Assert.Equal(Color.white, rank.difImage[1].color);
		ClickRanking[] rows = Rows();
		Assert.Equal(new[] { "Sora", "Mio", "Player", "Aoi", "Hana", "Rui" }, rows.Select(r => r.nameText.text));
		// The player is third here, so that row shows numthree.
		Assert.Same(rows[2].numthree, rows[2].rankImage.sprite);

		// The song dropdown: the entry of the second song.
		rank.dropdownList.Show();
		Harness.Wait(0.1f);
		// Dropdown entries are named "Item N:", so "Item 1:" is the second song. changeSong asks
		// for it at the level already chosen, 2.
		ClickMusicItem entry = Engine.ActiveComponents<ClickMusicItem>().Single(i => i.name.StartsWith("Item 1:"));
		entry.changeSong();
		Harness.Wait(0.5f);
		Assert.Equal(new[] { "2", "2" }, new[] { LastRanking(server).Form["musicId"], LastRanking(server).Form["level"] });
		Assert.Equal(new[] { "Riko", "Nana" }, Rows().Select(r => r.nameText.text));
		Assert.False(rank.noRankImage.enabled);

		// A song nobody has played at that level: no rows.
		Harness.Call("GameRankController.ChangeDif", "4");
		Harness.Wait(0.5f);
		// A level with no plays gives no rows and shows noRankImage.
		Assert.Empty(Rows());
		Assert.True(rank.noRankImage.enabled);

		Harness.Call("GameRankController.GotoHome");
		Harness.Wait(0.2f);
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
	}

	[Fact]
	public void SongListedNewestFirstIsTheOneTheDropdownShows()
	{
		GameServer.Server server = Open(3, 0, true);
		GameRankController rank = Harness.Find<GameRankController>();
		Assert.Equal("3", LastRanking(server).Form["musicId"]);
		// With the list reversed, the dropdown must pick song 3's entry by id and not by list
		// position.
		Assert.Equal("Morning Bell", rank.dropdownList.options[rank.dropdownList.value].text);
	}

	[Fact]
	public void RegainingFocusReloadsTheLastSongNotTheFirst()
	{
		GameServer.Server server = Open(3, 1);
		// Regaining focus asks again for lastMusic 3 at stored level 1, which is sent as "2".
		Engine.RaiseFocus(true);
		Harness.Wait(0.5f);
		Assert.Equal(new[] { "3", "2" }, new[] { LastRanking(server).Form["musicId"], LastRanking(server).Form["level"] });
	}
}
