/// <summary>
/// The four song levels as the download screen names them; the same values as MusicLevel,
/// so they compare with MusicSelectorController's level directly.
/// </summary>
public static class DifLevel
{
	public const MusicLevel Easy = MusicLevel.Normal_level;
	public const MusicLevel Normal = MusicLevel.Middle_level;
	public const MusicLevel Hard = MusicLevel.Upper_level;
	public const MusicLevel Special = MusicLevel.Super_level;
}
