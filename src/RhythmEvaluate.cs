/// <summary>
/// A note's judgement. NoEvaluate (also None) is 0, a note's unjudged default; Good, Cool and
/// Excellent are 3, 4 and 5; Miss and below count as missed.
/// </summary>
public enum RhythmEvaluate
{
	NoEvaluate = 0,
	None = NoEvaluate,
	Miss = 1,
	Bad = 2,
	Good = 3,
	Cool = 4,
	Excellent = 5,
	Pass = 6
}
