/*
 * Shows the player's heroes as a scrollable row of tiles, filled from a member character request,
 * and lets the player pick one to use on returning home. openCharacter posts the request, and
 * LoadData builds one tile per returned character, then shows the current hero through HitHero and
 * LoadHeroInfo. loadCharacter and updateHeroModels later swap fresh data into the existing tiles
 * without rebuilding them. Two ids run side by side: currentId and the saved prefs hold 1-based
 * server ids, while HeroID is that id minus one. DecideHero records a pending choice that
 * SubmitToHome commits and CancleTOHome drops, and all three wait for ShiftPage.downloaded, which
 * LoadData sets on a successful load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameChooseHeroController : MonoBehaviour
{
    /// <summary>
    /// Taken from the same GameObject in Awake; every request in this class goes through it.
    /// </summary>
    private HttpHandle hp;
    /// <summary>
    /// Rebuilt from each successful response; index i matches the tile at heroImageGB[i].
    /// </summary>
    private HttpHeroModel[] _httpHeroModels;
    /// <summary>
    /// Hero last passed to HitHero or matched to currentId in a refresh; DecideHero stores it as
    /// the pending choice and showDetails opens it.
    /// </summary>
    private HttpHeroModel currentHeroModel;

    public GameObject HeroImage;
    public RectTransform content;
    public Image HeroModelPic;
    public Text HeroName      ;
    public Text HeroQinmidu   ;
    public Text HeroLevel     ;
    public Slider EXPslider     ;
    public Text HeroSkillName ;
    public Text HeroSkillContext;
    public RectTransform contentRect;
    public RectTransform parentRect;
    public Button ModelSelecterBtn;
    public PopUpController popUpController;
    public PerformanceLayer performanceLayer;
    public Image switchToLeftImage;
    public Image switchToRightImage;
    /// <summary>
    /// Tile GameObjects created by LoadData in response order; the refresh paths write into them by
    /// index, so they rely on the response keeping the same count and order.
    /// </summary>
    public ArrayList heroImageGB;
    public Sprite decideSprite;
    public Sprite decidededSprite;
    public Image decideImage;
    public DetailPanel detailPanel;
    public GameChooseModelController chooseModelController;
    private int lastHero;
	/// <summary>
	/// 1-based character id of the hero being shown; HeroID values are this minus one, so id 3
	/// corresponds to HeroID 2.
	/// </summary>
	private int currentId;

    /// <summary>
    /// Request body is kept in a field so httpRetry can resend the last one built.
    /// </summary>
    private Dictionary<string, string> dic;
    private AudioSource audiosource;
    private AudioClip backclip;
    private AudioClip okclip;

    /// <summary>
    /// Replaces the model on each tile whose HeroID matches, by id rather than by position, and
    /// reloads the info panel if the shown hero is among the models. A model with no matching tile
    /// is only checked against currentId.
    /// </summary>
    public void updateHeroModels(HttpHeroModel[] models)
    {
        for (int i = 0; i < models.Length; i++)
        {
            foreach (GameObject obj in heroImageGB)
            {
                if (obj.GetComponent<HttpPlayerChoose>().HttpHeroModel.HeroID == models[i].HeroID)
                {
                    obj.GetComponent<HttpPlayerChoose>().HttpHeroModel = models[i];
                }
            }
            if (models[i].HeroID+1 == currentId)
            {
				StartCoroutine(LoadHeroInfo(models[i]));
            }
        }
    }

    /// <summary>
    /// Looks up the shared button audio source by tag, plus the cancel and tap clips; the button
    /// handlers below play these before checking anything else.
    /// </summary>
    void Awake()
    {
        hp = this.gameObject.GetComponent<HttpHandle>();
        audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
        audiosource.volume = AudioSourceController.Instance.totalVolume;
        backclip = BgmController.Instance.GetDefaultBgmByName("se21_Cancel");
        okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
    }
    // Use this for initialization
    void Start()
    {
        // Falls back to id 1 when no hero has been saved yet under currentHeroId.
        openCharacter(PlayerPrefs.GetInt("currentHeroId", 1));
    }
    /// <summary>
    /// Full load: the shown id is set first so LoadData can find its index, then the member id is
    /// posted and the response builds the tile row from scratch.
    /// </summary>
    public void openCharacter(int characterId)
    {
        currentId = characterId;
        dic = new Dictionary<string, string>();
        Player player = PlayerController.Instance.getPlayer();
        dic.Add("memberId", player.MemberId.ToString());
        hp.HTTPPost(hp.GetMemberCharacter(), dic, LoadData);
        popUpController.SetLoadingStatus();
    }
    /// <summary>
    /// Refresh of an already built row: currentId is left unchanged, so the refresh shows whichever
    /// hero is current, and the response goes to RefreshData, which writes into the existing tiles.
    /// </summary>
    public void loadCharacter(int characterId)
    {
        dic = new Dictionary<string, string>();
        Player player = PlayerController.Instance.getPlayer();
        dic.Add("memberId", player.MemberId.ToString());
        hp.HTTPPost(hp.GetMemberCharacter(), dic, RefreshData);
        popUpController.SetLoadingStatus();
        // A failed refresh reports through the same popup; the handler added here is taken off on
        // the next retry or on a successful load or refresh.
        popUpController.retry += httpRetry;
    }
    public void loadCurrentCharacter()
	{
		loadCharacter(currentId);	
	}

    /// <summary>
    /// Detaches itself so one retry uses up one subscription, then resends the saved body to
    /// LoadData, so a retry after a failed refresh still rebuilds the whole tile row.
    /// </summary>
    private void httpRetry(object sender, EventArgs e)
    {
        popUpController.retry -= httpRetry;
        hp.HTTPPost(hp.GetMemberCharacter(), dic, LoadData);
        popUpController.SetLoadingStatus();
    }
    /// <summary>
    /// Handles the full load. A reply without the text status is shown raw as the error, and a
    /// reply whose status is not True shows data.msg; both failure paths attach httpRetry so the
    /// popup's retry reissues the request.
    /// </summary>
    private void LoadData(string mContent)
    {
        if (mContent.Contains("status"))
        {
            JsonData jd = JsonMapper.ToObject(mContent);
            ArrayList skillModel = HeroSelectorController.Instance.heroSkillmodel;
            if (jd["status"].ToString() == "True")
            {
                popUpController.retry -= httpRetry;
                Debug.Log(mContent);
                JsonData data = jd["data"];
                Debug.Log(data.Count);
                _httpHeroModels = new HttpHeroModel[data.Count];
                int currentindex = 0;
                for (int i = 0; i < data.Count; i++)
                {
                    // Server ids are 1-based; HeroID and the skill table index are both id minus
                    // one, so character 1 reads heroSkillmodel[0].
                    _httpHeroModels[i] = new HttpHeroModel(int.Parse(data[i]["characterData"]["characterId"].ToString())-1,
                        data[i]["characterData"]["characterName"].ToString(),
                        int.Parse(data[i]["level"].ToString()),
                        int.Parse(data[i]["totalExp"].ToString()),
                        int.Parse(data[i]["exp"].ToString()),
                        ((HeroSkillModel)skillModel[int.Parse(data[i]["characterData"]["characterId"].ToString()) - 1]).SkillName,
						((HeroSkillModel)skillModel[int.Parse(data[i]["characterData"]["characterId"].ToString()) - 1]).SkillDes,
                        int.Parse(data[i]["skillLevel"].ToString()),
                        int.Parse(data[i]["performanceLevel"].ToString()),
                        int.Parse(data[i]["staminaLevel"].ToString()),
                        float.Parse(data[i]["skillExp"].ToString()),
                        float.Parse(data[i]["performanceExp"].ToString()),
                        float.Parse(data[i]["staminaExp"].ToString()),
                        int.Parse(data[i]["scount"].ToString()),
                        int.Parse(data[i]["mcount"].ToString()),
                        int.Parse(data[i]["lcount"].ToString()),
                        int.Parse(data[i]["llCount"].ToString()),
                        int.Parse(data[i]["zcount"].ToString())
                        );
                    // If no entry matches currentId, currentindex stays 0 and the first returned
                    // hero is shown.
                    if (int.Parse(data[i]["characterData"]["characterId"].ToString()) == currentId)
                    {
                        currentindex = i;
                    }

                }

                int len = _httpHeroModels.Length;
				// Width fits one 263-unit tile per hero plus a 13-unit margin; four heroes give 4
				// * 263 + 13 = 1065.
				content.sizeDelta = new Vector2(263 * len +13, 0);
				// Tiles from an earlier load, such as one repeated through httpRetry, are
				// destroyed before new ones are made.
				if (heroImageGB != null) foreach (GameObject old in heroImageGB) Destroy(old);
				heroImageGB = new ArrayList();
				float y; 
				// Rows of more than three tiles place them at a different vertical offset from
				// shorter rows.
				if(len>3){
					y = -7.5f;
				}else{
					y = -1f;
				}
                for (int i = 0; i < len; i++)
                {
                    GameObject obj = GameObject.Instantiate(HeroImage);
					obj.transform.parent = content;
					// Tile i sits at x = 138 + 263 * i, so the second tile is at 401, matching the
					// width step above.
					obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(138+ i* 263, y, 0);
					obj.transform.localScale = new Vector3(0.97416f, 0.97416f, 0.97416f);
                    obj.GetComponent<HttpPlayerChoose>().HttpHeroModel = _httpHeroModels[i];
					obj.name = ("Hero" + i);
					heroImageGB.Add(obj);
                }
				// Three or fewer tiles are treated as fitting without scrolling, so both arrows
				// are hidden.
				if(len<=3){
					switchToLeftImage.enabled = false;
					switchToRightImage.enabled = false;
				}
				// The global hero is seeded only when none is set; an existing one stays until
				// SubmitToHome replaces it.
				if (HeroSelectorController.Instance.heroModel == null)
				{
                    HeroSelectorController.Instance.heroModel = _httpHeroModels[currentindex];
                    HeroSelectorController.Instance.SetHero(_httpHeroModels[currentindex].HeroID);
				}
                HitHero(_httpHeroModels[currentindex]);
                // Opens the gate that DecideHero, SubmitToHome and CancleTOHome check before
                // acting.
                this.gameObject.GetComponent<ShiftPage>().downloaded = true;

                popUpController.CloseStatus();
            }
            else
            {

                popUpController.SetErrorStatus(jd["data"]["msg"].ToString());
                popUpController.retry += httpRetry;
                Debug.Log(mContent);
            }
        }
        else
        {

            popUpController.SetErrorStatus(mContent);
            popUpController.retry += httpRetry;
        }


    }
    /// <summary>
    /// Same parse as RefreshData, but it does not check the status value, detach the retry handler
    /// or touch the popup; a reply without the text status is ignored.
    /// </summary>
    public void RefreshUi(string mContent)
    {
        if (mContent.Contains("status"))
        {
            ArrayList skillModel = HeroSelectorController.Instance.heroSkillmodel;
            JsonData jd = JsonMapper.ToObject(mContent);
            JsonData data = jd["data"];
            Debug.Log(data.Count);
            _httpHeroModels = new HttpHeroModel[data.Count];
            for (int i = 0; i < data.Count; i++)
            {
                _httpHeroModels[i] = new HttpHeroModel(int.Parse(data[i]["characterData"]["characterId"].ToString()) - 1,
                    data[i]["characterData"]["characterName"].ToString(),
                    int.Parse(data[i]["level"].ToString()),
                    int.Parse(data[i]["totalExp"].ToString()),
                    int.Parse(data[i]["exp"].ToString()),
                    ((HeroSkillModel)skillModel[int.Parse(data[i]["characterData"]["characterId"].ToString()) - 1]).SkillName,
                    ((HeroSkillModel)skillModel[int.Parse(data[i]["characterData"]["characterId"].ToString()) - 1]).SkillDes,
                    int.Parse(data[i]["skillLevel"].ToString()),
                    int.Parse(data[i]["performanceLevel"].ToString()),
                    int.Parse(data[i]["staminaLevel"].ToString()),
                    float.Parse(data[i]["skillExp"].ToString()),
                    float.Parse(data[i]["performanceExp"].ToString()),
                    float.Parse(data[i]["staminaExp"].ToString()),
                    int.Parse(data[i]["scount"].ToString()),
                    int.Parse(data[i]["mcount"].ToString()),
                    int.Parse(data[i]["lcount"].ToString()),
                    int.Parse(data[i]["llCount"].ToString()),
                    int.Parse(data[i]["zcount"].ToString())

                    );
                
                // Only the hero matching currentId is reloaded into the info panel; other tiles
                // just receive their new data.
                if (int.Parse(data[i]["characterData"]["characterId"].ToString()) == currentId)
                {
                    currentHeroModel = _httpHeroModels[i];
                    StartCoroutine(LoadHeroInfo(_httpHeroModels[i]));
                }
                ((GameObject)heroImageGB[i]).GetComponent<HttpPlayerChoose>().HttpHeroModel = _httpHeroModels[i];

            }
        }

    }

    /// <summary>
    /// Response handler for loadCharacter. On success it updates models in place and closes the
    /// popup. On failure it shows the error but attaches no retry, because loadCharacter already
    /// attached httpRetry before sending.
    /// </summary>
    private void RefreshData(string mContent)
    {
        if (mContent.Contains("status"))
        {
            JsonData jd = JsonMapper.ToObject(mContent);
            ArrayList skillModel = HeroSelectorController.Instance.heroSkillmodel;
            if (jd["status"].ToString() == "True")
            {
                popUpController.retry -= httpRetry;
                Debug.Log(mContent);
                JsonData data = jd["data"];
                Debug.Log(data.Count);
                _httpHeroModels = new HttpHeroModel[data.Count];
                for (int i = 0; i < data.Count; i++)
                {
                    _httpHeroModels[i] = new HttpHeroModel(int.Parse(data[i]["characterData"]["characterId"].ToString())-1,
                        data[i]["characterData"]["characterName"].ToString(),
                        int.Parse(data[i]["level"].ToString()),
                        int.Parse(data[i]["totalExp"].ToString()),
                        int.Parse(data[i]["exp"].ToString()),
                        ((HeroSkillModel)skillModel[int.Parse(data[i]["characterData"]["characterId"].ToString()) - 1]).SkillName,
                        ((HeroSkillModel)skillModel[int.Parse(data[i]["characterData"]["characterId"].ToString()) - 1]).SkillDes,
                        int.Parse(data[i]["skillLevel"].ToString()),
                        int.Parse(data[i]["performanceLevel"].ToString()),
                        int.Parse(data[i]["staminaLevel"].ToString()),
                        float.Parse(data[i]["skillExp"].ToString()),
                        float.Parse(data[i]["performanceExp"].ToString()),
                        float.Parse(data[i]["staminaExp"].ToString()),
                        int.Parse(data[i]["scount"].ToString()),
                        int.Parse(data[i]["mcount"].ToString()),
                        int.Parse(data[i]["lcount"].ToString()),
                        int.Parse(data[i]["llCount"].ToString()),
                        int.Parse(data[i]["zcount"].ToString())
                        );
                    if (int.Parse(data[i]["characterData"]["characterId"].ToString()) == currentId)
                    {
                        currentHeroModel = _httpHeroModels[i];
                        StartCoroutine(LoadHeroInfo(_httpHeroModels[i]));
                    }
                    ((GameObject)heroImageGB[i]).GetComponent<HttpPlayerChoose>().HttpHeroModel = _httpHeroModels[i];
                }
                popUpController.CloseStatus();
            }
            else
            {

                popUpController.SetErrorStatus(jd["data"]["msg"].ToString());
                Debug.Log(mContent);
            }
        }
        else
        {

            popUpController.SetErrorStatus(mContent);
        }
    }

    /// <summary>
    /// Shows each arrow only while the row can still scroll that way; the Vector2 argument is not
    /// read.
    /// </summary>
    public void UpdateSwitchImage(Vector2 v)
    {
        if (contentRect.anchoredPosition3D.x >= 0)
        {
            switchToLeftImage.enabled = false;
        }
        else
        {
            switchToLeftImage.enabled = true;
        }
        // The right end is reached when x falls to minus the overflow, with one unit of slack;
        // with content 1065 wide and a parent 800 wide the arrow hides at x <= -264.
        if (contentRect.anchoredPosition3D.x <= -(contentRect.sizeDelta.x - parentRect.sizeDelta.x) + 1)
        {
            switchToRightImage.enabled = false;
        }
        else
        {
            switchToRightImage.enabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void HitHeroLoaded(object sender, System.EventArgs e)
    {

    }

    /// <summary>
    /// Shows a hero and makes it current. The decide button shows its decided sprite only if this
    /// hero is the one saved under currentHeroId.
    /// </summary>
    void HitHero(HttpHeroModel model)
    {
        if (PlayerPrefs.GetInt("currentHeroId", 1) == model.HeroID + 1)
        {
            this.decideImage.sprite = this.decidededSprite;
        }
        else
        {
            this.decideImage.sprite = this.decideSprite;
        }

        // The coroutine runs only up to its first yield here, so the currentId set at the end of
        // this method is already in place when the coroutine checks it after the download.
        StartCoroutine(LoadHeroInfo(model));
        currentHeroModel = model;

        // Highlights each tile with the same HeroID and resets every other one.
        foreach (GameObject obj in heroImageGB)
        {
            if(obj.GetComponent<HttpPlayerChoose>().HttpHeroModel.HeroID == currentHeroModel.HeroID){
                obj.GetComponent<HttpPlayerChoose>().setSelectedPic();
            }else{
                obj.GetComponent<HttpPlayerChoose>().setNormalPic();
            }
        }
        this.currentId = currentHeroModel.HeroID + 1;
    }

    /// <summary>
    /// Downloads the hero picture, then fills the info panel and performanceLayer from the model.
    /// If the download fails, the error is logged and the old picture stays, but the text fields
    /// are still updated.
    /// </summary>
    IEnumerator LoadHeroInfo(HttpHeroModel model)
    {
        WWW www = new WWW(model.HeroPicUrl);
        yield return www;
        // A hero tapped while this picture loaded is shown by its own request, not this one.
        if (model.HeroID + 1 != currentId) { www.Dispose(); yield break; }
        if (www.error != null)
        {
            Debug.Log(www.error.ToString());
        }
        else
        {
            Texture2D texture = www.texture;
            // Uses the whole texture with a centred pivot; the colour is set to white so the
            // sprite shows untinted.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            HeroModelPic.sprite = sprite;
            HeroModelPic.color = Color.white;
        }
        www.Dispose();

        this.HeroName.text = model.HeroName;
        this.HeroQinmidu.text = model.HeroQinmidu.ToString();
        this.HeroLevel.text = "Lv." + model.HeroLevel.ToString();
        this.EXPslider.value = HeroLvHelper.getLvPercent(model.TotalExp, model.HeroLevel);
        this.HeroSkillName.text = "『" + model.SkillName + "』";

        // Each X in the skill text is replaced with this hero's parameter, looked up by HeroID
        // cast to CharacterType.
        this.HeroSkillContext.text = model.SkillContext.Replace("X", JsonController.Instance.GetSkillParam((CharacterType)model.HeroID));

        // The float experience values are truncated to int for the training model.
        HttpTrainModel mtModel=new HttpTrainModel(model.HeroID, model.HeroLevel, model.CurrentEXP, (int)model.StaminaEXP, (int)model.SkillEXP, (int)model.PerformanceEXP, model.StaminaLevel, model.PerformanceLevel, model.SkillLevel);
        performanceLayer.setInitial(mtModel);
    }

    /// <summary>
    /// Marks the shown hero as the pending choice and saves its 1-based id under currentHeroId,
    /// which Start reads to reopen this hero and HitHero compares against. The sprite and sound
    /// change before the downloaded check, so they happen even when nothing is stored.
    /// </summary>
    public void DecideHero()
    {
        this.decideImage.sprite = this.decidededSprite;
        audiosource.PlayOneShot(okclip);
        if (!this.gameObject.GetComponent<ShiftPage>().downloaded)
        {
            return;
        }
        HeroSelectorController.Instance.currentheroModel = this.currentHeroModel;
        PlayerPrefs.SetInt("currentHeroId", (currentHeroModel.HeroID + 1));
    }

    /// <summary>
    /// Commits the pending choices and leaves for the home scene. A pending hero replaces heroModel
    /// and is saved under defaultHero; with none pending, the existing heroModel is applied again.
    /// </summary>
    public void SubmitToHome()
    {
        audiosource.PlayOneShot(okclip);
        if (!this.gameObject.GetComponent<ShiftPage>().downloaded)
        {
            return;
        }
        
        if (HeroSelectorController.Instance.currentheroModel != null)
        {
            HeroSelectorController.Instance.heroModel = HeroSelectorController.Instance.currentheroModel;
            PlayerPrefs.SetInt("defaultHero", HeroSelectorController.Instance.heroModel.HeroID + 1);
        }

        HeroSelectorController.Instance.SetHero(HeroSelectorController.Instance.heroModel.HeroID);
		// The model selection is committed only if its first slot was filled; the pending array is
		// then reset to three empty slots either way.
		if(ModelSelectController.Instance.CurrentMtmodel[0]!=null){
			ModelSelectController.Instance.Mtmodel = ModelSelectController.Instance.CurrentMtmodel;
		}
		ModelSelectController.Instance.refreshModel();
		ModelSelectController.Instance.CurrentMtmodel = new HttpHeroModel[3];
		HeroSelectorController.Instance.currentheroModel = null;
        GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
    }

    /// <summary>
    /// Applies the committed hero again, drops the pending hero and model choices without saving
    /// them, then goes home. A currentHeroId already written by DecideHero is not reverted.
    /// </summary>
    public void CancleTOHome()
    {
        audiosource.PlayOneShot(backclip);
        if (!this.gameObject.GetComponent<ShiftPage>().downloaded)
        {
            return;
        }
        HeroSelectorController.Instance.SetHero(HeroSelectorController.Instance.heroModel.HeroID);
		HeroSelectorController.Instance.currentheroModel = null;
		ModelSelectController.Instance.CurrentMtmodel = new HttpHeroModel[3];
        GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
    }

    public void showDetails()
    {
        // The hero last shown, whose id is currentId.
        detailPanel.loadDetail(currentHeroModel);
    }
}
