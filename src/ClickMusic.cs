using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

/// <summary>
/// One row of the song list: shows the song's name, type and cover, and opens the song's detail panel when tapped.
/// The cover is kept in persistentDataPath as musicPic<id>.png (read by the other screens) and fetched again only
/// when the song's picture URL changes.
/// </summary>
public class ClickMusic : MonoBehaviour {

	private MusicModel musicModel;

	private AudioSource audiosource;

	public MusicModel MusicModel {
		get {
			return musicModel;
		}
		set {
			musicModel = value;
		}
	}

	void Start () {
		audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
	}

	public void setBtnSprite () {
		transform.Find("musicName").GetComponent<Text>().text = musicModel.MusicName;
		transform.Find("musicType").GetComponent<Text>().text = "[" + musicModel.MusicDes + "]";
		StartCoroutine(LoadPic());
	}

	IEnumerator LoadPic () {
		string file = Application.persistentDataPath + "/musicPic" + musicModel.MusicId + ".png";
		WWW www;
		if (PlayerPrefs.GetString("musicPic" + musicModel.MusicId) != musicModel.MusicPicPath) {
			www = new WWW(musicModel.MusicPicPath);
			yield return www;
			if (www.error != null) {
				Debug.Log(www.error);
				yield break;
			}
			File.WriteAllBytes(file, www.bytes);
			PlayerPrefs.SetString("musicPic" + musicModel.MusicId, musicModel.MusicPicPath);
		} else {
			www = new WWW("File:///" + file);
			yield return www;
			if (www.error != null) {
				Debug.Log(www.error);
				yield break;
			}
		}
		Texture2D texture = www.texture;
		GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		www.Dispose();
	}

	/// <summary>
	/// The row's button: the list controller swaps this row (named by its index) for the detail panel.
	/// </summary>
	public void SelectMusic () {
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		transform.parent.GetComponent<MusicSelecterController>().SelectId = gameObject.name;
	}
}
