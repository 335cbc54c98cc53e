/*
 * Flies the max-combo label along a four-point Bezier path to a fixed local point in one second
 * while scaling it to 1.2. When the time is up, Remove cancels both tweens, stops the star
 * particles and has TapGetLayer fade in its tap stage. SetMoveText shows counts above 999 as "~".
 */
using UnityEngine;
using UnityEngine.UI;


public class MoveMaxCombo : MonoBehaviour {

    public TapGetLayer tapLayer;
    public ParticleSystem star;
    Vector3 startPoint;
    Vector3 endPoint;
    Vector3 p1;
    Vector3 p2;
    LTDescr moveId;
    LTDescr scaleId;
    public Text text;

	// Use this for initialization
	void Start () {
	
	}

    public void SetMoveText(int count) {
        if (count > 999){
            text.text = "~";
        }else{
            text.text = count.ToString();
        }
    }

    public void StartMove() {
        startPoint = new Vector3(425, 639, 0);
        endPoint = new Vector3(-18, 219, 0);
        p1 = new Vector3(135, 850, 0);
        p2 = new Vector3(288, 850, 0);
        float time = 1f;

        LTBezierPath path = new LTBezierPath(new Vector3[] { startPoint, p1, p2, endPoint});

        moveId = LeanTween.moveLocal(gameObject, path, time).setEase(LeanTweenType.easeOutSine);

        scaleId = LeanTween.scale(gameObject, new Vector3(1.2f, 1.2f, 1.2f), time);

        LeanTween.delayedCall(time, Remove);
    }

    void Remove() {
        LeanTween.cancel(moveId.uniqueId);
        LeanTween.cancel(scaleId.uniqueId);
        star.Stop();
        tapLayer.StartFadeIn();
    }
}
