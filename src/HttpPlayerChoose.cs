/*
 * A selectable hero portrait in the hero-choosing list. Assigning HttpHeroModel starts a download
 * of the portrait from HeroShortUrl and, on success, shows it with the hero's level. setNormalPic
 * and setSelectedPic swap the highlight frame. HitHero plays a tap sound and sends the hero to the
 * GameChooseHeroController tagged HeroTag.
 */
using UnityEngine;
using System.Collections;

public class HttpPlayerChoose : MonoBehaviour {

    private HttpHeroModel httpHeroModel;
    private GameChooseHeroController gchc;
    public UnityEngine.UI.Image HeroPic, selectedPic;
    public UnityEngine.Sprite selectedSprite, normalSprite;
    public HttpHeroModel HttpHeroModel{
        get { return httpHeroModel; }
        set { 
            httpHeroModel = value; 
            // A download starts on every assignment, so the object must be active.
            StartCoroutine(LoadHero());
        }
    }
    public UnityEngine.UI.Text level;

    private AudioSource audiosource;
    private AudioClip okclip;
    void Start()
    {
        // HitHero needs Start to have run, because this is where the controller and the sound are
        // found.
        gchc = GameObject.FindGameObjectWithTag("HeroTag").GetComponent<GameChooseHeroController>();
        audiosource = Camera.main.GetComponent<AudioSource>();
        audiosource.volume = AudioSourceController.Instance.totalVolume;
        okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
    public void setNormalPic()
    {
        selectedPic.sprite = normalSprite;
    }
    public void setSelectedPic()
    {
        selectedPic.sprite = selectedSprite;
    }

    public void HitHero()
    {
        audiosource.PlayOneShot(okclip);
        gchc.SendMessage("HitHero", httpHeroModel);
    }

    IEnumerator LoadHero()
    {
        Debug.Log(httpHeroModel.HeroShortUrl);
        WWW www = new WWW(httpHeroModel.HeroShortUrl);
        yield return www;
        // A failed download is only logged, and the portrait and level text stay unchanged.
        if (www.error != null) Debug.Log(www.error.ToString());
        else
        {
            Texture2D texture = www.texture;
            Sprite tempSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            
            HeroPic.color = Color.white;
            HeroPic.sprite = tempSprite;
            level.text = "Lv." + httpHeroModel.HeroLevel.ToString();
        }
        www.Dispose();
    }
}
