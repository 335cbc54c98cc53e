/*
 * Fetches the level list of the given group and stores the level that follows the given level in
 * that list. The result is null when the level is the group's last. A level that is not in the
 * list throws ArgumentException.
 */
using UnityEngine;
using System;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the name of the level following the level in the given group name into a variable.
/// </summary>
[Title("Get Next Level In Group After Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the name of the level following the level in the given group name into a variable.")]
public class SMGetNextLevelInGroupAfterName : SMFsmStateAction {
	
	[RequiredField]
	[Tooltip ("The group name.")]
	public FsmString groupName;
	
	[RequiredField]
	[Tooltip ("The level name.")]
	public FsmString levelName;
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the name of the next level in the given group.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		levelName = null;
		groupName = null;
		storeResult = null;
	}
	
	public override void DoEnter()
	{
		string[] levels = SMInitializeSceneManager.sceneManager.LevelsInGroup(groupName.Value);
		// Only the given group's list is searched, with exact string matching. Example: the levels
		// {"L1","L2"} and "L1" give index 1-1=0, which stores "L2".
		int currentIndex = Array.IndexOf(levels, levelName.Value);
		if(currentIndex != -1) {
			// For "L2" the index is 1, and 2 is not below Length 2, so null marks the end of the
			// group rather than moving on to the next group.
			if(currentIndex + 1 < levels.Length) {
				storeResult.Value = levels[currentIndex+1];
			} else {
				storeResult.Value = null;
			}
		} else {
			// A level that exists but belongs to a different group also ends up here. Finish is
			// not reached.
			throw new ArgumentException("Level " + levelName.Value + " is not in group " + groupName.Value);
		}
		
		Finish();
	}
}
