/*
 * Shows a message popup and reports button presses through the okbtn and cancelbtn events, with
 * the OK button shown or hidden for each message.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class NormalPopMessageController : MonoBehaviour {

	public Animator anima;
	public Text messageText;
	public Image backImage;
	public AudioSource audiosource;
	private GameObject okButton;
	// Use this for initialization

	void Start () {
		
		audiosource=GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
		// Depends on the OK button sitting at child path 0, 1, 1 in the popup's hierarchy.
		okButton = transform.GetChild(0).GetChild(1).GetChild(1).gameObject;
		
	}


	// Update is called once per frame
	void Update () {
	
	}

	public event EventHandler okbtn;
	public event EventHandler cancelbtn;

	public void popUpMessage(String text){
		okButton.SetActive(true);
		backImage.enabled = true;
		messageText.text = text;
		anima.SetTrigger ("open");

	}

	public void popDownMessage(){
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se21_Cancel"));
		backImage.enabled = false;
		anima.SetTrigger("close");
	}
	/// <summary>
	/// Fires okbtn but leaves the popup open. Both OK handlers invoke okbtn without checking for
	/// subscribers, so one must be attached first; Cancel does check.
	/// </summary>
	public void GotoOKWithNoClose(){
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		okbtn(this, null);
	}

	public void OK(){
		backImage.enabled = false;
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		anima.SetTrigger("close");
		okbtn(this, null);
	}


	/// <summary>
	/// Same as popUpMessage, but with the OK button hidden.
	/// </summary>
	public void popUpMessageByNoOK(String text){
		okButton.SetActive(false);
		backImage.enabled = true;
		messageText.text = text;
		anima.SetTrigger ("open");
		
	}

	public void Cancel(){
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se21_Cancel"));
		anima.SetTrigger("close");
		backImage.enabled = false;
		if (cancelbtn != null)
			cancelbtn(this, null);
	}

}
