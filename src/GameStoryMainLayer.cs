/*
 * Drives the story-selection screen. On start it posts the member id to fetch each character's
 * story chapters, builds StoryLoackModel entries from the JSON, enables the matching character
 * buttons and marks those with unread stories. Picking a character hands its model to the story
 * panel. Reading a story posts the story id, then loads two audio files one after the other,
 * captures a screenshot and switches to the story scene. Each request shows a loading popup; on
 * failure it shows the error and subscribes a retry handler that resends dic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MaterialUI;
using System;
using LitJson;

public class GameStoryMainLayer : MonoBehaviour {
	public Animator anima;
	public StoryPanl storyPanl;
	public HttpHandle hp;
	public PopUpController popUpController;
	public Button[] stroyBtn;

	public Image backImage;

	/// <summary>
	/// Shared by both request kinds: each retry handler resends whatever this holds at the moment
	/// it runs.
	/// </summary>
	private Dictionary<string,string> dic;

	//当前剧情状态
	private StoryLoackModel[] storyLockModel;

	private AudioSource audiosource;
	private AudioClip backclip;
	private AudioClip okclip;

	BgmController bgmController;

	// Use this for initialization
	void Start () {
		LoadStoryLocked();

		audiosource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();
		audiosource.volume = AudioSourceController.Instance.totalVolume;
		backclip = BgmController.Instance.GetDefaultBgmByName ("se21_Cancel");
		okclip = BgmController.Instance.GetDefaultBgmByName ("se20_Button Tap");

	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
	/// <summary>
	/// 当前剧情状态
	/// </summary>
	private void LoadStoryLocked(){
		dic=new Dictionary<string, string>();
		dic.Add ("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		// The response arrives later through LoadStoryFinished. The popup stays in loading state
		// until that callback closes it or replaces it with an error.
		hp.HTTPPost (hp.GetStoryList (), dic, LoadStoryFinished);
		popUpController.SetLoadingStatus ();
	}

	private void RetryLoadStory(object sender, EventArgs e){
		// Each failure adds one subscription, so removing it here before resending keeps the count
		// at one.
		popUpController.retry -= RetryLoadStory;
		hp.HTTPPost (hp.GetStoryList (), dic, LoadStoryFinished);
		popUpController.SetLoadingStatus ();
	}

	private void LoadStoryFinished(string mContent){
		// A body without "status" is treated as a transport failure and shown verbatim. Only a
		// parsed body whose status reads "True" counts as success.
		if (mContent.Contains ("status")) {
			JsonData jd = JsonMapper.ToObject (mContent);
			if (jd ["status"].ToString () == "True"){
				popUpController.retry -= RetryLoadStory;
				JsonData data = jd ["data"];
				int heroCount = data.Count;
				storyLockModel = new StoryLoackModel[heroCount];
				for (int i = 0; i < heroCount; i++) {
					bool havenew = false;
					// havenew becomes true if any story of this character has isRead 0. For
					// example, isRead values 1, 0, 1 give the character a marker.
					storyDatas[] StoryData = new storyDatas[data[i]["storyDatas"].Count];

					for (int j = 0; j < data[i]["storyDatas"].Count; j++) {
						StoryData [j] = new storyDatas ();
						StoryData [j].storyId = int.Parse (data [i] ["storyDatas"] [j] ["storyId"].ToString ());
						StoryData [j].level = int.Parse (data [i] ["storyDatas"] [j] ["level"].ToString ());
						StoryData [j].isRead = int.Parse (data [i] ["storyDatas"] [j] ["isRead"].ToString ());
						if (StoryData [j].isRead == 0) {
							havenew = true;
						}
					}
					storyLockModel[i] = new StoryLoackModel(int.Parse(data[i]["chapterId"].ToString()),int.Parse(data[i]["characterId"].ToString()),StoryData);
					storyLockModel[i].HaveNew = havenew;
					// Buttons are indexed by CharacterId minus one, so characterId 1 maps to
					// stroyBtn[0], and ids must lie within 1..stroyBtn.Length. The button's first
					// child is the new-story marker.
					stroyBtn [storyLockModel [i].CharacterId - 1].interactable = true;
					if (storyLockModel [i].HaveNew) {
						stroyBtn [storyLockModel [i].CharacterId - 1].transform.GetChild (0).gameObject.SetActive (true);
					}
				}
				popUpController.CloseStatus ();
			}else{
				popUpController.SetErrorStatus (jd ["data"]["msg"].ToString ());
				popUpController.retry += RetryLoadStory;
			}
		}else{
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += RetryLoadStory;
		}
	}

	/// <summary>
	/// id is the zero-based button index and is matched against CharacterId id+1. If no model
	/// matches, the panel keeps its previous model while the open animation still runs.
	/// </summary>
	public void ClickBtn(int id){
		backImage.enabled = true;
		audiosource.PlayOneShot (okclip);
		anima.SetTrigger("open");
		foreach (StoryLoackModel item in storyLockModel) {
			if (item.CharacterId == id + 1) {
				storyPanl.storyLockModel = item;
				storyPanl.HeroId = id;
				break;
			}
		}
	}

	public void ReadStory(int storyReadId){
		dic = new Dictionary<string, string>();
		dic.Add ("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		dic.Add ("storyId", storyReadId.ToString());
		hp.HTTPPost (hp.ReadStory (), dic, ReadStoryFinished);
		popUpController.SetLoadingStatus();
	}

	private void RetryRead(object sender, EventArgs e){
		popUpController.retry -= RetryRead;
		hp.HTTPPost (hp.ReadStory (), dic, ReadStoryFinished);
		popUpController.SetLoadingStatus ();
	}

	/// <summary>
	/// On success the current bgm is destroyed and a per-story file named heroID-storyID is loaded.
	/// For example, heroID 2 and storyID 5 load AudioBgm/2-5 under persistentDataPath; its
	/// completion chains into BgmLoaded.
	/// </summary>
	private void ReadStoryFinished(string mContent){
		if (mContent.Contains ("status")) {
			JsonData jd = JsonMapper.ToObject (mContent);
			if (jd ["status"].ToString () == "True"){
				popUpController.retry -= RetryRead;
				BgmController.Instance.DestroyBgm ();
				string bgmName = CSVController.Instance.heroID+"-"+CSVController.Instance.storyID;
				StartCoroutine (BgmController.Instance.Load ("File:///" + Application.persistentDataPath + "/AudioBgm/"+bgmName,BgmLoaded));
			}else{
				popUpController.SetErrorStatus (jd ["data"]["msg"].ToString ());
				popUpController.retry += RetryRead;
			}
		}else{
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += RetryRead;
		}
	}

	/// <summary>
	/// The shared story sound file starts loading only after the story bgm has finished, so the two
	/// loads run in sequence before SeLoaded.
	/// </summary>
	private void BgmLoaded(){
		StartCoroutine (BgmController.Instance.Load ("File:///" + Application.persistentDataPath + "/AudioBgm/storyse", SeLoaded));
	}

	private void SeLoaded(){
		//跳转到剧情页面
		popUpController.CloseStatus ();
		StartCoroutine (jieping());
	}

	private IEnumerator jieping() {  
		// Waiting for end of frame lets the frame finish rendering before ReadPixels copies it
		// from the screen.
		yield return new WaitForEndOfFrame();  

		// 把屏幕内容，构造成Texture2d对象  
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);  
		// Builds a full-screen RGB24 texture without mipmaps. ReadPixels fills it and Apply
		// uploads the pixels so the sprite can display them.
		Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);  
		screenShot.ReadPixels(rect, 0, 0);  
		screenShot.Apply();  

		// 把Texture2d，构造成Sprite对象  
		Sprite s = Sprite.Create(screenShot, new Rect(0, 0, screenShot.width, screenShot.height), new Vector2(0.5f, 0.5f));
		// The screenshot sprite is stored on the PlayerController singleton before the Story scene
		// is loaded.
		PlayerController.Instance.jieping = s;
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Story));
	}  

	public void backToHome(){
		audiosource.PlayOneShot (backclip);
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Home));
	}

	/// <summary>
	/// Reverses ClickBtn by hiding the backdrop image and firing the close trigger. The chosen
	/// model stays assigned on storyPanl.
	/// </summary>
	public void CloseBtn(){
		backImage.enabled = false;
		audiosource.PlayOneShot (backclip);
		anima.SetTrigger ("close");
	}
}
