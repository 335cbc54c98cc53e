/*
 * Copies the scene manager's action-after-group setting, as text, into an FSM string variable and
 * finishes at once.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Scene Manager")]
[Tooltip("Loads the action to be performed after a group is finished into a variable.")]
[Title("Get Action After Group")]
public class SMGetActionAfterGroup : SMFsmStateAction
{
    [RequiredField]
    [Tooltip("Variable which should be filled with the action. Values are: LoadNextLevel, LoadScreen.")]
    [UIHint(UIHint.Variable)]
    public FsmString storeResult;

    public override void Reset()
    {
        storeResult = null;
    }

    public override void DoEnter()
    {
        // The base class has already confirmed that sceneManager is set, and ToString gives the
        // text form, such as LoadNextLevel.
        storeResult.Value = SMInitializeSceneManager.sceneManager.ActionAfterGroup.ToString();

        Finish();
    }
}
