/*
 * Runs the shop screen, switching between a hero panel and a purchase panel, buying diamond points
 * over HTTP, and linking to other scenes and web pages. Start plays the shop bgm and opens the
 * purchase panel directly when a PlayerPrefs flag is set. A purchase stores the requested count
 * and posts it with the member id. On success it adds the count to the player's gems, refreshes
 * the level bar and logs Google Analytics events. On failure it shows the error and subscribes a
 * retry that resends the same request.
 */
using UnityEngine;
using System.Collections.Generic;
using MaterialUI;
using System;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopPanelController : MonoBehaviour {
	public Sprite heroShopSprite;
	public Sprite heroShopSpriteHL;
	public Sprite innerShop;
	public Sprite innerShopHL;
	public Image heroShopPanelImage;
    public Image innerShopPanelImage;
	public GameObject HeroPanel;
    public GameObject innerShopPanel;

	/// <summary>
	/// Body of the last purchase request, kept so RetryBoutghtPoints can resend it unchanged.
	/// </summary>
	private Dictionary<string,string> dic;
    public PopUpController popController;
    public UpdateLevelBar updateLevelBar;
	public HttpHandle hp;

    private AudioSource audioSource;
    private AudioClip okclip;

    /// <summary>
    /// Count from the last BoutghtPoints call. It is read when the response arrives, because the
    /// callback only receives the response text.
    /// </summary>
    private int addpoints;

    private UseWithCodeSceneManager webviewControl;

    /// <summary>
    /// The web pages opened by zijinfa and tedingshang are resolved against this server root.
    /// </summary>
    private string baseUrl = HttpHandle.serverRoot;

	// Use this for initialization
	void Start () {
		// The null callback means nothing waits for the shop bgm to finish loading.
		StartCoroutine(BgmController.Instance.Load("File:///" + Application.persistentDataPath + "/AudioBgm/shopscenebgm", null));
        audioSource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource>();
        audioSource.volume = AudioSourceController.Instance.totalVolume;
        okclip = BgmController.Instance.GetDefaultBgmByName ("se20_Button Tap");

        webviewControl = GetComponent<UseWithCodeSceneManager>();

        // The flag defaults to -1 when absent and only 1 opens the purchase tab. Deleting the key
        // afterwards makes it apply to a single visit.
        if (PlayerPrefs.GetInt("istoshop", -1) == 1)
        {
            //相当于点击了内购界面转跳按钮
            heroShopPanelImage.color = new Color(1, 1, 1,0.5f);
            innerShopPanelImage.color = Color.white;
            innerShopPanel.SetActive(true);
            PlayerPrefs.DeleteKey("istoshop");
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
	public void GoHeroShop(){
        audioSource.PlayOneShot(okclip);
		// The active tab is drawn opaque white and the other at half alpha. GotoInnerShop and
		// Start apply the mirrored colors.
		heroShopPanelImage.color = Color.white;
        innerShopPanelImage.color = new Color(1,1,1,0.5f);
		HeroPanel.SetActive (true);
        innerShopPanel.SetActive(false);
	}

    /// <summary>
    /// Only calls openClickImage and shows the loading popup; CloseShop closes the popup again.
    /// </summary>
    public void InnerShop()
    {
        audioSource.PlayOneShot(okclip);
        popController.openClickImage();
        popController.SetLoadingStatus();
    }

    public void CloseShop()
    {
        popController.CloseStatus();
    }

    public void GotoInnerShop()
    {
        audioSource.PlayOneShot(okclip);
        heroShopPanelImage.color = new Color(1, 1, 1, 0.5f);
        innerShopPanelImage.color = Color.white;

        HeroPanel.SetActive(false);
        innerShopPanel.SetActive(true);
    }

	public void BoutghtPoints(int count){
        // closeClickImage undoes the openClickImage call made by InnerShop before the request
        // starts.
        popController.closeClickImage();
		audioSource.PlayOneShot (okclip);
        addpoints = count;
		dic=new Dictionary<string, string>();
		dic.Add ("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		dic.Add ("count",count.ToString());
		hp.HTTPPost (hp.BuyDiamond (), dic, BoughtPointsFinished);
        popController.SetLoadingStatus();
	}

	/// <summary>
	/// Uses the same success test as the other requests: the body must contain "status" and parse
	/// with status "True". Otherwise the message or the raw body is shown.
	/// </summary>
	private void BoughtPointsFinished(string mContent){
		if (mContent.Contains ("status")) {
			JsonData jd = JsonMapper.ToObject (mContent);
			if (jd ["status"].ToString () == "True"){
                popController.retry -= RetryBoutghtPoints;
                audioSource.PlayOneShot (BgmController.Instance.GetBgmByName("se23_Shop"));
				// 背包中钻石数量增加
				popController.CloseStatus();
				Player player = PlayerController.Instance.getPlayer ();
				// Gems are raised locally by the requested count, not by a value read from the
				// response.
				player.setBaoshi (PlayerController.Instance.getPlayer ().getBaoshi () + addpoints);
				updateLevelBar.UpdateBar ();
                //付费相关统计
                int price;
                // Maps the bought count to a price metric. For example, 1200 gives 330 and 6500
                // gives 550, while any count not listed gives 660.
                switch (addpoints)
                {
                    case 100:
                        price = 110;
                        break;
                    case 550:
                        price = 220;
                        break;
                    case 1200:
                        price = 330;
                        break;
                    case 2800:
                        price = 440;
                        break;
                    case 6500:
                        price = 550;
                        break;
                    default:
                        price = 660;
                        break;
                }
                // Each successful purchase logs two events: custom metric 2 carries the price and
                // metric 3 the diamond count.
                GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder().
                                                         SetEventCategory("課金統計").
                                                         SetEventAction("課金統計").
                                                         SetCustomMetric(2, price.ToString()));
                GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder().
                                                         SetEventCategory("アイテム").
                                                         SetEventAction("DRARITEC_diamond").
                                                         SetCustomMetric(3, addpoints.ToString()));
                // IsRecharge 0 marks a player without a previous purchase. It is set to 1 locally,
                // so metric 1 is logged only once per player object.
                if (player.IsRecharge == 0)
                {
                    //首充
                    player.IsRecharge = 1;
                    GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder().
                                                             SetEventCategory("課金統計").
                                                             SetEventAction("課金統計").
                                                             SetCustomMetric(1, "1"));
                }
			}else{
				popController.SetErrorStatus (jd ["data"]["msg"].ToString ());
                popController.retry += RetryBoutghtPoints;
			}
		}else{
			popController.SetErrorStatus (mContent);
            popController.retry += RetryBoutghtPoints;
		}
	}

    private void RetryBoutghtPoints(object sender, System.EventArgs e)
    {
        // Removed before resending so one failure leaves a single subscription; a new failure adds
        // it back.
        popController.retry -= RetryBoutghtPoints;
        hp.HTTPPost(hp.BuyDiamond(), dic, BoughtPointsFinished);
        popController.SetLoadingStatus();
    }

	public void GoToHome () {
        audioSource.PlayOneShot (okclip);
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_Home));
	}

	public void GoToItem () {
        audioSource.PlayOneShot (okclip);
        // preScene is set to Shop before the item scene loads.
        GameItemSceneController.preScene = SceneType.SceneType_Shop;
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_ItemScene));
	}

	public void GoNiudan() {
	    audioSource.PlayOneShot (okclip);
        GamplingController.preScene = SceneType.SceneType_Shop;
		GameEnvironment.Instance.SceneManager.LoadScreen (SceneName.SceneNameWithType (SceneType.SceneType_NiuDan));
	}

    /// <summary>
    /// Opens baseUrl plus zjj.html through the attached UseWithCodeSceneManager; tedingshang does
    /// the same with tds.html.
    /// </summary>
    public void zijinfa()
    {
        audioSource.PlayOneShot(okclip);
        webviewControl.OpenButtonClicked(baseUrl + "zjj.html");
    }

    public void tedingshang()
    {
        audioSource.PlayOneShot(okclip);
        webviewControl.OpenButtonClicked(baseUrl + "tds.html");
    }
}
