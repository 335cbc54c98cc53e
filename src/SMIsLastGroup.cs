using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Check if the given group is the last group.
/// </summary>
[Title("Is Last Group")]
[ActionCategory("Scene Manager")]
[Tooltip("Checks if the given group name is the last group in the active scene configuration.")]
public class SMIsLastGroup : SMFsmStateAction
{
	/// <summary>
	/// The group name.
	/// </summary>
	[RequiredField]
	[Tooltip("The group name.")]
	public FsmString groupName;

	/// <summary>
	/// The result of the check.
	/// </summary>
	[RequiredField]
	[Tooltip("The result of the check.")]
	[UIHint(UIHint.Variable)]
	public FsmBool storeResult;

	public override void Reset()
	{
		this.groupName = null;
		this.storeResult = null;
	}

	/// <summary>
	/// Requires the Initialize Scene Manager action to have run first, since the static manager is
	/// read without a null check.
	/// </summary>
	public override void DoEnter()
	{
		// The answer is written to the variable and the action finishes in the same frame.
		this.storeResult.Value = SMInitializeSceneManager.sceneManager.IsLastGroup(groupName.Value);
		base.Finish();
	}
}
