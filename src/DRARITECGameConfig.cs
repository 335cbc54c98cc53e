/// <summary>
/// The message strings shown by the song select and power-up screens.
/// </summary>
public class DRARITECGameConfig {
	public const string musicNotPlayed = "未プレイ";
	public const string preScore = "前回スコア";
	public const string performance = "パフォーマンス";
	public const string stamina = "スタミナ";
	public const string skill = "スキル";
	public const string zhuci = "が";
	public const string powerLevelup = "にレベルアップ！";
}
