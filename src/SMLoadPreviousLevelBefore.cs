using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Loads the level before the given level.
/// </summary>
[Title("Load Previous Level Before")]
[ActionCategory("Scene Manager")]
[Tooltip("Loads the previous level before a given level. Does nothing if the given level name is already the first level.")]
public class SMLoadPreviousLevelBefore : SMFsmStateAction
{
	/// <summary>
	/// Name of the level.
	/// </summary>
	[Tooltip("Name of the level.")]
	[RequiredField]
	public FsmString levelName;

	/// <summary>
	/// Path to the prefab that holds the transition to be used. If empty the default transition is used.
	/// </summary>
	[Tooltip("Path to the prefab that holds the transition to be used. If empty the default transition is used.")]
	public FsmString transition;

	public override void Reset()
	{
		this.transition = null;
		this.levelName = null;
	}

	/// <summary>
	/// Requires the Initialize Scene Manager action to have run first, since the static manager is
	/// read without a null check.
	/// </summary>
	public override void DoEnter()
	{
		// An empty transition picks the overload that uses the manager's default transition; the
		// given level name is passed through unchecked either way.
		if (string.IsNullOrEmpty(this.transition.Value))
		{
			SMInitializeSceneManager.sceneManager.LoadPreviousLevelBefore(this.levelName.Value);
		}
		else
		{
			SMInitializeSceneManager.sceneManager.LoadPreviousLevelBefore(this.levelName.Value, this.transition.Value);
		}
		base.Finish();
	}
}
