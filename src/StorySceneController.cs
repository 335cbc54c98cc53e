/*
 * Plays one story episode chosen through CSVController. Awake builds the name "hero-story",
 * LoadStory parses the JSON text asset of that name into StoryModel rows and per-field arrays, and
 * the first background load opens the start layer. Row 0 gives the start title and first BGM,
 * pages play from row 1 as turnNextPage and turnNext advance, and the last row's text fills the
 * end layer. Each page starts coroutines for typed text, portraits, background and BGM, which
 * share nowPage, tocomplete, isWaitText and loadBgming.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.IO;
using System.Linq;
using UnityEngine.UI;

public class StorySceneController : MonoBehaviour
{

	public GameObject startLayer;
	public GameObject storyLayer;
	public GameObject endLayer;

	//提供star
	public GameObject Star;
	public Transform startCharacters;
	public Transform endCharacters;
	public Transform left;
	public Transform right;
	public Transform middle;
	public SpriteRenderer backGroundSP;

	//ストーリー内容
	public Text storyText;
	public Text SpeakerNameText;
	public Text startText;
	public Text endText;

	public Font changeFont;
	public Font defultFont;

	public AudioSource audioSource;
	public AudioSource SeaudioSource;

	public Image BackGround;

	public Material xuhuaMaterial;

	public Sprite[] fullSprite;
	public Sprite[] halfSprite;
	public Image startFullImage;
	public Image startHalfImage;
	public Image congroImage;
	public Image leftHeroImage;
	public Image middleHeroImage;
	public Image rightHeroImage;
	public Sprite[] conSprite;
	/// <summary>
	/// One StoryModel per JSON row; the string arrays below copy its fields so that index nowPage
	/// reads the current page.
	/// </summary>
	private StoryModel[] storyModels;
	private GameObject rightModel;
	private GameObject leftModel;
	private GameObject middleModel;
	public Camera mainCamera;

	private string[] storyTextStr;
	private string[] speakerStr;
	private string[] rightStr;
	private string[] middleStr;
	private string[] leftStr;
	private string[] backgroundStr;
	private string[] soundStr;

	private string[] seStr;
	private string[] effectStr;
	private string[] bgmStr;
	private string storyId;
	private string heroId;

	private bool isPlay;

	/// <summary>
	/// Stays 0 until ShowStoryLayer runs, which LoadBackGround uses to tell that the first
	/// background has arrived.
	/// </summary>
	private int nowPage;

	public bool isWait;
	private bool isWaitText;

	public AudioSource bgmAudioSource;

	private BgmController bgmController;

	public Image endHalfImage;

	public GameObject starAnimation;
	private string path;
	AssetBundle Models;

	public Image jieping;

	void Awake(){

		jieping.sprite = PlayerController.Instance.jieping;


		bgmController=BgmController.Instance;
		nowPage=0;

		bgmAudioSource.volume = AudioSourceController.Instance.totalVolume;
		storyId = CSVController.Instance.storyID;
		heroId = CSVController.Instance.heroID;

		// heroID arrives one-based, so hero "3" uses sprite index 2.
		startFullImage.sprite=fullSprite[int.Parse(heroId)-1];
		startHalfImage.sprite=halfSprite[int.Parse(heroId)-1];
		endHalfImage.sprite=halfSprite[int.Parse(heroId)-1];

		Debug.Log (heroId + "-" + storyId);

		// Hero 3 and story 2 give "3-2", loaded as the text asset Story/3-2.
		path = heroId + "-" + storyId;
		StartCoroutine (LoadStory (path));

		// End plays its cancel sound on this source, so the tagged object must exist.
		endbtnAudiosource=GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();

		audioSource.volume = AudioSourceController.Instance.soundVolume;
		SeaudioSource.volume = AudioSourceController.Instance.soundVolume;
      
        
	}

	IEnumerator LoadBackGround(string name){

		WWW www = new WWW("File:///" + Application.persistentDataPath + "/DTIRescrouse/"+name+".jpg");

		yield return www;

		// On page 0 the start layer opens whether or not the image loaded, so a missing background
		// does not stall the story.
		if (www.error != null) {
			Debug.Log (www.error+"~~~~~~~~~~~~~~~~~~~~~");
			if (nowPage == 0) {
				mainCamera.enabled = true;
				StartCoroutine (ShowStoryLayer ());
			}
		}
		else //load bmp success
		{
			Sprite sprite = Sprite.Create(www.texture,new Rect(0, 0, www.texture.width, www.texture.height),new Vector2(0.5f, 0.5f));
			BackGround.sprite = sprite;
			if (nowPage == 0) {
				mainCamera.enabled = true;
				Debug.Log ("5 " + Time.realtimeSinceStartup);
				StartCoroutine (ShowStoryLayer ());
			}

		}

	}

	void BgmLoaded ()
	{
		// Loads the storyse bundle through bgmController, then parses the story through
		// BackLoaded; SeLoaded does the same with scenebgm.
		StartCoroutine (bgmController.Load (
			"File:///" + Application.persistentDataPath + "/AudioBgm/storyse", 
			BackLoaded
		));
	}

	void SeLoaded ()
	{
		StartCoroutine (bgmController.Load (
			"File:///" + Application.persistentDataPath + "/AudioBgm/scenebgm", 
			BackLoaded
		));
	}

	void BackLoaded ()
	{
		StartCoroutine (LoadStory (path));
	
	}

	void Start(){
	
	}

	void Update(){

	}

	IEnumerator LoadStory(string story){
		//LitJson
		string url = "Story/" + story;
		TextAsset ta = Resources.Load (url) as TextAsset;
		yield return ta;
		string dr = ta.text;
		Debug.Log(dr);
		
		// The text must be a JSON array whose rows carry every key read below; a missing key
		// throws.
		JsonData jd = JsonMapper.ToObject (dr);
		Debug.Log (jd.Count);
		storyModels = new StoryModel[jd.Count];
		for (int row = 0; row < jd.Count; row++) {
			storyModels [row] = new StoryModel (
				int.Parse( jd [row] ["id"].ToString ()),
				int.Parse (jd [row] ["type"].ToString ()),
				jd [row] ["speaker"].ToString (),
				jd [row] ["text"].ToString (),
				jd [row] ["actor1(right)"].ToString (),
				jd [row] ["actor2(middle)"].ToString (),
				jd [row] ["actor3(left)"].ToString (),
				jd [row] ["background"].ToString (),
				jd [row] ["sound"].ToString (),
				jd [row] ["se"].ToString (),
				jd [row] ["effect"].ToString (),
				jd [row] ["bgm"].ToString ()
			);
			
			// Yields one frame per row, so a long script spreads its parsing over many frames.
			yield return storyModels [row];
		}
		speakerStr = new string[storyModels.Length];
		storyTextStr = new string[storyModels.Length];
		rightStr=new string[storyModels.Length];
		middleStr=new string[storyModels.Length];
		leftStr=new string[storyModels.Length];
		backgroundStr=new string[storyModels.Length];
		soundStr=new string[storyModels.Length];
		seStr=new string[storyModels.Length];

		effectStr=new string[storyModels.Length];
		bgmStr=new string[storyModels.Length];


		
		for (int i = 0; i < storyModels.Length; i++) {
			speakerStr [i] = storyModels [i].GetSpeaker();
			storyTextStr [i] = storyModels [i].GetText ();
			rightStr [i] = storyModels [i].GetActorRight ();
			middleStr [i] = storyModels [i].GetActorMid ();
			leftStr [i] = storyModels [i].GetActorLeft ();
			backgroundStr [i] = storyModels [i].GetBackground ();
			soundStr[i]=storyModels [i].GetSound ();
			seStr [i] = storyModels [i].GetSe ();

			effectStr [i] = storyModels [i].GetEffect ();
			bgmStr [i] = storyModels [i].GetBgm ();

			yield return 1;
		}

		Debug.Log ("4 " + Time.realtimeSinceStartup);

		// Substring(3, Length - 3) drops the first three characters: a nine-character field gives
		// a six-character file name. A field under three characters throws.
		StartCoroutine (LoadBackGround (
			storyModels [0].GetBackground ().Substring(3,storyModels [0].GetBackground ().Length-3))
		);	
		
	}
	
	IEnumerator ShowStoryLayer(){
		// Row 0's BGM starts the music unless it is empty or "BGM off".
		startText.text = "「" +storyModels[0].GetText()+"」";

		if (storyModels [0].GetBgm () != string.Empty && storyModels [0].GetBgm () != "BGM off") {
			StartCoroutine (loadBgm (storyModels [0].GetBgm ()));
		}
		
		BackGround.material = xuhuaMaterial;

		// Moves to row 1 before the 2-second title wait, so turnNext after it shows the first real
		// page.
		nowPage++;
		startLayer.SetActive (true);
		jieping.enabled=false;
		storyLayer.SetActive (false);
		endLayer.SetActive (false);
		yield return new WaitForSeconds (2f);
		turnNext ();
		isPlay=true;
		startLayer.SetActive (false);
		storyLayer.SetActive (true);
		endLayer.SetActive (false);

	}

	bool tocomplete;
	Coroutine textVideo;
	public void turnNextPage(){
		// A tap while the star is hidden means the line is still typing; tocomplete makes
		// TextVideo skip its remaining waits so the line finishes at once. The next tap, with the
		// star shown, advances.
		if (!loadBgming) {
			if(!starAnimation.activeSelf){
				tocomplete=true;
			}else{
				tocomplete=false;
				audioSource.Stop();
				SeaudioSource.Stop();
				nowPage++;
				// With 10 rows, pages 1 to 7 play, and the tap that makes nowPage 8 opens the end
				// layer showing row 9.
				if (nowPage == storyModels.Length - 2) {
					End ();
				} else {
					turnNext ();
				}
			}
		}
	}

	public void complete(){
	}

	void turnNext(){
		starAnimation.SetActive (false);

		BackGround.material =null;
		isWaitText = false;


		// An empty speaker keeps the previous name on screen.
		if (speakerStr[nowPage] != string.Empty) {
			SpeakerNameText.text = speakerStr[nowPage];
		} 
		if (storyTextStr[nowPage] != string.Empty) {
			// Stops the previous line's typing before the new line starts; a BGM that is still
			// loading goes on.
			if (textVideo != null) StopCoroutine (textVideo);
			storyText.text=string.Empty;
			textVideo = StartCoroutine (
				TextVideo (
					"「" + storyTextStr [nowPage] + "」」", storyText, effectStr [nowPage]
				)
			);
			
		} else {
			// A page without text types nothing, so its star shows at once and the next tap turns it.
			starAnimation.SetActive (true);
		}

		// For each slot, empty keeps the portrait, "off" blanks it, and any other value loads that
		// image.
		if (rightStr[nowPage] != string.Empty) {
			if (rightStr [nowPage] == "off") {
				rightHeroImage.color = Color.clear;	
				rightHeroImage.sprite = null;
			} else {
				StartCoroutine(SetCharacterByName (rightStr [nowPage], "right", effectStr [nowPage]));
			}
		}
		if (middleStr[nowPage] != string.Empty) {
			if (middleStr [nowPage] == "off") {
				middleHeroImage.color = Color.clear;
				middleHeroImage.sprite = null;	
			} else {
				StartCoroutine(SetCharacterByName (middleStr [nowPage], "middle", effectStr [nowPage]));
			}
		}
		if (leftStr[nowPage] != string.Empty) {
			if (leftStr [nowPage] == "off") {
				leftHeroImage.color = Color.clear;
				leftHeroImage.sprite = null;
			} else {
				StartCoroutine(SetCharacterByName (leftStr [nowPage], "left", effectStr [nowPage]));
			}
		}
		// A background naming a fade is not loaded, and the current image stays.
		if (backgroundStr[nowPage] != string.Empty && !backgroundStr[nowPage].Contains("fade")) {
			StartCoroutine (LoadBackGround (
				backgroundStr [nowPage].Substring(3,backgroundStr [nowPage].Length-3))
			);
		}
		if (soundStr[nowPage] != string.Empty) {
		}
		if (bgmStr[nowPage] != string.Empty) {
			if (bgmStr [nowPage] == "BGM off") {
				bgmAudioSource.Stop ();
			}else{
				StartCoroutine(loadBgm(bgmStr[nowPage]));
			}
		}
		// The previous page's effect stops even when this page has none.
		SeaudioSource.Stop ();
		if (seStr[nowPage] != string.Empty ) {
			SeaudioSource.PlayOneShot (bgmController.GetBgmByName (seStr [nowPage]));
		}

	}


	AssetBundle asb;
	bool loadBgming;
	AudioClip storyAc;
	IEnumerator loadBgm(string str){
		// A BGM that is still loading finishes first, since the bundle can be open only once.
		while (loadBgming) yield return null;
		// Destroys the previous clip and unloads the bundle before the same file is opened again.
		if (asb != null) {
			DestroyImmediate (storyAc, true);
			asb.Unload (true);
		}
		loadBgming=true;
		Debug.Log (str+"1");

		AssetBundleCreateRequest createRequest = AssetBundle.LoadFromFileAsync (Application.persistentDataPath + "/AudioBgm/scenebgm");
		yield return createRequest;
		Debug.Log (str+"2");
		asb = createRequest.assetBundle;
		Debug.Log (str+"3");
		Debug.Log (str+"3"+asb.GetAllAssetNames () [0]);
		storyAc = asb.LoadAsset (str) as AudioClip;

		playMusic ();
		// Cleared only after the clip plays; until then taps are ignored and a second loadBgm
		// waits.
		loadBgming=false;


	}

	void playMusic(){

		bgmAudioSource.clip = storyAc;
		
		bgmAudioSource.Play();

	}


	IEnumerator SetCharacterByName(string name,string position,string effect){
		float sizeUp=1.5f;
		WWW www = null;
		// Drops the first two characters of the field to get the .png name.
		string midstr = name.Substring (2, name.Length - 2);
		Debug.Log (midstr);
		isWait = false;
		if (IsContain (effect, 10)) {
			sizeUp = 2.0f;
		}
		Resources.UnloadUnusedAssets ();
		if (position == "left") {
			Debug.Log (midstr);
			string path="File:///" + Application.persistentDataPath + "/DTIRescrouse/"+midstr+".png";

			Debug.Log (path);
			www = new WWW (path);
			yield return www;
			if(www.error!=null){
				Debug.Log(www.error);
			}else{
				Sprite sp = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f));
				leftHeroImage.sprite=sp;
				leftHeroImage.color=Color.white;
				leftHeroImage.transform.localScale = new Vector3 (sizeUp, sizeUp, sizeUp);
				if (IsContain (effect, 4)) {
					leftHeroImage.gameObject.GetComponent<Animator>().SetTrigger ("hit");
				}else if(IsContain(effect,5)){
					leftHeroImage.gameObject.GetComponent<Animator>().SetTrigger ("hittwo");
				}
			}
		}else if(position!="left"){
			// Each call loads only its own slot and sets the other two back to scale 1.5, so an
			// enlarged portrait shrinks when another slot changes.
			leftHeroImage.transform.localScale=new Vector3(1.5f,1.5f,1.5f);
		}

		if (position == "middle") {
			Debug.Log (midstr);
			www = new WWW (
				"File:///" + Application.persistentDataPath + "/DTIRescrouse/"+midstr+".png"
			);
			yield return www;
			if(www.error!=null){
				Debug.Log(www.error);
			}else{
				Sprite sp = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f));
				middleHeroImage.sprite=sp;
				middleHeroImage.color=Color.white;
				middleHeroImage.transform.localScale = new Vector3 (sizeUp, sizeUp, sizeUp);
				if (IsContain (effect, 4)) {
					middleHeroImage.gameObject.GetComponent<Animator>().SetTrigger ("hit");
				}else if(IsContain(effect,5)){
					middleHeroImage.gameObject.GetComponent<Animator>().SetTrigger ("hittwo");
				}

			}
		}else if(position!="middle"){
			middleHeroImage.transform.localScale=new Vector3(1.5f,1.5f,1.5f);
		}

		if (position == "right") {
			Debug.Log (midstr);
			www = new WWW (
				"File:///" + Application.persistentDataPath + "/DTIRescrouse/"+midstr+".png"
			);
			yield return www;
			if(www.error!=null){
				Debug.Log(www.error);
			}else{
				Sprite sp = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f));
				rightHeroImage.sprite=sp;
				rightHeroImage.color=Color.white;
				rightHeroImage.transform.localScale = new Vector3 (sizeUp, sizeUp, sizeUp);
				if (IsContain (effect, 4)) {
					rightHeroImage.gameObject.GetComponent<Animator>().SetTrigger ("hit");
				}else if(IsContain(effect,5)){
					rightHeroImage.gameObject.GetComponent<Animator>().SetTrigger ("hittwo");
				}
			}
		}else if(position!="right"){
			rightHeroImage.transform.localScale=new Vector3(1.5f,1.5f,1.5f);
		}

		// With effect 9, the slot is kept clear each frame until TextVideo finishes typing and
		// clears isWaitText; it then shows only if its image loaded.
		while (isWaitText) {
			if(position=="left"){
				leftHeroImage.color=Color.clear;
			}
			if(position=="right"){
				rightHeroImage.color=Color.clear;
			}
			if(position=="middle"){
				middleHeroImage.color=Color.clear;
			}
			yield return 1;
		}
		if (position == "left"&&www.error==null) {
			leftHeroImage.color=Color.white;
		}
		if (position == "right"&&www.error==null) {
			rightHeroImage.color=Color.white;
		}
		if (position == "middle"&&www.error==null) {
			middleHeroImage.color=Color.white;
		}



	}

	AudioSource endbtnAudiosource;
	public void End(){
		endbtnAudiosource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName ("se21_Cancel"));
		bgmAudioSource.Stop ();

		if (asb != null) {
			// Unload(false) keeps objects already loaded from the bundle.
			asb.Unload (false);
		}
		audioSource.Stop ();

		BackGround.material = xuhuaMaterial;


		Destroy (left.gameObject);
		Destroy (middle.gameObject);
		Destroy (right.gameObject);

		endText.text = storyModels [storyModels.Length - 1].GetText ();
		isPlay = false;
		startLayer.SetActive (false);
		storyLayer.SetActive (false);
		// Story 4 gets the second congratulation sprite, any other story the first.
		if (int.Parse (storyId) == 4) {
			congroImage.sprite = conSprite [1];
		} else {
			congroImage.sprite = conSprite [0];
		}

		endLayer.SetActive (true);
	}

	public void BackToMain(){

		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_StoryMainScene));
	}

	/// <summary>
	/// Waits two seconds, then loads the same scene as BackToMain.
	/// </summary>
	IEnumerator BackToHome(){
		yield return new WaitForSeconds (2f);
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_StoryMainScene));
	}

	/// <summary>
	/// 打字机实行部分
	/// </summary>
	/// <returns>The video.</returns>
	/// <param name="str">String.</param>
	/// <param name="txt">Text.</param>
	IEnumerator TextVideo(string str,Text txt,string effect){
		// Effects are comma-separated codes. Code 1 halves the delay to 0.025 s, and code 2
		// multiplies it by 0.3; together they give 0.0075 s. Code 3 sets the font to 45 * 1.5 =
		// 67.5, which Convert rounds to 68. Codes 4 and 5 wait 0.5 s, and code 6 waits 3 s. Code 8
		// switches the font and strips the brackets but the padding one. Code 9 hides portraits
		// while typing.
		float timeSpeed = 0.05f;
		int fontSize = 45;
		Font txtFont = defultFont;
		if (effect != string.Empty) {
			if (IsContain (effect, 1)) {
				timeSpeed = timeSpeed * 0.5f;
			}
			if (IsContain (effect, 2)) {
				timeSpeed = timeSpeed * 0.3f;
			}
			if (IsContain (effect, 3)) {
				fontSize = Convert.ToInt32 (fontSize * 1.5f);
			}
			if (IsContain (effect, 4)) {
				yield return new WaitForSeconds (0.5f);
			}
			if (IsContain (effect, 5)) {
				yield return new WaitForSeconds (0.5f);
			}
			if (IsContain (effect, 6)) {
				yield return new WaitForSeconds (3.0f);
			}
			if (IsContain (effect, 7)) {
			}
			if (IsContain (effect, 8)) {
				txtFont=changeFont;
				string newStr=string.Empty;
				for (int i = 0; i < str.Length; i++) {
					if(str[i]!='「'&&str[i]!='」'){
						newStr+=str[i];
					}
				}
				// The padding bracket goes back on, since the typewriter never shows the last character.
				str=newStr+"」";
			}
			if (IsContain (effect, 9)) {
				isWaitText = true;
			}
		}
		txt.font = txtFont;
		txt.fontSize = fontSize;
		audioSource.Stop ();
		// The page's sound field names its voice clip, which starts as typing begins and is
		// stopped by the next advancing tap.
		audioSource.clip = bgmController.GetBgmByName (soundStr [nowPage]);
		audioSource.Play ();
		// Substring(0, i) with i below Length never shows the last character: "「ab」」", length 5,
		// types up to "「ab」".
		for (int i = 0; i < str.Length; i++) {
			// Once tocomplete is set, the remaining characters are written without waiting, in the
			// same frame.
			if (tocomplete == false) {
				yield return new WaitForSeconds (timeSpeed);
			}
			txt.text = str.Substring (0, i);
	
		}
		// The star marks the line as done; turnNextPage advances only while it shows.
		starAnimation.SetActive(true);
		isWaitText = false;
	}

	bool IsContain(string str,int s){
		// A code must match a comma-separated entry exactly: "1,10" holds 1 and 10 but not 0, " 4"
		// does not match 4, and an empty list matches nothing.
		string[] s1 = str.Split (new char[]{ ',' });
		for (int i = 0; i < s1.Length; i++) {
			if (s1 [i] == s.ToString ()) {
				return true;
			}
		}
		return false;
	}


}
