/*
 * Drives the home screen. Awake and every regain of focus run ReFocus, which restarts the
 * selected-music display, rebuilds the shared hero skill list from JSON and starts a chain of HTTP
 * posts through hp: member info, then music ranking, then training exp, then the training
 * character's exp. Each callback parses a JSON envelope with "status" and "data". On failure it
 * shows the error through popUpController and subscribes a matching retry handler, which
 * unsubscribes itself and reposts with whatever the shared dic field holds at that moment. The
 * same screen runs the bonus-lockout countdown and its jewel-priced unlock, and the two-request
 * flow that spends collected training exp.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;
using System.IO;
public class GameHomeLayer : MonoBehaviour
{
	/// <summary>
	/// Assigned at the end of ReFocus; chooseMusic, ShowPlay and goToYucheng use it, while the
	/// other navigation methods read GameEnvironment directly.
	/// </summary>
	private SMSceneManager mSceneManager;
	public GameObject storyMessageCountGB;
	public PopUpController popUpController;
	public AudioSource audioSource;
	public Text RankTextOne = null;
	public Text RankTextTwo = null;
	public Text RankTextThree = null;
	public Text RankTextMe = null;
	public Image musicPic;
	public TextEffect musicName;
	/// <summary>
	/// Four images are expected: both star switches in UpdateMusicSelector write indexes 0 to 3.
	/// </summary>
	public Image[] musicStar;
	public Sprite fullStar;
	public Sprite emptyStar;
	public YuchengBar yuchengBar;
	public CharacterLevelController ccontroller;
	public GameYuChengPanel yuchengPanel;
	public GameObject levelUpLayer;
	public UpdateLevelBar updateLevelBar;
	public GameObject settingBtn;
	public GameObject infoBtn;
	public GameObject obtainExpHint;
	public GameObject Shadow;
	public NormalPopMessageController normalPopMessageController;
	public GameObject noReadMessage;
	public GameObject noReadMessageBtn;
	public Text noBonusTimeLeft;
	private AudioClip btBgm;
	private AudioClip popUpBgm;
	private AudioClip cancelBgm;
	public AudioClip startBgm;
	public GameObject limitPanel;
	public GameObject unlockPanel;
	public Sprite fullLimit;
	/// <summary>
	/// Taken from the main camera in Awake before ReFocus runs, because ReFocus posts through it at
	/// once.
	/// </summary>
	private HttpHandle hp;
	private int num;
	/// <summary>
	/// Request parameters shared by every request builder. Each builder replaces it, and each retry
	/// handler reposts with whatever dic holds when the retry fires.
	/// </summary>
	private Dictionary<string, string> dic;

	void Awake ()
	{
		
		// The AudioSource must be found here, before ReFocus, since every button handler plays its
		// click sound through it.
		Application.targetFrameRate = 60;
		audioSource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		hp = Camera.main.gameObject.GetComponent<HttpHandle> ();
		ReFocus ();
		
	}
	
	/// <summary>
	/// Returning focus to the app reruns the whole refresh: player data, ranking, training exp and
	/// the music display.
	/// </summary>
	void OnApplicationFocus(bool focus){
		if (focus) {
			ReFocus();
		}
	}
	
	private void ReFocus(){
		// This stops both the music image load and a running noBonusTimer countdown.
		// LoadPlayerInfo restarts the countdown when the server still reports lockout seconds.
		StopAllCoroutines ();
		StartCoroutine(UpdateMusicSelector());

		dic = new Dictionary<string,string> ();
		Player player = PlayerController.Instance.getPlayer ();
		dic.Add ("memberId", player.MemberId.ToString ());
		Debug.Log ("memberId" + player.MemberId);
		// Removing a handler that was never added does nothing. Removing first means a failure of
		// this request leaves exactly one httpRetry subscribed.
		popUpController.retry -= new EventHandler (httpRetry);
		hp.HTTPPost(hp.GetMemberInfo (), dic, LoadPlayerInfo);
		popUpController.SetLoadingStatus ();
		
		// The skill text must be a JSON array whose elements have ID, character, skill_name,
		// skill_des and parameter keys. An ID that is not an integer makes int.Parse throw.
		JsonData Jdmodel = JsonMapper.ToObject (JsonController.Instance.GetSkillText ());
		ArrayList skillArr = HeroSelectorController.Instance.heroSkillmodel;
		// The list lives on HeroSelectorController and survives refreshes, so it is cleared before
		// refilling; otherwise every focus gain would append the skills again.
		skillArr.Clear ();
		Debug.Log (Jdmodel.Count);
		for (int i = 0; i < Jdmodel.Count; i++) {
			
			HeroSkillModel hmodel = new HeroSkillModel (int.Parse (Jdmodel [i] ["ID"].ToString ()), Jdmodel [i] ["character"].ToString (), Jdmodel [i] ["skill_name"].ToString (), Jdmodel [i] ["skill_des"].ToString (), Jdmodel [i] ["parameter"].ToString ());
			skillArr.Add (hmodel);
			
		}
		btBgm = BgmController.Instance.GetDefaultBgmByName ("se20_Button Tap");
		startBgm = BgmController.Instance.GetDefaultBgmByName ("se19_Live Start");

		popUpBgm = BgmController.Instance.GetDefaultBgmByName ("se22_Pop-up");
		
		cancelBgm = BgmController.Instance.GetDefaultBgmByName ("se21_Cancel");
		// The help sequence is advanced only when no guide is already running and the "guided"
		// preference is not 1.
		if (HelpController.Instance.isInGuide) {
			
		} else {
			if (PlayerPrefs.GetInt ("guided", 0) != 1) {
				HelpController.getInstance ().Next ();
			}
		}
		
		mSceneManager = GameEnvironment.Instance.SceneManager;
		
	}
	
	/// <summary>
	/// Uses the selector's current model when it has one. Otherwise it uses PlayerPrefs: lastMusic
	/// (default 1), lastMusicName and lastMusicLevel (default 0). The cover is read as
	/// musicPic&lt;id&gt;.png from persistentDataPath through a file URL. If the load errors, the
	/// existing sprite stays.
	/// </summary>
	private IEnumerator UpdateMusicSelector(){
		
		if(MusicSelectorController.Instance.CurrentMusicModel != null){
			MusicModel model = MusicSelectorController.Instance.CurrentMusicModel;
			WWW picwwwNow = new WWW ("File:///" + Application.persistentDataPath + "/musicPic" + model.MusicId +".png");
			
			yield return picwwwNow;
			
			if (picwwwNow.error == null) {
				// The sprite covers the whole texture with a centred pivot.
				Sprite spr2 = Sprite.Create (picwwwNow.texture, new Rect (0, 0, picwwwNow.texture.width, picwwwNow.texture.height), new Vector2 (0.5f, 0.5f));
				
				musicPic.sprite = spr2;
			}

			musicName.SetText(model.MusicName);
			// Filled stars equal the level's rank plus one: Normal 1, Middle 2, Upper 3, Super 4.
			// Any other value leaves the stars as they were.
			switch(MusicSelectorController.Instance.getLevel()){
			case MusicLevel.Normal_level:
				musicStar[0].sprite = fullStar;
				musicStar[1].sprite = emptyStar;
				musicStar[2].sprite = emptyStar;
				musicStar[3].sprite = emptyStar;
				break;
			case MusicLevel.Middle_level:
				musicStar[0].sprite = fullStar;
				musicStar[1].sprite = fullStar;
				musicStar[2].sprite = emptyStar;
				musicStar[3].sprite = emptyStar;
				break;
			case MusicLevel.Upper_level:
				musicStar[0].sprite = fullStar;
				musicStar[1].sprite = fullStar;
				musicStar[2].sprite = fullStar;
				musicStar[3].sprite = emptyStar;
				break;
			case MusicLevel.Super_level:
				musicStar[0].sprite = fullStar;
				musicStar[1].sprite = fullStar;
				musicStar[2].sprite = fullStar;
				musicStar[3].sprite = fullStar;
				break;
			}
		}
		else{
			WWW picwww = new WWW ("File:///" + Application.persistentDataPath + "/musicPic" + PlayerPrefs.GetInt("lastMusic", 1) +".png");
			
			yield return picwww;
			
			if (picwww.error != null) {
				Debug.Log(picwww.error);
			}else{
				Sprite spr = Sprite.Create (picwww.texture, new Rect (0, 0, picwww.texture.width, picwww.texture.height), new Vector2 (0.5f, 0.5f));
				
				musicPic.sprite = spr;
			}
			
			musicName.SetText(PlayerPrefs.GetString ("lastMusicName", "燃えよ脱衣 ～Eternal Light～"));
			// Stored levels 0 to 3 fill 1 to 4 stars, the same mapping as the switch above. Other
			// stored values leave the stars unchanged.
			switch(PlayerPrefs.GetInt("lastMusicLevel", 0)){
			case 0:
				musicStar[0].sprite = fullStar;
				musicStar[1].sprite = emptyStar;
				musicStar[2].sprite = emptyStar;
				musicStar[3].sprite = emptyStar;
				break;
			case 1:
				musicStar[0].sprite = fullStar;
				musicStar[1].sprite = fullStar;
				musicStar[2].sprite = emptyStar;
				musicStar[3].sprite = emptyStar;
				break;
			case 2:
				musicStar[0].sprite = fullStar;
				musicStar[1].sprite = fullStar;
				musicStar[2].sprite = fullStar;
				musicStar[3].sprite = emptyStar;
				break;
			case 3:
				musicStar[0].sprite = fullStar;
				musicStar[1].sprite = fullStar;
				musicStar[2].sprite = fullStar;
				musicStar[3].sprite = fullStar;
				break;
			}
		}
	
	}
	
	/// <summary>
	/// Unsubscribes itself before reposting, so a further failure subscribes it again only once.
	/// </summary>
	private void httpRetry (object sender, EventArgs e)
	{
		popUpController.retry -= new EventHandler (httpRetry);
		hp.HTTPPost (hp.GetMemberInfo (), dic, LoadPlayerInfo);
		popUpController.SetLoadingStatus ();
	}
	
	private void text(string content){
		Debug.Log (content);
	}
	/// <summary>
	/// A response counts as JSON only if its text contains "status"; otherwise the raw text becomes
	/// the error message. Success means the status value prints as True.
	/// </summary>
	private void LoadPlayerInfo (string mContent)
	{
		if(mContent.Contains("status")){
			Debug.Log (mContent);
			
			JsonData jd = JsonMapper.ToObject (mContent);
			
			if (jd ["status"].ToString () == "True") {
				popUpController.retry -= new EventHandler (httpRetry);
				JsonData model = jd ["data"];
				
				Player playerUpdate = PlayerController.Instance.getPlayer ();
				
				// Every field is read with int.Parse or long.Parse. A missing key or a non-numeric
				// value throws partway through, keeping the fields already assigned.
				playerUpdate.setLevel (int.Parse(model ["level"].ToString()));
				playerUpdate.Name = model ["memberName"].ToString ();
				playerUpdate.Exp = int.Parse (model ["exp"].ToString ());
				playerUpdate.setCp (int.Parse(model ["cp"].ToString()));
				playerUpdate.setBaoshi (int.Parse (model ["points"].ToString()));
				playerUpdate.MemberId = int.Parse (model ["memberId"].ToString ());
				playerUpdate.CreateDt = long.Parse (model ["createDt"].ToString ());
				playerUpdate.LoginDt = long.Parse (model ["loginDt"].ToString ());
				playerUpdate.IsBlock = int.Parse (model ["isBlock"].ToString ());
				playerUpdate.OsVersion = model ["osVersion"].ToString();
				playerUpdate.Costs = int.Parse(model["costs"].ToString());
				playerUpdate.CharacterId = int.Parse(model["heroCharacterId"].ToString());
				playerUpdate.StageId = int.Parse(model["stageId"].ToString());
				playerUpdate.RecordStatus = int.Parse(model["recordStatus"].ToString());
				playerUpdate.BonusTimes = int.Parse(model["bonusTimes"].ToString());
				playerUpdate.NoBonusTime = long.Parse(model["noBonusTime"].ToString());
				// This runs after NoBonusTime is assigned, because GetNoBonusDate reads the
				// player's NoBonusTime.
				playerUpdate.NoBonusDt = GetNoBonusDate();
				playerUpdate.LevelUpTime = long.Parse(model["levelUpTime"].ToString());
				playerUpdate.GachaTimes = int.Parse(model["gachaTimes"].ToString());
				playerUpdate.LastMusicId = int.Parse(model["lastMusicId"].ToString());
				playerUpdate.LastMusicLevel = int.Parse(model["lastMusicLevel"].ToString());
				// The unread counts are compared as text, so only the exact string "0" hides the
				// badge.
				if(model["notReadStoryCount"].ToString() != "0"){
					storyMessageCountGB.SetActive(true);
					storyMessageCountGB.transform.GetChild(0).GetComponent<Text>().text = model["notReadStoryCount"].ToString();
				}else{
					storyMessageCountGB.SetActive(false);
				}
				
				if(model["notReadMsgCount"].ToString() != "0"){
					noReadMessageBtn.SetActive(true);
					noReadMessage.SetActive(true);
					noReadMessage.transform.GetChild(0).GetComponent<Text>().text = model["notReadMsgCount"].ToString();
				}else{
					noReadMessageBtn.SetActive(false);
					noReadMessage.SetActive(false);
				}
				
				updateLevelBar.UpdateBar ();
				// Stopping by name only affects coroutines started by name. The countdown is
				// started that way below, so any previous one is stopped before a possible
				// restart.
				StopCoroutine("noBonusTimer");
				// Zero lockout seconds shows the limit panel filled to BonusTimes. Any other value
				// shows the unlock panel and counts down from it.
				if(playerUpdate.NoBonusTime == 0){
					limitPanel.SetActive(true);
					unlockPanel.SetActive(false);
					SetBonusTime(playerUpdate.BonusTimes);
				}else{
					limitPanel.SetActive(false);
					unlockPanel.SetActive(true);
					StartCoroutine("noBonusTimer", playerUpdate.NoBonusTime);
				}
				
				// Closes this request's loading state; LoadRank immediately opens a new one for
				// the next step of the chain.
				popUpController.CloseStatus ();
				
				LoadRank ();
				
			} else {
				popUpController.SetErrorStatus (jd ["data"] ["msg"].ToString ());
				popUpController.retry += new EventHandler (httpRetry);
			}
		}else{
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += new EventHandler (httpRetry);
		}
	}
	
	/// <summary>
	/// Subtracting the local UTC offset from the local time since 1970-01-01 gives current Unix
	/// seconds in UTC. For example, at local 10:00 in a UTC+9 zone the nine extra hours are
	/// removed. The player's NoBonusTime is then added, so 3600 remaining seconds yields now plus
	/// 3600.
	/// </summary>
	private long GetNoBonusDate(){
		DateTime dtStart = new DateTime(1970, 1, 1);
		DateTime dtNow = DateTime.Now;
		TimeSpan toNow = dtNow - dtStart;
		TimeZone localZone = TimeZone.CurrentTimeZone;
		TimeSpan utcOffset = localZone.GetUtcOffset(dtNow);
		toNow = toNow - utcOffset;
		
		return ((long)toNow.TotalSeconds) + PlayerController.Instance.getPlayer().NoBonusTime;
	}
	
	/// <summary>
	/// Sets the label to "count/10" and gives the first count images the full sprite. Images past
	/// count keep whatever sprite they had. A count above the number of images found throws.
	/// </summary>
	private void SetBonusTime(int count){
		
		limitPanel.transform.GetChild(1).GetComponent<Text>().text = count + "/10";
		Image[] limitImgs = limitPanel.transform.GetChild(2).GetComponentsInChildren<Image>();
		for(int i = 0 ;i < count; i ++){
			limitImgs[i].sprite = fullLimit;
		}
	}
	
	/// <summary>
	/// Writes the shared leftTime field, which UnlockBonus reads to price an unlock. After each
	/// one-second wait it decrements and shows hh:mm:ss. For example, 3725 becomes 3724: hour 1,
	/// minute (3724 − 3600) / 60 = 2, second 4, shown as "01:02:04". The zero value is not
	/// displayed. Once the loop ends, the limit panel returns with all 10 slots filled.
	/// </summary>
	private IEnumerator noBonusTimer(long _lefttime){
		leftTime = _lefttime;
		while (leftTime > 0) {
			yield return new WaitForSeconds(1);
			leftTime --;
			if(leftTime > 0){
				int hour = (int)(leftTime / 3600);
				int minute = (int)((leftTime - hour * 60 * 60) / 60);
				int second = (int)(leftTime - hour * 60 * 60 - minute * 60);
				noBonusTimeLeft.text = hour.ToString("00") + ":" + minute.ToString("00") + ":" + second.ToString("00");
			}
		}
		limitPanel.SetActive(true);
		unlockPanel.SetActive(false);
		SetBonusTime(10);
	}
	
	/// <summary>
	/// The level sent is lastMusicLevel plus one, so stored 0 to 3 becomes 1 to 4. size 3 asks for
	/// the top three entries.
	/// </summary>
	private void LoadRank (){
		Player player = PlayerController.Instance.getPlayer ();
		dic = new Dictionary<string,string> ();
		dic.Add ("musicId", PlayerPrefs.GetInt ("lastMusic", 1).ToString ());
		dic.Add ("level", (PlayerPrefs.GetInt ("lastMusicLevel", 0) + 1).ToString ());
		dic.Add ("size", "3");
		dic.Add ("memberId", player.MemberId.ToString ());
		hp.HTTPPost(hp.GetMusicRankingList (), dic, MusicRankLoaded);
		popUpController.SetLoadingStatus ();
	}
	
	
	private void MusicRankingRetry (object sender, EventArgs e)
	{
		popUpController.retry -= new EventHandler (MusicRankingRetry);
		hp.HTTPPost (hp.GetMusicRankingList (), dic, MusicRankLoaded);
		popUpController.SetLoadingStatus ();
	}
	
	
	/// <summary>
	/// mmrDatas holds the top entries and mmrData the player's own entry; when mmrData is null the
	/// player's score shows as 0. Top rows are tinted gold, purple and blue in that order. With one
	/// or two entries the missing rows show "---".
	/// </summary>
	private void MusicRankLoaded (string mContent)
	{
		Debug.Log (mContent);
		if(mContent.Contains("status")){
			
			JsonData jd = JsonMapper.ToObject (mContent);
			
			if (jd ["status"].ToString () == "True") {
				popUpController.retry -= new EventHandler (MusicRankingRetry);

			
							
				Player p = PlayerController.Instance.getPlayer();
				// A data object with no keys blanks all four rows. A non-empty data whose mmrDatas
				// has zero entries matches none of the branches below and leaves the rows as they
				// were.
				if(jd["data"].Count == 0){
					RankTextOne.text = "---";
					RankTextTwo.text = "---";
					RankTextThree.text = "---";
					RankTextMe.text = "---";
				}else if(jd["data"]["mmrDatas"].Count < 3){
					if(jd["data"]["mmrDatas"].Count == 1){
						if(jd["data"]["mmrData"] != null){
							RankTextOne.text = "<color=#D6BB00>" + jd["data"]["mmrDatas"][0]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][0]["score"].ToString () + "</color>";
							RankTextTwo.text = "---";
							RankTextThree.text = "---";
							RankTextMe.text = p.Name + "\n" + jd["data"]["mmrData"]["score"].ToString ();
						}else{
							RankTextOne.text = "<color=#D6BB00>" + jd["data"]["mmrDatas"][0]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][0]["score"].ToString () + "</color>";
							RankTextTwo.text = "---";
							RankTextThree.text = "---";
							RankTextMe.text = p.Name + "\n0";
						}
					}
					if(jd["data"]["mmrDatas"].Count == 2){
						if(jd["data"]["mmrData"] != null){
							RankTextOne.text = "<color=#D6BB00>" + jd["data"]["mmrDatas"][0]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][0]["score"].ToString () + "</color>";
							RankTextTwo.text = "<color=#8854AD>" + jd["data"]["mmrDatas"][1]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][1]["score"].ToString () + "</color>";
							RankTextThree.text = "---";
							RankTextMe.text = p.Name + "\n" + jd["data"]["mmrData"]["score"].ToString ();
						}else{
							RankTextOne.text = "<color=#D6BB00>" + jd["data"]["mmrDatas"][0]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][0]["score"].ToString () + "</color>";
							RankTextTwo.text = "<color=#8854AD>" + jd["data"]["mmrDatas"][1]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][1]["score"].ToString () + "</color>";
							RankTextThree.text = "---";
							RankTextMe.text = p.Name + "\n0";
						}
					}
					if(jd["data"]["mmrDatas"].Count == 3){
						if(jd["data"]["mmrData"] != null){
							RankTextOne.text = "<color=#D6BB00>" + jd["data"]["mmrDatas"][0]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][0]["score"].ToString () + "</color>";
							RankTextTwo.text = "<color=#8854AD>" + jd["data"]["mmrDatas"][1]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][1]["score"].ToString () + "</color>";
							RankTextThree.text = "<color=#546DAD>" + jd["data"]["mmrDatas"][2]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][2]["score"].ToString () + "</color>";
							RankTextMe.text = p.Name + "\n" + jd["data"]["mmrData"]["score"].ToString ();
						}else{
							RankTextOne.text = "<color=#D6BB00>" + jd["data"]["mmrDatas"][0]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][0]["score"].ToString () + "</color>";
							RankTextTwo.text = "<color=#8854AD>" + jd["data"]["mmrDatas"][1]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][1]["score"].ToString () + "</color>";
							RankTextThree.text = "<color=#546DAD>" + jd["data"]["mmrDatas"][2]["memberData"]["memberName"].ToString ()
								+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][2]["score"].ToString () + "</color>";
							RankTextMe.text = p.Name + "\n0";
						}
					}
				}else{
					if(jd["data"]["mmrData"] != null){
						RankTextOne.text = "<color=#D6BB00>" + jd["data"]["mmrDatas"][0]["memberData"]["memberName"].ToString ()
							+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][0]["score"].ToString () + "</color>";
						RankTextTwo.text = "<color=#8854AD>" + jd["data"]["mmrDatas"][1]["memberData"]["memberName"].ToString ()
							+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][1]["score"].ToString () + "</color>";
						RankTextThree.text = "<color=#546DAD>" + jd["data"]["mmrDatas"][2]["memberData"]["memberName"].ToString ()
							+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][2]["score"].ToString () + "</color>";
						RankTextMe.text = p.Name + "\n" + jd["data"]["mmrData"]["score"].ToString ();
					}else{
						RankTextOne.text = "<color=#D6BB00>" + jd["data"]["mmrDatas"][0]["memberData"]["memberName"].ToString ()
							+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][0]["score"].ToString () + "</color>";
						RankTextTwo.text = "<color=#8854AD>" + jd["data"]["mmrDatas"][1]["memberData"]["memberName"].ToString ()
							+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][1]["score"].ToString () + "</color>";
						RankTextThree.text = "<color=#546DAD>" + jd["data"]["mmrDatas"][2]["memberData"]["memberName"].ToString ()
							+ "\n</color><color=#516FAA>" + jd["data"]["mmrDatas"][2]["score"].ToString () + "</color>";
						RankTextMe.text = p.Name + "\n0";
					}
				}
				// Ranking success continues the chain by requesting training exp.
				popUpController.CloseStatus ();
				loadExp();

			} else {
				popUpController.SetErrorStatus (jd ["data"] ["msg"].ToString ());
				popUpController.retry += new EventHandler (MusicRankingRetry);
			}
		}else{
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += new EventHandler (MusicRankingRetry);
		}
	}
	
	private void loadExpRetry (object sender, EventArgs e)
	{
		popUpController.retry -= new EventHandler (loadExpRetry);
		hp.HTTPPost (hp.GetTrainExp (), dic, getCallback);
		popUpController.SetLoadingStatus ();
	}
	
	/// <summary>
	/// Also called from MusicRankLoaded as the third step of the refresh chain.
	/// </summary>
	public void loadExp ()
	{
		Player player = PlayerController.Instance.getPlayer ();
		dic = new Dictionary<string, string> ();
		dic.Add ("memberId", player.MemberId.ToString ());
		hp.HTTPPost (hp.GetTrainExp (), dic, getCallback);
		popUpController.SetLoadingStatus ();
	}
	
	/// <summary>
	/// On success, stores TrainExp and RemainTime and restarts the bar with them. It then requests
	/// the training character's exp without reopening the loading state.
	/// </summary>
	private void getCallback (string mContent)
	{
		Debug.Log (mContent);
		if(mContent.Contains("status")){
			
			
			JsonData jd = JsonMapper.ToObject (mContent);
			
			if (jd ["status"].ToString () == "True") {
				Player p = PlayerController.Instance.getPlayer();
				Debug.Log ("sucess");
				p.TrainExp = int.Parse (jd ["data"] ["exp"].ToString ());
				p.RemainTime = long.Parse (jd ["data"] ["remainTime"].ToString());
				yuchengBar.StartUpdateBar (p.TrainExp, p.RemainTime);
				getCurrentYuchengCharacterExp();
				popUpController.CloseStatus ();
			} else {
				popUpController.SetErrorStatus (jd ["data"] ["msg"].ToString ());
				popUpController.retry += new EventHandler (loadExpRetry);
			}
		}else{
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += new EventHandler (loadExpRetry);
		}
	}
	
	/// <summary>
	/// Uses the player's TrainCharacterId, so the training character must already be set on the
	/// player.
	/// </summary>
	private void getCurrentYuchengCharacterExp(){
		Player p = PlayerController.Instance.getPlayer();
		dic = new Dictionary<string, string> ();
		dic.Add ("memberId", p.MemberId.ToString ());
		dic.Add("characterId", p.TrainCharacterId.ToString());
		hp.HTTPPost (hp.GetMemberCharacterInfo (), dic, getCurrentCallback);
	}
	
	/// <summary>
	/// Stores the character's totalExp and level on the player; loadExpForUse reads both to preview
	/// the gain.
	/// </summary>
	private void getCurrentCallback(string mContent){
		if(mContent.Contains("status")){
			JsonData jd = JsonMapper.ToObject (mContent);
			
			if (jd ["status"].ToString () == "True") {
				Player p = PlayerController.Instance.getPlayer();
				p.TrainCharacterExp = int.Parse(jd["data"]["totalExp"].ToString());
				p.TrainCharacterLv = int.Parse(jd["data"]["level"].ToString());
				popUpController.CloseStatus ();
			} else {
				popUpController.SetErrorStatus (jd ["data"] ["msg"].ToString ());
				popUpController.retry += new EventHandler (loadCurrentYuchengRetry);
			}
		}else{
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += new EventHandler (loadCurrentYuchengRetry);
		}
	}
	
	private void loadCurrentYuchengRetry(object sender, EventArgs e){
		popUpController.retry -= new EventHandler (loadCurrentYuchengRetry);
		hp.HTTPPost(hp.GetMemberCharacterInfo(), dic, getCurrentCallback);
		popUpController.SetLoadingStatus();
	}
	
	/// <summary>
	/// Handles the response to spending exp. Cp and points are captured before the update so a
	/// level-up can show the differences; for example, cp going from 100 to 130 shows 30. Training
	/// exp is then zeroed and the bar restarted with the new remainTime.
	/// </summary>
	private void obtainCallback (string mContent)
	{
		if(mContent.Contains("status")){
			JsonData jd = JsonMapper.ToObject (mContent);
			
			if (jd ["status"].ToString () == "True") {
				Player p = PlayerController.Instance.getPlayer();
				int oriCp = p.getCp();
				int oriBaoshi = p.getBaoshi();
				p.setLevel(int.Parse(jd ["data"] ["memberData"]["level"].ToString ()));
				p.Exp = int.Parse(jd["data"]["memberData"]["exp"].ToString());
				p.setCp(int.Parse(jd["data"]["memberData"]["cp"].ToString()));
				p.setBaoshi(int.Parse(jd["data"]["memberData"]["points"].ToString()));
				updateLevelBar.UpdateBar();
				if(int.Parse(jd["data"]["isMemberLevelUp"].ToString())==1){
					levelUpLayer.SetActive(true);
					oriCp = p.getCp() - oriCp;
					oriBaoshi = p.getBaoshi() - oriBaoshi; 
					levelUpLayer.GetComponent<GameLevelUpLayer>().SetBonus(p.getLevel(), oriCp, oriBaoshi);
				}
				
				p.TrainExp = 0;
				p.RemainTime = long.Parse (jd ["data"] ["remainTime"].ToString ());
				yuchengBar.StartUpdateBar (p.TrainExp, p.RemainTime);
				popUpController.CloseStatus ();
			} else {
				popUpController.SetErrorStatus (jd ["data"] ["msg"].ToString ());
				popUpController.retry += new EventHandler (obtainRetry);
			}
		}else{
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += new EventHandler (obtainRetry);
		}
	}
	
	/// <summary>
	/// Previews the gain before any request. maxExp is the exp needed for the next character level.
	/// For example, stored 80, maxExp 100 and bar 50 gives 130 &gt; 100, so the hint shows +20. At
	/// max level, or when the total does not exceed maxExp, the whole bar amount is shown. The bar
	/// is cleared and invokeHttp runs one second later.
	/// </summary>
	public void loadExpForUse(){
		
		Player p = PlayerController.Instance.getPlayer();
		int oriExp = p.TrainCharacterExp;
		int maxExp = HeroLevelStrategy.GetLevelExp(p.TrainCharacterLv + 1);
		int newExp = oriExp + yuchengBar.getCurrentExp();
		int gainedExp;
		if(newExp > maxExp && p.TrainCharacterLv < HeroLevelStrategy.HERO_MAX_LEVEL){
			gainedExp = maxExp - oriExp;
		}else{
			gainedExp = yuchengBar.getCurrentExp();
		}
		obtainExpHint.GetComponent<Text>().text = "+"+ gainedExp +"EXP";
		obtainExpHint.GetComponent<Animator>().SetTrigger("Show");
		yuchengBar.ClearBar();
		Invoke("invokeHttp", 1);
	}
	
	/// <summary>
	/// Fetches the training exp again from the server. ForUseCallback then spends that server
	/// value, not the amount shown in the hint.
	/// </summary>
	private void invokeHttp(){
		Player p = PlayerController.Instance.getPlayer();
		dic = new Dictionary<string, string> ();
		dic.Add("memberId", p.MemberId.ToString());
		hp.HTTPPost (hp.GetTrainExp (), dic, ForUseCallback);
		popUpController.SetLoadingStatus ();
	}
	
	/// <summary>
	/// Reposts the spend request with the dic built in ForUseCallback: member, character and exp.
	/// </summary>
	private void obtainRetry (object sender, EventArgs e)
	{
		popUpController.retry -= new EventHandler (obtainRetry);
		hp.HTTPPost (hp.GetUseExp(), dic, obtainCallback);
		popUpController.SetLoadingStatus ();
	}
	
	/// <summary>
	/// Success does not close the loading state; obtainCallback closes it after the spend request
	/// returns.
	/// </summary>
	private void ForUseCallback(string mContent){

		Debug.Log (mContent);
		if(mContent.Contains("status")){
			JsonData jd = JsonMapper.ToObject (mContent);
			
			if (jd ["status"].ToString () == "True") {
				Player p = PlayerController.Instance.getPlayer();
				p.TrainExp = int.Parse (jd ["data"] ["exp"].ToString ());
				p.RemainTime = long.Parse (jd ["data"] ["remainTime"].ToString ());
				dic = new Dictionary<string, string> ();
				dic.Add ("memberId", p.MemberId.ToString());
				dic.Add ("characterId", p.TrainCharacterId.ToString());
				dic.Add ("exp", p.TrainExp.ToString ());
				hp.HTTPPost (hp.GetUseExp (), dic, obtainCallback);
			}else {
				popUpController.SetErrorStatus (jd ["data"] ["msg"].ToString ());
				popUpController.retry += new EventHandler (retryuseExp);
			}
		}else{
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += new EventHandler (retryuseExp);
		}
	}
	
	private void retryuseExp(object oj, EventArgs arg){
		popUpController.retry -= new EventHandler (retryuseExp);
		hp.HTTPPost(hp.GetTrainExp(), dic, ForUseCallback);
		popUpController.SetLoadingStatus();
	}
	
	/// <summary>
	/// An empty bar (below 1) does nothing, with no sound and no request.
	/// </summary>
	public void ObtainExp()
	{	
		if (yuchengBar.getCurrentExp() < 1)
			return;
		audioSource.PlayOneShot(btBgm);
		loadExpForUse();
	}
	
	void Start ()
	{

	}
	
	void Update ()
	{
		
		
	}
	
	/// <summary>
	/// Volume is reapplied from AudioSourceController before each click sound, as in the other
	/// navigation handlers.
	/// </summary>
	public void chooseMusic ()
	{
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot (btBgm);
		mSceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_ChooseMusic));
	}
	
	/// <summary>
	/// Unlike the other navigation handlers, this plays no click sound.
	/// </summary>
	public void ShowPlay ()
	{
		Debug.Log ("button click to start play");
		mSceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Play));
	}
	
	/// <summary>
	/// Remaining lockout seconds, written by noBonusTimer and read by UnlockBonus. It stays 0 if no
	/// countdown has run.
	/// </summary>
	private long leftTime;
	/// <summary>
	/// Prices the unlock at one jewel per started 180 seconds, that is, leftTime / 180 rounded up.
	/// For example, 400 gives 2 remainder 40, so 3; 360 gives exactly 2. The OK button is then left
	/// with ConfirmToUnlock as its only handler of those two, with ToShop removed.
	/// </summary>
	public void UnlockBonus(){
		if (leftTime % 180 == 0) {
			cost = (leftTime / 180).ToString ();
		} else {
			cost = (leftTime / 180 + 1).ToString ();
		}
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot(popUpBgm);
		normalPopMessageController.popUpMessage ("解除するには" + cost + "DTIジュエルが必要です。よろしいですか？");
		normalPopMessageController.okbtn -= new EventHandler (ToShop);
		normalPopMessageController.okbtn -= new EventHandler (ConfirmToUnlock);
		normalPopMessageController.okbtn += new EventHandler (ConfirmToUnlock);
	}
	
	/// <summary>
	/// Unsubscribes itself before acting. cost is parsed back from the string UnlockBonus set. If
	/// points are enough, it posts the cancel request. Otherwise a second popup sends OK to ToShop.
	/// </summary>
	private void ConfirmToUnlock(object sender, EventArgs e){
		normalPopMessageController.okbtn -= new EventHandler (ConfirmToUnlock);
		if (PlayerController.Instance.getPlayer ().getBaoshi () >= int.Parse (cost)) {
			dic = new Dictionary<string, string> ();
			dic.Add ("memberId", PlayerController.Instance.getPlayer ().MemberId.ToString ());
			hp.HTTPPost (hp.CancelNoBonus (), dic, FinishCancel);
			popUpController.SetLoadingStatus ();
		} else {
			normalPopMessageController.popUpMessage ("DTIジュエルが不足しています\nショップに移動しますか？");
			normalPopMessageController.okbtn += new EventHandler (ToShop);
		}
	}
	
	/// <summary>
	/// The istoshop preference is set before the shop scene loads.
	/// </summary>
	private void ToShop(object sender, EventArgs e){
		PlayerPrefs.SetInt("istoshop", 1);
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Shop));
	}
	
	private void RetryConfirmToUnlock(object sender, EventArgs e){
		popUpController.retry -= new EventHandler (RetryConfirmToUnlock);
		hp.HTTPPost (hp.CancelNoBonus (), dic, FinishCancel);
		popUpController.SetLoadingStatus ();
	}
	
	/// <summary>
	/// On success, rewrites the player from data, sets NoBonusTime to 0, clears the countdown label
	/// and shows the limit panel with all 10 slots filled. When usePaidPoints is above 0, the
	/// amount is logged as custom metric 4 of a Google Analytics event.
	/// </summary>
	private void FinishCancel(string mContent){
			if (mContent.Contains ("status")) {
				JsonData jd = JsonMapper.ToObject (mContent);
				if (jd ["status"].ToString () == "True") {
					popUpController.retry -= new EventHandler (RetryConfirmToUnlock);
					
					noBonusTimeLeft.text = string.Empty;
					JsonData model = jd ["data"];
				
					Player playerUpdate = PlayerController.Instance.getPlayer ();
				
					playerUpdate.setLevel (int.Parse(model ["level"].ToString()));
					playerUpdate.Name = model ["memberName"].ToString ();
					playerUpdate.Exp = int.Parse (model ["exp"].ToString ());
					playerUpdate.setCp (int.Parse(model ["cp"].ToString()));
					playerUpdate.setBaoshi (int.Parse (model ["points"].ToString()));
					playerUpdate.setBaoshi (int.Parse (model ["points"].ToString()));
					playerUpdate.BonusTimes = int.Parse(model["bonusTimes"].ToString());
					playerUpdate.NoBonusTime = 0;
					playerUpdate.NoBonusDt = GetNoBonusDate();
					
					updateLevelBar.UpdateBar ();
					
					limitPanel.SetActive(true);
					unlockPanel.SetActive(false);
					SetBonusTime(10);
					
					popUpController.CloseStatus ();
					// usePaidPoints must be an integer in data, or int.Parse throws after the
					// loading state has already closed.
					int usePoints = int.Parse (jd ["data"] ["usePaidPoints"].ToString ());
					if(usePoints >0)
					{
						GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
						                                         .SetEventCategory("アイテム")
						                                         .SetEventAction("DRARITEC_diamond")
						                                         .SetCustomMetric(4, usePoints.ToString())
						                                         );
					}
				} else {
					popUpController.SetErrorStatus (jd ["data"] ["msg"].ToString ());
					popUpController.retry += new EventHandler (RetryConfirmToUnlock);
				}
			} else {
				popUpController.SetErrorStatus (mContent);
				popUpController.retry += new EventHandler (RetryConfirmToUnlock);
			}
	}
	
	public void goToYucheng ()
	{
		mSceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_YuCheng));
	}
	
	public void selectHero ()
	{
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot (btBgm);
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_ChoosePlayer));
	}
	
	public void GoToRanking ()
	{
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot (btBgm);
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Rank));
	}
	
	public void GoToStory ()
	{
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot (btBgm);
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_StoryMainScene));
	}
	
	
	public void GoToOptions ()
	{
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot (btBgm);
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Option));
	}
	
	
	
	public void GoToInfo ()
	{
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot (btBgm);
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Info));
	}
	
	public void GoToShop(){
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot (btBgm);
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Shop));
	}
	
	/// <summary>
	/// Opens the panel for the player's current training character and triggers its "open"
	/// animation.
	/// </summary>
	public void openYuchengPanel(){
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot (popUpBgm);
		yuchengPanel.openYuchengPanel (PlayerController.Instance.getPlayer ().TrainCharacterId);
		yuchengPanel.GetComponent<Animator> ().SetTrigger ("open");
		
	}
	
	/// <summary>
	/// Tracks whether the settings button, info button and shadow are shown; FunctionBtn flips all
	/// three together.
	/// </summary>
	private bool openFunction = false;
	
	public void FunctionBtn(){
		audioSource.volume = AudioSourceController.Instance.totalVolume;
		audioSource.PlayOneShot(btBgm);
		if(!openFunction){
			settingBtn.SetActive (true);
			infoBtn.SetActive (true);
			Shadow.SetActive(true);
			openFunction = true;
		}else{
			settingBtn.SetActive (false);
			infoBtn.SetActive (false);
			Shadow.SetActive(false);
			openFunction = false;
		}
	}
	
	/// <summary>
	/// Jewel price as text, set by UnlockBonus and parsed by ConfirmToUnlock; it is null until
	/// UnlockBonus first runs.
	/// </summary>
	private string cost;
}
