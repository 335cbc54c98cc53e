/*
 * Tests the scene-manager PlayMaker actions against the SceneManagerTest configuration. Each
 * action is run through Program.Enter and its stored result is read back through Program.Result.
 * Start resets the harness and the two static fields that outlive a test, clears the shared log
 * and initializes a manager unless the folder is null. The tests then check the active scene, the
 * PlayerPrefs progress keys, the logged messages and the answers the configuration gives.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene-manager actions entered as the player's `action` command enters them (PlayMaker's part),
/// over Resources/SceneManagerTest (World1: Level1, Level2; World2: Level3; screens Menu, WorldMap,
/// Ending; a screen after each group).
/// </summary>
public class SceneManagerTests
{
	/// <summary>
	/// Static and shared by every test in the class; Start clears it so each test sees only its own
	/// messages.
	/// </summary>
	static readonly List<string> Log = new List<string>();

	/// <summary>
	/// Subscribes once per process, so every Debug message from then on is appended to Log.
	/// </summary>
	static SceneManagerTests() { Debug.Logged += Log.Add; }

	static FsmString S(string value) { return new FsmString { Value = value }; }

	/// <summary>
	/// Returns the same typed action it was given, so a test can read output fields such as
	/// storeResult after the action has run.
	/// </summary>
	static T Enter<T>(T action) where T : FsmStateAction { return Program.Enter(action); }

	/// <summary>
	/// Tests compare the result's text form ("True", "False", a name) and expect null where no
	/// scene or group answers.
	/// </summary>
	static string Ask(SMFsmStateAction action) { return Program.Result(Enter(action)); }

	static List<string> Start(string folder = "SceneManagerTest")
	{
		// The manager and the snapshot are static and survive Harness.Start; without nulling them
		// here, a later initialize would keep an earlier test's manager.
		Harness.Start();
		SMInitializeSceneManager.sceneManager = null;
		SMTakeLevelProgressSnapshot.snapshot = null;
		Log.Clear();
		// A null folder leaves no manager, which the missing-manager tests depend on.
		if (folder != null)
			Enter(new SMInitializeSceneManager { configurationFolder = S(folder) });
		return Log;
	}

	[Fact]
	public void InitializeBuildsOneManagerFromTheConfigurationFolder()
	{
		var log = Start(null);
		// An unknown folder overwrites "old" with "" in storeResult, leaves the manager null and
		// logs the warning.
		var missing = Enter(new SMInitializeSceneManager { configurationFolder = S("NoSuchFolder"), storeResult = S("old") });
		Assert.Equal("", missing.storeResult.Value);
		Assert.Null(SMInitializeSceneManager.sceneManager);
		Assert.Contains("Warning: No active scene configuration found!", log);

		var first = Enter(new SMInitializeSceneManager { configurationFolder = S("SceneManagerTest"), progressID = S(""), storeResult = S("") });
		Assert.Equal("Worlds", first.storeResult.Value);
		var manager = SMInitializeSceneManager.sceneManager;
		// The progress key is built from the configuration name: finishing Level1 in "Worlds"
		// writes the Done status to "SM.Worlds.level.Level1".
		manager.SetLevelAsFinished("Level1");
		Assert.Equal((int)SMLevelStatus.Done, PlayerPrefs.GetInt("SM.Worlds.level.Level1"));

		// A second initialize keeps the existing manager even with another folder, so storeResult
		// still reports "Worlds".
		var again = Enter(new SMInitializeSceneManager { configurationFolder = S("SceneConfiguration"), storeResult = S("") });
		Assert.Equal("Worlds", again.storeResult.Value);
		Assert.Same(manager, SMInitializeSceneManager.sceneManager);
	}

	[Fact]
	public void MoveActionsLoadTheScenesTheConfigurationGives()
	{
		var log = Start();
		Enter(new SMLoadFirstLevel());
		Assert.Equal("Level1", Harness.ActiveScene);
		Enter(new SMLoadNextLevel());
		Assert.Equal("Level2", Harness.ActiveScene);
		// After Level2, the last level of World1, the move goes to the screen after the group,
		// WorldMap, and not straight to Level3.
		Enter(new SMLoadNextLevel());
		Assert.Equal("WorldMap", Harness.ActiveScene);
		// Program.Run parses the command's key=value arguments into the action, and the transition
		// shows up in the log as it loads Level3.
		Assert.Equal("SMLoadNextLevel finished", Program.Run("action SMLoadNextLevel transition=Transitions/Fade"));
		Assert.Equal("Level3", Harness.ActiveScene);
		Assert.Contains("Scene Manager: transition Transitions/Fade to Level3", log);
		Enter(new SMLoadNextLevel());
		Assert.Equal("Ending", Harness.ActiveScene);
		// Previous is taken from the last played level: from the Ending screen the last level was
		// Level3, so the previous one is Level2.
		Enter(new SMLoadPreviousLevel());
		Assert.Equal("Level2", Harness.ActiveScene);
		Enter(new SMLoadPreviousLevelBefore { levelName = S("Level2") });
		Assert.Equal("Level1", Harness.ActiveScene);
		// Level1 has no earlier level, so the scene stays Level1.
		Enter(new SMLoadPreviousLevelBefore { levelName = S("Level1") });
		Assert.Equal("Level1", Harness.ActiveScene);
		Enter(new SMLoadNextLevelAfter { levelName = S("Level1") });
		Assert.Equal("Level2", Harness.ActiveScene);
		Enter(new SMLoadScreen { screenName = S("Menu") });
		Assert.Equal("Menu", Harness.ActiveScene);
		Enter(new SMLoadLevel { levelName = S("Level3") });
		Assert.Equal("Level3", Harness.ActiveScene);
		Enter(new SMLoadScreen { screenName = S("Menu") });
		// Menu is a screen and is not recorded as played, so the last played level is still
		// Level3.
		Enter(new SMLoadLastPlayedLevel());
		Assert.Equal("Level3", Harness.ActiveScene);
		Assert.Equal("SMGetCurrentSceneName finished: storeResult Level3", Program.Run("action SMGetCurrentSceneName"));
	}

	[Fact]
	public void GameEnvironmentLoadsTheGameScreens()
	{
		// Uses the game's own environment instead of Start, so its manager comes from the
		// "IdolScenes" configuration.
		Harness.Start();
		var manager = GameEnvironment.Instance.SceneManager;
		Assert.Equal("IdolScenes", manager.ConfigurationName);
		Assert.Equal("GameTopScene", manager.FirstScreen);
		manager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
		// One frame is run before the scene is checked.
		Engine.Frame();
		Assert.Equal("GameHomeScene", Harness.ActiveScene);
	}

	[Fact]
	public void ProgressOpensLevelsAndResetsLiveButNotInTheSnapshot()
	{
		Start();
		var progress = SMInitializeSceneManager.sceneManager.LevelProgress;
		Assert.Equal("False", Ask(new SMHasPlayed()));
		Enter(new SMLoadLevel { levelName = S("Level2") });
		// Loading a level of a group marks that group Visited.
		Assert.Equal("Visited", Ask(new SMHasPlayedGroup { groupName = S("World1") }));
		// Finishing Level2 opens Level3. That makes World1 Done and World2 Open.
		Enter(new SMSetLevelAsFinished { levelName = S("Level2") });
		Assert.Equal(SMLevelStatus.Open, progress.GetLevelStatus("Level3"));
		Assert.Equal("Done", Ask(new SMHasPlayedGroup { groupName = S("World1") }));
		Assert.Equal("Open", Ask(new SMHasPlayedGroup { groupName = S("World2") }));
		Assert.Equal("Level2", Ask(new SMGetCurrentPlayedLevelName()));

		// The snapshot keeps the progress as it is now, before the reset below.
		Enter(new SMTakeLevelProgressSnapshot());
		Enter(new SMLoadScreen { screenName = S("Menu") });
		// Once a screen is loaded, no level counts as the current played one.
		Assert.Null(Ask(new SMGetCurrentPlayedLevelName()));
		// A full reset turns level statuses back to New and clears the played and last-played
		// records.
		Enter(new SMResetProgress());
		Assert.Equal(SMLevelStatus.New, progress.GetLevelStatus("Level2"));
		Assert.Equal("New", Ask(new SMHasPlayedGroup { groupName = S("World1") }));
		Assert.Equal("False", Ask(new SMHasPlayed()));
		Assert.Null(Ask(new SMGetLastPlayedLevelName()));

		var snapshot = new FsmBool { Value = true };
		// useSnapshot answers from the copy taken before the reset, so the pre-reset Done, True
		// and Level2 come back although the live progress is empty.
		Assert.Equal("Done", Ask(new SMHasPlayedGroup { groupName = S("World1"), useSnapshot = snapshot }));
		Assert.Equal("True", Ask(new SMHasPlayed { useSnapshot = snapshot }));
		Assert.Equal("Level2", Ask(new SMGetLastPlayedLevelName { useSnapshot = snapshot }));
		Assert.Equal("Level2", Ask(new SMGetCurrentPlayedLevelName { useSnapshot = snapshot }));
	}

	[Fact]
	public void ResetOfTheLastLevelOnlyKeepsLevelStatus()
	{
		Start();
		Enter(new SMLoadLevel { levelName = S("Level1") });
		Enter(new SMSetLevelAsFinished { levelName = S("Level1") });
		// onlyLastLevel clears the played record but leaves Level1's Done status in place.
		Enter(new SMResetProgress { onlyLastLevel = new FsmBool { Value = true } });
		Assert.Equal("False", Ask(new SMHasPlayed()));
		Assert.Equal(SMLevelStatus.Done, SMInitializeSceneManager.sceneManager.LevelProgress.GetLevelStatus("Level1"));
	}

	[Fact]
	public void QuestionsStoreTheConfigurationsAnswers()
	{
		Start();
		Assert.Equal("LoadScreen", Ask(new SMGetActionAfterGroup()));
		Assert.Equal("World1", Ask(new SMGetFirstGroupName()));
		Assert.Equal("Level1", Ask(new SMGetFirstLevelName()));
		Assert.Equal("Level3", Ask(new SMGetFirstLevelInGroupName { groupName = S("World2") }));
		Assert.Equal("Menu", Ask(new SMGetFirstScreenName()));
		Assert.Equal("WorldMap", Ask(new SMGetFirstScreenAfterGroupName()));
		Assert.Equal("Ending", Ask(new SMGetFirstScreenAfterLastLevelName()));
		Assert.Equal("World2", Ask(new SMGetGroupOfLevel { levelName = S("Level3") }));
		Assert.Equal("World2", Ask(new SMGetNextGroupAfterName { groupName = S("World1") }));
		// The last group has no next group and the answer is null, but a group name the
		// configuration lacks throws ArgumentException.
		Assert.Null(Ask(new SMGetNextGroupAfterName { groupName = S("World2") }));
		Assert.Equal("World1", Ask(new SMGetPreviousGroupBeforeName { groupName = S("World2") }));
		Assert.Equal("Level3", Ask(new SMGetNextLevelAfterName { levelName = S("Level2") }));
		Assert.Null(Ask(new SMGetNextLevelAfterName { levelName = S("Level3") }));
		Assert.Equal("Level2", Ask(new SMGetPreviousLevelBeforeName { levelName = S("Level3") }));
		Assert.Null(Ask(new SMGetNextLevelInGroupAfterName { groupName = S("World1"), levelName = S("Level2") }));
		Assert.Equal("Level1", Ask(new SMGetPreviousLevelInGroupBeforeName { groupName = S("World1"), levelName = S("Level2") }));
		Assert.Equal("True", Ask(new SMIsFirstGroup { groupName = S("World1") }));
		Assert.Equal("False", Ask(new SMIsLastGroup { groupName = S("World1") }));
		Assert.Equal("False", Ask(new SMIsFirstLevel { levelName = S("Level2") }));
		Assert.Equal("True", Ask(new SMIsLastLevel { levelName = S("Level3") }));
		// With no group named, Level3 counts as first in a group (it heads World2); naming World1
		// makes the same question False.
		Assert.Equal("True", Ask(new SMIsFirstLevelInGroup { levelName = S("Level3") }));
		Assert.Equal("False", Ask(new SMIsFirstLevelInGroup { levelName = S("Level3"), groupName = S("World1") }));
		Assert.Equal("True", Ask(new SMIsLastLevelInGroup { levelName = S("Level2") }));
		Assert.Equal("False", Ask(new SMIsLastLevelInGroup { levelName = S("Level1"), groupName = S("World1") }));
		Assert.Throws<System.ArgumentException>(() => Enter(new SMGetNextGroupAfterName { groupName = S("World9"), storeResult = S("") }));

		// The default transition starts empty, and the value set afterwards is what later
		// questions return.
		Assert.Equal("", Ask(new SMGetDefaultTransition()));
		Enter(new SMSetDefaultTransition { transition = S("Transitions/Blinds") });
		Assert.Equal("Transitions/Blinds", Ask(new SMGetDefaultTransition()));
	}

	[Fact]
	public void WithoutAManagerAnActionLogsAnErrorAndFinishes()
	{
		var log = Start(null);
		var load = Enter(new SMLoadScreen { screenName = S("Menu") });
		// With no manager the action logs an error naming itself, finishes and loads nothing, so
		// the active scene stays "".
		Assert.Contains("Error: SMLoadScreen: Scene manager is not initialized. Add a 'Initialize Scene Manager' action to your FSM.", log);
		Assert.Equal("", Harness.ActiveScene);
	}
}
