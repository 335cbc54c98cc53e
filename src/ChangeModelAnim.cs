/*
 * Runs a change-model animation as a small state machine on the Animator. playChangeStart only
 * plays from Default and moves to Start. ChangeModelAnimReplay only plays from Start and moves to
 * Replay. playDefault resets to Default from any state and plays the idle clip, which allows the
 * sequence to run again.
 */
using UnityEngine;

public class ChangeModelAnim : MonoBehaviour
{
    public Animator anim;
    AnimStat stat;

    void Start()
    {

    }

    void Update()
    {

    }

    public void playChangeStart()
    {
        if (stat == AnimStat.Default)
        {
            anim.Play("changemodel");
            stat = AnimStat.Start;
        }
    }

    public void ChangeModelAnimReplay()
    {
        if(stat == AnimStat.Start)
        {
            anim.Play("changemodelreplay");
            stat = AnimStat.Replay;
        }
    }

    
    public void playDefault()
    {
        stat = AnimStat.Default;
        anim.Play("changemodelIdle");
    }
}
