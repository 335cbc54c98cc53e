using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Loads the next level following the last played level.
/// </summary>
[Title("Load Next Level")]
[ActionCategory("Scene Manager")]
[Tooltip("Loads the next level.")]
public class SMLoadNextLevel : SMFsmStateAction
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
		// An empty transition picks the overload that uses the manager's default transition.
		if (string.IsNullOrEmpty(this.transition.Value))
		{
			SMInitializeSceneManager.sceneManager.LoadNextLevel();
		}
		else
		{
			SMInitializeSceneManager.sceneManager.LoadNextLevel(this.transition.Value);
		}
		base.Finish();
	}
}
