/// <summary>
/// Three animation states; an unset field of this type holds Default.
/// </summary>
public enum AnimStat
{
	Default,
	Start,
	Replay
}
