/// <summary>
/// The phases of one touch, from its start to its end.
/// </summary>
public enum TouchState
{
	TouchStart,
	Swipe,
	LongTapStart,
	TouchEnd
}
