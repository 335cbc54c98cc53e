using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the name of the screen to be loaded after a group is finished into a variable.
/// </summary>
[Title("Get First Screen After Group Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the name of the screen to be loaded after a group is finished into a variable.")]
public class SMGetFirstScreenAfterGroupName : SMFsmStateAction {
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the name of the first screen after a group.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		storeResult = null;
	}
	
	/// <summary>
	/// Takes the screen configured to follow a finished group from the shared scene manager at
	/// entry, then finishes without waiting for anything.
	/// </summary>
	public override void DoEnter()
	{
		storeResult.Value = SMInitializeSceneManager.sceneManager.FirstScreenAfterGroup;
		Finish();
	}
}
