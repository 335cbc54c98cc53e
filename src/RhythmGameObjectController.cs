/*
 * Moves one rhythm note along the rail toward the evaluation circle by the song's audio time, and
 * removes it once it is judged. Update does nothing until gameController is set, and SetRhythm
 * must have run before that.
 */
using UnityEngine;

public class RhythmGameObjectController : MonoBehaviour {
    RhythmEntity Rhythm;
    RhythmEvaluate _Evaluate;
    public GamePlayController gameController;
    float gameTime;

    public void SetRhythm(RhythmEntity Rhythm)
    {
        this.Rhythm = Rhythm;

        GetComponent<Animator>().SetInteger("RhythmType", (int)Rhythm.type);
        GetComponent<Animator>().SetBool("Hide", Rhythm.hide);
        // Later notes draw above earlier ones: a note at 1.234 s gets order 123.
        GetComponent<SpriteRenderer>().sortingOrder = (int)(Rhythm.time * 100);
    }

    void Update ()
    {
        float time = Time.time;
        // Refreshed at most about every 0.05 s of game time.
        if ( null != gameController &&  time - gameTime > 0.05)
        {
            gameTime = time;
            float audioTime = gameController.GetAudioTime();

            RhythmEvaluate Evaluation = gameController.GetEvaluate(Rhythm);
 
            UpdateTransform(Rhythm.time - audioTime);
            UpdateEvaluate(Evaluation);
        }
    }

    /// <summary>
    /// timeDeviation is the seconds left until the note's time. x is the circle position plus speed
    /// times that, so the note reaches the circle at deviation 0. Scale is 1 - |deviation| * speed
    /// / 10, so with speed 5 and 0.4 s it is 0.8.
    /// </summary>
    private void UpdateTransform(float timeDeviation)
    {
        float circleX = Persistent.GameSetting.GetRhythmEvaluatingCirclePosition(-4);

        float offsetX = circleX + Persistent.GameSetting.GetRhythmSpeed() * timeDeviation;
        GetComponent<Transform>().localPosition = new Vector3(offsetX, 0, 0);

        float scale = 1 - System.Math.Abs(timeDeviation) * Persistent.GameSetting.GetRhythmSpeed() / 10;
        GetComponent<Transform>().localScale = new Vector3(scale, scale, 1);
    }

    /// <summary>
    /// Any judgement other than NoEvaluate destroys the note.
    /// </summary>
    private void UpdateEvaluate(RhythmEvaluate evaluation)
    {
        if (_Evaluate!=evaluation)
        {
            switch (evaluation)
            {
                case RhythmEvaluate.Bad:
                    Destroy(this.gameObject);
                    break;
                case RhythmEvaluate.Good:
                    Destroy(this.gameObject);
                    break;
                case RhythmEvaluate.Excellent:
                    Destroy(this.gameObject);
                    break;
                case RhythmEvaluate.Miss:
                    Destroy(this.gameObject);
                    break;
                case RhythmEvaluate.NoEvaluate:
                    break;
                default:
                    break;
            }
        }
    }


}
