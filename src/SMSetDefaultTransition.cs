using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Sets the default transition used by Scene Manager.
/// </summary>
[Title("Set Default Transition")]
[ActionCategory("Scene Manager")]
[Tooltip("Sets the default transition that is used by Scene Manager.")]
public class SMSetDefaultTransition : SMFsmStateAction
{
	/// <summary>
	/// Path to the prefab that contains the default transition to be used by Scene Manager.
	/// </summary>
	[RequiredField]
	[Tooltip("Path to the prefab that contains the default transition to be used by Scene Manager.")]
	public FsmString transition;

	public override void Reset()
	{
		this.transition = null;
	}

	/// <summary>
	/// Requires an initialized manager; the new default applies to every later load that passes no
	/// transition.
	/// </summary>
	public override void DoEnter()
	{
		SMInitializeSceneManager.sceneManager.TransitionPrefab = this.transition.Value;
		base.Finish();
	}
}
