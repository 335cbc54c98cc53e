/*
 * Builds the song list from a server reply, expands one row into a detailed item, and downloads a
 * song's audio and chart to local storage. Start posts the member id to the music-list endpoint.
 * LoadMusicModel turns the JSON reply into MusicModel entries with one row each, or shows an error
 * and hooks up a retry. Setting SelectId moves the chosen row aside and puts a MusicFullItem in
 * its place; checkDownload, SetMusic and DownFullMusic then act on that item through decideBtn,
 * newItem and currentfullModel. PlayerPrefs holds the last chosen song and level plus the source
 * URL of each cached file, and Update shows progress of the shared www request while isDownLoading
 * is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MusicSelecterController : MonoBehaviour
{
    /// <summary>
    /// Row prefab instantiated once per song; its root must carry ClickMusic and have a child named
    /// selected.
    /// </summary>
    public GameObject MusicItem;
    /// <summary>
    /// Expanded prefab for the chosen song. It needs MusicDecide on its root, MusicDifficulty on
    /// child index 2, and a DecideButton child whose child 0 has an Image and whose child 1 is the
    /// decided marker.
    /// </summary>
    public GameObject MusicFullItem;
    /// <summary>
    /// Reassigned to the open full item's DecideButton on each SelectId set, so an inspector value
    /// lasts only until the first selection.
    /// </summary>
    public GameObject decideBtn;
    public GameObject downBtn;
    /// <summary>
    /// Row index held as a string and parsed with int.Parse wherever it is used, so it must hold an
    /// integer.
    /// </summary>
    string selectId;
    public PopUpController popController;
    int lastID;
    int lastDifficult;
    public string SelectId
    {
        get
        {
            return selectId;
        }
        set
        {
            // Content height is the 200-per-row base used at load plus 300 for the expanded item;
            // for example, 5 songs give 1300.
            gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, 200f * musics.Length + 300f);
            selectId = value;
            for (int i = 0; i < musics.Length; i++)
            {
                // Rows keep their index i, so value is a row index, not a MusicId. For value "2":
                // row 0 sits at y -100, row 1 at -280, row 2 is pushed to x 1000 at -460 with the
                // full item at -595, and row 3 at -915 (its -640 minus 275). A value past the last
                // index leaves every row in its normal place and creates no full item; a negative
                // value shifts every row down.
                if (i == int.Parse(value))
                {
                    // The previous expanded item is destroyed before the new one is created, so
                    // only one remains.
                    Destroy(newItem);
                    musics[i].anchoredPosition = new Vector2(1000, -100 - i * 180);
                    newItem = UnityEngine.Object.Instantiate(MusicFullItem);
                    newItem.transform.parent = this.transform;
                    newItem.transform.localScale = new Vector3(1, 1, 1);
                    RectTransform nt = newItem.GetComponent<RectTransform>();
                    nt.anchoredPosition3D = new Vector3(0, -100 - i * 180 - 135, 0);
                    // Zeroes the left and right offsets while keeping the vertical ones, so the
                    // item spans the parent between its anchors.
                    nt.offsetMin = new Vector2(0, nt.offsetMin.y);
                    nt.offsetMax = new Vector2(0, nt.offsetMax.y);
                    newItem.GetComponent<MusicDecide>().MusicModel = _musicModels[i];
                    currentfullModel = _musicModels[i];
                    // These references identify the open item; checkDownload, SetMusic and
                    // loadfullMusicFroms3 act through them.
                    musicDifficulty = newItem.transform.GetChild(2).GetComponent<MusicDifficulty>();
                    decideBtn = newItem.transform.Find("DecideButton").gameObject;
                    // The defaults 1 and 0 apply when nothing was saved, so a song with MusicId 1
                    // then opens at level 0 with its decided marker shown.
                    if (PlayerPrefs.GetInt("lastMusic", 1) == _musicModels[i].MusicId)
                    {
                        int lastlevel = PlayerPrefs.GetInt("lastMusicLevel", 0);
                        musicDifficulty.setDefauleDifficult(lastlevel);
                        decideBtn.transform.GetChild(0).GetComponent<Image>().enabled = false;
                        decideBtn.transform.GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        // Any other song opens on level 0 with the plain decide image and no
                        // marker.
                        musicDifficulty.setDefauleDifficult(0);
                        decideBtn.transform.GetChild(1).gameObject.SetActive(false);
                        decideBtn.transform.GetChild(0).GetComponent<Image>().enabled = true;
                    }
                }
                else if (i > int.Parse(value))
                {
                    // The 275 downward shift leaves room below the chosen row's slot for the full
                    // item.
                    musics[i].anchoredPosition = new Vector2(0, -100 - i * 180 - 275);
                }
                else if (i < int.Parse(value))
                {
                    musics[i].anchoredPosition = new Vector2(0, -100 - i * 180);
                }
            }
        }
    }

    /// <summary>
    /// Despite the name, this only switches the decide button between its plain image (child 0) and
    /// its decided marker (child 1). SelectId must have been set first so that currentfullModel and
    /// decideBtn refer to the open item.
    /// </summary>
    public void checkDownload(int levelId)
    {
        if (PlayerPrefs.GetInt("lastMusicLevel", 0) == levelId && PlayerPrefs.GetInt("lastMusic", 1) == currentfullModel.MusicId)
        {
            decideBtn.transform.GetChild(0).GetComponent<Image>().enabled = false;
            decideBtn.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            decideBtn.transform.GetChild(0).GetComponent<Image>().enabled = true;
            decideBtn.transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Row transforms indexed like _musicModels; LoadMusicModel rebuilds both.
    /// </summary>
    RectTransform[] musics;
    /// <summary>
    /// The expanded item currently open; the coroutine compares its model's MusicId with
    /// nowDownloadId before touching any button.
    /// </summary>
    GameObject newItem;
    GameObject copyItem;
    MusicModel[] _musicModels;
    HttpHandle hp;
    /// <summary>
    /// Set by DownFullMusic and read by Update to show download progress.
    /// </summary>
    Text downProText;
    Image downProImage;

    private MusicModel currentfullModel;
    public Sprite decidedSprite;
    public Sprite nodecideSprite;
    /// <summary>
    /// MusicId of the download in flight. If the user opens another song meanwhile, completion and
    /// errors leave that song's buttons alone.
    /// </summary>
    public int nowDownloadId;

    public MusicDifficulty musicDifficulty;
    public Sprite defaultPIc;
    AudioSource audiosource;

    /// <summary>
    /// Downloads the audio first, then the chart. Levels below Hard use MusicEasyPath, cached as
    /// easymusic&lt;id&gt;.mp3; higher levels use MusicPath, cached as full&lt;id&gt;.mp3.
    /// </summary>
    IEnumerator loadfullMusicFroms3()
    {
        downBtn.GetComponent<Button>().enabled = false;
        downBtn.transform.Find("submitImage").gameObject.SetActive(false);
        downBtn.transform.Find("DownLoadImage").gameObject.SetActive(true);
        isDownLoading = true;
        MusicModel musicModel = newItem.GetComponent<MusicDecide>().MusicModel;
        nowDownloadId = musicModel.MusicId;
        string path = string.Empty;
        MusicLevel level = MusicSelectorController.Instance.getLevel();
        if (level < Difficulty.Hard)
        {
            // PlayerPrefs keeps the URL each cached file came from, and the file is read from disk
            // only if that URL matches the model's current one, so a changed URL forces a new
            // download. The key is written only after File.WriteAllBytes returns, so a failed
            // write never marks a file as cached.
            if (PlayerPrefs.GetString("easymusic" + musicModel.MusicId) == musicModel.MusicEasyPath)
            {
                path = "File:///" + Application.persistentDataPath + "/easymusic" + musicModel.MusicId + ".mp3";
            }
            else
            {
                path = musicModel.MusicEasyPath;
            }
        }
        else
        {
            if (PlayerPrefs.GetString("full" + musicModel.MusicId) == musicModel.MusicPath)
            {
                path = "File:///" + Application.persistentDataPath + "/full" + musicModel.MusicId + ".mp3";
            }
            else
            {
                path = musicModel.MusicPath;

            }
        }
        string configEasyPath = musicModel.ConfigUrlEasy;
        string configNormalPath = musicModel.ConfigUrlNormal;
        string configHardPath = musicModel.ConfigUrlHard;
        string configSpecialPath = musicModel.ConfigUrlSpecial;

        // A single www field is shared with Update's progress display; the previous request is
        // disposed before it is replaced.
        if (www != null)
        {
            www.Dispose();
        }
        www = new WWW(path);
        yield return www;
        // On failure no chart is fetched, and the buttons return to the download state only if the
        // open item is still the song being downloaded.
        if (www.error != null)
        {
            Debug.Log(www.error);
            isDownLoading = false;
            if (nowDownloadId == newItem.GetComponent<MusicDecide>().MusicModel.MusicId)
            {
                downBtn.GetComponent<Button>().enabled = true;
                downBtn.transform.Find("submitImage").gameObject.SetActive(true);
                downBtn.transform.Find("DownLoadImage").gameObject.SetActive(false);
            }
        }
        else
        {
            if (level < Difficulty.Hard)
            {
                File.WriteAllBytes(Application.persistentDataPath + "/easymusic" + musicModel.MusicId + ".mp3", www.bytes);
                // Yielding a plain value resumes the coroutine on the next frame.
                yield return 1;
                PlayerPrefs.SetString("easymusic" + musicModel.MusicId, musicModel.MusicEasyPath);
            }
            else
            {
                File.WriteAllBytes(Application.persistentDataPath + "/full" + musicModel.MusicId + ".mp3", www.bytes);
                yield return 1;
                PlayerPrefs.SetString("full" + musicModel.MusicId, musicModel.MusicPath);
            }
            yield return 1;
            // The level read when the download started picks the chart, so a level change during
            // the audio download cannot pair this audio with another level's chart.
            switch (level)
            {
                case Difficulty.Easy:
                    www.Dispose();
                    www = new WWW(configEasyPath);
                    yield return www;
                    if (www.error != null)
                    {
                        Debug.Log(www.error);
                        isDownLoading = false;
                        if (nowDownloadId == newItem.GetComponent<MusicDecide>().MusicModel.MusicId)
                        {
                            downBtn.GetComponent<Button>().enabled = true;
                            downBtn.transform.Find("submitImage").gameObject.SetActive(true);
                            downBtn.transform.Find("DownLoadImage").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // The chart is saved as fullEasy<id>.json with its URL under
                        // easyconfig<id>; the other levels follow the same pattern with their own
                        // names.
                        File.WriteAllBytes(Application.persistentDataPath + "/fullEasy" + musicModel.MusicId + ".json", www.bytes);
                        yield return 1;
                        PlayerPrefs.SetString("easyconfig" + musicModel.MusicId, musicModel.ConfigUrlEasy);
                        isDownLoading = false;
                        if (nowDownloadId == newItem.GetComponent<MusicDecide>().MusicModel.MusicId)
                        {
                            downBtn.GetComponent<Button>().enabled = true;
                            // Success hides the download button and shows the decide button, but
                            // only while the downloaded song is still open.
                            downBtn.SetActive(false);
                            decideBtn.SetActive(true);
                        }
                    }
                    break;
                case Difficulty.Normal:
                    www.Dispose();
                    www = new WWW(configNormalPath);
                    yield return www;
                    if (www.error != null)
                    {
                        Debug.Log(www.error);
                        isDownLoading = false;
                        if (nowDownloadId == newItem.GetComponent<MusicDecide>().MusicModel.MusicId)
                        {
                            downBtn.GetComponent<Button>().enabled = true;
                            downBtn.transform.Find("submitImage").gameObject.SetActive(true);
                            downBtn.transform.Find("DownLoadImage").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        File.WriteAllBytes(Application.persistentDataPath + "/fullNormal" + musicModel.MusicId + ".json", www.bytes);
                        yield return 1;
                        PlayerPrefs.SetString("normalconfig" + musicModel.MusicId, musicModel.ConfigUrlNormal);
                        isDownLoading = false;
                        if (nowDownloadId == newItem.GetComponent<MusicDecide>().MusicModel.MusicId)
                        {
                            downBtn.GetComponent<Button>().enabled = true;
                            downBtn.SetActive(false);
                            decideBtn.SetActive(true);
                        }
                    }
                    break;
                case Difficulty.Hard:
                    www.Dispose();
                    www = new WWW(configHardPath);
                    yield return www;
                    if (www.error != null)
                    {
                        Debug.Log(www.error);
                        isDownLoading = false;
                        if (nowDownloadId == newItem.GetComponent<MusicDecide>().MusicModel.MusicId)
                        {
                            downBtn.GetComponent<Button>().enabled = true;
                            downBtn.transform.Find("submitImage").gameObject.SetActive(true);
                            downBtn.transform.Find("DownLoadImage").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        File.WriteAllBytes(Application.persistentDataPath + "/fullHard" + musicModel.MusicId + ".json", www.bytes);
                        yield return 1;
                        PlayerPrefs.SetString("hardconfig" + musicModel.MusicId, musicModel.ConfigUrlHard);
                        isDownLoading = false;
                        if (nowDownloadId == newItem.GetComponent<MusicDecide>().MusicModel.MusicId)
                        {
                            downBtn.GetComponent<Button>().enabled = true;
                            downBtn.SetActive(false);
                            decideBtn.SetActive(true);
                        }
                    }
                    break;
                case Difficulty.Special:
                    www.Dispose();
                    www = new WWW(configSpecialPath);
                    yield return www;
                    if (www.error != null)
                    {
                        Debug.Log(www.error);
                        isDownLoading = false;
                        if (nowDownloadId == newItem.GetComponent<MusicDecide>().MusicModel.MusicId)
                        {
                            downBtn.GetComponent<Button>().enabled = true;
                            downBtn.transform.Find("submitImage").gameObject.SetActive(true);
                            downBtn.transform.Find("DownLoadImage").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        File.WriteAllBytes(Application.persistentDataPath + "/fullSpecial" + musicModel.MusicId + ".json", www.bytes);
                        yield return 1;
                        PlayerPrefs.SetString("specialconfig" + musicModel.MusicId, musicModel.ConfigUrlSpecial);
                        isDownLoading = false;
                        if (nowDownloadId == newItem.GetComponent<MusicDecide>().MusicModel.MusicId)
                        {
                            downBtn.GetComponent<Button>().enabled = true;
                            downBtn.SetActive(false);
                            decideBtn.SetActive(true);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
    public WWW www;
    /// <summary>
    /// Set at the start of loadfullMusicFroms3 and cleared when a request fails or the chart is
    /// saved. DownloadingSelectDifficult reads it to hold back level changes.
    /// </summary>
    public bool isDownLoading = false;
    /// <summary>
    /// Request form, kept so that RetryGetMusic can resend the same memberId.
    /// </summary>
    Dictionary<string, string> dic;
    public int LastDifficult
    {
        get
        {
            return lastDifficult;
        }
        set
        {
            lastDifficult = value;
        }
    }
    public void DownFullMusic()
    {
        // These lookups run before the coroutine starts so Update has its progress targets from
        // the first frame; both paths must exist under downBtn.
        downProImage = downBtn.transform.Find("DownLoadImage").GetComponent<Image>();
        downProText = downBtn.transform.Find("DownLoadImage/progress").GetComponent<Text>();
        StartCoroutine(loadfullMusicFroms3());
    }
    public void SetMusic()
    {
        // Unmarks the row whose MusicId is the saved one, wherever it sits in the list.
        for (int i = 0; i < musics.Length; i++)
        {
            if (PlayerPrefs.GetInt("lastMusic", 1) == _musicModels[i].MusicId)
            {
                musics[i].Find("selected").gameObject.SetActive(false);
            }
        }
        // PlayerPrefs is not written here, so the loop above clears the mark on the previously
        // saved song. The open row is then marked, and the decide button shows its marker.
        lastID = int.Parse(selectId);
        decideBtn.transform.GetChild(0).GetComponent<Image>().enabled = false;
        decideBtn.transform.GetChild(1).gameObject.SetActive(true);
        musics[int.Parse(selectId)].Find("selected").gameObject.SetActive(true);
    }

    private void Awake()
    {
        // Fetched in Awake so it is set before Start posts the list request; the main camera must
        // carry HttpHandle.
        hp = Camera.main.gameObject.GetComponent<HttpHandle>();
    }

    // Use this for initialization
    void Start()
    {
        audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
        //音乐列表
        dic = new Dictionary<string, string>();
        dic.Add("memberId", PlayerController.Instance.getPlayer().MemberId.ToString());
        // LoadMusicModel receives the reply; the loading popup stays until that method closes it
        // or replaces it with an error.
        hp.HTTPPost(hp.GetMusicList(), dic, LoadMusicModel);
        popController.SetLoadingStatus();
    }

    private void RetryGetMusic(object sender, EventArgs e)
    {
        // Unsubscribing first keeps at most one handler attached, because each failure in
        // LoadMusicModel subscribes it again.
        popController.retry -= new EventHandler(RetryGetMusic);
        hp.HTTPPost(hp.GetMusicList(), dic, LoadMusicModel);
        popController.SetLoadingStatus();
    }

    public void BackToHome()
    {
        audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
    }

    //加载音乐
    void LoadMusicModel(string mContent)
    {
        Debug.Log(mContent);
        // A reply that lacks the text status is treated as an error message and shown as it is.
        if (mContent.Contains("status"))
        {
            JsonData jd = LitJson.JsonMapper.ToObject(mContent);
            // status is compared as text, so only a value that renders as True counts as success.
            if (jd["status"].ToString() == "True")
            {
                // Removing a handler that is not subscribed has no effect, so this line also works
                // when no retry was pending.
                popController.retry -= new EventHandler(RetryGetMusic);
                JsonData musicData = jd["data"];
                // Resets the last selection so that no row counts as previously opened.
                lastID = -1;
                lastDifficult = 0;
                int len = musicData.Count;
                _musicModels = new MusicModel[len];
                // 200 per row; the SelectId setter later adds 300 for the expanded item.
                gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, 200f * len);
                musics = new RectTransform[len];
                for (int i = 0; i < len; i++)
                {
                    Debug.Log(i);
                    // Every field must be present and each numeric field must parse. Otherwise
                    // int.Parse or float.Parse throws, the remaining rows are not built, and
                    // CloseStatus is never reached.
                    _musicModels[i] = new MusicModel(int.Parse(musicData[i]["musicId"].ToString()), musicData[i]["musicName"].ToString(), musicData[i]["description"].ToString(), musicData[i]["pictureUrl"].ToString(), musicData[i]["detailPictureUrl"].ToString(), musicData[i]["url"].ToString(), musicData[i]["easyUrl"].ToString(), musicData[i]["shortUrl"].ToString(), musicData[i]["configUrlEasy"].ToString(), musicData[i]["configUrlNormal"].ToString(), musicData[i]["configUrlHard"].ToString(), musicData[i]["configUrlSpecial"].ToString(), musicData[i]["createDt"].ToString(), musicData[i]["points"].ToString(), int.Parse(musicData[i]["lastScoreEasy"].ToString()), int.Parse(musicData[i]["lastStarEasy"].ToString()), int.Parse(musicData[i]["isPlayedEasy"].ToString()), int.Parse(musicData[i]["lastScoreNormal"].ToString()), int.Parse(musicData[i]["lastStarNormal"].ToString()), int.Parse(musicData[i]["isPlayedNormal"].ToString()), int.Parse(musicData[i]["lastScoreHard"].ToString()), int.Parse(musicData[i]["lastStarHard"].ToString()), int.Parse(musicData[i]["isPlayedHard"].ToString()), int.Parse(musicData[i]["lastScoreSpecial"].ToString()), int.Parse(musicData[i]["lastStarSpecial"].ToString()), int.Parse(musicData[i]["isPlayedSpecial"].ToString()), int.Parse(musicData[i]["bestScoreEasy"].ToString()), int.Parse(musicData[i]["bestScoreNormal"].ToString()), int.Parse(musicData[i]["bestScoreHard"].ToString()), int.Parse(musicData[i]["bestScoreSpecial"].ToString()), int.Parse(musicData[i]["characterId"].ToString()), float.Parse(musicData[i]["bonus"].ToString()));
                    GameObject musicItem = GameObject.Instantiate(MusicItem);
                    // Named by its index, the same number SelectId takes as a string.
                    musicItem.name = i.ToString();
                    musicItem.transform.parent = this.transform;
                    RectTransform rt = musicItem.GetComponent<RectTransform>();
                    musics[i] = rt;
                    // The width delta is the parent's width times -0.01; for example, a width of
                    // 800 gives -8.
                    rt.sizeDelta = new Vector2(rt.parent.GetComponent<RectTransform>().rect.width * -0.01f, 180f);
                    // Rows start at y -100 and step down by 180: row 0 at -100, row 1 at -280, row
                    // 2 at -460.
                    rt.anchoredPosition3D = new Vector3(0, -100 - i * 180, 0);
                    rt.localScale = new Vector3(1, 1, 1);
                    musicItem.GetComponent<ClickMusic>().MusicModel = _musicModels[i];
                    musicItem.GetComponent<ClickMusic>().setBtnSprite();
                    // The saved song's row shows its selected mark from the start.
                    if (PlayerPrefs.GetInt("lastMusic", 1) == _musicModels[i].MusicId)
                    {
                        musics[i].Find("selected").gameObject.SetActive(true);
                    }
                }
                popController.CloseStatus();
            }
            else
            {
                // Server-reported failure: shows data.msg and attaches the retry handler.
                popController.SetErrorStatus(jd["data"]["msg"].ToString());
                popController.retry += new EventHandler(RetryGetMusic);
                Debug.Log(mContent);
            }
        }
        else
        {
            popController.SetErrorStatus(mContent);
            popController.retry += new EventHandler(RetryGetMusic);
        }
    }
    void Update()
    {
        if (isDownLoading)
        {
            if (www != null)
            {
                if (downProText != null)
                {
                    // Progress runs from 0 to 1 and is shown as a whole percent, so 0.456 becomes
                    // 45.6 and is formatted as "46%"; the fill image uses the raw fraction.
                    downProText.text = (www.progress * 100f).ToString("00") + "%";
                    downProImage.fillAmount = www.progress;
                }
            }
        }
    }

    public void ClickMusic()
    {
    }
}
