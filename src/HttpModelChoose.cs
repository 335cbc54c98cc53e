/*
 * A selectable tile for one model in a model-choosing list. Assigning HttpMtModel starts a
 * coroutine that downloads the model's picture from HeroShortUrl and, on success, shows it
 * together with the model's level. Tapping calls HitModel, which plays a tap sound and forwards
 * the model to the GameChooseModelController tagged HeroTag by SendMessage.
 */
using UnityEngine;
using System.Collections;

public class HttpModelChoose : MonoBehaviour {

    private HttpHeroModel httpMtModel;

    public HttpHeroModel HttpMtModel {
        get { return httpMtModel; }
        set { 
            httpMtModel = value; 
            // Each assignment starts a new download. Unity only starts coroutines on an active
            // GameObject.
            StartCoroutine(LoadModel());
        }
    }

    public UnityEngine.UI.Image ModelPic;
    public UnityEngine.UI.Text modelLevel;
    private GameChooseModelController gcmc;
    private AudioSource audiosource;
    private AudioClip okclip;
    void Start()
    {
        gcmc = GameObject.FindGameObjectWithTag("HeroTag").GetComponent<GameChooseModelController>();
        audiosource = Camera.main.GetComponent<AudioSource>();
        audiosource.volume = AudioSourceController.Instance.totalVolume;
        okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }

    public void HitModel() {
        audiosource.PlayOneShot(okclip);
        gcmc.SendMessage("HitModel", httpMtModel);
    }

    IEnumerator LoadModel()
    {
        WWW www = new WWW(httpMtModel.HeroShortUrl);
        yield return www;
        // On error the message is only logged, and the image keeps its earlier sprite and tint.
        if (www.error != null) Debug.Log(www.error.ToString());
        else
        {
            Texture2D texture = www.texture;
            Sprite tempSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            
            // The tint is set to white so the downloaded sprite shows with its own colors.
            ModelPic.color = Color.white;
            ModelPic.sprite = tempSprite;
            modelLevel.text = "Lv." + httpMtModel.HeroLevel.ToString();
        }
        www.Dispose();
    }
}
