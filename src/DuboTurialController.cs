/*
 * Opens and closes a panel with Animator triggers, playing a tap or cancel sound and toggling an
 * Image that stays enabled while the panel is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuboTurialController : MonoBehaviour {

	public Animator anima;
	public Image image;
	private AudioSource audiosource;
	// Use this for initialization
	void Start () {
		// Both panel methods use this source, so they must not run before Start.
		audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
	}


	// Update is called once per frame
	void Update () {
	
	}


	public void openPanel(){
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		image.enabled = true;
		anima.SetTrigger ("open");

	}

	public void closePanel(){
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se21_Cancel"));
		image.enabled = false;
		anima.SetTrigger ("close");
	}
}
