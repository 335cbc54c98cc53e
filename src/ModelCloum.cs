/*
 * A row that shows one model's summary: picture, name, affection value, level, experience bar and
 * five counts. Assigning a non-null HttpMtModel starts LoadModel, which downloads the picture and
 * then fills every text field. HitModel and showDetails both register this row as the controller's
 * CurrentmodelCloum, and showDetails also opens the DetailPanel for the model.
 */
using UnityEngine;
using System.Collections;


public class ModelCloum : MonoBehaviour {
	
	
	private HttpHeroModel httpMtModel;

    private GameChooseModelController gcmc;

    public HttpHeroModel HttpMtModel
    {
		get { return httpMtModel; }
		set { 
			httpMtModel = value; 

			// Assigning null clears the model without starting a download.
			if (httpMtModel != null) {
				StartCoroutine(LoadModel());
			}
		}
	}

    public UnityEngine.UI.Image ModelPic;

    public UnityEngine.UI.Text ModelName,Qinmidu,ModelLevel;
    public UnityEngine.UI.Slider EXPSlider;
	public UnityEngine.UI.Text SCount,MCount,LCount,LLCount,ZCount;
	public DetailPanel detailPanel;

    private AudioSource audiosource;

    void Start()
    {
        gcmc = GameObject.FindGameObjectWithTag("HeroTag").GetComponent<GameChooseModelController>();
        // The button sound source is found by the GlobalBtnAudio tag.
        audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();

    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
    public void HitModel() {
        audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        gcmc.CurrentmodelCloum = this;
    }

    IEnumerator LoadModel()
    {
        WWW www = new WWW(httpMtModel.HeroShortUrl);
        yield return www;
        if (www.error != null) Debug.Log(www.error.ToString());
        else
        {
            Texture2D texture = www.texture;
            Sprite tempSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            ModelPic.sprite = tempSprite;
        }
        www.Dispose();
        // The text fields are filled after the download finishes, whether or not the picture
        // loaded.
        ModelName.text = httpMtModel.HeroName;
        Qinmidu.text = httpMtModel.HeroQinmidu.ToString();
        ModelLevel.text = "Lv." + httpMtModel.HeroLevel.ToString();
        // HeroLvHelper turns total experience and level into the slider's fill value.
        EXPSlider.value = HeroLvHelper.getLvPercent(httpMtModel.TotalExp, httpMtModel.HeroLevel);
		SCount.text = httpMtModel.Scount.ToString();
		MCount.text = httpMtModel.Mcount.ToString();
		LCount.text = httpMtModel.Lcount.ToString();
		LLCount.text = httpMtModel.Llcount.ToString();
		ZCount.text = httpMtModel.Zcount.ToString();
    }

    public void showDetails()
    {
        gcmc.CurrentmodelCloum = this;
        detailPanel.loadDetail(httpMtModel);
    }
}
