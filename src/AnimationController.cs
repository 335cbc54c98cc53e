/*
 * Lets a caller remove the whole GameObject this component sits on.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {

	public void DestrySelf()
	{
		Destroy(this.gameObject);
	}
}
