/*
 * Fetches the level list of the given group and stores the level just before the given level in
 * that list. The result is null when the level is the group's first. A level that is not in the
 * list throws ArgumentException.
 */
using UnityEngine;
using System;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the name of the level preceeding the level in the given group name into a variable.
/// </summary>
[Title("Get Previous Level In Group Before Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the name of the level preceeding the level in the given group name into a variable.")]
public class SMGetPreviousLevelInGroupBeforeName : SMFsmStateAction {
	
	[RequiredField]
	[Tooltip ("The group name.")]
	public FsmString groupName;
	
	[RequiredField]
	[Tooltip ("The level name.")]
	public FsmString levelName;
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the name of the previous level in the given group.")]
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
		// {"L1","L2","L3"} and "L3" give index 2, which stores "L2".
		int currentIndex = Array.IndexOf(levels, levelName.Value);
		if(currentIndex != -1) {
			// For "L1" the index is 0, so null is stored. The search does not step back into the
			// previous group.
			if(currentIndex > 0) {
				storeResult.Value = levels[currentIndex-1];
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
