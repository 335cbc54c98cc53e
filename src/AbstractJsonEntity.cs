/// <summary>
/// Base of the entities read from JSON (RhythmEntity, MusicEntity).
/// </summary>
public abstract class AbstractJsonEntity
{
}
