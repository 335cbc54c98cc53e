/// <summary>
/// ConfigEntity picks CsvType when the name contains ".csv", else JsonType.
/// </summary>
public enum ConfigType {
	CsvType,
	JsonType
}
