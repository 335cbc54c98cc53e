/*
 * A PlayMaker action that copies the scene manager's first group name into a string variable and
 * then finishes.
 */
using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the first group name into a variable.
/// </summary>
[Title("Get First Group Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the first group name into a variable.")]
public class SMGetFirstGroupName : SMFsmStateAction {
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the first group name.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		storeResult = null;
	}
	
	public override void DoEnter()
	{
		// The value comes from the shared sceneManager held statically by
		// SMInitializeSceneManager, so that field must be set before this action enters.
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstGroup;
		Finish();
	}
}
