/*
 * Runs the gameplay screen's flow. It hides the count, pause and tap layers at start, then runs a
 * countdown through CoutingLayer before GamePlayController plays, and gates pause and background
 * handling on the controller's gameStatus. Guide mode can hold back the first countdown and later
 * request play or pause through HelpController flags read each frame. Quitting posts a result form
 * and cancels play only after a reply whose status reads True.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class GamePlaySceneModel : MonoBehaviour
{
    public GameObject GameLayer;			//游戏界面
    public GameObject PauseLayer;			//暂停界面
	public GameObject TapLayer;
    public GameObject CoutLayer;
	public GameObject EvaluatingCircle;
	public PopMessageController popmessageController;
	public PopUpController popupController;
	public AudioSource audiosource;
	AudioClip backclip;
	AudioClip okclip;
	HttpHandle hp;
	Dictionary<string, string> dic;

	public GameObject GamePlayControllerObject;
	private GamePlayController _gameController;
	

    // Use this for initialization
    void Start ()
	{
		audiosource.volume=AudioSourceController.Instance.totalVolume;

		backclip = BgmController.Instance.GetDefaultBgmByName("se21_Cancel");
		okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
		hp = Camera.main.gameObject.GetComponent<HttpHandle> ();
		_gameController = GamePlayControllerObject.GetComponent<GamePlayController> ();

        //游戏1，2，3星级算分界面默认不显示
        CoutLayer.GetComponent<CoutingLayer>().sceneModel = this;
        CoutLayer.SetActive(false);

        //暂停面板默认不显示
        PauseLayer.SetActive(false);

		//触摸面板默认不显示
		TapLayer.SetActive(false);

		// In guide mode the countdown waits for HelpController.toPlay, which Update picks up.
		if (!HelpController.Instance.isInGuide  ) {
			//启动倒数
			Play();
		}

		// ConfirmQuit runs when the quit popup's OK button fires.
		popmessageController.OKbtn += new System.EventHandler(ConfirmQuit);
    }

	void ConfirmQuit(object sender, System.EventArgs e)
	{
		// dic is kept in a field so RetryquitCallback can resend the same form. Enum-valued ids
		// are sent one-based, so a level enum value of 0 goes out as "1"; exp, score and star
		// fields are zero and isQuit is 1.
		dic = new Dictionary<string, string> ();
		Player player = PlayerController.Instance.getPlayer ();
		dic.Add ("memberId", player.MemberId.ToString());
		dic.Add ("musicId", MusicSelectorController.Instance.GetMusicId().ToString());
		dic.Add ("musicLevel", ((int)MusicSelectorController.Instance.getLevel()+1).ToString());
		dic.Add ("heroCharacterId", ((int)HeroSelectorController.Instance.getHeroType()+1).ToString());
		dic.Add ("heroExp", 0.ToString());
		dic.Add ("model1CharacterId", ((int)ModelSelectController.Instance.getModelTypeByIndex(0)+1).ToString());
		dic.Add ("model1Exp", 0.ToString());
		dic.Add ("model2CharacterId", 0.ToString());
		dic.Add ("model2Exp", 0.ToString());
		dic.Add ("model3CharacterId", 0.ToString());
		dic.Add ("model3Exp", 0.ToString());
		dic.Add ("score", 0.ToString());
		dic.Add ("starCount", 0.ToString());
		dic.Add ("isQuit", 1.ToString());
		hp.HTTPPost (hp.GetGameResult(), dic, quitCallback);
		popupController.SetLoadingStatus ();
	}

	void RetryquitCallback(object sender, System.EventArgs e)
	{
		// Unsubscribed before resending so one press posts once; removing a new delegate works
		// because delegates with the same target and method compare equal.
		popupController.retry -= new System.EventHandler(RetryquitCallback);
		hp.HTTPPost (hp.GetGameResult(), dic, quitCallback);
		popupController.SetLoadingStatus ();
	}

	void quitCallback(string mContent)
	{
		Debug.Log (mContent.ToString ());
		// A reply without "status" is shown raw as the error; otherwise the parsed status chooses
		// between ending play and showing data.msg.
		if (mContent.Contains ("status")) {
			JsonData json = JsonMapper.ToObject (mContent);
			if(json["status"].ToString()=="True")
			{
				popupController.retry -= new System.EventHandler(RetryquitCallback);
				PauseLayer.SetActive(false);
				_gameController.CancelPlay();
				popupController.CloseStatus();
			}
			else
			{
				popupController.SetErrorStatus (json["data"]["msg"].ToString());
				// Each failure adds the retry handler, which removes itself when pressed.
				popupController.retry += new System.EventHandler(RetryquitCallback);
			}
		} else {
			popupController.SetErrorStatus (mContent);
			popupController.retry += new System.EventHandler(RetryquitCallback);
		}
	}

	void CancelQuit(object sender, System.EventArgs e)
	{
		
	}

	void Update()
	{
		// Each flag is reset as it is consumed, so one request acts once.
		if (HelpController.Instance.isInGuide && HelpController.Instance.toPlay) {
			HelpController.Instance.toPlay = false;
			this.Play ();
		}
		if (HelpController.Instance.isInGuide && HelpController.Instance.toPause) {
			HelpController.Instance.toPause = false;
			this.Pause ();
		}
	}

	/// <summary>
	/// 暂停游戏
	/// </summary>
	public void  Pause()
    {
		HelpController.Instance.isInGuide = false;

        // Only a game that is counting down or playing can pause; other states are ignored.
        if (_gameController.gameStatus == GameStatus.playing || _gameController.gameStatus == GameStatus.NotStart)
        {
			audiosource.PlayOneShot(okclip);
			doPause();
        }
    }

	public void Gotobackground()
	{
		// Same state check as Pause, but silent and without leaving guide mode.
		if (_gameController.gameStatus == GameStatus.playing || _gameController.gameStatus == GameStatus.NotStart)
		{
			doPause();
		}
	}
	
	private void doPause()
	{
		// Hero skills stop before the controller pauses, and the countdown layer is paused and
		// hidden too.
		_gameController.gameObject.GetComponent<HeroSkillController> ().stopHeroSkill ();
		_gameController.Pause();
		PauseLayer.SetActive(true);
		CoutLayer.GetComponent<CoutingLayer>().Pause();
		CoutLayer.SetActive(false);
	}

	/// <summary>
	/// 启动游戏
	/// </summary>
    public void Play()
    {
		// Marking the game NotStart lets Pause still interrupt the countdown.
		_gameController.gameStatus = GameStatus.NotStart;

        CoutLayer.SetActive(true);

        CoutLayer.GetComponent<CoutingLayer>().StartCount();

    }

	public void CountOver()
	{
		// Starts the controller and restarts hero skills, leaving the count layer visible.
		_gameController.Play();
		_gameController.gameObject.GetComponent<HeroSkillController> ().ReStartSkill ();
		CoutLayer.SetActive(true);
	}

	void OnApplicationPause(bool pause)
	{
		// Called for both suspend and resume; the status check in Gotobackground decides whether
		// anything happens.
		Gotobackground ();
	}
    /// <summary>
    /// 退出游戏
    /// </summary>
    public void Quit()
    {
		audiosource.PlayOneShot(okclip);
		popmessageController.PopUpMessage(true);
    }

    public void GameOver()
    {
		Resources.UnloadUnusedAssets();
		if (HelpController.Instance.isInGuide) {
			HelpController.Instance.HelpNum++;
			HelpController.Instance.Next();
		}
		GameResultLayer.sendRequest = true;
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Result));
    }

	/// <summary>
	/// 继续游戏
	/// </summary>
    public void Continue()
	{
		audiosource.PlayOneShot(okclip);
        PauseLayer.SetActive(false);
        // Resuming goes through the full countdown again, not straight to play.
        Play();
    }

	public void TouchAction()
	{
		this.EvaluatingCircle.GetComponent<EvaluatingCircle> ().Touch ();
	}

	public void TapAndGet()
	{
		Resources.UnloadUnusedAssets();
		TapLayer.SetActive(true);
		TapLayer.GetComponent<TapGetLayer> ().startAnim ();
	}
}
