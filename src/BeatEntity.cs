
/// <summary>
/// One beat of the song: its time, and whether it falls between the bars (shown as a small mark).
/// </summary>
public class BeatEntity
{
	public float time;
	public bool onTrifle;

	public BeatEntity(float time, bool onTrifle)
	{
		this.time = time;
		this.onTrifle = onTrifle;
	}
}
