/// <summary>
/// Knows the newest version the server announced and how the client gets it.
/// </summary>
public class VersionController {
	public float newVersion = HttpHandle.ClentVersion;

	public NewVersionType GetUpdateType() {
		if (newVersion > HttpHandle.ClentVersion) {
			return NewVersionType.UpdateFromGooglePlay;
		}
		return NewVersionType.NoUpdate;
	}

	public bool IsMustUpdate() {
		return GetUpdateType() != NewVersionType.NoUpdate;
	}

	public string GetNewVerion() {
		return HttpHandle.marketUrl;
	}
}
