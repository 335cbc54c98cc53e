/*
 * Finds a group in the scene manager's Groups array and stores the name of the group at the next
 * index. The result is null when the given group is the last one. An unknown group name throws
 * ArgumentException instead of finishing.
 */
using UnityEngine;
using System;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the name of the group that follows a given group into a variable.
/// </summary>
[Title("Get Next Group After Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the name of the group that follows a given group into a variable.")]
public class SMGetNextGroupAfterName : SMFsmStateAction {
	
	[RequiredField]
	[Tooltip ("The group name.")]
	public FsmString groupName;
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the next group name.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		groupName = null;
		storeResult = null;
	}
	
	public override void DoEnter()
	{		
		string[] groupNames = SMInitializeSceneManager.sceneManager.Groups;
		// Array.IndexOf matches with string equality, so the match is exact and case-sensitive,
		// and the first of any duplicate names wins. Example: with Groups {"A","B","C"}, "B" gives
		// index 1, which stores "C".
		int currentIndex = Array.IndexOf(groupNames, groupName.Value);
		if(currentIndex != -1) {
			// Guards the last group. For "C" the index is 2, and 3 is not below Length 3, so null
			// is stored.
			if(currentIndex + 1 < groupNames.Length) {
				storeResult.Value = groupNames[currentIndex+1];
			} else {
				storeResult.Value = null;
			}
		} else {
			// Throwing here skips Finish and leaves storeResult unchanged.
			throw new ArgumentException("Group " + groupName.Value + " is not known in this scene configuration.");
		}
		
		Finish();
	}
}
