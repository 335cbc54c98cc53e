using UnityEngine;

/// <summary>
/// The home screen's character level panel; GameHomeLayer only holds it.
/// </summary>
public class CharacterLevelController : MonoBehaviour {
}
