/*
 * Downloads the audio and the chart config for the currently selected song and difficulty into the
 * persistent data folder, then opens the Play scene. Start runs as a coroutine. It fetches the
 * music file first and then the one config file chosen by difficulty. For each file it compares
 * the URL stored in PlayerPrefs with the model's URL, so an unchanged file is not fetched again.
 * musicFinished and jsonFinished are set only by a successful save or a cache hit, and the Play
 * scene loads only when both are true; a failure shows the pop-up, whose retry sends the player
 * Home.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;

public class DownloadController : MonoBehaviour
{
	public PopUpController popUpController;

	/// <summary>
	/// Request for the config file. It is kept separate from musicWWW so that Update's progress bar
	/// follows only the music download.
	/// </summary>
	WWW www;

	WWW musicWWW;

	public Text progressText;

	bool musicFinished = false;

	bool jsonFinished = false;

	public Slider progressBar;

	/// <summary>
	/// Retry handler for any download failure. It unsubscribes itself so a later subscription
	/// cannot make it fire twice, then returns to the Home scene instead of repeating the download.
	/// </summary>
	private void RetryToHome(object sender,System.EventArgs e){
		popUpController.retry-=RetryToHome;
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
	}

	// Use this for initialization
	IEnumerator Start ()
	{
		// Subscribed before any request, so a failure in either download routes the pop-up's retry
		// to Home. If CurrentMusicModel is null nothing else runs and the scene stays as it is.
		popUpController.retry+=RetryToHome;
		if (MusicSelectorController.Instance.CurrentMusicModel != null) {
			string path;
			// Easy and Normal use the easy audio, stored as easymusic<id>.mp3; Hard and Special
			// use the full track, full<id>.mp3.
			if (MusicSelectorController.Instance.getLevel() < DifLevel.Hard) {
				// The PlayerPrefs key holds the URL last saved for this song, and the download
				// runs only when it differs. Example: if key easymusic7 already equals
				// MusicEasyPath, the saved file is reused and musicFinished is set at once.
				if (PlayerPrefs.GetString("easymusic"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),string.Empty)!=MusicSelectorController.Instance.CurrentMusicModel.MusicEasyPath) {
					path = MusicSelectorController.Instance.CurrentMusicModel.MusicEasyPath;
					musicWWW = new WWW (path);
					yield return musicWWW;
					// On error musicFinished stays false. The config step still runs, but the Play
					// scene will not load.
					if (musicWWW.error != null) {
						Debug.Log (musicWWW.error);
						popUpController.SetErrorStatus (musicWWW.error);
					} else {
						File.WriteAllBytes (Application.persistentDataPath + "/easymusic"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString()+".mp3", musicWWW.bytes);
						// Yielding a non-null value waits one frame. The key is recorded only
						// after the file has been written, so if WriteAllBytes throws the key is
						// not set and the file is fetched again next time.
						yield return 1;
						PlayerPrefs.SetString("easymusic"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),MusicSelectorController.Instance.CurrentMusicModel.MusicEasyPath);
						musicFinished = true;
					}
				}else{
					musicFinished = true;
				}
			} else {
				if (PlayerPrefs.GetString("full"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),string.Empty)!=MusicSelectorController.Instance.CurrentMusicModel.MusicPath) {
					path = MusicSelectorController.Instance.CurrentMusicModel.MusicPath;
					musicWWW = new WWW (path);
					yield return musicWWW;
					if (musicWWW.error != null) {
						Debug.Log (musicWWW.error);
						popUpController.SetErrorStatus (musicWWW.error);
					} else {
						File.WriteAllBytes (Application.persistentDataPath + "/full"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString()+".mp3", musicWWW.bytes);
						yield return 1;
						PlayerPrefs.SetString("full"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),MusicSelectorController.Instance.CurrentMusicModel.MusicPath);
						musicFinished = true;
					}
				}else{
					musicFinished = true;
				}
			}


			// Only the config for the chosen level is fetched, using its own key (easyconfig,
			// normalconfig, hardconfig, specialconfig) and saved as full<Level><id>.json. A level
			// outside these four cases leaves jsonFinished false.
			switch(MusicSelectorController.Instance.getLevel()){
			case DifLevel.Easy:
				if (PlayerPrefs.GetString("easyconfig"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),string.Empty)!=MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlEasy) {
					path = MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlEasy;
					www = new WWW (path);
					yield return www;
					if (www.error != null) {
						Debug.Log (www.error);
						popUpController.SetErrorStatus (www.error);
					} else {
						File.WriteAllBytes (Application.persistentDataPath + "/fullEasy"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString()+".json", www.bytes);
						yield return 1;
						PlayerPrefs.SetString("easyconfig"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlEasy);
						jsonFinished = true;


					}
				}else{
					jsonFinished = true;
				}
				break;
			case DifLevel.Normal:
				if (PlayerPrefs.GetString("normalconfig"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),string.Empty)!=MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlNormal) {
					path =  MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlNormal;
					www = new WWW (path);
					yield return www;
					if (www.error != null) {
						Debug.Log (www.error);
						popUpController.SetErrorStatus (www.error);
					} else {
						File.WriteAllBytes (Application.persistentDataPath + "/fullNormal"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString()+".json", www.bytes);
						yield return 1;
						PlayerPrefs.SetString("normalconfig"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlNormal);
						jsonFinished = true;
					}
				}else{
					jsonFinished = true;
				}
				break;
			case DifLevel.Hard:
				if (PlayerPrefs.GetString("hardconfig"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),string.Empty)!=MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlHard) {
					path = MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlHard;
					www = new WWW (path);
					yield return www;
					if (www.error != null) {
						Debug.Log (www.error);
						popUpController.SetErrorStatus (www.error);
					} else {
						File.WriteAllBytes (Application.persistentDataPath + "/fullHard"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString()+".json", www.bytes);
						yield return 1;
						PlayerPrefs.SetString("hardconfig"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlHard);
						jsonFinished = true;
					}
				}else{
					jsonFinished = true;
				}
				break;
			case DifLevel.Special:
				if (PlayerPrefs.GetString("specialconfig"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),string.Empty)!=MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlSpecial) {
					path = MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlSpecial;
					www = new WWW (path);
					yield return www;
					if (www.error != null) {
						Debug.Log (www.error);
						popUpController.SetErrorStatus (www.error);
					} else {
						File.WriteAllBytes (Application.persistentDataPath + "/fullSpecial"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString()+".json", www.bytes);
						yield return 1;
						PlayerPrefs.SetString("specialconfig"+MusicSelectorController.Instance.CurrentMusicModel.MusicId.ToString(),MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlSpecial);
						jsonFinished = true;
					}
				}else{
					jsonFinished = true;
				}
				break;
			}
			// Both flags must be set. After any failure the coroutine ends here and leaves the
			// next step to the error pop-up.
			if(jsonFinished && musicFinished){
				GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Play));
			}
			
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the music request drives the bar. While it is null the bar keeps its current value.
		if (musicWWW != null) {
			progressBar.value = musicWWW.progress;
		}
		// The label is the bar value as a truncated percentage; for example, 0.456 becomes 45%.
		progressText.text = (int)(progressBar.value*100)+"%";
	}
}
