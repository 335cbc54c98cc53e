using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Loads the level before the current level.
/// </summary>
[Title("Load Previous Level")]
[ActionCategory("Scene Manager")]
[Tooltip("Loads the previous level. Does nothing if this is already the first level.")]
public class SMLoadPreviousLevel : SMFsmStateAction
{
	/// <summary>
	/// Path to the prefab that holds the transition to be used. If empty the default transition is used.
	/// </summary>
	[Tooltip("Path to the prefab that holds the transition to be used. If empty the default transition is used.")]
	public FsmString transition;

	public override void Reset()
	{
		this.transition = null;
	}

	/// <summary>
	/// Requires the Initialize Scene Manager action to have run first, since the static manager is
	/// read without a null check.
	/// </summary>
	public override void DoEnter()
	{
		// An empty transition picks the overload that uses the manager's default transition; the
		// action finishes right after the request either way.
		if (string.IsNullOrEmpty(this.transition.Value))
		{
			SMInitializeSceneManager.sceneManager.LoadPreviousLevel();
		}
		else
		{
			SMInitializeSceneManager.sceneManager.LoadPreviousLevel(this.transition.Value);
		}
		base.Finish();
	}
}
