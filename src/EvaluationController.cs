using UnityEngine;

/// <summary>
/// Ends a hold when the finger leaves the screen: the release has just judged the held note (the
/// latest judged note); a missed or bad hold leaves the rail, a good one bursts at its end.
/// </summary>
public class EvaluationController : MonoBehaviour
{
	public GamePlayController gameController;

	public void MissLong()
	{
		RhythmEntity rhythm = gameController.GetEvaluate();
		if (rhythm != null && rhythm.lenth != 0 && rhythm.parent != null && (rhythm.evaluate == RhythmEvaluate.Miss || rhythm.evaluate == RhythmEvaluate.Bad))
		{
			rhythm.parent.StopHoldDown();
			Destroy(rhythm.parent.gameObject);
		}
	}

	public void LongTapEnd()
	{
		RhythmEntity rhythm = gameController.GetEvaluate();
		if (rhythm != null && rhythm.lenth != 0 && rhythm.parent != null)
		{
			rhythm.parent.StopHoldDown();
			rhythm.parent.UpdateEndEvaluate(rhythm.evaluate);
		}
	}
}
