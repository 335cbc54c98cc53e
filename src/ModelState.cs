/// <summary>
/// Three model states; an unset field of this type holds ModelStay.
/// </summary>
public enum ModelState
{
	ModelStay,
	ModelExit,
	ModelAppear
}
