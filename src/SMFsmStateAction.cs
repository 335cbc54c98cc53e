/*
 * Gives every scene manager action a shared guard: OnEnter runs the subclass's DoEnter only after
 * CheckDependencies passes.
 */
using UnityEngine;

public abstract class SMFsmStateAction : HutongGames.PlayMaker.FsmStateAction
{
    protected virtual bool CheckDependencies()
    {
        if (SMInitializeSceneManager.sceneManager == null)
        {
            LogError("Scene manager is not initialized. Add a 'Initialize Scene Manager' action to your FSM.");
            return false;
        }
        return true;
    }

    public override void OnEnter()
    {
        if (!CheckDependencies())
        {
            // If the check fails, the action still finishes and DoEnter is skipped.
            Finish();
            return;
        }
        DoEnter();
    }

    public abstract void DoEnter();
}
