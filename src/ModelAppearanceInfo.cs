/*
 * Checks a given time against two lists of song times: whether an appearance time lies less than
 * 0.1 seconds ahead, whether one lies less than 3 seconds ahead, and whether a motion time was
 * reached less than 0.1 seconds ago.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ModelAppearanceInfo : MonoBehaviour
{
    public List<float> appearanceTimes;
    public List<float> motionTimes;

    public bool ShouldNewModelAppeare(float time) {
        // Both bounds are strict: with an appearance at 10.0, time 9.95 gives true, while time
        // 10.0 gives false.
        var retAppearanceTimes = appearanceTimes.Where(retTime => { return (retTime - time) > 0 && (retTime - time < 0.1) ; });
        return retAppearanceTimes.Count() > 0;
    }
    
    public bool CanModelExit(float time) {
        var retAppearanceTimes = appearanceTimes.Where(retTime => { return (retTime - time) > 0 && (retTime - time < 3.0f) ; });
        return retAppearanceTimes.Count() > 0;
    }

    public bool ShouldModelChangeMotion(float time) {
        // The window looks backwards: with a motion at 5.0, any time from 5.0 up to just under 5.1
        // gives true.
        var retMotionTimes = motionTimes.Where(retTime => { return time >= retTime && (time - retTime < 0.1) ; });
        return retMotionTimes.Count() > 0;
    }

}
