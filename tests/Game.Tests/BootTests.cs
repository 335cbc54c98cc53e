/*
 * Tests the game's boot against a scripted game server. Boot clears the server through
 * ServerFixture.Reset, lets a test change the server's state or queue a failure, then starts
 * GameLoadingScene and runs three seconds of game time. TapToStart moves on to login and the home
 * scene. Each test then checks which requests the server recorded, by name or URL, and what the
 * boot left behind in files, singletons and on-screen texts.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
	/// <summary>
	/// setUp runs after the reset and before the scene starts, so the very first request already
	/// sees the changed state; the three-second wait is the time every test here gives the boot to
	/// reach tap-to-start or a stopping notice.
	/// </summary>
	static GameServer.Server Boot(Action<GameServer.Server> setUp = null)
	{
		var server = ServerFixture.Reset();
		setUp?.Invoke(server);
		Harness.Start("GameLoadingScene");
		Harness.Wait(3f);
		return server;
	}

	static void TapToStart()
	{
		// The extra second of game time covers the login reply and the switch to GameHomeScene.
		Harness.Call("GameLoadingSceneModel.TapToStart");
		Harness.Wait(1f);
	}

	[Fact]
	public void FreshBootFetchesEverythingLogsInAndOpensHome()
	{
		var server = Boot();
		Assert.True(Harness.Find<GameLoadingSceneModel>().tapToStart.activeSelf);
		Assert.Equal(1, ServerFixture.Count("DRARITECRescrouseAndroid.zip"));
		// A fresh install fetches 28 table files under configFiles/.
		Assert.Equal(28, server.Requests.Count(r => r.Url.StartsWith("configFiles/")));
		Assert.True(File.Exists(Application.persistentDataPath + "/AudioBgm/defaultbgm"));
		Assert.NotNull(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		Assert.Equal("5", CSVController.Instance.GetDataByRowAndCol(4, 23, 2));
		TapToStart();
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
		// Login posts the device id that the boot stored in PlayerPrefs, so the first member in
		// the server's state is found.
		Assert.Equal(PlayerPrefs.GetString("DeviceId"), server.Requests.Last(r => r.Name == "Login").Form["deviceId"]);
		Assert.Equal(1, PlayerController.Instance.getPlayer().MemberId);
		Assert.Equal("Player", PlayerController.Instance.getPlayer().Name);
	}

	[Fact]
	public void SecondBootFetchesNothingThatIsCurrent()
	{
		var server = Boot();
		// Only this reset comes between the two boots. The reload goes through Harness.Load and
		// not Boot, so files from the first boot stay in persistentDataPath and only the CSV list
		// is asked for again.
		server.Reset();
		Harness.Load("GameLoadingScene");
		Harness.Wait(3f);
		Assert.Equal(1, ServerFixture.Count("GetCsvList"));
		Assert.Equal(0, ServerFixture.Count("DRARITECRescrouseAndroid.zip"));
		Assert.DoesNotContain(server.Requests, r => r.Url.StartsWith("configFiles/"));
		Assert.True(Harness.Find<GameLoadingSceneModel>().tapToStart.activeSelf);
	}

	[Fact]
	public void UnknownDeviceRegistersANewMember()
	{
		// With member 0 tied to another device, login finds no member and a Register follows: one
		// of each, 2 requests in all. The new member gets id 2 and the default name.
		var server = Boot(s => s.State["members"][0]["deviceId"] = "another device");
		TapToStart();
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
		Assert.Equal(2, ServerFixture.Count("Login") + ServerFixture.Count("Register"));
		Assert.Equal(2, PlayerController.Instance.getPlayer().MemberId);
		Assert.Equal(DTIGameConfig.defaultName, PlayerController.Instance.getPlayer().Name);
	}

	[Fact]
	public void NewerServerVersionStopsAtTheUpdateMessage()
	{
		// A server version above the app's stops the boot before the maintenance and CSV-list
		// requests.
		Boot(s => s.State["version"]["Android"] = "2.0");
		Assert.Equal(DTIGameConfig.forceToUpdate, Harness.Find<NormalPopMessageController>().messageText.text);
		Assert.Equal(0, ServerFixture.Count("GetMaintenenceInfo"));
		Assert.Equal(0, ServerFixture.Count("GetCsvList"));
	}

	[Fact]
	public void CommaDecimalLocaleReadsTheSameVersionAndTablesAndGoesOn()
	{
		// de-DE writes decimals with a comma. The old culture comes back in finally, so a failure
		// here cannot leave other tests running under it.
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		float bonus;
		try { Boot(); bonus = CSVController.Instance.GetComboBonus(50); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		// The tables' decimals read the same too: ComboBonus.csv gives 1.1 from 50 combos.
		Assert.Equal(1.1f, bonus);
		Assert.Equal(1, ServerFixture.Count("GetMaintenenceInfo"));
		Assert.True(Harness.Find<GameLoadingSceneModel>().tapToStart.activeSelf);
	}

	[Fact]
	public void SongBundlesLoadThroughTheBgmSingleton()
	{
		Boot();
		bool loaded = false;
		BgmController.Instance.LoadMusic("File:///" + Application.persistentDataPath + "/AudioBgm/dubobgm", () => loaded = true);
		Harness.Wait(0.5f);
		Assert.True(loaded);
		Assert.NotNull(BgmController.Instance.GetBgmByName("28_shuffle"));
	}

	[Fact]
	public void MaintenanceNowStopsAtTheNotice()
	{
		// The window runs from an hour before now to an hour after, in Unix milliseconds, so the
		// boot's check falls inside it.
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		Boot(s =>
		{
			s.State["maintenance"]["isMaintenance"] = 1;
			s.State["maintenance"]["startDt"] = now - 3600000;
			s.State["maintenance"]["stopDt"] = now + 3600000;
		});
		var notice = Harness.Find<GameLoadingSceneModel>().maintencePanel.GetComponent<LoadMaintenceInfo>();
		Assert.Equal("メンテナンス中です", notice.contentText.text);
		Assert.True(notice.bg.enabled);
		Assert.Equal(0, ServerFixture.Count("DRARITECRescrouseAndroid.zip"));
		Assert.Equal(0, ServerFixture.Count("GetCsvList"));
	}

	[Fact]
	public void ErrorReplyShowsThePopupAndRetryPostsAgain()
	{
		// Only the next GetGameVersion fails. Of the two Retry calls, only one leads to a request:
		// 2 in all, counting the failed one.
		Boot(s => s.FailNext("GetGameVersion", "server busy"));
		var popUp = Harness.Find<PopUpController>();
		Assert.Equal("server busy", popUp.messageText.text);
		Assert.True(popUp.ErrorMessage.activeSelf);
		Harness.Call("PopUpController.Retry");
		Harness.Call("PopUpController.Retry");
		Harness.Wait(3f);
		Assert.Equal(2, ServerFixture.Count("GetGameVersion"));
		Assert.True(Harness.Find<GameLoadingSceneModel>().tapToStart.activeSelf);
	}

	/// <summary>ZipFile's IMGUI buttons, pressed by label: "start zip" re-packs the unpacked resources into the zip with the downloaded zip's folders, "start unzip" puts them back where they were.</summary>
	[Fact]
	public void ZipButtonsRepackAndUnpackTheResources()
	{
		Boot();
		string zip = Application.persistentDataPath + "/DRARITECRescrouse.zip";
		// The zip is deleted first, so its existence afterwards shows that the button made it.
		File.Delete(zip);
		Assert.Equal("pressed start zip", Program.Run("press start zip"));
		Assert.True(File.Exists(zip));
		string picture = Application.persistentDataPath + "/DRARITECRescrouse/heroPic1.png";
		File.Delete(picture);
		Assert.Equal("pressed start unzip", Program.Run("press start unzip"));
		Assert.True(File.Exists(picture));
		// Unzipping restores into the DRARITECRescrouse folder and not into the top of
		// persistentDataPath.
		Assert.False(File.Exists(Application.persistentDataPath + "/heroPic1.png"));
	}
}
