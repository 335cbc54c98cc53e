/*
 * Shows the sequence of character models during play, timed by the song's audio time. Start fills
 * the lineup portraits and preloads the first model, and LoadModelAsset loads its bundle, places a
 * hidden copy and sets isLoadAsset. Each frame Update lets ModelAppear reveal that copy once no
 * model is shown. When an exit is allowed, Update moves to ModelExit, plays the change picture and
 * preloads the next model. A swipe or MustExitModel calls ExitModel, and the next model can only
 * appear after CleanModel clears model.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ModelsController : MonoBehaviour
{

    public GamePlayController gameController;
    public ModelAppearanceInfo appearanceInfo;
    public Image[] maskImage;
    public Image[] heroImage;
    public Image playHeroImage;
    public Image MusicImage;
    public GameObject nextModelPrefab;
    private GameObject nextModelanim;
    public ModelFactory modelFactory;
    public ModelController model;
    public ModelController nextModel;
    private ModelSelectController modelSelectController;
    public ParticleSystem cleanParticle;

    string bundleName = "heromodel";
    public GameObject modelAsset;

    /// <summary>
    /// Set to ModelStay by LoadModel and to ModelExit by Update, so Update's preload branch runs
    /// once per shown model.
    /// </summary>
    private ModelState modelState;
    /// <summary>
    /// Audio time of the last exit. It starts at 0, so no exit is allowed in the song's first 5
    /// seconds.
    /// </summary>
    private float exitTime;
    /// <summary>
    /// Lineup slot that NextModelPic unmasks next. It counts up and wraps to 0 after the last
    /// filled slot.
    /// </summary>
    private int modelNum;
    /// <summary>
    /// Set while ModelAppear is bringing in a model and cleared at the end of LoadModel.
    /// </summary>
    private bool isload;
    /// <summary>
    /// True once LoadModelAsset has a hidden copy ready. ModelAppear clears it when it uses that
    /// copy.
    /// </summary>
    private bool isLoadAsset;
    /// <summary>
    /// Blocks further motion changes until NextMotion clears it 3 seconds later.
    /// </summary>
    private bool isChangeMotion;

    /// <summary>
    /// Only left or right swipes count, and they must pass the same CanExitModel checks as an
    /// automatic exit, checked against the current audio time.
    /// </summary>
    public void SwipToChangeModel(float time, UserGestureType gesture)
    {
        float audioTime = gameController.GetAudioTime();
        if (gesture == UserGestureType.SwipLeft || gesture == UserGestureType.SwipRight)
        {
            if (CanExitModel(audioTime))
            {
                gameController.audioSource.PlayOneShot(BgmController.Instance.GetBgmByName("se11_Change"));
                ExitModel(time);
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        modelSelectController = ModelSelectController.Instance;

        // Every slot keeps its mask on, and a portrait is loaded only for a filled slot. maskImage
        // and heroImage need at least as many entries as Mtmodel.
        for (int i = 0; i < modelSelectController.Mtmodel.Length; i++)
        {
            if (modelSelectController.Mtmodel[i] != null)
            {
                maskImage[i].enabled = true;
                heroImage[i].enabled = true;
                StartCoroutine(LoadHeroShortPic(modelSelectController.Mtmodel[i].HeroID + 1, heroImage[i]));
            }
            else
            {
                maskImage[i].enabled = true;
                heroImage[i].enabled = false;
            }
        }

        StartCoroutine(LoadHeroShortPic((int)HeroSelectorController.Instance.getHeroType() + 1, playHeroImage));
        StartCoroutine(LoadMusicPic(MusicSelectorController.Instance.GetMusicId(), MusicImage));
        // Starts preloading the first model. ModelAppear shows it only once isLoadAsset is set.
        loadNextModel();

    }
    /// <summary>
    /// Reads a portrait PNG from persistentDataPath into a centred sprite. On error it only logs
    /// and leaves the image unchanged. The colour is reset to white so the sprite shows untinted.
    /// </summary>
    IEnumerator LoadHeroShortPic(int id, Image image)
    {
        WWW www = new WWW("File:///" + Application.persistentDataPath + "/DRARITECRescrouse/heroShortPic" + (id).ToString() + ".png");
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            Texture2D texture = www.texture;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            image.color = Color.white;
            image.sprite = sprite;

        }
        www.Dispose();
    }

    /// <summary>
    /// On success, spawns the change animation under the main camera with the hero picture as its
    /// avatar, and animDeactive removes it 2.5 seconds later.
    /// </summary>
    IEnumerator LoadHeroAnimatorPic(int id)
    {
        WWW www = new WWW("File:///" + Application.persistentDataPath + "/DRARITECRescrouse/heroPic" + (id).ToString() + ".png");
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
            nextModelanim = Instantiate(nextModelPrefab);
            nextModelanim.transform.parent = Camera.main.transform;
            nextModelanim.GetComponent<ChangeAnim>().avatar.sprite = sprite;
            nextModelanim.GetComponent<ChangeAnim>().anim.SetTrigger("start");
            Invoke("animDeactive", 2.5f);

        }
    }

    void animDeactive()
    {
        Destroy(nextModelanim);

    }

    /// <summary>
    /// Loads like LoadHeroShortPic, but leaves the image colour as it is.
    /// </summary>
    IEnumerator LoadMusicPic(int id, Image image)
    {
        // Music pictures are read directly from persistentDataPath, not from the DRARITECRescrouse
        // folder.
        WWW www = new WWW("File:///" + Application.persistentDataPath + "/musicPic" + (id).ToString() + ".png");
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            Texture2D texture = www.texture;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            image.sprite = sprite;
        }
        www.Dispose();
    }
    // Update is called once per frame
    void Update()
    {
        // Appearing, motion changes and exits are all timed on the song's audio time, not on
        // Time.time.
        float time = gameController.GetAudioTime();

        ModelAppear(time);
        ModelChangeMotion(time);
        // The ModelStay check makes this run once per model. It marks the exit phase, shows the
        // current model's change picture and starts loading the next model, so it is ready when
        // ModelAppear needs it.
        if (CanExitModel(time) && modelState==ModelState.ModelStay)
        {
            modelState = ModelState.ModelExit;

            CharacterType id = ModelSelectController.Instance.GetCurrentModel();
            StartCoroutine(LoadHeroAnimatorPic((int)id+1));
            loadNextModel();

        }


        // Unlike a swipe, this exit also needs appearanceInfo to call for a new model.
        if (MustExitModel(time))
        {

            ExitModel(time);

        }
    }

    /// <summary>
    /// Reveals the preloaded model when none is shown, at time 0 or more than 0.5 s after the last
    /// exit, and only when a copy is ready. Example: with an exit at 30.0 s and the asset ready,
    /// the model appears on the first frame after 30.5 s.
    /// </summary>
    void ModelAppear(float time)
    {
        if (model == null)
        {
            if (time == 0 || time - exitTime > 0.5)
            {
                if (!isload && isLoadAsset)
                {
                    isload = true;
                    // Cleared here so the following model waits for its own preload.
                    isLoadAsset = false;
                    CharacterType id = ModelSelectController.Instance.GetCurrentModel();
                    Debug.Log(id.ToString() + "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    NextModelPic();
                    LoadModel(id, time);
                }

            }
        }
    }
    /// <summary>
    /// Start and Update's exit branch are the only callers, so one preload is started per model.
    /// </summary>
    void loadNextModel()
    {
        CharacterType id = ModelSelectController.Instance.GetNextModel();
        StartCoroutine(LoadModelAsset(id));
    }

    /// <summary>
    /// Moves the lineup highlight by turning off the mask of slot modelNum and turning earlier
    /// slots' masks back on. With three models, calls unmask slots 0, 1 and 2. On the fourth call
    /// modelNum 3 resets to 0 and slots 1 and 2 are masked again. Two models cycle 0 and 1. With
    /// one model, slot 0 stays unmasked and modelNum does not move.
    /// </summary>
    void NextModelPic()
    {
        if (modelSelectController.Mtmodel[2] != null)
        {
            if (modelNum == 3)
            {
                modelNum = 0;
                maskImage[1].enabled = true;
                maskImage[2].enabled = true;
            }
            if (modelNum - 1 >= 0)
            {
                maskImage[modelNum - 1].enabled = true;
            }
            if (modelNum - 2 >= 0)
            {
                maskImage[modelNum - 2].enabled = true;
            }
            maskImage[modelNum].enabled = false;
            modelNum++;
        }
        else if (modelSelectController.Mtmodel[1] != null)
        {
            if (modelNum == 2)
            {
                modelNum = 0;
                maskImage[1].enabled = true;
            }
            if (modelNum - 1 >= 0)
            {
                maskImage[modelNum - 1].enabled = true;
            }
            maskImage[modelNum].enabled = false;
            modelNum++;

        }
        else
        {
            maskImage[modelNum].enabled = false;
        }

    }

    /// <summary>
    /// Loads the character's bundle, named by the lower-cased asset name plus "model". It prepares
    /// a hidden scene copy for LoadModel and only then sets isLoadAsset.
    /// </summary>
    IEnumerator LoadModelAsset(CharacterType id)
    {
        string name = string.Empty;
        switch (id)
        {
            case CharacterType.Chara_deng:
                name = "Akari";
                break;
            case CharacterType.Chara_zun:
                name = "Mikoto";
                break;
            case CharacterType.Chara_hairen:
                name = "Kaito";
                break;
            case CharacterType.Chara_yunyin:
                name = "Shion";
                break;
            case CharacterType.Chara_guanggui:
                name = "Koki";
                break;
            case CharacterType.Chara_baosheng:
                name = "Hosho";
                break;
        }

        GameObject modelObj = null;

        AssetBundleCreateRequest createRequest = AssetBundle.LoadFromFileAsync(Application.persistentDataPath + "/DRARITECRescrouse/" + name.ToLower() + "model");
        yield return createRequest;

        AssetBundle bundle = createRequest.assetBundle;
        yield return bundle;

        AssetBundleRequest request = bundle.LoadAllAssetsAsync();
        yield return request;
        // modelObj ends as the last asset cast to GameObject, so the model must be the bundle's
        // last asset.
        for (int i = 0; i < request.allAssets.Length; i++)
        {

            modelObj = request.allAssets[i] as GameObject;

            yield return modelObj;
        }

        nextModel = modelObj.GetComponent<ModelController>();


        // The instance, not the prefab, is what gets shown. It is parented to this object.
        modelAsset = Instantiate(nextModel.gameObject);
        modelAsset.transform.parent = transform;

        // Each character gets its own world position, and all use scale 2.2.
        switch (id)
        {
            case CharacterType.Chara_deng:
                modelAsset.transform.position = new Vector3(0.0f, -0.29f, 0.0f);
                modelAsset.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
                break;
            case CharacterType.Chara_zun:
                modelAsset.transform.position = new Vector3(0.37f, -1.33f, 0.0f);
                modelAsset.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
                break;
            case CharacterType.Chara_hairen:
                modelAsset.transform.position = new Vector3(-0.15f, -0.36f, 0.0f);
                modelAsset.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
                break;
            case CharacterType.Chara_yunyin:
                modelAsset.transform.position = new Vector3(0.0f, -0.43f, 0.0f);
                modelAsset.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
                break;
            case CharacterType.Chara_guanggui:
                modelAsset.transform.position = new Vector3(-0.11f, -0.85f, 0.0f);
                modelAsset.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
                break;
            case CharacterType.Chara_baosheng:
                modelAsset.transform.position = new Vector3(0.48f, 0.13f, 0f);
                modelAsset.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
                break;
        }


        // Re-read from the instance so nextModel points at the scene copy rather than the prefab.
        nextModel = modelAsset.GetComponent<ModelController>();
        // Gives the model a reference back to this controller.
        nextModel.modelsController = this;
        // Kept hidden until LoadModel activates it.
        modelAsset.SetActive(false);


        // Set only after all setup is done, so ModelAppear never shows a half-prepared model.
        isLoadAsset = true;

        // Unload(false) keeps the instantiated copy, and UnloadUnusedAssets then frees what
        // nothing references.
        bundle.Unload(false);
        Resources.UnloadUnusedAssets();

    }

    /// <summary>
    /// Turns the prepared copy into the current model, fades it in, records its appearance time for
    /// scoring and tells the game controller. ModelStay re-enables Update's exit branch.
    /// </summary>
    void LoadModel(CharacterType id, float time)
    {
        modelAsset.SetActive(true);

        model = nextModel;
        ModelFadeIn();
        model.appearanceTime = time;
        gameController.NewModelAppearing(time, model.modelId);
        isload = false;

        modelState = ModelState.ModelStay;
    }

    /// <summary>
    /// Sets every SpriteRenderer under the model's parent to alpha 0, then tweens each back to 1
    /// over 0.5 s.
    /// </summary>
    void ModelFadeIn()
    {
        SpriteRenderer[] render = model.transform.parent.GetComponentsInChildren<SpriteRenderer>();
        if (render != null)
        {
            for (int i = 0; i < render.Length; i++)
            {
                Color tempcolor = render[i].color;
                tempcolor.a = 0;
                render[i].color = tempcolor;
                LeanTween.alpha(render[i].gameObject, 1.0f, 0.5f);
            }
        }
    }


    /// <summary>
    /// Changes motion once when appearanceInfo says so, using the score since the model appeared.
    /// NextMotion re-arms it after 3 s, so changes come at most every 3 s.
    /// </summary>
    void ModelChangeMotion(float time)
    {
        if (model != null && appearanceInfo.ShouldModelChangeMotion(time))
        {
            if (!isChangeMotion)
            {
                isChangeMotion = true;
                float score = gameController.GetModelScore(model.appearanceTime, model.modelId);
                model.ChangeMotion(time, score);
                Invoke("NextMotion", 3);
            }

        }
    }

    void NextMotion()
    {
        isChangeMotion = false;
    }

    /// <summary>
    /// Passes the same appearance-based score to TakingOff.
    /// </summary>
    void ModelTakeOffClothes(float time)
    {
        if (model != null)
        {
            float score = gameController.GetModelScore(model.appearanceTime, model.modelId);
            model.TakingOff(time, score);
        }
    }

    /// <summary>
    /// Undresses with the current audio time but stores the caller's time as exitTime, which starts
    /// the 0.5 s appear delay and the 5 s exit lockout. The clean particle stops after 1.5 s.
    /// </summary>
    void ExitModel(float time)
    {
        float audioTime = gameController.GetAudioTime();
        ModelTakeOffClothes(audioTime);
        exitTime = time;
        model.Exit();
        cleanParticle.Play();
        Invoke("StopCleanParticle", 1.5f);
    }

    /// <summary>
    /// Clearing model lets ModelAppear bring in the next one.
    /// </summary>
    public void CleanModel()
    {
        model = null;
    }

    void StopCleanParticle()
    {

        cleanParticle.Stop();
    }
    /// <summary>
    /// Needs a shown model, more than 5 s since the last exit and appearanceInfo's permission.
    /// Example: with exitTime 30, no exit happens until after 35.
    /// </summary>
    bool CanExitModel(float time)
    {
        return (model != null) && (time - exitTime > 5) && appearanceInfo.CanModelExit(time);
    }

    /// <summary>
    /// Requires CanExitModel's conditions plus appearanceInfo asking for a new model.
    /// </summary>
    bool MustExitModel(float time)
    {
        return (model != null) && (time - exitTime > 5) && appearanceInfo.CanModelExit(time) && appearanceInfo.ShouldNewModelAppeare(time);
    }
}
