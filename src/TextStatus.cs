/// <summary>
/// The four states a text entry can be reported in.
/// </summary>
public enum TextStatus {
	Normal,
	Inputing,
	FormatError,
	Repeated
}
