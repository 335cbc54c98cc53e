/*
 * Base rhythm component holding its entity, with empty overridable hooks for end evaluation and
 * hold start and stop.
 */
using UnityEngine;

public class AbstractRhythm : MonoBehaviour {
	public RhythmEntity rhythm; 

	public virtual void UpdateEndEvaluate(RhythmEvaluate evaluation) {
	}
	public virtual void StartHoldDown() {
	}
	public virtual void StopHoldDown() {
	}
}
