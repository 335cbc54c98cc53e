/*
 * Shows the server's ranking for one song and difficulty: up to 20 rows, plus a separate row for
 * the player when their ranking is above 20. Awake requests the song list for the dropdown and the
 * ranking for the song and level stored in PlayerPrefs as lastMusic and lastMusicLevel. The shared
 * dic carries memberId, musicId, level and size, and ChangeMusic, ChangeMusicId and ChangeDif edit
 * it in place before each new ranking request. Loaded turns each reply into row objects kept in
 * the Ranks array, replacing and destroying earlier ones, and failures subscribe Retry or
 * MusicRetry to the pop-up's retry event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;


public class GameRankController : MonoBehaviour
{
	HttpHandle hp;
	public GameObject rankItem;
	public GameObject MusicItem;
	/// <summary>
	/// 21 slots: the 20 rows requested through size plus room for the player's own row.
	/// </summary>
	GameObject[] Ranks;
	RankModel[] rankModels;
	public MusicModel[] musicModels;
	public ClickRanking myRankItem;
	public RectTransform scoreViewContent;//排行榜userItem
	Dictionary<string,string> dic;
	public PopUpController popController;

	public Transform rankContent;



	public Dropdown dropdownList;

	/// <summary>
	/// Horizontal anchor base; rows are placed at X - 61.
	/// </summary>
	float X=576;

	public Image[] difImage;
	public Sprite[] heroImageSprite;
	public Image noRankImage;
	public AudioSource audioSource;

	public Sprite defaultPic;
	public Sprite GreenBG;

	List<string> dropDownListString;

	List<Sprite> dropdownlistSprite;



	public Image pic;


	int musicId;
	MusicModel changeMusicModel;



	// Use this for initialization
	void Start ()
	{
		audioSource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();
		audioSource.volume = AudioSourceController.Instance.totalVolume;
	}

	public void checkMyRankItem(){
	}
	/// <summary>
	/// Requests are sent from Awake, so popController must already be assigned and an HttpHandle
	/// must sit on this object.
	/// </summary>
	void Awake(){
		hp = this.GetComponent<HttpHandle> ();
		StartCoroutine (LoadPic ());
		Ranks = new GameObject[21];
		dic = new Dictionary<string, string> ();
		dic.Add ("memberId",PlayerController.Instance.getPlayer ().MemberId.ToString());
		hp.HTTPPost (hp.GetMusicList (), dic,MusicLoaded);
		popController.SetLoadingStatus ();
		// Ranking uses the last played song. lastMusicLevel is 0-based while the requested level
		// is 1-based: a stored 2 sends level 3 and highlights difImage[2].
		dic.Add (key: "musicId", value: (PlayerPrefs.GetInt("lastMusic",1)).ToString());
		musicId = 1;
		dic.Add ("level", (PlayerPrefs.GetInt("lastMusicLevel",0)+1).ToString());
		dic.Add ("size", "20");
		hp.HTTPPost (hp.GetMusicRankingList (), dic, Loaded);
		popController.SetLoadingStatus ();
		// Shows the stored difficulty's image at full alpha and dims the other three to 0.5.
		for (int i=0;i<4;i++) {
			if (i == PlayerPrefs.GetInt ("lastMusicLevel", 0)) {
				difImage [i].color = Color.white;
			} else {
				difImage [i].color = new Color (1, 1, 1,0.5f);
			}
		}
	}
	/// <summary>
	/// Ranking reloads every time the app regains focus. Until a song model has been chosen, the
	/// last song is used.
	/// </summary>
	void OnApplicationFocus(bool focus){
		if (focus) {
			ReFocus ();
		}
	}
	void ReFocus(){
		if (changeMusicModel == null) {
			ChangeMusicId (PlayerPrefs.GetInt("lastMusic",1).ToString());
		} else {
			ChangeMusic (changeMusicModel);
		}
	}
	void Retry(object sender,System.EventArgs e){
		// Each retry handler unsubscribes before resending, so it runs once per failure. The
		// success branches also remove it, which does nothing when it was never added.
		popController.retry-=Retry;
		popController.SetLoadingStatus ();
		hp.HTTPPost (hp.GetMusicRankingList (), dic, Loaded);
	}
	void MusicRetry(object sender,System.EventArgs e){
		popController.retry-=MusicRetry;
		popController.SetLoadingStatus ();
		hp.HTTPPost (hp.GetMusicList (), dic, MusicLoaded);
	}
	void ChangeMusic(MusicModel model){
		// Remembered so that regaining focus later reloads this song instead of lastMusic.
		changeMusicModel = model;
		dic ["musicId"] = model.MusicId.ToString();
		hp.HTTPPost (hp.GetMusicRankingList (), dic, Loaded);
		popController.SetLoadingStatus ();
	}
	void ChangeMusicId(string id){
		dic ["musicId"] = id;
		hp.HTTPPost (hp.GetMusicRankingList (), dic, Loaded);
		popController.SetLoadingStatus ();
	}

	IEnumerator LoadPic(){
		// Loads the saved cover image of the last song from persistentDataPath. If the file is
		// missing the request errors and defaultPic is shown.
		WWW www=new WWW("File:///" + Application.persistentDataPath + "/musicPic" + PlayerPrefs.GetInt("lastMusic",1).ToString()+".png");
		yield return www;
		if (www.error != null) {
			pic.sprite = defaultPic;
		} else {
			// The sprite covers the whole texture and has a centred pivot.
			pic.sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f));
		}
	}
	void MusicLoaded(string mContent){
		if (mContent.Contains ("status")) {
			Debug.Log (mContent);
			JsonData json = JsonMapper.ToObject (mContent);
			if (json ["status"].ToString () == "True") {
				popController.retry-=MusicRetry;
				JsonData data = json ["data"];
				dropDownListString = new List<string> ();
				musicModels = new MusicModel[data.Count];	
				// Content of the dropdown's item list, sized below at 18 units per song.
				RectTransform contentRect = dropdownList.template.GetChild(1).GetChild(0).GetComponent<RectTransform>();

				for (int i = 0; i < data.Count; i++) {
					// Options are added one at a time in list order, so dropdown index i matches
					// musicModels[i].
					musicModels [i] = new MusicModel (int.Parse (data [i] ["musicId"].ToString ()), data [i] ["musicName"].ToString (),data [i] ["pictureUrl"].ToString ());
					dropdownList.template.GetComponent<RectTransform>().sizeDelta=new Vector2(833,700);
					contentRect.sizeDelta=new Vector2(contentRect.sizeDelta.x , data.Count * 18);
					dropDownListString.Clear ();
					dropDownListString.Add (musicModels [i].MusicName);
					dropdownList.AddOptions (dropDownListString);
					// Selects the entry of the song whose MusicId is lastMusic, wherever it is listed.
					if (musicModels [i].MusicId == PlayerPrefs.GetInt ("lastMusic", 1)) {
						dropdownList.value = i;
					}
				}
				popController.CloseStatus ();
			} else {
				popController.SetErrorStatus (json ["data"] ["msg"].ToString ());
				popController.retry += MusicRetry;
			}
		} else {
			popController.SetErrorStatus (mContent);
			popController.retry += MusicRetry;
		}

	}


	void Loaded (string mContent)
	{
			
		Debug.Log (mContent);
		// A reply without "status" is treated as an error message.
		if (mContent.Contains ("status")) {
			JsonData json = JsonMapper.ToObject (mContent);
			if (json ["status"].ToString () == "True") {
				popController.retry-=Retry;
				JsonData data = json ["data"]["mmrDatas"];
				// With no mmrDatas at all, every row including the player's own is removed and the
				// empty-list image is shown.
				if (data == null) {
						noRankImage.enabled=true;
						myRankItem.gameObject.SetActive (false);
						popController.CloseStatus ();
						for (int i = 0; i < 21; i++) {
								if (Ranks [i] != null) {
										UnityEngine.Object.Destroy (Ranks [i]);
								}
						}
						return;
				} else {
						if (data.Count == 0) {
								noRankImage.enabled = true;
						} else {
								noRankImage.enabled = false;
						}
				}
				int max;
				// Rows are 140 units tall, and one extra row is added when the player's ranking is
				// above 20. Example: 20 rows with ranking 35 give max 21 and a content height of
				// 140 * 21 = 2940. Ranking 12 gives max 20 and a height of 2800.
				if (json ["data"] ["mmrData"] != null) {
								if (int.Parse (json ["data"] ["mmrData"] ["ranking"].ToString ()) > 20) {
										scoreViewContent.sizeDelta = new Vector2 (scoreViewContent.sizeDelta.x, 140 * (data.Count + 1));
										max = data.Count + 1;
								} else {
										max = data.Count;
										scoreViewContent.sizeDelta = new Vector2 (scoreViewContent.sizeDelta.x, 140 * data.Count);
								}
						} else {
								max = data.Count;
								scoreViewContent.sizeDelta = new Vector2 (scoreViewContent.sizeDelta.x, 140 * data.Count);
						}
				// Sized for the listed rows only; the player's extra row builds its own RankModel.
				rankModels = new RankModel[data.Count];	
				for (int i = 0; i < max; i++) {
					// Last pass of an extended list. It builds the player's row from mmrData with
					// an empty song name.
					if (i == max - 1 && max == data.Count + 1) {
						RankModel model = new RankModel (PlayerController.Instance.getPlayer ().Name, string.Empty, int.Parse (json ["data"] ["mmrData"] ["score"].ToString ()),
							           int.Parse (json ["data"] ["mmrData"] ["ranking"].ToString ()), int.Parse (json ["data"] ["mmrData"] ["characterData"] ["characterId"].ToString ()));
						GameObject m = UnityEngine.Object.Instantiate (rankItem);
						m.name = i.ToString ();
						// Parented beside rankContent rather than inside it, and placed at y = -70
						// - 1016 = -1086 with the green background, so it is not part of the list
						// content.
						m.transform.parent = rankContent.transform.parent;
						// heroImageSprite is indexed by HeroId - 1, so character ID 1 maps to
						// sprite 0.
						m.GetComponent<ClickRanking> ().heroImage.sprite = heroImageSprite [model.HeroId - 1];
						RectTransform rank = m.GetComponent<RectTransform> ();
						if (Ranks [20] == null) {
							Ranks [20] = m;
						} else {
							UnityEngine.Object.Destroy (Ranks [20]);
							Ranks [i] = m;
						}
						rank.anchoredPosition3D = new Vector3 (X - 61, -70 - 1016, 0);
						rank.localScale = new Vector3 (1, 1, 1);
						m.GetComponent<ClickRanking> ().RankModel = model;
						m.GetComponent<Image>().sprite = GreenBG;
						// This row is the last one, so break ends the loop.
						break;
					}
					rankModels [i] = new RankModel (data [i] ["memberData"] ["memberName"].ToString (), data [i] ["musicData"] ["musicName"].ToString (), int.Parse (data [i] ["score"].ToString ()),
						int.Parse (data [i] ["ranking"].ToString ()), int.Parse (data [i] ["characterData"] ["characterId"].ToString ()));
					GameObject g = UnityEngine.Object.Instantiate (rankItem);
					g.name = i.ToString ();
					g.transform.parent = rankContent;
					g.GetComponent<ClickRanking> ().heroImage.sprite = heroImageSprite [rankModels [i].HeroId - 1];
					RectTransform tran = g.GetComponent<RectTransform> ();
					// A row object from an earlier reply in the same slot is destroyed before it
					// is replaced.
					if (Ranks [i] == null) {
						Ranks [i] = g;
					} else {
						UnityEngine.Object.Destroy (Ranks [i]);
						Ranks [i] = g;
					}
					// Row i sits at x 515 and y -70 - 140 * i; for example, row 3 sits at -490.
					tran.anchoredPosition3D = new Vector3 (X - 61, -70 - i * 140, 0);
					tran.localScale = new Vector3 (1, 1, 1);
					g.GetComponent<ClickRanking> ().RankModel = rankModels [i];

				}
				popController.CloseStatus ();
				// Slots from max up hold leftovers from a longer earlier list, so they are
				// destroyed.
				for (int i=max;i<21; i++) {
					if (Ranks [i] != null) {
						UnityEngine.Object.Destroy (Ranks [i]);
					}
				}
			} else {
				Debug.Log("123");
				popController.SetErrorStatus (json ["data"] ["msg"].ToString ());
				popController.retry += Retry;
			}
		} else {
			popController.SetErrorStatus (mContent);
			popController.retry += Retry;
		}
	}
	/// <summary>
	/// i is the 1-based level. ChangeDif(1) highlights difImage[0] and requests level 1, keeping
	/// the current musicId.
	/// </summary>
	public void ChangeDif (int i)
	{
		for (int j=0;j<4;j++) {
			if (j == i - 1) {
				difImage [j].color = Color.white;
			} else {
				difImage [j].color = new Color (1, 1, 1,0.5f);
			}
		}
		audioSource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName ("se20_Button Tap"));


		dic ["level"] = i.ToString ();
		hp.HTTPPost (hp.GetMusicRankingList (), dic, Loaded);
		popController.SetLoadingStatus ();
	}
	void Update ()
	{

	}
	public void GotoHome ()
	{
		audioSource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName ("se20_Button Tap"));
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Home));
	}
}
