/// <summary>
/// Five motion names for a model, numbered 0 to 4 in order.
/// </summary>
public enum ModelMotionType
{
	ikari,
	kime,
	kokoto,
	komari,
	magao
}
