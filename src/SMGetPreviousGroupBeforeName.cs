/*
 * Finds a group in the scene manager's Groups array and stores the name of the group at the
 * previous index. The result is null for the first group. An unknown group name throws
 * ArgumentException instead of finishing.
 */
using UnityEngine;
using System;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the name of the group that preceeds a given group into a variable.
/// </summary>
[Title("Get Previous Group Before Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the name of the group that preceeds a given group into a variable.")]
public class SMGetPreviousGroupBeforeName : SMFsmStateAction {
	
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
		// Array.IndexOf matches exact strings, and the first duplicate wins. Example: with Groups
		// {"A","B","C"}, "B" gives index 1, which stores "A".
		int currentIndex = Array.IndexOf(groupNames, groupName.Value);
		if(currentIndex != -1) {
			// Index 0 means the first group, so null is stored instead of reading index -1.
			if(currentIndex > 0) {
				storeResult.Value = groupNames[currentIndex - 1];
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
