using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the name of the screen to be loaded after the last level is finished into a variable.
/// </summary>
[Title("Get First Screen After Last Level Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the name of the first screen after the last level into a variable.")]
public class SMGetFirstScreenAfterLastLevelName : SMFsmStateAction {
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the name of the first screen after the last level.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		storeResult = null;
	}
	
	/// <summary>
	/// Takes the screen configured to follow the last level from the shared scene manager at entry,
	/// then finishes within the same frame.
	/// </summary>
	public override void DoEnter()
	{
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstScreenAfterLastLevel;
		Finish();
	}
}
