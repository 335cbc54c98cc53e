/*
 * Spends a character's experience on the performance, skill or stamina ability, recomputes that
 * ability's level from CSVController table 2, and posts the full training state to the server.
 * AssignAbility changes the HttpTrainModel first and shows the power-up layer when a level rises.
 * It then sends the request, keeping its fields in dic so httpRetry can resend them unchanged.
 * TrainCallback parses the reply and, on success, refreshes the view that matches scene. Each
 * ability reads its own pair of columns for levels and exp thresholds.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class  AbilityController : MonoBehaviour{
	public HttpHandle hp;
	public PopUpController popUpController;
	public SceneType scene;
	public GameChooseModelController gameChooseModelController;
	public GameYuChengPanel yuchengPanel;
	public GameObject powerUpLayer;
	/// <summary>
	/// Request fields from the latest AssignAbility call; httpRetry posts this same dictionary
	/// again.
	/// </summary>
	private Dictionary<string,string> dic;
	// Use this for initialization
	void Start () {
		
	}
	

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// An addCount of zero or less does nothing, and no request is sent. For example, adding 50 to
	/// a performance exp of 120 stores 170, recomputes the level from 170 and lowers CurrentEXP by
	/// 50. The model is changed before the server answers.
	/// </summary>
	public void AssignAbility(HttpTrainModel model, AbilityType type, int addCount){
		if (addCount <= 0) {
			return;
		}
		// A fresh dictionary is needed on each call, since Add throws on keys already present from
		// an earlier call.
		dic = new Dictionary<string, string> ();
		int oldLevel = 0;
		switch (type) {

		case AbilityType.Ability_Performance:
			model.MtPerformanceExp += addCount;
			oldLevel = model.MtPerformanceLevel;
			model.MtPerformanceLevel = setExpToPerformance (model.MtPerformanceExp);
			// The power-up layer appears only when the level rises, not on an exp gain alone.
			if (oldLevel < model.MtPerformanceLevel) {
				powerUpLayer.SetActive (true);
				powerUpLayer.GetComponent<PowerUpLayer>().SetLayer(model,AbilityType.Ability_Performance);
			}
			break;
		case AbilityType.Ability_Skill:
			model.MtSkillExp += addCount;
			oldLevel = model.MtSkillLevel;
			model.MtSkillLevel = setExpToSkill (model.MtSkillExp);
			if (oldLevel < model.MtSkillLevel) {
				powerUpLayer.SetActive (true);
				powerUpLayer.GetComponent<PowerUpLayer>().SetLayer(model,AbilityType.Ability_Skill);
			}
			break;
		// Every type other than performance and skill, including stamina, lands here.
		default:
			model.MtStaminaExp += addCount;
			oldLevel = model.MtStaminaLevel;
			model.MtStaminaLevel = setExpToStamina (model.MtStaminaExp);
			if (oldLevel < model.MtStaminaLevel) {
				powerUpLayer.SetActive (true);
				powerUpLayer.GetComponent<PowerUpLayer>().SetLayer(model,AbilityType.Ability_Stamina);
			}
			break;
		}
		model.CurrentEXP -= addCount;
		Player player = PlayerController.Instance.getPlayer ();
		dic.Add ("memberId", player.MemberId.ToString ());
		dic.Add ("memberLevel", player.getLevel ().ToString ());
		// The id sent to the server is one more than MtId.
		dic.Add ("characterId", (model.MtId + 1).ToString ());
		dic.Add ("characterLevel", model.MtLevel.ToString ());
		dic.Add ("characterExp", model.CurrentEXP.ToString ());
		dic.Add ("skillLevel", model.MtSkillLevel.ToString ());
		dic.Add ("skillExp", model.MtSkillExp.ToString ());
		dic.Add ("staminaLevel", model.MtStaminaLevel.ToString ());
		dic.Add ("staminaExp", model.MtStaminaExp.ToString ());
		dic.Add ("performanceLevel", model.MtPerformanceLevel.ToString ());
		dic.Add ("performanceExp", model.MtPerformanceExp.ToString ());
		hp.HTTPPost (hp.GetMemberTrain (), dic, new System.Action<string>(TrainCallback));
		// TrainCallback closes this loading status on success or replaces it with an error.
		popUpController.SetLoadingStatus ();
	
	}

	/// <summary>
	/// Unsubscribes itself before reposting, so a later failure, which subscribes again, leaves one
	/// handler instead of a growing stack.
	/// </summary>
	private void httpRetry(object sender,System.EventArgs e){
		popUpController.retry -= httpRetry;
		hp.HTTPPost (hp.GetMemberTrain (), dic, new System.Action<string>(TrainCallback));
		popUpController.SetLoadingStatus ();
	}

	private void TrainCallback(string mContent){
		
		// A reply without the text "status" is treated as a transport error and shown as it is.
		if (mContent.Contains ("status")) {
			JsonData mJson = JsonMapper.ToObject (mContent);
			// Success means the status value prints as "True"; any other value shows the message
			// from data.msg.
			if (mJson ["status"].ToString () == "True") {
				popUpController.retry -= httpRetry;
				popUpController.CloseStatus ();
				// Only the home and choose-player scenes refresh a view; other scenes just close
				// the status.
				switch (scene) {
				case SceneType.SceneType_Home:
					yuchengPanel.refreshYuchengCharacter ();
					break;
				case SceneType.SceneType_ChoosePlayer:
					gameChooseModelController.LoadMemberData (true);
					break;
				default:
					break;
				}
			} else {
				popUpController.SetErrorStatus (mJson ["data"] ["msg"].ToString ());
				popUpController.retry += httpRetry;
			}
		} else {
			popUpController.SetErrorStatus (mContent);
			popUpController.retry += httpRetry;
		}	
	
	}

	/// <summary>
	/// Counts how many thresholds at (2, 6, count) the value reaches, starting at count 2. It stops
	/// when (2, 5, count) for the next count is empty. Unlike skill and performance, the level here
	/// is the number of thresholds passed, not a value read from the table. A value below the first
	/// threshold gives 0, which is returned as 1.
	/// </summary>
	public int setExpToStamina(float value){
		int level = 0;
		int count = 2;
		while (value >= float.Parse (CSVController.Instance.GetDataByRowAndCol (2, 6, count), System.Globalization.CultureInfo.InvariantCulture)) {
			level++;
			count++;
			if (CSVController.Instance.GetDataByRowAndCol (2, 5, count).CompareTo (string.Empty) == 0) {
				break;
			}

		}
		return level<1?1:level;

	}

	/// <summary>
	/// Walks the thresholds at (2, 10, count) from count 2 and keeps the level read at (2, 9,
	/// count) for the last threshold reached. The loop ends when (2, 8, count) for the next count
	/// is empty. Levels below 1 are raised to 1.
	/// </summary>
	public int setExpToSkill(float value){
		int level = 0;
		int count = 2;
		while (value >= float.Parse (CSVController.Instance.GetDataByRowAndCol (2, 10, count), System.Globalization.CultureInfo.InvariantCulture)) {
			level = int.Parse( CSVController.Instance.GetDataByRowAndCol (2, 9, count));
			count++;
			if (CSVController.Instance.GetDataByRowAndCol (2, 8, count).CompareTo (string.Empty) == 0) {
				break;
			}		
		}
		return level<1?1:level;

	}

	/// <summary>
	/// Same walk as setExpToSkill, on columns 3 (threshold), 2 (level) and 1 (end check). For
	/// example, with thresholds 0, 100 and 200 for levels 1, 2 and 3, a value of 150 passes the
	/// first two and returns 2.
	/// </summary>
	public int setExpToPerformance(float value){
		int level = 0;
		int count = 2;
		while (value >= float.Parse (CSVController.Instance.GetDataByRowAndCol (2, 3, count), System.Globalization.CultureInfo.InvariantCulture)) {
			level = int.Parse (CSVController.Instance.GetDataByRowAndCol (2, 2, count));
			count++;
			if (CSVController.Instance.GetDataByRowAndCol (2, 1, count).CompareTo (string.Empty) == 0) {
				break;
			}		
		}
		return level<1?1:level;

	}

	/// <summary>
	/// Looks up the exp for one exact level. The level column is 2, 5 or 9, and the exp sits one
	/// column to its right. Entries are scanned from index 2 while the listed level is at most the
	/// requested one, so levels must be listed in ascending order. A level that is not found, or is
	/// below the first listed level, returns 0.
	/// </summary>
	public int getNeededExp(int level, AbilityType type){
		int column;
		switch (type) {
		case AbilityType.Ability_Performance:
			column = 2;
			break;
		case AbilityType.Ability_Stamina:
			column = 5;
			break;
		// Skill and any other type use columns 9 and 10, matching setExpToSkill.
		default:
			column = 9;
			break;
		}
		int rowCSV = 2;
		int levelCSV = int.Parse(CSVController.Instance.GetDataByRowAndCol (2, column, rowCSV));
		int exp = 0;
		while (levelCSV <= level) {
			if (levelCSV == level) {
				exp = int.Parse(CSVController.Instance.GetDataByRowAndCol(2, column+1, rowCSV));
				break;
			}
			rowCSV++;
			if (CSVController.Instance.GetDataByRowAndCol (2, column, rowCSV).CompareTo (string.Empty) == 0) {
				break;
			}
			levelCSV = int.Parse(CSVController.Instance.GetDataByRowAndCol(2, column, rowCSV));
		}
		return exp;

	}

	/// <summary>
	/// Static, unlike the other lookups; it reads the exp column for the type at the fixed index
	/// 31.
	/// </summary>
	public static int getMaxExp(AbilityType type){
		int column;
		switch (type) {
		case AbilityType.Ability_Performance:
			column = 2;
			break;
		case AbilityType.Ability_Stamina:
			column = 5;
			break;
		default:
			column = 9;
			break;
		}
		return int.Parse(CSVController.Instance.GetDataByRowAndCol(2, column+1, 31));
	}
	
}
