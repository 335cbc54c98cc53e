/*
 * Sets an FSM bool to whether the player has played at all, using the snapshot's HasPlayed when
 * useSnapshot is true and the live level progress otherwise. If no snapshot exists, the snapshot
 * path logs an error and finishes early.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Scene Manager")]
[Tooltip("Checks if the player has played at all and puts the result into a variable.")]
[Title("Has Played")]
public class SMHasPlayed : SMFsmStateAction
{
    [Tooltip("The result of the check.")]
    [RequiredField]
    [UIHint(UIHint.Variable)]
    public FsmBool storeResult;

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
            if (SMTakeLevelProgressSnapshot.snapshot == null)
            {
                LogError("You must take a level progress snapshot before you can use it. Add a 'Take Level Progress Snapshot' action to your FSM.");
                Finish();
                return;
            }

            // The bool is copied into storeResult once, so later progress changes do not update
            // the FSM variable.
            storeResult.Value = SMTakeLevelProgressSnapshot.snapshot.HasPlayed;
        }
        else
        {
            storeResult.Value = SMInitializeSceneManager.sceneManager.LevelProgress.HasPlayed;
        }

        Finish();
    }
}
