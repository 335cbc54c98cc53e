
/// <summary>
/// The points a judgement is worth before the level, combo, pairing and skill factors.
/// </summary>
public static class EvaluationToScore
{
	public static float Score(RhythmEvaluate evaluate)
	{
		switch (evaluate)
		{
			case RhythmEvaluate.Excellent:
				return 100;
			case RhythmEvaluate.Cool:
				return 80;
			case RhythmEvaluate.Good:
				return 50;
			case RhythmEvaluate.Bad:
				return 10;
			default:
				return 0;
		}
	}
}
