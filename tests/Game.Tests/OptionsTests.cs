/*
 * Tests the options scene reached from a booted home scene. It covers renaming through the server,
 * the name-rule hints, the volume panel that steps while held and stores its value, and the mail
 * and web-page buttons. Options sets totalVolume to 0.5 before loading so the volume test starts
 * from a known value. xUnit calls Dispose after each test, and it runs HomeTests' cleanup.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests : IDisposable
{
	public void Dispose() { new HomeTests().Dispose(); }

	static GameServer.Server Options()
	{
		var server = HomeTests.Boot();
		AudioSourceController.Instance.totalVolume = 0.5f;
		Harness.Load("GameOptions");
		return server;
	}

	static void Rename(string name)
	{
		// Rename types into the field, runs the change handler, then the confirm, and waits 0.5 s
		// for any server answer.
		Harness.Find<InputField>().text = name;
		Harness.Call("GameOptionController.editNameChanged");
		Harness.Call("GameOptionController.ChangeName");
		Harness.Wait(0.5f);
	}

	[Fact]
	public void RenameChangesTheNameOnTheServerAndInTheHeader()
	{
		var server = Options();
		Harness.Call("GameOptionController.OpenChangeNamePanel");
		Rename("Aoiちゃん");
		// Exactly one GetMemberEdit carries the new name, which then appears in the server state
		// and in the header bar.
		var edit = server.Requests.Single(r => r.Name == "GetMemberEdit");
		Assert.Equal("Aoiちゃん", edit.Form["memberName"]);
		Assert.Equal("Aoiちゃん", (string)server.State["members"][0]["memberName"]);
		Assert.Equal("Aoiちゃん", Harness.Find<UpdateLevelBar>().Name.text);
		Harness.Call("GameOptionController.CloseChangeNamePanel");
	}

	[Fact]
	public void BadOrTakenNamesShowTheirHintAndKeepTheName()
	{
		var server = Options();
		var options = Harness.Find<GameOptionController>();
		// "Bad name!" fails the format check locally, so no request is sent.
		Rename("Bad name!");
		Assert.Equal(DTIGameConfig.nameFormatError, options.hintText.text);
		Assert.Equal(0, ServerFixture.Count("GetMemberEdit"));
		Rename("Rin");
		// An allowed but taken name does send one request, shows nameRepeated and keeps the
		// player's name "Player".
		Assert.Equal(DTIGameConfig.nameRepeated, options.hintText.text);
		Assert.Equal(1, ServerFixture.Count("GetMemberEdit"));
		Assert.Equal("Player", PlayerController.Instance.getPlayer().Name);
		// Editing again puts the hint back to the nameFormat rule.
		Harness.Call("GameOptionController.editNameChanged");
		Assert.Equal(DTIGameConfig.nameFormat, options.hintText.text);
	}

	[Fact]
	public void VolumeStepsWhileHeldAndIsKeptForTheNextScene()
	{
		Options();
		var panel = Harness.Find<VolumPanlController>();
		Harness.Call("VolumPanlController.OpenPanel");
		Harness.Call("VolumPanlController.desPressStart");
		// Holding decrease for 0.25 s takes the slider from 0.5 to 0.2, and it stays there after
		// release.
		Harness.Wait(0.25f);
		Harness.Call("VolumPanlController.desPressStop");
		Harness.Wait(0.25f);
		Assert.Equal(0.2f, panel.volumSlider.value, 3);
		// setVolumeVaule applies the slider to GlobalAudio, and ConfirmBtn stores totalVolume
		// while soundVolume stays 1. Reloading the scene then applies the stored value to
		// GlobalBtnAudio.
		Harness.Call("VolumPanlController.setVolumeVaule");
		Assert.Equal(0.2f, GameObject.FindGameObjectWithTag("GlobalAudio").GetComponent<AudioSource>().volume, 3);
		Harness.Call("VolumPanlController.ConfirmBtn");
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("totalVolume"), 3);
		Assert.Equal(1f, PlayerPrefs.GetFloat("soundVolume"));
		Harness.Load("GameOptions");
		Assert.Equal(0.2f, GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>().volume, 3);
	}

	[Fact]
	public void SupportMailAndPagesOpen()
	{
		var server = Options();
		var output = new StringWriter();
		var stdout = Console.Out;
		// Console output is captured because the URL opens are checked as text. The finally block
		// restores stdout even if a call throws.
		Console.SetOut(output);
		try
		{
			Harness.Call("GameOptionController.OpenMail");
			// Each page button requests its html page, and liyongzeyue's page, lygy.html, is also
			// shown by the web view.
			foreach (var page in new[] { "credit", "pp", "liyongzeyue" })
			{
				Harness.Call("GameOptionController." + page);
				Harness.Wait(0.2f);
			}
		}
		finally { Console.SetOut(stdout); }
		Assert.Contains("OpenURL: mailto:support@contact.example?subject=" + Uri.EscapeDataString(DTIGameConfig.mailTitle), output.ToString());
		// The unescaped mail contains the player's name.
		Assert.Contains("Player", Uri.UnescapeDataString(output.ToString()));
		Assert.Equal(new[] { "credit.html", "pp.html", "lygy.html" }, server.Requests.Where(r => r.Url.EndsWith(".html")).Select(r => r.Url));
		Assert.Contains("show " + HttpHandle.serverRoot + "lygy.html", output.ToString());
		Harness.Call("GameOptionController.GotoHome");
		Harness.Wait(0.1f);
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
	}
}
