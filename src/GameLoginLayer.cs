/*
 * Login starts from the DeviceId kept in PlayerPrefs, the OS type and the OS version. A login
 * answer that means "no member yet" turns into a register request that reuses the same form
 * fields. Post remembers the last URL, so a retry from the popup resends exactly that request. A
 * successful answer is copied field by field into the Player, and then the home scene loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Logs the device in after "tap to start"; a device the server does not know registers first. The member the
/// server answers fills the Player, then the home screen opens.
/// </summary>
public class GameLoginLayer : MonoBehaviour {
	public GameLoadingSceneModel loadingModel;
	public HttpHandle hp;
	public PopUpController popUpController;

	/// <summary>
	/// The form fields of the current request. StartLogin creates them, and Register adds two more
	/// to them, so StartLogin must run first.
	/// </summary>
	private Dictionary<string, string> dic;
	/// <summary>
	/// The last URL posted. RetryLogin resends it, and LoginBack compares it with Login() so that
	/// only a failed login, not a failed register, leads to registering.
	/// </summary>
	private string url;

	public void showRegisterGame() {
		loadingModel.showRegisterGame();
	}

	public void StartLogin() {
		dic = new Dictionary<string, string>();
		dic.Add("deviceId", PlayerPrefs.GetString("DeviceId"));
		dic.Add("osType", "Android");
		dic.Add("osVersion", SystemInfo.operatingSystem);
		Post(hp.Login());
	}

	private void Register() {
		dic.Add("memberName", DTIGameConfig.defaultName);
		// The gems from the download game, or 0 when none were stored.
		dic.Add("points", PlayerPrefs.GetInt("FirstGame", 0).ToString());
		Post(hp.Register());
	}

	private void Post(string postUrl) {
		url = postUrl;
		hp.HTTPPost(url, dic, LoginBack);
		popUpController.SetLoadingStatus();
	}

	private void RetryLogin(object sender, EventArgs e) {
		// The handler unsubscribes itself before posting, so each failure adds exactly one
		// handler; otherwise a later retry would post once for every earlier failure.
		popUpController.retry -= RetryLogin;
		Post(url);
	}

	private void LoginBack(string mContent) {
		// An error text handed over by HttpHandle has no "status" field, so it is shown as it is.
		if (!mContent.Contains("status")) {
			popUpController.SetErrorStatus(mContent);
			popUpController.retry += RetryLogin;
			return;
		}
		JsonData jd = JsonMapper.ToObject(mContent);
		// Any status other than "True" counts as a failure.
		if (jd["status"].ToString() != "True") {
			// 10001: this device has no member yet.
			if (jd["data"].ContainsKey("code") && jd["data"]["code"].ToString() == "10001" && url == hp.Login()) {
				Register();
				return;
			}
			popUpController.SetErrorStatus(jd["data"]["msg"].ToString());
			popUpController.retry += RetryLogin;
			return;
		}
		popUpController.CloseStatus();
		JsonData model = jd["data"];
		Player player = PlayerController.Instance.getPlayer();
		// Each field is read from its string form and parsed.
		player.MemberId = int.Parse(model["memberId"].ToString());
		player.Name = model["memberName"].ToString();
		player.setLevel(int.Parse(model["level"].ToString()));
		player.Exp = int.Parse(model["exp"].ToString());
		player.setCp(int.Parse(model["cp"].ToString()));
		player.setBaoshi(int.Parse(model["points"].ToString()));
		player.CreateDt = long.Parse(model["createDt"].ToString());
		player.LoginDt = long.Parse(model["loginDt"].ToString());
		player.IsBlock = int.Parse(model["isBlock"].ToString());
		player.OsType = model["osType"].ToString();
		player.OsVersion = model["osVersion"].ToString();
		player.CharacterId = int.Parse(model["heroCharacterId"].ToString());
		player.TrainCharacterId = int.Parse(model["trainCharacterId"].ToString());
		player.BonusTimes = int.Parse(model["bonusTimes"].ToString());
		player.NoBonusTime = long.Parse(model["noBonusTime"].ToString());
		player.GachaTimes = int.Parse(model["gachaTimes"].ToString());
		player.LastMusicId = int.Parse(model["lastMusicId"].ToString());
		player.LastMusicLevel = int.Parse(model["lastMusicLevel"].ToString());
		Debug.Log("login: member " + player.MemberId + " " + player.Name + " level " + player.getLevel() + " cp " + player.getCp() + " gems " + player.getBaoshi());
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
	}
}
