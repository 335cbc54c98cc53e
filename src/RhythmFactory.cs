/*
 * Turns rhythm data into note objects during play. CreateRhythm picks a prefab by gesture type and
 * gives the new component the shared game controller and the data. It then links the data back to
 * that component through parent. The new object is placed beside this factory under the same
 * parent.
 */
using UnityEngine;
using DRARITECFramework.Games;

public class RhythmFactory : MonoBehaviour {

    public GameObject longTapRhythm;
    public GameObject shortTapRhythm;
    public GameObject directionRhythm;

    public GamePlayController gameController;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// 创建节奏模块
    /// </summary>
    /// <param name="rhythm">节奏数据</param>
    public void CreateRhythm(RhythmEntity rhythm)
    {
        // Null data, like an unknown gesture type in the default case, creates nothing.
        if (rhythm == null)
        {
            return;
        }
        GameObject obj;
        switch (rhythm.type)
        {
            case UserGestureType.Long:
                obj = Instantiate(longTapRhythm);
                LongRhythm longRhythm = obj.GetComponent<LongRhythm>();
                longRhythm.gameController = gameController;
                longRhythm.SetRhythm(rhythm);
                // Back-reference from the data to the component that displays it.
                rhythm.parent = longRhythm;
                break;
            case UserGestureType.Tap:
                obj = Instantiate(shortTapRhythm);
                ShortRhythm shortRhythm = obj.GetComponent<ShortRhythm>();
                shortRhythm.gameController = gameController;
                shortRhythm.SetRhythm(rhythm);
                rhythm.parent = shortRhythm;
                break;
            // All four swipe directions share one prefab, and the direction stays in the rhythm
            // data passed to SetRhythm.
            case UserGestureType.SwipUp:
            case UserGestureType.SwipDown:
            case UserGestureType.SwipLeft:
            case UserGestureType.SwipRight:
                obj = Instantiate(directionRhythm);
                DirectionRhythm dreRhythm = obj.GetComponent<DirectionRhythm>();
                dreRhythm.gameController = gameController;
                dreRhythm.SetRhythm(rhythm);
                rhythm.parent = dreRhythm;
                break;
            default:
                return;
        }
        // The object becomes a sibling of the factory rather than a child. Its local position is
        // then set to (20, 0, 0) in that parent's space.
        obj.gameObject.transform.parent = this.gameObject.transform.parent;
        obj.gameObject.transform.localPosition = new Vector3(20, 0, 0);
    }
}
