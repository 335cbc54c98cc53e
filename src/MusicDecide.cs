/*
 * Shows one song entry in a selection list and commits the choice. Assigning MusicModel starts
 * LoadMusic, which fills the title, description and bonus-character line and loads a cover image
 * from a per-song PNG in persistent storage. setDifficult styles the border, last score, stars and
 * best score for the model's difficulty. decide plays a tap sound, passes the song to the parent
 * selector and the MusicSelectorController singleton, and records it in PlayerPrefs as the last
 * choice. Start looks up the parent selector and two tagged objects that decide and WatchBigImage
 * then use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class MusicDecide : MonoBehaviour {

	public MusicSelecterController msc;
	public Image musicPic;
	public Text musicName;
	public Text musicType;
	public Text musicContext;
	public Text bestScore;
	public Text lastScore;
	public Text playedText;
	MusicModel musicModel;
	public Image[] starImage;

	public Sprite fullStar;
	public Sprite emptyStar;

	public Sprite easyBorder;
	public Sprite normalBorder;
	public Sprite hardBorder;
	public Sprite specialBorder;

	public  TextEffect textEffect;
	public BigImageController bigImageController;
	AudioSource audiosource;

	/// <summary>
	/// The value is stored before the coroutine starts, so LoadMusic sees it. StartCoroutine needs
	/// an active GameObject, so the assignment must happen while this object is active.
	/// </summary>
	public MusicModel MusicModel {
		get {
			return musicModel;
		}
		set {
			musicModel = value;
			StartCoroutine(LoadMusic());
		}
	}

	// Use this for initialization
	void Start () {
		// Replaces any inspector-assigned msc with the parent's component; if the parent has none
		// it becomes null, and decide then does nothing.
		msc = this.transform.parent.GetComponent<MusicSelecterController>();

		bigImageController = GameObject.FindGameObjectWithTag("bigimage").GetComponent<BigImageController>();
		audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();

	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void decide()
	{
		if (msc != null) {
			audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
			msc.SetMusic ();
			// Id and level are pushed into the singleton before LastDifficult is read back from
			// it.
			MusicSelectorController.Instance.SetMusicID (musicModel.MusicId);
			MusicSelectorController.Instance.SetLevel (musicModel.MusicDifficulty);
			MusicSelectorController.Instance.CurrentMusicModel = musicModel;
	
			// These keys hold the last chosen song, difficulty, name, bonus character and bonus
			// value, and are overwritten on every decide.
			PlayerPrefs.SetInt("lastMusicLevel",musicModel.MusicDifficulty);
			PlayerPrefs.SetInt("lastMusic",musicModel.MusicId);
			PlayerPrefs.SetString("lastMusicName",musicModel.MusicName);

			PlayerPrefs.SetInt("lastMusicBonusId",musicModel.CharacterId);

			PlayerPrefs.SetFloat("lastMusicBouns",musicModel.Bonus);

			msc.LastDifficult = (int)MusicSelectorController.Instance.getLevel();
		}
	}

	public void DownFullMusic(){
		msc.DownFullMusic ();
	}
	
	IEnumerator LoadMusic(){

		textEffect.SetText(musicModel.MusicName);
		musicType.text="["+musicModel.MusicDes+"]";
		string heroName=string.Empty;
		// CharacterId values 1 to 5 pick fixed names; any other value, including 0, falls to the
		// default name.
		switch (musicModel.CharacterId) {
				case 1:
						heroName="灯";
						break;
				case 2:
						heroName="尊";
						break;
				case 3:
						heroName="海人";
						break;
				case 4:
						heroName="塩音";
						break;
				case 5:
						heroName="光貴";
						break;
				default :
						heroName="宝生";
						break;
				}

		musicContext.text ="効果:"+heroName+"を能力者にするとスコアがアップ！";

		// The file name is built from MusicId, so id 12 reads musicPic12.png under
		// Application.persistentDataPath.
		WWW www = new WWW ("File:///" + Application.persistentDataPath + "/musicPic"+musicModel.MusicId+".png");

		yield return www;
		
		// A missing or unreadable file falls back to the selector's default sprite. The WWW is
		// disposed on both paths once it is no longer needed.
		if (www.error != null) {

			Debug.Log(musicModel.MusicPicPath);

			
			Debug.Log(www.error.ToString ());
			musicPic.sprite=msc.defaultPIc;
			www.Dispose();


		}else {
			
			Texture2D texture = www.texture;
			// The sprite spans the whole texture with a centred pivot. The colour is set to white
			// so the picture shows untinted.
			musicPic.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height),new Vector2(0.5f,0.5f));
			musicPic.color=Color.white;
			www.Dispose();
		}
		
		yield return 1;
		
		
	}

	public void WatchBigImage()
	{
		bigImageController.WatchBigImage (musicModel);
	}



	public void setDifficult()
	{
				
		// A difficulty that matches no case leaves the border, texts and stars as they were.
		switch (musicModel.MusicDifficulty) {
		case (int)Difficulty.Easy:
				this.GetComponent<Image> ().sprite = easyBorder;

				// A zero played flag blanks the last score and shows the not-played text instead
				// of the score label.
				if (musicModel.IsPlayedEasy== 0)
				{
					lastScore.text= string.Empty;
					playedText.text= DRARITECGameConfig.musicNotPlayed;
				}else
				{
					lastScore.text= musicModel.LastScoreEasy.ToString();
					playedText.text= DRARITECGameConfig.preScore;
				}
				// Star values 0 to 3 fill that many of the three images from the left; any other
				// value leaves the star sprites unchanged.
				if (musicModel.LastStarEasy == 0) {
					starImage [0].sprite = emptyStar;
					starImage [1].sprite = emptyStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarEasy == 1) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = emptyStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarEasy == 2) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = fullStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarEasy == 3) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = fullStar;
					starImage [2].sprite = fullStar;
				}

				// The best score is written whether or not the song was played at this difficulty.
				bestScore.text= musicModel.BestScoreEasy.ToString();
				break;
		case (int)Difficulty.Normal:

				this.GetComponent<Image> ().sprite = normalBorder;


				if (musicModel.IsPlayedNormal== 0)
				{
					lastScore.text= string.Empty;
					playedText.text= DRARITECGameConfig.musicNotPlayed;
				}else
				{
					lastScore.text= musicModel.LastScoreNormal.ToString();
					playedText.text= DRARITECGameConfig.preScore;
				}
				if (musicModel.LastStarNormal == 0) {
					starImage [0].sprite = emptyStar;
					starImage [1].sprite = emptyStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarNormal == 1) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = emptyStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarNormal == 2) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = fullStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarNormal == 3) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = fullStar;
					starImage [2].sprite = fullStar;
				}
				
				bestScore.text= musicModel.BestScoreNormal.ToString();
				break;
		case (int)Difficulty.Hard:

				this.GetComponent<Image> ().sprite = hardBorder;


				if (musicModel.IsPlayedHard== 0)
				{
					lastScore.text= string.Empty;
					playedText.text= DRARITECGameConfig.musicNotPlayed;
				}else
				{
					lastScore.text= musicModel.LastScoreHard.ToString();
					playedText.text= DRARITECGameConfig.preScore;
				}
				if (musicModel.LastStarHard == 0) {
					starImage [0].sprite = emptyStar;
					starImage [1].sprite = emptyStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarHard == 1) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = emptyStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarHard == 2) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = fullStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarHard == 3) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = fullStar;
					starImage [2].sprite = fullStar;
				}

				bestScore.text= musicModel.BestScoreHard.ToString();
				break;
		case (int)Difficulty.Special:

				this.GetComponent<Image> ().sprite = specialBorder;


				if (musicModel.IsPlayedSpecial== 0)
				{
					lastScore.text= string.Empty;
					playedText.text= DRARITECGameConfig.musicNotPlayed;
				}else
				{
					lastScore.text= musicModel.LastScoreSpecial.ToString();
					playedText.text= DRARITECGameConfig.preScore;
				}
				if (musicModel.LastStarSpecial == 0) {
					starImage [0].sprite = emptyStar;
					starImage [1].sprite = emptyStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarSpecial == 1) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = emptyStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarSpecial == 2) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = fullStar;
					starImage [2].sprite = emptyStar;
				}else if (musicModel.LastStarSpecial == 3) {
					starImage [0].sprite = fullStar;
					starImage [1].sprite = fullStar;
					starImage [2].sprite = fullStar;
				}
				
				bestScore.text= musicModel.BestScoreSpecial.ToString();
				break;
		}
	}
}
