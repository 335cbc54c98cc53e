using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Loads the name of the first level in the given group name into a variable.
/// </summary>
[Title("Get First Level In Group Name")]
[ActionCategory ("Scene Manager")]
[Tooltip("Loads the name of the first level in the given group name into a variable.")]
public class SMGetFirstLevelInGroupName : SMFsmStateAction {
	
	[RequiredField]
	[Tooltip ("The group name.")]
	public FsmString groupName;
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the name of the first level in the given group.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		groupName = null;
		storeResult = null;
	}
	
	public override void DoEnter()
	{		
		// An empty level list for the group stores null, not an error, so later states should test
		// the result for null.
		string[] levels = SMInitializeSceneManager.sceneManager.LevelsInGroup(groupName.Value);
		storeResult.Value = levels.Length > 0 ? levels[0] : null;
		Finish();
	}
}
