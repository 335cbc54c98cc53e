using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// Gets the default transition that is currently set for Scene Manager.
/// </summary>
[Title("Get Default Transition")]
[ActionCategory ("Scene Manager")]
[Tooltip("Gets the default transition that is currently set for Scene Manager")]
public class SMGetDefaultTransition : SMFsmStateAction {
	
	[RequiredField]
	[UIHint (UIHint.Variable)]
	[Tooltip ("Variable which should be filled with the path to the default transition.")]
	public FsmString storeResult;
	
	public override void Reset()
	{
		storeResult = null;
	}
	
	/// <summary>
	/// Copies whatever transition prefab path the shared scene manager holds at entry; later
	/// changes to the default transition do not update the variable.
	/// </summary>
	public override void DoEnter()
	{
		storeResult.Value = SMInitializeSceneManager.sceneManager.TransitionPrefab;
		Finish();
	}
}
