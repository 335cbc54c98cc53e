/*
 * Each setting is read once, when the class statics initialize: a non-empty environment variable
 * wins, then the fallback, then the trimmed text of Resources/ServerSetting. HTTPPost runs the
 * post as a coroutine on this component, so the callback comes on a later frame. Since the
 * callback gets either the body or the error text, callers tell them apart by content. Every API
 * address is serverRoot, then "api/", then the action name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Posts the game's requests to its server as forms and hands the reply (or the error text) to the callback.
/// The server root is the setting GAME_SERVER_ROOT, else the text of Resources/ServerSetting; downloads come
/// from GAME_DOWNLOAD_ROOT, else the server root.
/// </summary>
public class HttpHandle : MonoBehaviour {
	public static float ClientVersion = 1.0f;
	public static string ZipVersion = "1";
	/// <summary>
	/// Static initializers run in text order, so serverRoot is set before s3url and marketUrl read
	/// it.
	/// </summary>
	public static string serverRoot = Setting("GAME_SERVER_ROOT", null);
	/// <summary>
	/// With GAME_DOWNLOAD_ROOT unset, this falls back to serverRoot, so ServerSetting is not read a
	/// second time.
	/// </summary>
	public static string s3url = Setting("GAME_DOWNLOAD_ROOT", serverRoot);
	public static string marketUrl = serverRoot + "market.html";

	static string Setting(string name, string fallback) {
		// An empty variable counts as unset, the same as a missing one.
		string value = Environment.GetEnvironmentVariable(name);
		if (!string.IsNullOrEmpty(value)) {
			return value;
		}
		// Only a null fallback leads on to the resource.
		if (fallback != null) {
			return fallback;
		}
		TextAsset setting = Resources.Load<TextAsset>("ServerSetting");
		return setting.text.Trim();
	}

	public void HTTPPost(string url, Dictionary<string, string> form, Action<string> callback) {
		StartCoroutine(Post(url, form, callback));
	}

	IEnumerator Post(string url, Dictionary<string, string> form, Action<string> callback) {
		WWWForm wwwForm = new WWWForm();
		foreach (KeyValuePair<string, string> field in form) {
			wwwForm.AddField(field.Key, field.Value);
		}
		WWW www = new WWW(url, wwwForm);
		yield return www;
		// A null or empty error means the request succeeded.
		if (string.IsNullOrEmpty(www.error)) {
			callback(www.text);
		} else {
			callback(www.error);
		}
		// Disposed after the callback, which has already taken the text.
		www.Dispose();
	}

	string Api(string name) {
		// No separator is added: a root of "R/" gives "R/api/Login", so the root must end with a
		// slash, as it must for marketUrl.
		return serverRoot + "api/" + name;
	}

	public string GetGameVersion() { return Api("GetGameVersion"); }
	public string GetMaintenenceInfo() { return Api("GetMaintenenceInfo"); }
	public string GetCsvList() { return Api("GetCsvList"); }
	public string Login() { return Api("Login"); }
	public string Register() { return Api("Register"); }
	public string GetMemberInfo() { return Api("GetMemberInfo"); }
	public string GetMemberEdit() { return Api("GetMemberEdit"); }
	public string GetMemberCharacter() { return Api("GetMemberCharacter"); }
	public string GetMemberCharacterInfo() { return Api("GetMemberCharacterInfo"); }
	public string GetMemberTrain() { return Api("GetMemberTrain"); }
	public string GetUpdateTrainCharacter() { return Api("GetUpdateTrainCharacter"); }
	public string GetTrainExp() { return Api("GetTrainExp"); }
	public string GetUseExp() { return Api("GetUseExp"); }
	public string CancelNoBonus() { return Api("CancelNoBonus"); }
	public string GetGameIntimacyValue() { return Api("GetGameIntimacyValue"); }
	public string GetAllIntimacyValue() { return Api("GetAllIntimacyValue"); }
	public string GetMusicList() { return Api("GetMusicList"); }
	public string GetMusicInfo() { return Api("GetMusicInfo"); }
	public string GetMusicRankingList() { return Api("GetMusicRankingList"); }
	public string GetGameResult() { return Api("GetGameResult"); }
	public string GetItemList() { return Api("GetItemList"); }
	public string UseItem() { return Api("UseItem"); }
	public string SellItem() { return Api("SellItem"); }
	public string ItemUpdate() { return Api("ItemUpdate"); }
	public string GetMessageList() { return Api("GetMessageList"); }
	public string ReadMessage() { return Api("ReadMessage"); }
	public string ReceiveMessage() { return Api("ReceiveMessage"); }
	public string DeleteMessage() { return Api("DeleteMessage"); }
	public string GetStoryList() { return Api("GetStoryList"); }
	public string ReadStory() { return Api("ReadStory"); }
	public string GetStoreList() { return Api("GetStoreList"); }
	public string BuyGachaTimes() { return Api("BuyGachaTimes"); }
	public string UseGachaTimes() { return Api("UseGachaTimes"); }
	public string CostDiamond() { return Api("CostDiamond"); }
	public string BuyDiamond() { return Api("BuyDiamond"); }
}
