using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Resets the level progress.
/// </summary>
[Title("Reset Progress")]
[ActionCategory("Scene Manager")]
[Tooltip("Resets the last played level and optionally the whole level progress.")]
public class SMResetProgress : SMFsmStateAction
{
	/// <summary>
	/// Only reset the last played level and DONT reset the whole level progress.
	/// </summary>
	[Tooltip("Only reset the last played level, but keep the overall level progress intact.")]
	public FsmBool onlyLastLevel;

	public override void Reset()
	{
		this.onlyLastLevel = null;
	}

	/// <summary>
	/// Requires the Initialize Scene Manager action to have run first, since the static manager is
	/// read without a null check.
	/// </summary>
	public override void DoEnter()
	{
		var sceneManager = SMInitializeSceneManager.sceneManager;
		var progress = sceneManager.LevelProgress;
		// The last played level is cleared in both modes.
		progress.ResetLastLevel();
		// A full reset marks every level and every group of the configuration as new, not just
		// played ones.
		if (!onlyLastLevel.Value)
		{
			foreach (var level in sceneManager.Levels)
			{
				progress.SetLevelStatus(level, SMLevelStatus.New);
			}
			
			foreach (var group in sceneManager.Groups)
			{
				progress.SetGroupStatus(group, SMGroupStatus.New);
			}
		}
		base.Finish();
	}
}
