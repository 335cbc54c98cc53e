// Stand-in for the scene-manager asset (SMSceneManager and its configuration and level progress), written
// from what the game's SM*.cs actions, GameEnvironment and the screens call. A configuration is a JSON
// text file in a folder under Resources:
//   { "name": "...", "active": true, "actionAfterGroup": "LoadNextLevel" | "LoadScreen",
//     "firstScreen": "...", "firstScreenAfterGroup": "...", "firstScreenAfterLastLevel": "...",
//     "screens": [ "...", ... ], "groups": [ { "name": "...", "levels": [ "...", ... ] }, ... ] }
// Screens and levels are scene names; loading one loads that scene through the engine stand-in.
// Level progress persists in PlayerPrefs under keys that start with "SM.<progress id>.".
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public enum SMLevelStatus
{
	New,
	Open,
	Visited,
	Done
}

public enum SMGroupStatus
{
	New,
	Open,
	Visited,
	Done
}

/// <summary>What LoadNextLevel does when the next level lies in the next group.</summary>
public enum SMActionAfterGroup
{
	LoadNextLevel,
	LoadScreen
}

public class SMSceneConfiguration
{
	public string name;
	public bool active = true;
	public SMActionAfterGroup actionAfterGroup;
	public string firstScreen;
	public string firstScreenAfterGroup;
	public string firstScreenAfterLastLevel;
	public string[] screens = new string[0];
	public string[] groups = new string[0];
	public Dictionary<string, string[]> levelsOfGroup = new Dictionary<string, string[]>();

	/// <summary>Reads the JSON form above; the file's name stands for a missing "name".</summary>
	public static SMSceneConfiguration Parse(string fileName, string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		var config = new SMSceneConfiguration();
		config.name = Text(data, "name") ?? fileName;
		if (data.ContainsKey("active"))
			config.active = (bool)data["active"];
		string action = Text(data, "actionAfterGroup");
		if (!string.IsNullOrEmpty(action))
			config.actionAfterGroup = (SMActionAfterGroup)Enum.Parse(typeof(SMActionAfterGroup), action);
		config.firstScreen = Text(data, "firstScreen");
		config.firstScreenAfterGroup = Text(data, "firstScreenAfterGroup");
		config.firstScreenAfterLastLevel = Text(data, "firstScreenAfterLastLevel");
		if (data.ContainsKey("screens"))
			config.screens = Names(data["screens"]);
		var groups = new List<string>();
		if (data.ContainsKey("groups"))
		{
			JsonData list = data["groups"];
			for (int i = 0; i < list.Count; i++)
			{
				string group = Text(list[i], "name");
				groups.Add(group);
				config.levelsOfGroup[group] = list[i].ContainsKey("levels") ? Names(list[i]["levels"]) : new string[0];
			}
		}
		config.groups = groups.ToArray();
		return config;
	}

	static string Text(JsonData data, string key)
	{
		return data.ContainsKey(key) && data[key] != null ? (string)data[key] : null;
	}

	static string[] Names(JsonData list)
	{
		var names = new string[list.Count];
		for (int i = 0; i < names.Length; i++)
			names[i] = (string)list[i];
		return names;
	}
}

public static class SMSceneConfigurationLoader
{
	/// <summary>
	/// The first configuration file (by file name) in Resources/<folder> that is not marked "active": false, or null
	/// when the folder holds none.
	/// </summary>
	public static SMSceneConfiguration LoadActiveConfiguration(string folder)
	{
		foreach (var asset in Resources.LoadAll(folder ?? string.Empty, typeof(TextAsset)))
		{
			var text = (TextAsset)asset;
			var configuration = SMSceneConfiguration.Parse(text.name, text.text);
			if (configuration.active)
				return configuration;
		}
		return null;
	}
}

public interface SMILevelProgress
{
	string CurrentLevelId { get; }
	string LastLevelId { get; }
	bool HasPlayed { get; }
	SMLevelStatus GetLevelStatus(string level);
	SMGroupStatus GetGroupStatus(string group);
}

/// <summary>
/// Progress through the levels, kept in PlayerPrefs under the given id. The current level is the level
/// being played now (none while a screen is shown); the last level is the last level loaded, kept
/// across runs until ResetLastLevel.
/// </summary>
public class SMLevelProgress : SMILevelProgress
{
	readonly string prefix;

	public SMLevelProgress(string id)
	{
		prefix = "SM." + id + ".";
	}

	public string CurrentLevelId { get; internal set; }

	public string LastLevelId
	{
		get
		{
			string level = PlayerPrefs.GetString(prefix + "lastLevel", string.Empty);
			return level.Length > 0 ? level : null;
		}
		internal set
		{
			PlayerPrefs.SetString(prefix + "lastLevel", value ?? string.Empty);
			PlayerPrefs.Save();
		}
	}

	public bool HasPlayed
	{
		get { return LastLevelId != null; }
	}

	public void ResetLastLevel()
	{
		LastLevelId = null;
	}

	public SMLevelStatus GetLevelStatus(string level)
	{
		return (SMLevelStatus)PlayerPrefs.GetInt(prefix + "level." + level, (int)SMLevelStatus.New);
	}

	public void SetLevelStatus(string level, SMLevelStatus status)
	{
		PlayerPrefs.SetInt(prefix + "level." + level, (int)status);
		PlayerPrefs.Save();
	}

	public SMGroupStatus GetGroupStatus(string group)
	{
		return (SMGroupStatus)PlayerPrefs.GetInt(prefix + "group." + group, (int)SMGroupStatus.New);
	}

	public void SetGroupStatus(string group, SMGroupStatus status)
	{
		PlayerPrefs.SetInt(prefix + "group." + group, (int)status);
		PlayerPrefs.Save();
	}
}

/// <summary>A copy of the progress taken at one moment; later play does not change it.</summary>
class SMLevelProgressSnapshot : SMILevelProgress
{
	readonly Dictionary<string, SMLevelStatus> levels = new Dictionary<string, SMLevelStatus>();
	readonly Dictionary<string, SMGroupStatus> groups = new Dictionary<string, SMGroupStatus>();

	public SMLevelProgressSnapshot(SMILevelProgress progress, string[] levelNames, string[] groupNames)
	{
		CurrentLevelId = progress.CurrentLevelId;
		LastLevelId = progress.LastLevelId;
		HasPlayed = progress.HasPlayed;
		foreach (var level in levelNames)
			levels[level] = progress.GetLevelStatus(level);
		foreach (var group in groupNames)
			groups[group] = progress.GetGroupStatus(group);
	}

	public string CurrentLevelId { get; private set; }
	public string LastLevelId { get; private set; }
	public bool HasPlayed { get; private set; }

	public SMLevelStatus GetLevelStatus(string level)
	{
		SMLevelStatus status;
		return levels.TryGetValue(level, out status) ? status : SMLevelStatus.New;
	}

	public SMGroupStatus GetGroupStatus(string group)
	{
		SMGroupStatus status;
		return groups.TryGetValue(group, out status) ? status : SMGroupStatus.New;
	}
}

public class SMSceneManager
{
	readonly SMSceneConfiguration configuration;

	public SMSceneManager(SMSceneConfiguration configuration)
	{
		if (configuration == null)
			throw new ArgumentNullException("configuration");
		this.configuration = configuration;
		TransitionPrefab = string.Empty;
	}

	public string ConfigurationName { get { return configuration.name; } }

	public SMLevelProgress LevelProgress { get; set; }

	/// <summary>A snapshot of the progress as it is now.</summary>
	public SMILevelProgress UnmodifiableLevelProgress
	{
		get { return new SMLevelProgressSnapshot(LevelProgress, Levels, Groups); }
	}

	/// <summary>Resources path of the transition prefab used when a load names none.</summary>
	public string TransitionPrefab { get; set; }

	public SMActionAfterGroup ActionAfterGroup { get { return configuration.actionAfterGroup; } }

	public string FirstScreen { get { return configuration.firstScreen; } }
	public string FirstScreenAfterGroup { get { return configuration.firstScreenAfterGroup; } }
	public string FirstScreenAfterLastLevel { get { return configuration.firstScreenAfterLastLevel; } }

	public string[] Groups { get { return (string[])configuration.groups.Clone(); } }

	/// <summary>All levels, group after group.</summary>
	public string[] Levels
	{
		get { return configuration.groups.SelectMany(g => configuration.levelsOfGroup[g]).ToArray(); }
	}

	public string FirstGroup { get { return configuration.groups.Length > 0 ? configuration.groups[0] : null; } }

	public string FirstLevel
	{
		get
		{
			string[] levels = Levels;
			return levels.Length > 0 ? levels[0] : null;
		}
	}

	public string[] LevelsInGroup(string group)
	{
		string[] levels;
		if (group == null || !configuration.levelsOfGroup.TryGetValue(group, out levels))
			throw new ArgumentException("Group " + group + " is not known in this scene configuration.");
		return (string[])levels.Clone();
	}

	public string GroupOfLevel(string level)
	{
		foreach (var group in configuration.groups)
			if (Array.IndexOf(configuration.levelsOfGroup[group], level) != -1)
				return group;
		throw new ArgumentException("Level " + level + " is not known in this scene configuration.");
	}

	int IndexOfLevel(string[] levels, string level)
	{
		int index = Array.IndexOf(levels, level);
		if (index == -1)
			throw new ArgumentException("Level " + level + " is not known in this scene configuration.");
		return index;
	}

	/// <summary>The level after the given one across groups, or null after the last level.</summary>
	public string GetNextLevelAfter(string level)
	{
		string[] levels = Levels;
		int index = IndexOfLevel(levels, level);
		return index + 1 < levels.Length ? levels[index + 1] : null;
	}

	/// <summary>The level before the given one across groups, or null before the first level.</summary>
	public string GetPreviousLevelBefore(string level)
	{
		string[] levels = Levels;
		int index = IndexOfLevel(levels, level);
		return index > 0 ? levels[index - 1] : null;
	}

	public bool IsFirstGroup(string group)
	{
		LevelsInGroup(group);
		return group == FirstGroup;
	}

	public bool IsLastGroup(string group)
	{
		LevelsInGroup(group);
		return group == configuration.groups[configuration.groups.Length - 1];
	}

	public bool IsFirstLevel(string level)
	{
		return GetPreviousLevelBefore(level) == null;
	}

	public bool IsLastLevel(string level)
	{
		return GetNextLevelAfter(level) == null;
	}

	public bool IsFirstLevelInGroup(string level)
	{
		return IsFirstLevelInGroup(level, GroupOfLevel(level));
	}

	public bool IsFirstLevelInGroup(string level, string group)
	{
		string[] levels = LevelsInGroup(group);
		return levels.Length > 0 && levels[0] == level;
	}

	public bool IsLastLevelInGroup(string level)
	{
		return IsLastLevelInGroup(level, GroupOfLevel(level));
	}

	public bool IsLastLevelInGroup(string level, string group)
	{
		string[] levels = LevelsInGroup(group);
		return levels.Length > 0 && levels[levels.Length - 1] == level;
	}

	/// <summary>
	/// Marks the level done and opens the level after it; finishing the last level of a group marks
	/// the group done and opens the next group.
	/// </summary>
	public void SetLevelAsFinished(string level)
	{
		string group = GroupOfLevel(level);
		LevelProgress.SetLevelStatus(level, SMLevelStatus.Done);
		string next = GetNextLevelAfter(level);
		if (next != null && LevelProgress.GetLevelStatus(next) == SMLevelStatus.New)
			LevelProgress.SetLevelStatus(next, SMLevelStatus.Open);
		if (IsLastLevelInGroup(level, group))
		{
			LevelProgress.SetGroupStatus(group, SMGroupStatus.Done);
			if (next != null)
			{
				string nextGroup = GroupOfLevel(next);
				if (LevelProgress.GetGroupStatus(nextGroup) == SMGroupStatus.New)
					LevelProgress.SetGroupStatus(nextGroup, SMGroupStatus.Open);
			}
		}
	}

	public void LoadScreen(string screen)
	{
		LoadScreen(screen, TransitionPrefab);
	}

	public void LoadScreen(string screen, string transition)
	{
		if (Array.IndexOf(configuration.screens, screen) == -1)
			throw new ArgumentException("Screen " + screen + " is not known in this scene configuration.");
		if (LevelProgress != null)
			LevelProgress.CurrentLevelId = null;
		Load(screen, transition);
	}

	public void LoadLevel(string level)
	{
		LoadLevel(level, TransitionPrefab);
	}

	/// <summary>Loads the level and records it as the current and last level, visited with its group.</summary>
	public void LoadLevel(string level, string transition)
	{
		string group = GroupOfLevel(level);
		LevelProgress.CurrentLevelId = level;
		LevelProgress.LastLevelId = level;
		if (LevelProgress.GetLevelStatus(level) != SMLevelStatus.Done)
			LevelProgress.SetLevelStatus(level, SMLevelStatus.Visited);
		if (LevelProgress.GetGroupStatus(group) != SMGroupStatus.Done)
			LevelProgress.SetGroupStatus(group, SMGroupStatus.Visited);
		Load(level, transition);
	}

	public void LoadFirstLevel()
	{
		LoadFirstLevel(TransitionPrefab);
	}

	public void LoadFirstLevel(string transition)
	{
		LoadLevel(FirstLevel, transition);
	}

	/// <summary>Loads the last played level, or the first level when none was played.</summary>
	public void LoadLastPlayedLevel()
	{
		LoadLastPlayedLevel(TransitionPrefab);
	}

	public void LoadLastPlayedLevel(string transition)
	{
		LoadLevel(LevelProgress.LastLevelId ?? FirstLevel, transition);
	}

	/// <summary>Loads the level after the last played one, or the first level when none was played.</summary>
	public void LoadNextLevel()
	{
		LoadNextLevel(TransitionPrefab);
	}

	public void LoadNextLevel(string transition)
	{
		string last = LevelProgress.LastLevelId;
		if (last == null)
			LoadFirstLevel(transition);
		else
			LoadNextLevelAfter(last, transition);
	}

	public void LoadNextLevelAfter(string level)
	{
		LoadNextLevelAfter(level, TransitionPrefab);
	}

	/// <summary>
	/// Loads the level after the given one. After the last level the first screen after the last level
	/// loads; where the next level opens a new group, the action after a group is LoadScreen and a level
	/// is being played, the first screen after a group loads instead (from that screen, the next group's
	/// first level loads).
	/// </summary>
	public void LoadNextLevelAfter(string level, string transition)
	{
		string next = GetNextLevelAfter(level);
		if (next == null)
			LoadScreen(FirstScreenAfterLastLevel, transition);
		else if (ActionAfterGroup == SMActionAfterGroup.LoadScreen && LevelProgress.CurrentLevelId != null && GroupOfLevel(next) != GroupOfLevel(level))
			LoadScreen(FirstScreenAfterGroup, transition);
		else
			LoadLevel(next, transition);
	}

	/// <summary>Loads the level before the last played one; does nothing at the first level or when none was played.</summary>
	public void LoadPreviousLevel()
	{
		LoadPreviousLevel(TransitionPrefab);
	}

	public void LoadPreviousLevel(string transition)
	{
		string last = LevelProgress.LastLevelId;
		if (last != null)
			LoadPreviousLevelBefore(last, transition);
	}

	public void LoadPreviousLevelBefore(string level)
	{
		LoadPreviousLevelBefore(level, TransitionPrefab);
	}

	public void LoadPreviousLevelBefore(string level, string transition)
	{
		string previous = GetPreviousLevelBefore(level);
		if (previous != null)
			LoadLevel(previous, transition);
	}

	/// <summary>The stand-in has no transition art: it names the transition and loads the scene at once.</summary>
	void Load(string scene, string transition)
	{
		if (!string.IsNullOrEmpty(transition))
			Debug.Log("Scene Manager: transition " + transition + " to " + scene);
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
	}
}
