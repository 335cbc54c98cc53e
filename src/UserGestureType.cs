/// <summary>
/// The gesture a touch was read as, or NoSwip.
/// </summary>
public enum UserGestureType
{
	Tap,
	Long,
	SwipUp,
	SwipDown,
	SwipLeft,
	SwipRight,
	NoSwip
}
