/*
 * Looks up the status of a named level group and stores its text form, such as New, Open, Visited
 * or Done, in an FSM string. The status comes from a stored progress snapshot when useSnapshot is
 * set and from live level progress otherwise.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Scene Manager")]
[Tooltip("Checks the status of a level group and puts the result into a variable.")]
[Title("Has Played Group")]
public class SMHasPlayedGroup : SMFsmStateAction
{
    [Tooltip("Name of the group that should be checked.")]
    [RequiredField]
    public FsmString groupName;

    [Tooltip("The result of the check. Values are: New, Open, Visited, Done.")]
    [RequiredField]
    [UIHint(UIHint.Variable)]
    public FsmString storeResult;

    [Tooltip("If checked, a previous level state snapshot is used for the check.")]
    public FsmBool useSnapshot;

    public override void Reset()
    {
        groupName = null;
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

            // groupName is passed through as given, and ToString turns the returned status into
            // text so that an FSM string can hold it.
            storeResult.Value = SMTakeLevelProgressSnapshot.snapshot.GetGroupStatus(groupName.Value).ToString();
        }
        else
        {
            storeResult.Value = SMInitializeSceneManager.sceneManager.LevelProgress.GetGroupStatus(groupName.Value).ToString();
        }

        Finish();
    }
}
