using UnityEngine;

/// <summary>
/// The small game played while the resources download: count is the gems collected, kept as "FirstGame".
/// </summary>
public class FirstGameController : MonoBehaviour {
	public int count;
}
