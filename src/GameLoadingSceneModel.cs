using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.IO;
using LitJson;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Runs the loading scene's startup chain: store version check, maintenance check, resource check
/// through loadZipLayer, config list request, config downloads, loading local config files that
/// aren't loaded yet, default music, and finally the tap-to-start prompt. Each step starts the next
/// one from its HTTP callback or coroutine, and errors pause the chain behind a popup whose retry
/// event restarts the failed step.
/// </summary>
public class GameLoadingSceneModel : MonoBehaviour {
    public Animator maintencePanel;
    public GameLoadingZIP loadZipLayer;
    private DebugLoadRhythmManager rhythmManager;
    public GameLoginLayer gameLoginLayer;
    public PopUpController popUpController;
	public HttpHandle hp;
	public Text percentText;
	public Slider bar;
	public GameObject tapToStart;
	public GameObject firstGame;
    public NormalPopMessageController normalPopMessageController;

	/// <summary>
	/// started is set by startGame and consumed by TapToStart, so a tap only counts once loading
	/// has finished.
	/// </summary>
	private bool loading = false;
	private bool musicLoading = false;
	private bool musicLoaded = false;
	private bool started = false;

	/// <summary>
	/// These flags make sure only the first failure of an attempt shows the error popup and
	/// subscribes a retry handler, so later failures in the same pass don't stack handlers.
	/// </summary>
	bool downloadConfigFailed = false;
	bool loadLocalConfigFailed = false;

	/// <summary>
	/// Holds the config files to download in this pass, keyed by file name; Dictionary.Add throws
	/// if the server list repeats a name that qualifies twice.
	/// </summary>
	Dictionary<string, ConfigEntity> fileDict;

	ArrayList localFileList;
	/// <summary>
	/// needUpdate/downloaded track the download pass; needLoaded/loaded track the local-load pass;
	/// each pass ends when its second count reaches its first.
	/// </summary>
	int needUpdateFileNum = 0;
	int downloadedFileNum = 0;
	int needLoadedFileNum = 0;
	int loadedFileNum = 0;

    /// <summary>
    /// Shared POST body: each request method replaces it, and the retry handlers resend whatever it
    /// last held.
    /// </summary>
    Dictionary<string, string> dic;

    WWW www;

    void Awake()
    {
        // The device id is stored before the version request goes out.
        getAndroidDeviceId();
        CheckNeedUpdateInStore();
    }

    /// <summary>
    /// Calls a static Java method with the current Android activity, prefixes the result with
    /// "ANDROID-" and keeps it in PlayerPrefs under "DeviceId"; the AndroidJavaClass calls need the
    /// Android player.
    /// </summary>
    private void getAndroidDeviceId()
    {
        AndroidJavaClass androidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = androidJC.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass DeviceId = new AndroidJavaClass("com.obdano.unitylib.DeviceId");
        string deviceId = DeviceId.CallStatic<string>("getDeviceId",jo);
        deviceId = "ANDROID-"+deviceId;
        Debug.Log("deviceId:" + deviceId);
        PlayerPrefs.SetString("DeviceId", deviceId);
    }

	void Start () {

    }


    /// <summary>
    /// First network step of the chain; LoadGameVersion receives the response.
    /// </summary>
    private void CheckNeedUpdateInStore()    //商店玩家检测更新游戏
    {

        dic = new Dictionary<string, string>();
        dic.Add("test", "1");
        hp.HTTPPost(hp.GetGameVersion(), dic, LoadGameVersion);
        popUpController.SetLoadingStatus();

    }

    private void LoadGameVersion(string mContent)
    {

        // A response without "status" is treated as an error, and its raw text is shown in the
        // popup.
        if (mContent.Contains("status"))
        {
            JsonData receiveData = JsonMapper.ToObject(mContent);
            if (receiveData["status"].ToString() == "True")
            {
                popUpController.CloseStatus();
                // Invariant culture makes "1.3" parse the same whatever the device locale; for
                // example a server value of 1.3 against ClientVersion 1.2 shows the force-update
                // popup and the chain stops there, while an equal value goes on to the maintenance
                // check.
                if( float.Parse( receiveData["data"]["Android"].ToString(), System.Globalization.CultureInfo.InvariantCulture) > HttpHandle.ClientVersion) //如果强制更新开关打开
                {
                    normalPopMessageController.okbtn += GotoMarket;
                    normalPopMessageController.popUpMessage(DTIGameConfig.forceToUpdate);
                }
                else
                {
                    LoadMaintenence();
                }

            }
            else
            {
                popUpController.SetErrorStatus(receiveData["data"]["msg"].ToString());
                // RetryLoadGameVersion unsubscribes itself before posting again, so one retry tap
                // sends one request.
                popUpController.retry += RetryLoadGameVersion;
            }
        }
        else
        {
            popUpController.SetErrorStatus(mContent);
            popUpController.retry += RetryLoadGameVersion;
        }
    }

    private void GotoMarket(object sender,EventArgs e)
    {
        Application.OpenURL(HttpHandle.marketUrl);
    }

    private void RetryLoadGameVersion(object sender,EventArgs e)
    {
        popUpController.retry -= RetryLoadGameVersion;
        hp.HTTPPost(hp.GetGameVersion(), dic, LoadGameVersion);
        popUpController.SetLoadingStatus();
    }


    //维护结束后调用
    public void LoadData() 
    {
        // Hands control to loadZipLayer; by the comment on checkFileVersion, that call comes next
        // once the bundled resources are loaded.
        loadZipLayer.checkS3Resources();
    }

    //检查文件版本//加载集成资源结束后调用
    public void checkFileVersion() 
    {
        loading = true;
        // Clearing the flag lets an error from this new attempt show its popup again.
        downloadConfigFailed = false;
        dic = new Dictionary<string, string>();
        dic.Add("test", "1");
        hp.HTTPPost(hp.GetCsvList(), dic, LoadFileVersion);
        popUpController.SetLoadingStatus();
    }



    //检查更新完毕后
	private void LoadFileVersion (string mContent){

        Debug.Log(mContent);

		if (mContent.Contains("status")) {
			JsonData receiveData = JsonMapper.ToObject (mContent);
			if (receiveData ["status"].ToString () == "True") {

				popUpController.CloseStatus ();

				JsonData fileData = receiveData ["data"];
                fileDict = new Dictionary<string, ConfigEntity>();
                needUpdateFileNum = 0;
                downloadedFileNum = 0;

				for (int i = 0; i < receiveData ["data"].Count; i++) {
					string filename = receiveData ["data"] [i] ["csvName"].ToString ();
					int version = int.Parse (receiveData ["data"] [i] ["csvVersion"].ToString ());
                    // recordStatus 0 marks an active entry, and only files that the JSON or CSV
                    // controller knows are considered. Any other status removes the local copy and
                    // its stored version.
                    if (int.Parse(receiveData["data"][i]["recordStatus"].ToString()) == 0)
                    {
    					if (JsonController.Instance.containsFile(filename) || CSVController.Instance.containsFile(filename)) {
    						// The default of -1 means a file never downloaded always qualifies:
    						// version 0 > -1. A file at the current version is fetched again only
    						// when its copy on disk is missing.
    						if (version > PlayerPrefs.GetInt (filename, -1)) {
    							needUpdateFileNum++;
    							ConfigEntity ce = new ConfigEntity (filename, version, receiveData ["data"] [i] ["csvUrl"].ToString (), true);
    							fileDict.Add (filename, ce);
    						} else if (!File.Exists (Application.persistentDataPath + "/configFiles/" + filename)) {    //不存在下载
    							needUpdateFileNum++;
    							ConfigEntity ce = new ConfigEntity (filename, version, receiveData ["data"] [i] ["csvUrl"].ToString (), true);
    							fileDict.Add (filename, ce);
    						}
    					}
                    }
                    else
                    {
                        if (File.Exists(Application.persistentDataPath + "/configFiles/" + receiveData["data"][i]["csvName"].ToString()))
                        {
                            File.Delete(Application.persistentDataPath + "/configFiles/" + receiveData["data"][i]["csvName"].ToString());
                            PlayerPrefs.DeleteKey(receiveData["data"][i]["csvName"].ToString());
                        }
                    }
				}

                if (fileDict.Count > 0)
                {

                    // The directory must exist before DownloadConfig writes into it; a failure
                    // here is only logged.
                    try
                    {
                        // Determine whether the directory exists.
                        string pathString = Application.persistentDataPath + "/configFiles";
                        if (Directory.Exists(pathString))
                        {
                            Debug.Log("That path exists already.");

                        }
                        else
                        {
                            // Try to create the directory.
                            Directory.CreateDirectory(pathString);
                            Debug.Log("The directory was created successfully at " + Directory.GetCreationTime(pathString));
                        }


                    }
                    catch (Exception e)
                    {
                        Debug.Log("The process failed: " + e.ToString());
                    }

                    bar.gameObject.SetActive(true);
                    // Started by name so RetryLoadFileVersion can stop it with
                    // StopCoroutine("DownloadConfig").
                    StartCoroutine("DownloadConfig");

                }
                else
                {
                    stepToloadLocal();
                }

			} else {
                popUpController.SetErrorStatus(receiveData["data"]["msg"].ToString());
				popUpController.retry += RetryLoadFileVersion;

			}
		} else {

			popUpController.SetErrorStatus (mContent);
            popUpController.retry += RetryLoadFileVersion;
		}

	}

	/// <summary>
	/// Downloads the files one after another. On success it writes the bytes, records the version
	/// in PlayerPrefs, parses the text into the matching controller and reports success. An error
	/// is reported and the loop goes on to the next file.
	/// </summary>
	public IEnumerator DownloadConfig (){ 

		foreach(KeyValuePair<string, ConfigEntity> element in fileDict){
            WWW www = new WWW (element.Value._url);
			yield return www;
            Debug.Log(element.Value._url);

			if (string.IsNullOrEmpty (www.error)) {

				if (element.Value._type == ConfigType.CsvType) {

					File.WriteAllBytes(Application.persistentDataPath + "/configFiles/" + element.Value._name,www.bytes);
					PlayerPrefs.SetInt (element.Value._name, element.Value._version);
                    CSVController.Instance.convertTextToArray(www.text,element.Value._name);
                
                } else if (element.Value._type == ConfigType.JsonType) {

                    File.WriteAllBytes(Application.persistentDataPath + "/configFiles/" + element.Value._name, www.bytes);
                    PlayerPrefs.SetInt (element.Value._name, element.Value._version);
                    JsonController.Instance.convertTextToJson(www.text, element.Value._name);

                }
                // An empty string signals success to LoadConfigBack.
                LoadConfigBack (string.Empty);
                www.Dispose();
			} else {
                LoadConfigBack(www.error);
                www.Dispose();
			}

		}
        
	}


    /// <summary>
    /// Stops any running download and asks for the list again; LoadFileVersion then rebuilds
    /// fileDict and resets both download counters.
    /// </summary>
    private void RetryLoadFileVersion(object sender,EventArgs e)
    {
        popUpController.retry -= RetryLoadFileVersion;
        downloadConfigFailed = false;
        hp.HTTPPost(hp.GetCsvList(), dic, LoadFileVersion);
        popUpController.SetLoadingStatus(); 
        StopCoroutine("DownloadConfig");
    }



    void StartLogin()
    {
        gameLoginLayer.StartLogin();
    }



	void QuitApp(object sender, EventArgs e) 
	{
        Application.Quit();
	}

	/// <summary>
	/// A non-empty message means failure. Progress only rises on success, so after any failure the
	/// count never reaches the total and the chain waits for a retry.
	/// </summary>
	void LoadConfigBack(string mContent) 
	{
		if (mContent != string.Empty) {
			if (!downloadConfigFailed) {
                popUpController.SetErrorStatus(DTIGameConfig.downloadFileError);
                popUpController.retry += RetryLoadFileVersion;
				downloadConfigFailed = true;
			}
		} else {   //下载成功
			
			downloadedFileNum++;

			// This only runs after the coroutine started, which needs fileDict.Count > 0, so
			// needUpdateFileNum is at least 1. For example, 3 of 4 gives 0.75, shown as "75%".
			float tempPer = (float)downloadedFileNum / needUpdateFileNum;
			percentText.text = ((int)(tempPer*100)).ToString () + "%";
			bar.value = tempPer;

			if (downloadedFileNum >= needUpdateFileNum) {

                stepToloadLocal();
			}
		}
	}


    //开始检查哪些本地资源没有加载，需要重新在本地加载
	void stepToloadLocal ()
    {
        localFileList = new ArrayList();

        bool canLoad = false;

        canLoad = loadCsvFromLocal();
        if (canLoad)
        {
            canLoad = loadJsonFromLocal();
        }
        if (canLoad)
        {
            loadLocalConfigFailed = false;
            loadedFileNum = 0;
            needLoadedFileNum = localFileList.Count;
            // Nothing left to load, so the chain skips straight to the music step.
            if (needLoadedFileNum < 1)
            {
                loadMusicAsset();
            }
            else 
            {
                StartCoroutine("LoadLocalFile");
            }
        }
	}

    /// <summary>
    /// Index i of loadedArray matches GetCsvName(i). Returns false at the first unloaded file that
    /// isn't on disk, so the list may be partly filled.
    /// </summary>
    bool loadCsvFromLocal()
    {
        CSVController csvctrl = CSVController.Instance;
        for (int i = 0; i < csvctrl.loadedArray.Length; i++)
        {
            if (!csvctrl.loadedArray[i])
            {
                if (!File.Exists(Application.persistentDataPath + "/configFiles/" + csvctrl.GetCsvName(i)))
                {
                    popUpController.SetErrorStatus(csvctrl.GetCsvName(i) + DTIGameConfig.notExist);
                    popUpController.retry += RetryLoadFileVersion;
                    return false;
                }
                else
                {
                    localFileList.Add(csvctrl.GetCsvName(i));
                }
            }
        }

        return true;
    }

    bool loadJsonFromLocal()
    {
        JsonController jsonCtrl = JsonController.Instance;
        for (int i = 0; i < jsonCtrl.loadedArray.Length; i++)
        {
            if (!jsonCtrl.loadedArray[i])
            {
                if (!File.Exists(Application.persistentDataPath + "/configFiles/" + jsonCtrl.GetJsonName(i)))
                {
                    popUpController.SetErrorStatus(jsonCtrl.GetJsonName(i) + DTIGameConfig.notExist);
                    popUpController.retry += RetryLoadFileVersion;
                    return false;
                }
                else
                {
                    localFileList.Add(jsonCtrl.GetJsonName(i));
                }
            }
        }

        return true;
    }

    public IEnumerator LoadLocalFile()
    {
        for (int i = 0; i < localFileList.Count; i++)
        {
            WWW www = new WWW("File:///" + Application.persistentDataPath + "/configFiles/" + localFileList[i]);
            yield return www;
            Debug.Log(localFileList[i] + "load in memory");
            if (string.IsNullOrEmpty(www.error))
            {
                if (localFileList[i].ToString().Contains(".csv"))
                {

                    CSVController.Instance.convertTextToArray(www.text, localFileList[i].ToString());

                }
                else
                {

                    JsonController.Instance.convertTextToJson(www.text, localFileList[i].ToString());
                }
                LoadLocalFileBack(string.Empty);
				www.Dispose ();
            }
            else
            {
                LoadLocalFileBack(www.error);
                www.Dispose();
            }

        }
        
    }

    /// <summary>
    /// Mirrors LoadConfigBack for the local pass: the first error shows a popup with
    /// RetryLoadLocalFile, and the music step starts when every file has loaded.
    /// </summary>
    void LoadLocalFileBack(string mContent)
    {
        if (mContent != string.Empty)
        {
            if (!loadLocalConfigFailed)
            {
                popUpController.SetErrorStatus(DTIGameConfig.loadFileError);
                popUpController.retry += RetryLoadLocalFile;
                loadLocalConfigFailed = true;
            }
        }
        else
        {   //加载成功

            loadedFileNum++;

            if (loadedFileNum >= needLoadedFileNum)
            {

                loadMusicAsset();
            }
        }
    }


    /// <summary>
    /// Restarts from the first file with the counter at zero, so files parsed before the failure
    /// are parsed again and the count can still reach needLoadedFileNum.
    /// </summary>
    void RetryLoadLocalFile(object sender, EventArgs e)
    {
        popUpController.retry -= RetryLoadLocalFile;
		loadLocalConfigFailed = false;
        loadedFileNum = 0;
        popUpController.SetLoadingStatus();
        StopCoroutine("LoadLocalFile");
        StartCoroutine("LoadLocalFile");

    }

    void loadMusicAsset()
    {   //默认音
        // startGame is passed as the callback that BgmController calls once the default BGM is
        // loaded.
        StartCoroutine(BgmController.Instance.LoadDefault("File:///" + Application.persistentDataPath + "/AudioBgm/" + "defaultbgm", startGame));

    }



    public void TapToStart()
    {
        // Without this guard, taps before loading ends or repeated taps would start login again.
        if (started) {
            this.GetComponent<AudioSource> ().PlayOneShot (BgmController.Instance.GetDefaultBgmByName ("se20_Button Tap"));

            gameLoginLayer.StartLogin ();
            tapToStart.SetActive (false);
            started = false;
        }
    }


    void Update()
    {

    }

    public int getBaoshiCount()
    {
        // Reads count from the FirstGameController on the first child of firstGame.
        return firstGame.transform.GetChild(0).GetComponent<FirstGameController>().count;
    }

    public void showRegisterGame()
    {
        firstGame.SetActive(true);
    }

    public void closeRegisterGame()
    {
        firstGame.SetActive(false);
    }

	private void startGame() 
    {
		
		bar.gameObject.SetActive (false);
		tapToStart.SetActive (true);
		// Frees assets left unreferenced by the loading work before the player taps to start.
		Resources.UnloadUnusedAssets ();
		started = true;

    }

    //下载音乐
    IEnumerator DownloadMusic (int id) {
		
		www = new WWW (MusicSelectorController.Instance.CurrentMusicModel.MusicPicPath);
		musicLoading = true;
		yield return www;

		if (www.error != null) {
			yield break;
		}
		File.WriteAllBytes(Application.persistentDataPath + "/musicPic"+id.ToString()+".png",www.bytes);
		www = new WWW (MusicSelectorController.Instance.CurrentMusicModel.MusicPath);
		yield return www;
		if (www.error != null) {
			yield break;
		}
		File.WriteAllBytes(Application.persistentDataPath + "/full"+id.ToString()+".mp3",www.bytes);
		www = new WWW (MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlEasy);
		yield return www;
		if (www.error != null) {
			yield break;
		}
		File.WriteAllBytes(Application.persistentDataPath + "/fullEasy"+id.ToString()+".json",www.bytes);
		PlayerPrefs.SetString ("musicDefaultUrl", MusicSelectorController.Instance.CurrentMusicModel.MusicPath);
		PlayerPrefs.SetString ("musicDefaultConfigUrl", MusicSelectorController.Instance.CurrentMusicModel.ConfigUrlEasy);

        GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Login));
	}
		

    #region 维护
    public void LoadMaintenence ()
    {
        // Reuses the shared dic, so a later retry of another step would resend this body.
        dic = new Dictionary<string, string>();
        dic.Add("nouse", "1");
        hp.HTTPPost(hp.GetMaintenenceInfo(), dic, LoadMaintenenceInfo);
        popUpController.SetLoadingStatus();
    }

    /// <summary>
    /// Any response that can't be read, or a false status, falls through to LoadData, so a failed
    /// maintenance check never blocks startup.
    /// </summary>
    private void LoadMaintenenceInfo(string mContent) 
    {
        Debug.Log(mContent);
        if (mContent.Contains("status"))
        {
            JsonData receiveData = JsonMapper.ToObject(mContent);
            if (receiveData["status"].ToString() == "True")
            {
                popUpController.CloseStatus();
                if (int.Parse(receiveData["data"]["isMaintenance"].ToString()) == 0)
                {
                    LoadData();
                }
                else 
                {
                    // startDt and stopDt are milliseconds since the Unix epoch, read as UTC to
                    // compare with UtcNow.
                    long unixtime = long.Parse(receiveData["data"]["startDt"].ToString());
                    System.DateTime start = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    System.DateTime st = start.AddMilliseconds(unixtime);

                    unixtime = long.Parse(receiveData["data"]["stopDt"].ToString());
                    System.DateTime stop = start.AddMilliseconds(unixtime);

                    DateTime now = System.DateTime.UtcNow;

                    // Both ends of the window count as inside maintenance; the panel opens and the
                    // chain doesn't go on.
                    if(now>=st && now<= stop)
                    {
                        Debug.Log("maintenancing");
                        //维护中
                        maintencePanel.gameObject.GetComponent<LoadMaintenceInfo>().setText(receiveData["data"]["content"].ToString(), true);
                        // The panel opens by name one second later through openPanel.
                        Invoke("openPanel", 1.0f);
                    }
                    else
                    {
                        // Maintenance starting within 24 hours gives a notice; for example, a
                        // start 10 hours away gives TotalHours 10, which is below 24.
                        if (now < st && (st - now).TotalHours < 24.0f)
                        {   //24小时维护
                            // The maintenanceId key marks the notice as shown, so only the first
                            // launch per maintenance sees it and later launches go on to LoadData.
                            if (PlayerPrefs.GetString(receiveData["data"]["maintenanceId"].ToString(), string.Empty).CompareTo(string.Empty) == 0)
                            {
                                Debug.Log("will maintenance");
                                PlayerPrefs.SetString(receiveData["data"]["maintenanceId"].ToString(), "1");
                                maintencePanel.gameObject.GetComponent<LoadMaintenceInfo>().setText(receiveData["data"]["content"].ToString(), false);
                                Invoke("openPanel", 1.0f);
                            }
                            else 
                            {
                                LoadData();
                            }
                        }
                        else
                        {
                            LoadData();
                        }

                    }

                }

            }
            else
            {
				popUpController.CloseStatus ();
                LoadData();
            }
        }
        else
        {
			popUpController.CloseStatus ();
            LoadData();
        }
    }

    /// <summary>
    /// Fires the Animator's "open" trigger and turns on the panel's background.
    /// </summary>
    private void openPanel()
    {
        maintencePanel.SetTrigger("open");
        maintencePanel.gameObject.GetComponent<LoadMaintenceInfo>().bg.enabled = true;
    }
    #endregion
}
