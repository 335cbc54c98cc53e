/*
 * Loads a named screen through the static manager that the Initialize Scene Manager action
 * creates, so that action must run first; the state finishes at once.
 */
using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

[Title("Load Screen")]
[ActionCategory("Scene Manager")]
[Tooltip("Loads a screen")]
public class SMLoadScreen : SMFsmStateAction
{
	[RequiredField]
	[Tooltip("Name of the screen to load")]
	public FsmString screenName;

	[Tooltip("Path to the prefab that holds the transition to be used. If empty the default transition is used.")]
	public FsmString transition;

	public override void Reset()
	{
		this.screenName = null;
		this.transition = null;
	}

	public override void DoEnter()
	{
		// An empty or unset path picks the overload that uses the manager's default transition.
		if (string.IsNullOrEmpty(this.transition.Value))
		{
			SMInitializeSceneManager.sceneManager.LoadScreen(this.screenName.Value);
		}
		else
		{
			SMInitializeSceneManager.sceneManager.LoadScreen(this.screenName.Value, this.transition.Value);
		}
		base.Finish();
	}
}
