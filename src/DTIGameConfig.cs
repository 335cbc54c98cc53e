/// <summary>
/// The message strings shown by the loading, options and web view screens.
/// </summary>
public class DTIGameConfig {
	public const string forceToUpdate = "新しいバージョンがあります。ストアから更新してください。";
	public const string downloadFileError = "ファイルのダウンロードに失敗しました。";
	public const string loadFileError = "ファイルの読み込みに失敗しました。";
	public const string notExist = "が見つかりません。";
	public const string mailTitle = "お問い合わせ";
	public const string nameFormat = "1～8文字で入力してください";
	public const string nameFormatError = "使えない文字が含まれています";
	public const string nameRepeated = "この名前は使われています";
	public const string webviewNotFound = "ページを開けませんでした。";
	public const string defaultName = "プレイヤー";
}
