/// <summary>
/// The ways a client can get a newer version; VersionController picks NoUpdate or
/// UpdateFromGooglePlay.
/// </summary>
public enum NewVersionType {
	NoUpdate,
	UpdateFromAppStore,
	UpdateFromGooglePlay,
	UpdateInGame
}
