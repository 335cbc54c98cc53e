/// <summary>
/// Holds an integer id together with a name string.
/// </summary>
public struct NiuDanSturct
{
	public int id;
	public string name;
}
