using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the name of the level that follows a given level into a variable.
/// </summary>
[Title("Get Next Level After Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the name of the level that follows a given level into a variable.")]
public class SMGetNextLevelAfterName : SMFsmStateAction {
	
	[RequiredField]
	[Tooltip ("The level name.")]
	public FsmString levelName;
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the next level name.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		levelName = null;
		storeResult = null;
	}
	
	/// <summary>
	/// The result is whatever GetNextLevelAfter returns for the name, stored unchanged; this action
	/// adds no check of its own for the last level.
	/// </summary>
	public override void DoEnter()
	{
		storeResult.Value = SMInitializeSceneManager.sceneManager.GetNextLevelAfter(levelName.Value);
		Finish();
	}
}
