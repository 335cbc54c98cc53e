/*
 * Runs the options screen. It opens and closes the code, name-change and push panels through
 * Animator triggers with a dimming back image, and opens a mail draft, an external site and in-app
 * web pages. Name change is a round trip: ChangeName validates the text locally and posts it with
 * HttpHandle, then ChangeNameCallBack applies the result or shows a hint or an error. The request
 * dictionary dic is kept so RetryChangeName can resend the same request from the pop-up's retry
 * event. inputStatus tracks which hint is showing so editNameChanged can restore the normal hint
 * while the player types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using LitJson;

public class GameOptionController : MonoBehaviour
{
	public Animator codeAnima;
	public Animator changeNameAnima;
	public Animator pushAnima;
	public AudioSource audiosource;
	private AudioClip popupclip;
	private AudioClip okclip;
	private AudioClip cancelclip;
	public Image backImage;
	private UseWithCodeSceneManager webviewControl;
	public Text changeNameText;
	public Text hintText;
	public HttpHandle hp;
	public PopUpController popUpController;
	public UpdateLevelBar updateLevelBar;
	string baseUrl = HttpHandle.serverRoot;
	/// <summary>
	/// Body of the last name-change post, reused unchanged by RetryChangeName.
	/// </summary>
	Dictionary<string, string> dic;
	TextStatus inputStatus;
	// Use this for initialization
	void Start ()
	{
		audiosource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();
		audiosource.volume = AudioSourceController.Instance.totalVolume;
		okclip = BgmController.Instance.GetDefaultBgmByName ("se20_Button Tap");
		popupclip = BgmController.Instance.GetDefaultBgmByName ("se22_Pop-up");
		cancelclip = BgmController.Instance.GetDefaultBgmByName ("se21_Cancel");
		// Web pages open through the UseWithCodeSceneManager on this same object, so Start must
		// run before credit, pp or liyongzeyue.
		webviewControl= this.GetComponent<UseWithCodeSceneManager>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	public void OpenCodePanel ()
	{
		backImage.enabled = true;
		audiosource.PlayOneShot(popupclip);
		codeAnima.SetTrigger ("open");
	}
	public void OpenChangeNamePanel ()
	{
		// Clears any earlier entry each time the panel opens.
		changeNameText.text = string.Empty;	
		backImage.enabled = true;
		audiosource.PlayOneShot(popupclip);
		changeNameAnima.SetTrigger ("open");
	}
	public void CloseChangeNamePanel ()
	{
		backImage.enabled = false;
		audiosource.PlayOneShot(okclip);
		changeNameAnima.SetTrigger ("close");
	}
	public void OpenPushPanel ()
	{
		backImage.enabled = true;
		audiosource.PlayOneShot(popupclip);
		pushAnima.SetTrigger ("open");
	}
	public void ClosePushPanel ()
	{
		backImage.enabled = false;
		audiosource.PlayOneShot(okclip);
		pushAnima.SetTrigger ("close");
	}
	public void OpenMail ()
	{
		audiosource.PlayOneShot (okclip);

		String url="support@contact.example";
		string Title=DTIGameConfig.mailTitle;
		Player player= PlayerController.Instance.getPlayer ();
		// Body lines are joined with %0D%0A, a percent-encoded CR LF, so each field starts on its
		// own line. The report carries the player's name, member ID, level, device model, OS and
		// the current local time.
		string msgText = "※いつもご利用いただきありがとうございます。" + "%0D%0A"
			+ "下記に必要事項をご記入のうえ、ご連絡ください。" + "%0D%0A"
				+ "【ユーザー名】" + player.Name 
				+ "%0D%0A"+ "【ユーザーID】" + player.MemberId 
				+ "%0D%0A" + "【プレイヤーレベル】" + player.getLevel ()
				+ "%0D%0A"+ "【お使いの機種名】" + SystemInfo.deviceModel
				+ "%0D%0A" + "【お使いのOS.Ver】" + SystemInfo.operatingSystem 
				+ "%0D%0A"+ "【不具合発生日時】" + DateTime.UtcNow.ToLocalTime ().ToString ("yyyy/MM/dd HH:mm:ss")
				+ "%0D%0A" + "【お困りの現象】"+"%0D%0A"+ "%0D%0A" 
				+ "ーーーーーーーーーーーーー" + "%0D%0A" 
				+ "アイドルDTI運営事務局" + "%0D%0A"
				+ "営業時間　月～金曜日　10:00～17:00" + "%0D%0A" 
				+ "support@contact.example";
		// The mailto URI is built from the address, subject and body, and its AbsoluteUri is
		// handed to Application.OpenURL.
		var uri = new System.Uri("mailto:" + url + "?subject=" + Title+"&body=" +msgText);
		Application.OpenURL(uri.AbsoluteUri);
	}
	public void OpenHostPage ()
	{
		audiosource.PlayOneShot (okclip);
		Application.OpenURL("http://app.publisher.example/");
	}
	public void credit(){
		audiosource.PlayOneShot (okclip);
		// Pages are resolved against HttpHandle.serverRoot, captured in baseUrl when this
		// component is created.
		webviewControl.OpenButtonClicked (baseUrl+"credit.html");
	}
	public void pp(){
		audiosource.PlayOneShot (okclip);
		webviewControl.OpenButtonClicked (baseUrl+"pp.html");
	}
	public void liyongzeyue(){
		audiosource.PlayOneShot (okclip);
		webviewControl.OpenButtonClicked (baseUrl+"lygy.html");
	}
	public void GotoHome()
	{
		audiosource.PlayOneShot (okclip);
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Home));
	}
	bool isValidName(string str)
	{
		// Accepts 1 to 8 characters, each an ASCII digit or letter, hiragana, katakana or a CJK
		// ideograph in U+4E00..U+9FBF. Example: "abc123" passes, "ab c" fails on the space, and a
		// 9-character name fails on length.
		Regex rx = new Regex(@"^[\u0030-\u0039\u0041-\u005a\u0061-\u007a\u3040-\u309F\u30A0-\u30FF\u4E00-\u9FBF]{1,8}$");
		return rx.IsMatch(str);
	}
	public void ChangeName(){
		audiosource.PlayOneShot (okclip);
		if (!isValidName (changeNameText.text)) {
			// Invalid input never reaches the server. The hint switches to the format error, in
			// red text with a white outline.
			inputStatus = TextStatus.FormatError;
			hintText.text = DTIGameConfig.nameFormatError;
			hintText.GetComponent<Outline> ().effectColor = new Color (1, 1, 1);
			hintText.color = new Color (255.0f / 255, 56.0f / 255, 64.0f / 255);
		} else {
			dic = new Dictionary<string, string> ();
			dic.Add ("memberId", PlayerController.Instance.getPlayer ().MemberId.ToString());
			dic.Add ("memberName", changeNameText.text);
			// The loading pop-up stays up until ChangeNameCallBack closes it or replaces it with
			// an error.
			hp.HTTPPost (hp.GetMemberEdit (), dic,ChangeNameCallBack);
			popUpController.SetLoadingStatus ();
		}
	}
	public void editNameChanged(){
		// Once an error hint has been shown, or any other non-Normal state is set, each edit
		// restores the format hint in white with a blue outline.
		if (inputStatus != TextStatus.Normal) {
			inputStatus = TextStatus.Inputing;
			hintText.text = DTIGameConfig.nameFormat;
			hintText.GetComponent<Outline> ().effectColor = new Color (16.0f / 255, 119.0f / 255, 160.0f / 255);
			hintText.color = new Color (1, 1, 1);
		}
	}
	void ChangeNameCallBack(string mContent){
		// A reply without "status" is treated as an error message and shown as is.
		if (mContent.Contains ("status")) {
			JsonData json=JsonMapper.ToObject (mContent);
			if (json ["status"].ToString () == "True") {
				backImage.enabled = false;
				changeNameAnima.SetTrigger ("close");
				popUpController.CloseStatus ();

				// The local name is read from the input field when the reply arrives, and the
				// level bar is redrawn to show it.
				PlayerController.Instance.getPlayer ().Name = changeNameText.text;
				updateLevelBar.UpdateBar ();
			} else {
				// Code 20001 is handled like a local error: the hint shows nameRepeated and the
				// panel stays open. Any other failure goes to the error pop-up with a retry.
				if (json ["data"] ["code"].ToString () == "20001") {
					inputStatus = TextStatus.Repeated;
					hintText.text = DTIGameConfig.nameRepeated;
					hintText.GetComponent<Outline> ().effectColor = new Color (1, 1, 1);
					hintText.color = new Color (255.0f / 255, 56.0f / 255, 64.0f / 255);
					popUpController.CloseStatus ();
				} else {
					popUpController.SetErrorStatus (json ["data"] ["msg"].ToString ());
					popUpController.retry += RetryChangeName;
				}
			}
		} else {
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += RetryChangeName;
		}
	}
	void RetryChangeName(object sender,EventArgs e){
		// Unsubscribes before resending, so each failure leaves exactly one pending retry.
		popUpController.retry -= RetryChangeName;
		hp.HTTPPost (hp.GetMemberEdit (), dic,ChangeNameCallBack);
		popUpController.SetLoadingStatus ();
	}
}
