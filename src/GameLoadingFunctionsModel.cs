/// <summary>
/// Wraps a VersionController and a VersionDownloadController, both created in the constructor. It
/// reports the pending update type and whether the update is mandatory, starts an in-game download
/// when needed, and passes on the download progress.
/// </summary>
public class GameLoadingFunctionsModel {
	
	private VersionController _versionController;
	private VersionDownloadController _versionDownloadController;
	
	public bool updating;
	public GameLoadingFunctionsModel(){
		_versionController = new VersionController ();
		_versionDownloadController = new VersionDownloadController ();
	}
	
	public NewVersionType GetUpdateType(){
		return _versionController.GetUpdateType ();
	}
	
	public bool IsMustUpdate(){
		return _versionController.IsMustUpdate();
	}
	
	/// <summary>
	/// Only UpdateInGame starts a download and sets updating to true; the store types and any other
	/// value do nothing here.
	/// </summary>
	public void StartUpdate(){
		switch(_versionController.GetUpdateType()){
		case NewVersionType.UpdateFromAppStore :
			break;
		case NewVersionType.UpdateFromGooglePlay :
			break;
		case NewVersionType.UpdateInGame :
			_versionDownloadController.StartDownload(_versionController.GetNewVersion());
			updating=true;
			break;
		default:
			break;
		}
	}
	
	public float downloadProgress(){
		return this._versionDownloadController.downloadProgress ();
	}
	
}
