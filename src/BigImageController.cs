using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// Shows a music's large picture full-screen and caches it on disk. WatchBigImage turns on the
/// overlay and loading indicator and starts LoadBigImage. LoadBigImage downloads the picture when
/// the URL stored in PlayerPrefs for that music id differs from the current one, and otherwise
/// reads the saved file. Either way the sprite is fitted inside the canvas and opened through the
/// Animator. On failure an error popup offers RetryLoadImage, which dismisses the viewer.
/// </summary>
public class BigImageController : MonoBehaviour {
	public Image bigImage;
	public PopUpController popupController;
	// Use this for initialization
	void Start () {
	
	}



	// Update is called once per frame
	void Update () {
	
	}

	public GameObject LoadingGb;

	/// <summary>
	/// Dismisses the viewer: it unsubscribes itself, stops loading, hides the overlay and
	/// indicator, makes the image transparent and closes the popup.
	/// </summary>
	private void RetryLoadImage(object sender, System.EventArgs e){
		popupController.retry -= RetryLoadImage;
		base.GetComponent<Image> ().enabled = false;

		StopAllCoroutines ();
		LoadingGb.SetActive(false);
		bigImage.color = new Color (1f, 1f, 1f, 0f);	
		popupController.CloseStatus ();
	}


	public void StopWatchImage(){
		StopAllCoroutines ();
		base.GetComponent<Image> ().enabled = false;
		LoadingGb.SetActive(false);
		// Resetting the opposite trigger keeps a pending open from firing after the close.
		bigImage.gameObject.GetComponent<Animator> ().ResetTrigger ("open");
		bigImage.gameObject.GetComponent<Animator> ().SetTrigger ("close");
	}

	public void WatchBigImage(MusicModel musicModel){
		base.GetComponent<Image> ().enabled = true;
		LoadingGb.SetActive(true);
		StartCoroutine(LoadBigImage(musicModel));
	}

	private IEnumerator LoadBigImage(MusicModel musicModel){
		// The stored value is the URL last saved to disk for this id, so a changed URL forces a
		// new download.
		if (PlayerPrefs.GetString ("musicBigPic" + musicModel.MusicId.ToString ()) != musicModel.MusicBigPicPath) {
			WWW www = new WWW(musicModel.MusicBigPicPath);
			yield return www;
			
			if (www.error != null) {
				UnityEngine.Debug.Log (www.error);
				www.Dispose ();
				popupController.SetErrorStatus ("downLoadImageError!");
				popupController.retry += RetryLoadImage;
			} else {
				LoadingGb.SetActive(false);
				
				Texture2D texture = www.texture;
				// The file is written before the URL is recorded, so the cache key only points at
				// a file that was written.
				File.WriteAllBytes ((Application.persistentDataPath + "/musicBigPic" + musicModel.MusicId + ".png"), www.bytes);
				PlayerPrefs.SetString("musicBigPic"+ musicModel.MusicId.ToString(), musicModel.MusicBigPicPath);
				Sprite sp = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
				bigImage.sprite = sp;

					Vector2 canvasSize = GameObject.Find("Canvas").gameObject.GetComponent<RectTransform>().sizeDelta;
					Vector2 imageSize = sp.rect.size;

					// Fits the image inside the canvas using the smaller ratio. For example, a
					// 2000x1000 image on a 1080x1920 canvas gives 0.54 and 1.92, so it is drawn at
					// 1080x540.
					float scaleW = canvasSize.x/imageSize.x;
					float scaleH = canvasSize.y / imageSize.y;


					float scale = 0;
					if(scaleW > scaleH){
						scale = scaleH;
					}else{
						scale = scaleW;
					}
					bigImage.rectTransform.sizeDelta = imageSize * scale;

				bigImage.color = Color.white;

				bigImage.gameObject.GetComponent<Animator> ().ResetTrigger ("close");
				bigImage.gameObject.GetComponent<Animator> ().SetTrigger ("open");
				www.Dispose ();
			}
		} else {
			WWW www=new WWW("File:///"+Application.persistentDataPath + "/musicBigPic"+musicModel.MusicId+".png");

			yield return www;
			if (www.error != null) {
				Debug.Log (musicModel.MusicBigPicPath);
				Debug.Log (www.error.ToString());
				www.Dispose ();
				popupController.SetErrorStatus ("downLoadImageError!");
				popupController.retry += RetryLoadImage;
			} else {
				LoadingGb.SetActive(false);
				
				Texture2D texture = www.texture;
				Sprite sp = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
				bigImage.sprite = sp;

				Vector2 canvasSize = GameObject.Find("Canvas").gameObject.GetComponent<RectTransform>().sizeDelta;
				Vector2 imageSize = sp.rect.size;

				float scaleW = canvasSize.x/imageSize.x;
				float scaleH = canvasSize.y / imageSize.y;


				float scale = 0;
				if(scaleW > scaleH){
					scale = scaleH;
				}else{
					scale = scaleW;
				}
				bigImage.rectTransform.sizeDelta = imageSize * scale;
				
				
				
				bigImage.color = Color.white;
				
				bigImage.gameObject.GetComponent<Animator> ().ResetTrigger ("close");
				bigImage.gameObject.GetComponent<Animator> ().SetTrigger ("open");
				www.Dispose ();
			}
		}
	}





}
