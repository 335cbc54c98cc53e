/// <summary>
/// The play states of a live; an unset field of this type holds playing.
/// </summary>
public enum GameStatus
{
	playing,
	NotStart,
	Pause,
	Over
}
