using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// A message box with OK and Cancel: OK and Cancel close it and raise OKbtn / Cancelbtn; the box can also
/// open without its OK button, or be closed without a sound or an event.
/// </summary>
public class PopMessageController : MonoBehaviour {

	public Animator anim;
	public Text hintText;
	public Image backImage;
	public GameObject okButton;
	public AudioSource audiosource;

	public event EventHandler OKbtn;
	public event EventHandler Cancelbtn;

	public void SetHintText(string text){
		hintText.text = text;
	}

	/// <summary>
	/// Opens the box with its OK button; withSound plays the button tap.
	/// </summary>
	public void PopUpMessage(bool withSound){
		okButton.SetActive(true);
		open(withSound);
	}

	/// <summary>
	/// Opens the box without its OK button, so only Cancel closes it.
	/// </summary>
	public void PopUpMessageNoOk(bool withSound){
		okButton.SetActive(false);
		open(withSound);
	}

	private void open(bool withSound){
		if (withSound) {
			audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		}
		backImage.enabled = true;
		anim.SetTrigger("open");
	}

	private void close(){
		backImage.enabled = false;
		anim.SetTrigger("close");
	}

	public void OK(){
		close();
		if (OKbtn != null) {
			OKbtn(this, null);
		}
	}

	public void Cancel(){
		close();
		if (Cancelbtn != null) {
			Cancelbtn(this, null);
		}
	}

	/// <summary>
	/// Closes the box without a sound and without raising Cancelbtn.
	/// </summary>
	public void noEffectCancel(){
		close();
	}
}
