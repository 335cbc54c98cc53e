/// <summary>
/// Five item kinds, numbered 0 to 4 in the order shown.
/// </summary>
public enum ItemType
{
	S,
	M,
	L,
	LL,
	Z
}
