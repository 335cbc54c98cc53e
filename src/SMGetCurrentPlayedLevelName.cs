/*
 * Writes the current level id into an FSM string, read either from a stored progress snapshot or
 * from the scene manager's live level progress, as useSnapshot chooses. The snapshot path needs a
 * 'Take Level Progress Snapshot' action to have run first.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Scene Manager")]
[Tooltip("Puts the name of the current played level into a variable.")]
[Title("Get Current Played Level Name")]
public class SMGetCurrentPlayedLevelName : SMFsmStateAction
{
    [Tooltip("The variable, where the current played level name is stored.")]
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
        // Snapshot mode needs its own null check, because the base class checks only the scene
        // manager.
        if (useSnapshot.Value)
        {
            if (SMTakeLevelProgressSnapshot.snapshot == null)
            {
                LogError("You must take a level progress snapshot before you can use it. Add a 'Take Level Progress Snapshot' action to your FSM.");
                Finish();
                return;
            }

            storeResult.Value = SMTakeLevelProgressSnapshot.snapshot.CurrentLevelId;
        }
        else
        {
            storeResult.Value = SMInitializeSceneManager.sceneManager.LevelProgress.CurrentLevelId;
        }

        Finish();
    }
}
