using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Loads the last played level of the active scene configuration.
/// </summary>
[Title("Load Last Played Level")]
[ActionCategory("Scene Manager")]
[Tooltip("Loads the last played level. This action is DEPRECATED. Use the 'Load Next Level' action instead.")]
public class SMLoadLastPlayedLevel : SMFsmStateAction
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
		// action finishes right after the load is requested.
		if (string.IsNullOrEmpty(this.transition.Value))
		{
			SMInitializeSceneManager.sceneManager.LoadLastPlayedLevel();
		}
		else
		{
			SMInitializeSceneManager.sceneManager.LoadLastPlayedLevel(this.transition.Value);
		}
		base.Finish();
	}
}
