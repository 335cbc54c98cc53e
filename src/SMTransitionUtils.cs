/*
 * Static helpers for transitions: turn elapsed time into progress from 0 to 1, optionally eased,
 * and turn relative or absolute sizes into clamped integers.
 */
using System;
using UnityEngine;

public class SMTransitionUtils {
	
	public static float SmoothProgress(float startOffset, float duration, float time) {
		return Mathf.SmoothStep (0f, 1f, Progress (startOffset, duration, time));
	}
	public static float Progress(float startOffset, float duration, float time) {
		// Example: offset 1, duration 2, time 2 gives 1/2 = 0.5. Any time after offset+duration
		// gives 1.
		return Mathf.Clamp(time - startOffset, 0, duration) / duration;
	}
	
	public static int ToAbsoluteSize(float value, int maxSize) {		
		// if this is a relative value, make absolute
		if(value <= 1) {
			value = maxSize * value;
		}
				
		// round down
		return (int)Mathf.Clamp( Mathf.Floor(value), 0, maxSize );
	}
}
