/*
 * Holds one player's account and game state in private fields behind plain accessors: mostly C#
 * properties, plus get/set method pairs for level, baoshi and cp. No accessor checks or converts
 * its value, so each field reads back exactly what was last stored. Only addBaoshi and addCp
 * change a value relative to its current one. Fields never set stay at zero or null.
 */
using System.Collections.Generic;

public class Player {

	private int level;
	private List<AbstractHero> heros;
	private int baoshi;
	private int cp;
	private string name;
	private int exp;
	private int memberId;
	/// <summary>
	/// Timestamp and duration fields are long while counters and flags are int; no unit conversion
	/// happens here.
	/// </summary>
	private long createDt;
	private long loginDt;
	private int isBlock;
	private string osVersion;
	private string osType;
	private int costs;
	private int characterId;
	private int stageId;
	private int recordStatus;
	private int trainCharacterId;
	private int trainCharacterExp;
	private int trainCharacterLv;
	private int trainExp;
	private int lastMusicId;
	private int lastMusicLevel;
	private long remainTime;
	private int bonusTimes;
	private long noBonusDt;
	private long noBonusTime;
	private int isRecharge;
	private long levelUpTime;
	private int gachaTimes;
	/// <summary>
	/// The six ItemModel fields are null until assigned through their properties.
	/// </summary>
	private ItemModel akariItemModel;
	private ItemModel mikotoItemModel;
	private ItemModel kaitoItemModel;
	private ItemModel shionItemModel;
	private ItemModel kokiItemModel;
	private ItemModel hoshoItemModel;

	public string Name {
		get { return name; }
		set { name = value; }
	}

	public int Exp {
		get { return exp; }
		set { exp = value; }
	}

	public int LastMusicId {
		get { return lastMusicId; }
		set { lastMusicId = value; }
	}

	public int LastMusicLevel {
		get { return lastMusicLevel; }
		set { lastMusicLevel = value; }
	}

	public int TrainCharacterId {
		get { return trainCharacterId; }
		set { trainCharacterId = value; }
	}

	public int TrainExp {
		get { return trainExp; }
		set { trainExp = value; }
	}

	public int TrainCharacterExp {
		get { return trainCharacterExp; }
		set { trainCharacterExp = value; }
	}

	public int TrainCharacterLv {
		get { return trainCharacterLv; }
		set { trainCharacterLv = value; }
	}

	public long RemainTime {
		get { return remainTime; }
		set { remainTime = value; }
	}

	public int RecordStatus {
		get { return recordStatus; }
		set { recordStatus = value; }
	}

	public int StageId {
		get { return stageId; }
		set { stageId = value; }
	}

	public int CharacterId {
		get { return characterId; }
		set { characterId = value; }
	}

	public int Costs {
		get { return costs; }
		set { costs = value; }
	}

	public string OsType {
		get { return osType; }
		set { osType = value; }
	}

	public string OsVersion {
		get { return osVersion; }
		set { osVersion = value; }
	}

	/// <summary>
	/// IsBlock and IsRecharge are plain ints; this class gives no meaning to their values.
	/// </summary>
	public int IsBlock {
		get { return isBlock; }
		set { isBlock = value; }
	}

	public long LoginDt {
		get { return loginDt; }
		set { loginDt = value; }
	}

	public long CreateDt {
		get { return createDt; }
		set { createDt = value; }
	}

	/// <summary>
	/// ConfirmQuit in the gameplay scene sends this value as the memberId form field.
	/// </summary>
	public int MemberId {
		get { return memberId; }
		set { memberId = value; }
	}

	public ItemModel AkariItemModel {
		get { return akariItemModel; }
		set { akariItemModel = value; }
	}

	public ItemModel MikotoItemModel {
		get { return mikotoItemModel; }
		set { mikotoItemModel = value; }
	}

	public ItemModel KaitoItemModel {
		get { return kaitoItemModel; }
		set { kaitoItemModel = value; }
	}

	public ItemModel ShionItemModel {
		get { return shionItemModel; }
		set { shionItemModel = value; }
	}

	public ItemModel KokiItemModel {
		get { return kokiItemModel; }
		set { kokiItemModel = value; }
	}

	public ItemModel HoshoItemModel {
		get { return hoshoItemModel; }
		set { hoshoItemModel = value; }
	}

	public int BonusTimes {
		get { return bonusTimes; }
		set { bonusTimes = value; }
	}

	public long NoBonusDt {
		get { return noBonusDt; }
		set { noBonusDt = value; }
	}

	public long NoBonusTime {
		get { return noBonusTime; }
		set { noBonusTime = value; }
	}

	public long LevelUpTime {
		get { return levelUpTime; }
		set { levelUpTime = value; }
	}

	public int GachaTimes {
		get { return gachaTimes; }
		set { gachaTimes = value; }
	}

	public int IsRecharge {
		get { return isRecharge; }
		set { isRecharge = value; }
	}

	/// <summary>
	/// Stored as given, with no range check.
	/// </summary>
	public void setLevel(int level) {
		this.level = level;
	}

	public int getLevel() {
		return level;
	}

	/// <summary>
	/// Overwrites baoshi outright, unlike addBaoshi, which adjusts it.
	/// </summary>
	public void setBaoshi(int baoshi) {
		this.baoshi = baoshi;
	}

	public int getBaoshi() {
		return baoshi;
	}

	public void setCp(int cp) {
		this.cp = cp;
	}

	public int getCp() {
		return cp;
	}

	/// <summary>
	/// Adds value to the current count, so a negative value subtracts with no floor: 5 plus -8
	/// leaves -3. In C#'s default unchecked context, a sum past int.MaxValue wraps to a negative
	/// number.
	/// </summary>
	public void addBaoshi(int value) {
		baoshi += value;
	}

	/// <summary>
	/// Works like addBaoshi for cp, with the same lack of bounds and the same wraparound.
	/// </summary>
	public void addCp(int value) {
		cp += value;
	}
}
