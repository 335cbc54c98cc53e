/*
 * Drives the tutorial overlay. NextStep advances the HelpController dialogue, and CloseHelp ends
 * the guide, marks it as seen in PlayerPrefs and hides the canvas.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GuideCanvasController : MonoBehaviour
{
	public Button pauseBtn;
	private AudioSource audiosource;

	public void NextStep ()
	{
		// Taps advance the dialogue only while isduihua is set; otherwise they are ignored.
		if (HelpController.Instance.isduihua) {
			HelpController.Instance.HelpNum += 1;
			Debug.Log ("n" + HelpController.Instance.HelpNum);
			HelpController.getInstance ().Next ();
		} else {
		}
	}

	public void CloseHelp ()
	{
		audiosource.PlayOneShot (BgmController.Instance.GetDefaultBgmByName ("se21_Cancel"));
		PlayerPrefs.SetInt ("guided",1);
		// In the play scene, isInGuide is cleared one second after closing, while the pause button
		// becomes usable at once. In any other scene it is cleared immediately.
		if (SceneManager.GetActiveScene().name=="GamePlayScene") {
			HelpController.Instance.toPlay = true;
			// Run on the pause button: hiding this object below would stop the wait.
			pauseBtn.StartCoroutine (waitToPlay ());
			pauseBtn.interactable = true;
		} else {
			HelpController.Instance.isInGuide=false;
		}
		this.gameObject.SetActive (false);
	}
	IEnumerator waitToPlay(){
		yield return new WaitForSeconds (1f);
		HelpController.Instance.isInGuide = false;

	}

	// Use this for initialization
	void Start ()
	{
		audiosource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
