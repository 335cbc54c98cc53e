/*
 * A Unity component with no members of its own.
 */
using UnityEngine;

public class DebugLoadRhythmManager : MonoBehaviour {
}
