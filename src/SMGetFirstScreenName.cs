/*
 * A PlayMaker action that copies the scene manager's first screen name into a string variable and
 * then finishes.
 */
using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the first screen name into a variable.
/// </summary>
[Title("Get First Screen Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the first screen name into a variable.")]
public class SMGetFirstScreenName : SMFsmStateAction {
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the first screen name.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		storeResult = null;
	}
	
	public override void DoEnter()
	{
		// The value comes from the static SMInitializeSceneManager.sceneManager, so that field
		// must be set before this action enters.
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstScreen;
		Finish();
	}
}
