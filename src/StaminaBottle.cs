using System;
using UnityEngine;

/// <summary>
/// A stamina bottle on the stage. Touching it refills stamina; when it goes, the game controller
/// is told so that the next bottle can come.
/// </summary>
public class StaminaBottle : MonoBehaviour
{
	public Action deleteCallback;

	public void DestroyGameObject()
	{
		if (deleteCallback != null)
		{
			deleteCallback();
		}
		Destroy(gameObject);
	}
}
