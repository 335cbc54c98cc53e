using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Takes a snapshot of the level progress.
/// </summary>
[Title("Take Level Progress Snapshot")]
[ActionCategory("Scene Manager")]
[Tooltip("Takes a snapshot of the level progress for later usage.")]
public class SMTakeLevelProgressSnapshot : SMFsmStateAction
{
	/// <summary>
	/// The snapshot of the level progress.
	/// </summary>
	public static SMILevelProgress snapshot;

	/// <summary>
	/// Overwrites any earlier snapshot; it is static, so every FSM reads the same one.
	/// </summary>
	public override void DoEnter()
	{
		snapshot = SMInitializeSceneManager.sceneManager.UnmodifiableLevelProgress;
		base.Finish();
	}
}
