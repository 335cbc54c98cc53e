using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the name of the level that preceeds a given level into a variable.
/// The variable contains null if this is already the first level.
/// </summary>
[Title("Get Previous Level Before Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the name of the level that preceeds a given level into a variable. The variable contains null if this is already the first level.")]
public class SMGetPreviousLevelBeforeName : SMFsmStateAction {
	
	[RequiredField]
	[Tooltip ("The level name.")]
	public FsmString levelName;
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the previous level name.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		levelName = null;
		storeResult = null;
	}
	
	/// <summary>
	/// The result is whatever GetPreviousLevelBefore returns for the name, stored unchanged; per
	/// the summary this is null when the given level is already the first one.
	/// </summary>
	public override void DoEnter()
	{
		storeResult.Value = SMInitializeSceneManager.sceneManager.GetPreviousLevelBefore(levelName.Value);
		Finish();
	}
}
