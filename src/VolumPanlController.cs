/*
 * Manages the volume dialog. Two sliders hold the bgm and sound levels, hold-to-repeat buttons
 * step the bgm slider, and confirm saves both values to AudioSourceController and PlayerPrefs.
 * Moving the bgm slider changes the global bgm source at once through setVolumeVaule.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class VolumPanlController : MonoBehaviour {

	public Slider volumSlider;
	public Slider voiceSlider;
	public float speed = 0.1f;
	public float timeSpeed = 0.1f;

	private bool isPressed;

	public AudioSource audiosource;
	public AudioSource bgmSource;

	public Image backImage;

	public void desPressStart(){
		isPressed = true;
		// Stopping running coroutines first keeps only one stepping loop alive when presses
		// overlap.
		StopAllCoroutines ();
		StartCoroutine (longPress(-speed));
	}

	public void desPressStop(){
		isPressed = false;
	}

	public void incPressStart(){
		isPressed = true;
		StopAllCoroutines ();
		StartCoroutine (longPress(speed));
	}

	public void incPressStop() {
		isPressed = false;
	}

	public void ConfirmBtn(){
		AudioSourceController.Instance.totalVolume = volumSlider.value;
		audiosource.volume = volumSlider.value;
		audiosource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName ("se20_Button Tap"));
		PlayerPrefs.SetFloat ("totalVolume",volumSlider.value);
		PlayerPrefs.SetFloat ("soundVolume",voiceSlider.value);
		AudioSourceController.Instance.soundVolume = voiceSlider.value;
		GetComponent<Animator> ().SetTrigger ("close");
		backImage.enabled = false;
	}

	/// <summary>
	/// The bgm source is found by tag here, replacing any value assigned in the inspector.
	/// </summary>
	void Awake(){
		bgmSource = GameObject.FindGameObjectWithTag ("GlobalAudio").GetComponent<AudioSource>();
	}

	//开启界面
	public void OpenPanel(){
		backImage.enabled = true;
		audiosource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName("se22_Pop-up"));
		GetComponent<Animator> ().SetTrigger ("open");
	}

	//设置音量
	public void setVolumeVaule(){
		bgmSource.volume = volumSlider.value;
	}

	// Use this for initialization
	void Start () {
		audiosource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource>();
		volumSlider.value = AudioSourceController.Instance.totalVolume;
		voiceSlider.value = AudioSourceController.Instance.soundVolume;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Adds step every timeSpeed seconds until a Stop call clears isPressed. With the defaults that
	/// is 0.1 per 0.1 s, about one unit per second, and the Slider clamps the value to its range.
	/// Only volumSlider is stepped here.
	/// </summary>
	private IEnumerator longPress (float step){
		while (isPressed) {
			volumSlider.value += step;
			yield return new WaitForSeconds (timeSpeed);
		}
	}
}
