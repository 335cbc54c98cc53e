using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Loads a level by name
/// </summary>
[Title("Load Level")]
[ActionCategory("Scene Manager")]
[Tooltip("Loads a level by name.")]
public class SMLoadLevel : SMFsmStateAction
{
	/// <summary>
	/// The name of the level to be loaded.
	/// </summary>
	[Tooltip("The name of the level to be loaded.")]
	[RequiredField]
	public FsmString levelName;

	/// <summary>
	/// Path to the prefab that holds the transition to be used. If empty the default transition is used.
	/// </summary>
	[Tooltip("Path to the prefab that holds the transition to be used. If empty the default transition is used.")]
	public FsmString transition;

	public override void Reset()
	{
		this.levelName = null;
		this.transition = null;
	}

	/// <summary>
	/// Requires the Initialize Scene Manager action to have run first, since the static manager is
	/// read without a null check.
	/// </summary>
	public override void DoEnter()
	{
		// An empty transition picks the overload that uses the manager's default transition; the
		// level name is passed through unchecked.
		if (string.IsNullOrEmpty(this.transition.Value))
		{
			SMInitializeSceneManager.sceneManager.LoadLevel(levelName.Value);
		}
		else
		{
			SMInitializeSceneManager.sceneManager.LoadLevel(levelName.Value, this.transition.Value);
		}
		base.Finish();
	}
}
