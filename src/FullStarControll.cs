using UnityEngine;

/// <summary>
/// The burst of stars when the hero's skill starts; it hides itself when done.
/// </summary>
public class FullStarControll : MonoBehaviour
{
	public void startFull()
	{
		GetComponent<Animator>().SetTrigger("full");
		Invoke("endFull", 1f);
	}

	void endFull()
	{
		gameObject.SetActive(false);
	}
}
