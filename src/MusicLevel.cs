/// <summary>
/// Levels 0 to 3; MusicSelectorController.SetLevel casts an int into them.
/// </summary>
public enum MusicLevel
{
	Normal_level,
	Middle_level,
	Upper_level,
	Super_level
}
