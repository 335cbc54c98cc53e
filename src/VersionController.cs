/// <summary>
/// Knows the newest version the server announced and how the client gets it.
/// </summary>
public class VersionController {
	public float newVersion = HttpHandle.ClientVersion;

	public NewVersionType GetUpdateType() {
		if (newVersion > HttpHandle.ClientVersion) {
			return NewVersionType.UpdateFromGooglePlay;
		}
		return NewVersionType.NoUpdate;
	}

	public bool IsMustUpdate() {
		return GetUpdateType() != NewVersionType.NoUpdate;
	}

	public string GetNewVersion() {
		return HttpHandle.marketUrl;
	}
}
