/// <summary>
/// One config file the server lists: its name, version and address; the name tells CSV from JSON.
/// </summary>
public class ConfigEntity {
	public string _name;
	public int _version;
	public string _url;
	public ConfigType _type;
	public bool _needUpdate;

	public ConfigEntity(string name, int version, string url, bool needUpdate) {
		_name = name;
		_version = version;
		_url = url;
		_needUpdate = needUpdate;
		_type = name.Contains(".csv") ? ConfigType.CsvType : ConfigType.JsonType;
	}
}
