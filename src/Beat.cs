/*
 * Moves a beat marker along x toward a target that shrinks with the time left before its beat, and
 * destroys it once that time has passed. Each frame, Update passes the beat time minus the audio
 * time to UpdateTransform, which starts the LeftMove coroutine to glide toward the target.
 */
using UnityEngine;
using System.Collections;

public class Beat : MonoBehaviour {

	private BeatEntity beat;
	public GamePlayController gameController;

	public GameObject trifle;

    private float moveTime;
	private bool istrans=false;
	private  float RhythmPosition;

	void Awake () { 
    }

	void Update () { 

		if (null != gameController) {

			float audioTime = gameController.GetAudioTime ();
			UpdateTransform (beat.time - audioTime);
		}	
    }



    /// <summary>
    /// Update reads beat once gameController is set, so this should be called first.
    /// </summary>
    public void SetBeat(BeatEntity beat)
    {
        if (beat == null)
        {
            Debug.Log("NULL");
            return;
        }

        this.beat = beat;
        trifle.SetActive(beat.onTrifle);

        GetComponent<SpriteRenderer>().enabled = !beat.onTrifle;
    }

    IEnumerator LeftMove() {

		Vector3 vel = Vector3.zero;
		// UpdateTransform keeps moving RhythmPosition while this runs, so the glide follows the
		// target.
		while (transform.localPosition.x != RhythmPosition)
        {
            moveTime += Time.deltaTime;
            GetComponent<Transform>().localPosition = Vector3.SmoothDamp(GetComponent<Transform>().localPosition, new Vector3(RhythmPosition, 0, 0), ref vel, 0.1f);
            yield return 1;
        }

        istrans = false; 
    }

    void UpdateTransform(float timeDeviation) {
        float startPoint = Persistent.GameSetting.GetRhythmEvaluatingCirclePosition (-4f);
        // For example, with speed 5 and 0.4 s left, the target is startPoint + 2, and at 0 s it is
        // startPoint.
        RhythmPosition = startPoint + Persistent.GameSetting.GetRhythmSpeed () * timeDeviation;
        if (Mathf.Abs (this.transform.localPosition.x - RhythmPosition) > 0.005f && istrans == false) {
            moveTime = 0f;
            istrans = true;
            StartCoroutine (LeftMove ());
        }

        if (timeDeviation < 0) {
            Destroy (this.gameObject);
        //note被删除点
        } 
	}
}
