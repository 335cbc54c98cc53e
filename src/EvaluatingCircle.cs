using UnityEngine;

/// <summary>
/// The judging circle at the end of the rail; it pulses when the player touches.
/// </summary>
public class EvaluatingCircle : MonoBehaviour
{
	public void Touch()
	{
		GetComponent<Animator>().SetTrigger("touch");
	}
}
