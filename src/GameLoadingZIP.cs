/*
 * Decides at startup whether to download, unpack, or skip a resource archive, keeping its state in
 * two PlayerPrefs keys: the stored zip version and a decompressed flag. On a version mismatch it
 * downloads the archive while Update mirrors download progress into the bar and percent text.
 * After saving the file it records the new version and clears the flag, then hands off to
 * testZip.DecompressAsync. If the flag is already set, it deletes the leftover archive and moves
 * on to the file version check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameLoadingZIP : MonoBehaviour
{
	public GameLoginLayer loginLayer;
	public GameLoadingSceneModel loadingModel;

	private float version = 0.1f;
	public Text percentText;
	public Slider bar;

	public PopUpController popUpController;
	private bool isLoad = false;
	private WWW www;

	// Use this for initialization
	void Start ()
	{

	}

	public void checkS3Resources(){
		// A version mismatch is checked before the decompressed flag, so a new server version
		// always triggers a fresh download.
		if (PlayerPrefs.GetString ("zipversion", string.Empty) != HttpHandle.ZipVersion) {
			loginLayer.showRegisterGame ();
			StartCoroutine (LoadResourcesFormS3 ());
		} else if (PlayerPrefs.GetInt ("decompressed", 0) == 1) {
			if(File.Exists(Application.persistentDataPath+"/DRARITECRescrouse.zip")){
				File.Delete(Application.persistentDataPath+"/DRARITECRescrouse.zip");
			}
			gameObject.GetComponent<GameLoadingSceneModel> ().checkFileVersion();
		}
		else {
			// The version matches but the flag is still 0, so the archive already on disk is
			// unpacked.
			bar.gameObject.SetActive(true);
			gameObject.GetComponent<testZip> ().DecompressAsync ();
		}
	}
	// Update is called once per frame
	void Update ()
	{
		// The coroutine sets isLoad and www before its first yield, so www is assigned here; a
		// progress of 0.42 shows as 42%.
		if(isLoad) {
			percentText.text = (int)(www.progress* 100) + "%";
			bar.value = www.progress;
		}
	}

	private void QuitApp(object sender,EventArgs e)
	{
		Application.Quit();
	}

	public IEnumerator LoadResourcesFormS3(){
		bar.gameObject.SetActive(true);
		isLoad = true;
		www = new WWW (HttpHandle.s3url + "DRARITECRescrouseAndroid.zip");
		yield return www;  
		if (www.error != null) {
			popUpController.SetErrorStatus("Download error,please restart the app.");
			popUpController.retry+=QuitApp;
		}
		else {
			File.WriteAllBytes(Application.persistentDataPath + "/DRARITECRescrouse.zip", www.bytes);
			www.Dispose();  
			www = null; 
			PlayerPrefs.SetString ("zipversion", HttpHandle.ZipVersion);
			// Set to 0 so a later checkS3Resources call unpacks the new archive instead of
			// skipping it.
			PlayerPrefs.SetInt ("decompressed", 0);
			PlayerPrefs.SetInt("FirstGame",loadingModel.getBaoshiCount());
			isLoad = false;
			loadingModel.closeRegisterGame();
			gameObject.GetComponent<testZip> ().DecompressAsync ();
		}
	}
}
