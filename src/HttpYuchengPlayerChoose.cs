/*
 * A hero portrait used on the GameYuChengPanel screen. Assigning HttpHeroModel downloads the
 * portrait from HeroShortUrl and, on success, shows it with its level. The two pic methods swap
 * the selection frame, and HitHero plays a tap sound and sends the hero to the panel tagged
 * YuchengTag by SendMessage.
 */
using UnityEngine;
using System.Collections;

public class HttpYuchengPlayerChoose : MonoBehaviour {

    private HttpHeroModel httpHeroModel;
    private GameYuChengPanel yuchengPanel;
    public UnityEngine.UI.Image HeroPic, selectedPic;
    public UnityEngine.Sprite selectedSprite, normalSprite;
    public HttpHeroModel HttpHeroModel{
        get { return httpHeroModel; }
        set { 
            httpHeroModel = value; 
            // Each assignment starts a new download coroutine, which needs an active GameObject.
            StartCoroutine(LoadHero());
        }
    }
    public UnityEngine.UI.Text lvText;

    private AudioSource audiosource;
    private AudioClip okclip;
    void Start()
    {
        // The panel and sound are found here, so HitHero relies on Start having run.
        yuchengPanel = GameObject.FindGameObjectWithTag("YuchengTag").GetComponent<GameYuChengPanel>();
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
        yuchengPanel.SendMessage("HitHero", httpHeroModel);
    }

    IEnumerator LoadHero()
    {
        Debug.Log(httpHeroModel.HeroShortUrl);
        WWW www = new WWW(httpHeroModel.HeroShortUrl);
        yield return www;
        // On error the message is only logged, and the previous image and level text remain.
        if (www.error != null) Debug.Log(www.error.ToString());
        else
        {
            Texture2D texture = www.texture;
            Sprite tempSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            
            HeroPic.color = Color.white;
            HeroPic.sprite = tempSprite;
            lvText.text = "Lv." + httpHeroModel.HeroLevel.ToString();
        }
        www.Dispose();
    }
}
