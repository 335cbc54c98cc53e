using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Loads the first level.
/// </summary>
[Title("Load First Level")]
[ActionCategory("Scene Manager")]
[Tooltip("Loads the first level.")]
public class SMLoadFirstLevel : SMFsmStateAction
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
			SMInitializeSceneManager.sceneManager.LoadFirstLevel();
		}
		else
		{
			SMInitializeSceneManager.sceneManager.LoadFirstLevel(this.transition.Value);
		}
		base.Finish();
	}
}
