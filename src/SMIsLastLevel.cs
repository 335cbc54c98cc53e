using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Checks if the given level is the last level.
/// </summary>
[Title("Is Last Level")]
[ActionCategory("Scene Manager")]
[Tooltip("Checks if the given level name is the last level in the active scene configuration.")]
public class SMIsLastLevel : SMFsmStateAction
{
	/// <summary>
	/// The level name.
	/// </summary>
	[RequiredField]
	[Tooltip("The level name.")]
	public FsmString levelName;

	/// <summary>
	/// The result of the check.
	/// </summary>
	[RequiredField]
	[Tooltip("The result of the check.")]
	[UIHint(UIHint.Variable)]
	public FsmBool storeResult;

	public override void Reset()
	{
		this.levelName = null;
		this.storeResult = null;
	}

	/// <summary>
	/// Requires the Initialize Scene Manager action to have run first, since the static manager is
	/// read without a null check.
	/// </summary>
	public override void DoEnter()
	{
		// The answer is written to the variable and the action finishes in the same frame.
		this.storeResult.Value = SMInitializeSceneManager.sceneManager.IsLastLevel(levelName.Value);
		base.Finish();
	}
}
