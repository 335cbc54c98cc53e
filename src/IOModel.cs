/*
 * Turns EasyTouch gesture events into UserGestureInput calls on GamePlayController, plays tap and
 * flick sounds and runs the touch particles. OnGestrue moves a TouchState value, and Update reads
 * it with two timers to time the sounds. longTime measures how long a touch was held.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using MirzaBeig.ParticleSystems;
public class IOModel : MonoBehaviour {

	public AudioSource audioSource;
	public GamePlayController gamePlayController;
	public EvaluationController evaluationController;
	public GameObject particle;
	public ParticleSystems ps;
	public ParticleSystems touchps;
	public float longTime;
	private float startTime;
	private bool ishit;
	private float shotTime;
	private TouchState state;
	public float distanceFromCamera = 5f;

	private bool tapSound;


	// Use this for initialization
	void Start () {
		// Long taps start after 0.15 s, the same interval at which Update repeats the held-touch
		// sound.
		EasyTouch.instance.longTapTime = 0.15f;
	}
	
	// Update is called once per frame
	void Update () {
		this.startTime += Time.deltaTime;
		this.shotTime +=Time.deltaTime;
		// The tap sound waits 0.06 s, so a swipe, which moves the state out of TouchStart first,
		// gets only the flick sound.
		if (state == TouchState.TouchStart && startTime > 0.06f && !tapSound) {
			audioSource.PlayOneShot (gamePlayController.tapBgm);
			shotTime = 0;
			tapSound = true;
		}
		if (ishit) {
			longTime += Time.deltaTime;
		}
		// While held as a long tap, the sound repeats each time shotTime reaches 0.15 s, counted
		// from the last sound.
		if (shotTime >= 0.15f && state == TouchState.LongTapStart) {
			shotTime=0;
			audioSource.PlayOneShot(gamePlayController.tapBgm);
		}

	}

	void OnTap() {
		gamePlayController.UserGestureInput (UserGestureType.NoSwip, true);
	}

	void OnLongTap() {
		gamePlayController.UserGestureInput (UserGestureType.Long);
	}

	void LongTap(float time) {
		gamePlayController.UserGestureInput (UserGestureType.Long, time, true);
	}
	
	void OnSwipe(EasyTouch.SwipeDirection direction) {
		UserGestureType swipeType;
		switch (direction) {
		case EasyTouch.SwipeDirection.Up:
			swipeType = UserGestureType.SwipUp;
			break;
		case EasyTouch.SwipeDirection.Down:
			swipeType = UserGestureType.SwipDown;
			break;
		case EasyTouch.SwipeDirection.Left:
			swipeType = UserGestureType.SwipLeft;
			break;
		case EasyTouch.SwipeDirection.Right:
			swipeType = UserGestureType.SwipRight;
			break;
		default:
			// Any other direction maps to Tap and is not forwarded.
			swipeType = UserGestureType.Tap;
			break;
		}
		if (swipeType != UserGestureType.Tap) {
			gamePlayController.UserGestureInput (swipeType, true);
		}
		Debug.Log ("huadong");
	}



	public void OnGestrue(Gesture gesture) {
		switch (gesture.type) {
		case EasyTouch.EvtType.On_Swipe:
			if (state == TouchState.TouchStart) {
				state = TouchState.Swipe;
				audioSource.PlayOneShot (gamePlayController.FlickBgm);
			}
			break;
		case EasyTouch.EvtType.On_SwipeEnd:
			ps.stop ();
			Debug.Log ("Swipe");
			OnSwipe (gesture.swipe);
			break;
		case EasyTouch.EvtType.On_SimpleTap:
			ps.stop ();
			OnTap ();
			break;
		case EasyTouch.EvtType.On_DoubleTap:
			break;
		case EasyTouch.EvtType.On_TouchStart:
			// Every touch first reports a Long gesture with no duration, then resets the timers
			// and starts longTime counting.
			state = TouchState.TouchStart;
			startTime = 0;
			tapSound = false;
			ps.play ();
			touchps.play ();
			touchps.gameObject.GetComponent<Animator> ().SetTrigger ("touch");
			this.OnLongTap ();
			longTime = 0;
			ishit = true;
			break;
		case EasyTouch.EvtType.On_TouchUp:
			// Every release reports the held time, so a 0.4 s hold gives LongTap of about 0.4. It
			// then calls MissLong and LongTapEnd whatever the gesture was.
			ps.stop ();
			ishit = false;
			this.LongTap (longTime);
			evaluationController.MissLong();
			evaluationController.LongTapEnd ();
			state = TouchState.TouchEnd;
			Debug.Log ("On_LongTapEnd");
			break;
		case EasyTouch.EvtType.On_LongTapStart:
			// Entered only from TouchStart, so a swipe never turns into the repeating long-tap
			// sound.
			if (state == TouchState.TouchStart) {
				state = TouchState.LongTapStart;
			}
			break;
		case EasyTouch.EvtType.On_LongTapEnd:
			break;
		}
	}
}
