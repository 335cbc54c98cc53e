using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Checks if a given group is the first group.
/// </summary>
[Title("Is First Group")]
[ActionCategory("Scene Manager")]
[Tooltip("Checks if the given group name is the first group in the active scene configuration.")]
public class SMIsFirstGroup : SMFsmStateAction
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
		this.storeResult.Value = SMInitializeSceneManager.sceneManager.IsFirstGroup(this.groupName.Value);
		base.Finish();
	}
}
