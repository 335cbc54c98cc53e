using UnityEngine;

/// <summary>
/// The tap note.
/// </summary>
public class ShortRhythm : SingleRhythm
{
	public void SetRhythm(RhythmEntity rhythm)
	{
		this.rhythm = rhythm;
		// Later notes draw on top.
		GetComponent<SpriteRenderer>().sortingOrder = (int)(rhythm.time * 100);
		if (rhythm.hide)
		{
			hideRhythm();
		}
	}
}
