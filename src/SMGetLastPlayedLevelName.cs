/*
 * Puts the last played level id into an FSM string, taken from the stored progress snapshot when
 * useSnapshot is set and from the scene manager's live progress otherwise. The action finishes in
 * every branch.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Scene Manager")]
[Tooltip("Puts the name of the last played level into a variable.")]
[Title("Get Last Played Level Name")]
public class SMGetLastPlayedLevelName : SMFsmStateAction
{
    [Tooltip("The variable, where the last played level name is stored.")]
    [RequiredField]
    [UIHint(UIHint.Variable)]
    public FsmString storeResult;

    [Tooltip("If checked, a previous level state snapshot is used for the check.")]
    public FsmBool useSnapshot;

    public override void Reset()
    {
        storeResult = null;
        useSnapshot = null;
    }

    public override void DoEnter()
    {
        if (useSnapshot.Value)
        {
            // A missing snapshot is logged and the action finishes without writing storeResult, so
            // the variable keeps its earlier value.
            if (SMTakeLevelProgressSnapshot.snapshot == null)
            {
                LogError("You must take a level progress snapshot before you can use it. Add a 'Take Level Progress Snapshot' action to your FSM.");
                Finish();
                return;
            }

            storeResult.Value = SMTakeLevelProgressSnapshot.snapshot.LastLevelId;
        }
        else
        {
            // The live path relies on the base class check that sceneManager is set.
            storeResult.Value = SMInitializeSceneManager.sceneManager.LevelProgress.LastLevelId;
        }

        Finish();
    }
}
