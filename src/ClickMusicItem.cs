/*
 * Turns one song row in a list into a selectable entry. Start is skipped for the object named
 * "Template". Otherwise it takes this row's MusicModel from the rank controller's list, using an
 * index parsed from the object's own name, and loads the song's cover picture into pic. When
 * clicked, changeSong plays the tap sound, passes the model to the rank controller through
 * SendMessage("ChangeMusic"), and loads the same picture into SongImage. A picture that cannot be
 * loaded is replaced by the controller's defaultPic.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class ClickMusicItem : MonoBehaviour {

    public Image pic;

    public Text itemLable;

    public GameRankController rankController;

    private MusicModel musicModel;

    private AudioSource audiosource;

    public Image SongImage;

    public MusicModel MusicModel
    {
        set
        {
            this.musicModel = value;
        }
        get
        {
            return this.musicModel;
        }
    }

    void Start()
    {
        if (this.gameObject.name != "Template")
        {
            audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
            // The object's name, "Item <index>: <song>", gives the index into musicModels.
            string index = this.gameObject.name.Substring(5, this.gameObject.name.IndexOf(':') - 5);
            // For "Item 12: Song", IndexOf(':') is 7, so Substring(5, 2) gives "12"; text that is
            // not a number makes int.Parse throw.
            musicModel = rankController.musicModels[int.Parse(index)];
            // The picture is found by musicModel.MusicId, so the model must be assigned before
            // this coroutine starts.
            StartCoroutine(LoadPic("123"));
            Debug.Log(index);
        }
    }

    public void changeSong()
    {
        // Until Start has assigned a model, clicks do nothing.
        if(musicModel!=null)
        {
            this.audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
            rankController.SendMessage("ChangeMusic", musicModel);
            StartCoroutine(LoadSongImage("123"));
        }
        
    }



    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator LoadSongImage(string path)
    {
        // The file path is persistentDataPath + "/musicPic" + MusicId + ".png", e.g.
        // ".../musicPic7.png" for MusicId 7.
        WWW www = new WWW("File:///" + Application.persistentDataPath + "/" + "musicPic" + musicModel.MusicId + ".png");
        yield return www;
        if (www.error != null)
        {
            SongImage.sprite = rankController.defaultPic;
        }
        else
        {
            Texture2D texture = www.texture;
            // The sprite covers the whole texture, with its pivot at the centre.
            SongImage.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        www.Dispose();
    }

    IEnumerator LoadPic(string path)
    {
        WWW www = new WWW("File:///" + Application.persistentDataPath + "/" + "musicPic" + musicModel.MusicId + ".png");
        yield return www;
        if (www.error != null)
        {
            pic.sprite = rankController.defaultPic;
        }
        else
        {
            Texture2D texture = www.texture;
            pic.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        www.Dispose();
    }
}
