using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Checks if the given level is the last level in the given group.
/// </summary>
[Title("Is Last Level In Group")]
[ActionCategory("Scene Manager")]
[Tooltip("Checks if the given level name is the last level in a group. Uses the given group name or searches for the group of the level.")]
public class SMIsLastLevelInGroup : SMFsmStateAction
{
	/// <summary>
	/// The level name.
	/// </summary>
	[RequiredField]
	[Tooltip("The level name.")]
	public FsmString levelName;

	/// <summary>
	/// The group name.
	/// </summary>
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
		this.levelName = null;
		this.groupName = null;
		this.storeResult = null;
	}

	/// <summary>
	/// Requires the Initialize Scene Manager action to have run first, since the static manager is
	/// read without a null check.
	/// </summary>
	public override void DoEnter()
	{
		// An empty group name means the manager finds the level's own group; a non-empty one is
		// passed through, so the check is made against that group.
		if (string.IsNullOrEmpty(this.groupName.Value))
		{
			this.storeResult.Value = SMInitializeSceneManager.sceneManager.IsLastLevelInGroup(levelName.Value);
		}
		else
		{
			this.storeResult.Value = SMInitializeSceneManager.sceneManager.IsLastLevelInGroup(levelName.Value, this.groupName.Value);
		}
		base.Finish();
	}
}
