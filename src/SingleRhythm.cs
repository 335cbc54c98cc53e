using UnityEngine;

/// <summary>
/// A note judged at one moment (a tap or a swipe). It moves along the rail with the song's time,
/// asks the game controller for its judgement every frame (which also hands the note to the judge
/// and turns it to Miss once late) and shows the result.
/// </summary>
public class SingleRhythm : AbstractRhythm
{
	public GamePlayController gameController;

	protected RhythmEvaluate evaluate;

	private RhythmEvaluate shown;

	void Update()
	{
		if (rhythm != null && null != gameController)
		{
			float timeDeviation = rhythm.time - gameController.GetAudioTime();
			UpdateTransform(timeDeviation);
			RhythmEvaluate evaluation = gameController.GetEvaluate(rhythm);
			if (evaluation != shown)
			{
				shown = evaluation;
				Debug.Log("rhythm " + rhythm.time + " " + rhythm.type + ": " + evaluation + ", combo " + gameController.GetCombo() + ", score " + gameController.GetScore());
			}
			UpdateEvaluate(timeDeviation, evaluation);
		}
	}

	void UpdateTransform(float timeDeviation)
	{
		// Ahead of the judging circle by speed times the seconds left.
		float circleX = Persistent.GameSetting.GetRhythmEvaluatingCirclePosition(-4);
		GetComponent<Transform>().localPosition = new Vector3(circleX + Persistent.GameSetting.GetRhythmSpeed() * timeDeviation, 0, 0);
	}

	protected virtual void UpdateEvaluate(float delta, RhythmEvaluate evaluation)
	{
		if (evaluate != evaluation)
		{
			switch (evaluation)
			{
				case RhythmEvaluate.Good:
				case RhythmEvaluate.Cool:
				case RhythmEvaluate.Excellent:
					hideEffect();
					GetComponent<Animator>().SetTrigger("boom");
					break;
				case RhythmEvaluate.Bad:
				case RhythmEvaluate.Miss:
					GetComponent<Animator>().SetTrigger("gray");
					break;
			}
			evaluate = evaluation;
		}
		// A second past its time the note leaves the rail, judged or not.
		if (delta < -1)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// A hidden note moves and is judged unseen.
	/// </summary>
	public void hideRhythm()
	{
		foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
		{
			spriteRenderer.enabled = false;
		}
	}

	/// <summary>
	/// The note itself vanishes so that only its hit effect shows.
	/// </summary>
	public void hideEffect()
	{
		GetComponent<SpriteRenderer>().enabled = false;
	}
}
