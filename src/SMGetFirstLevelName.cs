/*
 * A PlayMaker action that copies the scene manager's first level name into a string variable and
 * then finishes.
 */
using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the first level name into a variable.
/// </summary>
[Title("Get First Level Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the first level name into a variable.")]
public class SMGetFirstLevelName : SMFsmStateAction {
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the first level name.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		storeResult = null;
	}
	
	public override void DoEnter()
	{
		// The value comes from the static SMInitializeSceneManager.sceneManager, so that field
		// must be set before this action enters.
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstLevel;
		Finish();
	}
}
