/*
 * A PlayMaker action that copies the name of the currently loaded scene, as reported by
 * Application.loadedLevelName, into a string variable and then finishes.
 */
using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the current scene name into a variable.
/// </summary>
[Title("Get Current Scene Name")]
[ActionCategory ("Scene Manager")]
[Tooltip ("Loads the current scene name into a variable.")]
public class SMGetCurrentSceneName : SMFsmStateAction {

	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the current scene name.")]
	public FsmString storeResult;

	public override void Reset()
	{
		storeResult = null;
	}
	
	public override void DoEnter()
	{
		storeResult.Value = Application.loadedLevelName;
		// The action finishes right after the assignment, so it does its work once, on entry.
		Finish();
	}
}
