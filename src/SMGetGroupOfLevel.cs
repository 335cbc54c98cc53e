/*
 * A PlayMaker action that asks the shared scene manager which group a named level belongs to,
 * stores the answer in a string variable and then finishes.
 */
using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Puts the group that the given level belongs to in a variable.
/// </summary>
[Title("Get Group Of Level")]
[ActionCategory ("Scene Manager")]
[Tooltip("Puts the group that the given level belongs to in a variable.")]
public class SMGetGroupOfLevel : SMFsmStateAction {
	
	[RequiredField]
	[Tooltip ("Name of the level that should be checked.")]
	public FsmString levelName;
	
	[RequiredField]
	[UIHint(UIHint.Variable)]
	[Tooltip ("The group that the given level is in.")]
	public FsmString storeResult;

	public override void Reset()
	{
		levelName = null;
		storeResult = null;
	}
	
	public override void DoEnter()
	{
		// The action does no lookup of its own. Whatever GroupOfLevel returns for the level name,
		// including for a name it does not know, is written to the variable as it is.
		storeResult.Value = SMInitializeSceneManager.sceneManager.GroupOfLevel(levelName.Value);
		Finish();
	}
}
