/// <summary>
/// Eight values, with None first as 0, then seven five-letter names.
/// </summary>
public enum Gashapon
{
	None,
	AAAAA,
	AAAAD,
	AAABB,
	AAABD,
	AABBD,
	AABCD,
	ABCDE
}
