using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Sets a level as finished.
/// </summary>
[Title("Set Level As Finished")]
[ActionCategory("Scene Manager")]
[Tooltip("Sets the status of the given level to 'done' and the next level to 'open'")]
public class SMSetLevelAsFinished : SMFsmStateAction
{
	/// <summary>
	/// The level name.
	/// </summary>
	[RequiredField]
	[Tooltip("Name of the level.")]
	public FsmString levelName;

	public override void Reset()
	{
		this.levelName = null;
	}

	/// <summary>
	/// Requires an initialized manager; the level name is passed to the manager as given.
	/// </summary>
	public override void DoEnter()
	{
		SMInitializeSceneManager.sceneManager.SetLevelAsFinished(this.levelName.Value);
		base.Finish();
	}
}
