/*
 * Sets up a swipe or tap note from a RhythmEntity and plays its hit feedback. SetRhythm stores the
 * entity, sets the draw order from its time, rotates the directionTap child toward the swipe
 * direction, and hides the note if the entity asks. UpdateEvaluate reacts to each change of
 * evaluation. For a gesture-type preType it fires an Animator trigger chosen by result and combo;
 * for any other preType it destroys or hides the note. In both cases the note is destroyed once
 * delta falls below -1.
 */
using UnityEngine;

public class DirectionRhythm : SingleRhythm
{
    public GameObject directionTap;

    public void SetRhythm(RhythmEntity rhythm)
    {
        this.rhythm = rhythm;
        // Later notes draw on top because time is scaled by 100 and truncated. For example, time
        // 1.237 gives order 123, so notes less than 0.01 apart can share an order.
        GetComponent<SpriteRenderer>().sortingOrder = (int)(rhythm.time * 100);

        // SwipDown is the unrotated pose. Tap and any other type fall to default and keep the
        // current rotation.
        switch (rhythm.type)
        {
            case UserGestureType.SwipUp:
                directionTap.GetComponent<Transform>().localEulerAngles = new Vector3(0, 0, 180);
                break;
            case UserGestureType.SwipDown:
                directionTap.GetComponent<Transform>().localEulerAngles = new Vector3(0, 0, 0);
                break;
            case UserGestureType.SwipLeft:
                directionTap.GetComponent<Transform>().localEulerAngles = new Vector3(0, 0, 270);
                break;
            case UserGestureType.SwipRight:
                directionTap.GetComponent<Transform>().localEulerAngles = new Vector3(0, 0, 90);
                break;
            default:
                break;
        }

        if (rhythm.hide)
        {
            hideRhythm();
        }
    }

    protected override void UpdateEvaluate(float delta, RhythmEvaluate evaluation)
    {
        switch (rhythm.preType)
        {
            case UserGestureType.SwipUp:
            case UserGestureType.SwipDown:
            case UserGestureType.SwipLeft:
            case UserGestureType.SwipRight:
            case UserGestureType.Tap:
                // Triggers fire only when the evaluation changes, because evaluate is updated
                // below. The same result on the next call does nothing.
                if (evaluate != evaluation)
                {
                    switch (evaluation)
                    {
                        case RhythmEvaluate.Good:
                        case RhythmEvaluate.Cool:
                        case RhythmEvaluate.Excellent:
                            hideEffect();
                            // Thresholds are checked from the highest down: combo 60 fires boom50,
                            // 30 fires boom20, and 10 fires boom.
                            if (gameController.GetCombo() >= 50)
                            {
                                directionTap.GetComponent<Animator>().SetTrigger("boom50");
                            }
                            else if (gameController.GetCombo() >= 20)
                            {
                                directionTap.GetComponent<Animator>().SetTrigger("boom20");
                            }
                            else
                            {
                                directionTap.GetComponent<Animator>().SetTrigger("boom");
                            }
                            break;
                        case RhythmEvaluate.Bad:
                            hideEffect();
                            directionTap.GetComponent<Animator>().SetTrigger("gray");
                            break;
                        // Unlike Bad, Miss leaves the effect visible and only greys the arrow.
                        case RhythmEvaluate.Miss:
                            directionTap.GetComponent<Animator>().SetTrigger("gray");
                            break;
                        default:
                            break;
                    }
                    evaluate = evaluation;
                }
                break;
            default:
                if (evaluate != evaluation)
                {
                    switch (evaluation)
                    {
                        case RhythmEvaluate.NoEvaluate:
                            break;
                        // Pass and Miss remove the note outright. Other results hide the effect
                        // only when the note is hidden.
                        case RhythmEvaluate.Pass:
                        case RhythmEvaluate.Miss:
                            Destroy(gameObject);
                            break;
                        default:
                            if (rhythm.hide)
                            {
                                hideEffect();
                            }
                            else
                            {
                                Destroy(gameObject);
                            }
                            break;
                    }
                }
                break;
        }
        if (delta < -1)
        {
            Destroy(gameObject);
        }
    }
}
