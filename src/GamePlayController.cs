/*
 * Runs one rhythm-play session. Awake starts a coroutine that reads hero and table values, gets
 * the strategy and scene models from the GamePlayControllerFactory on the same object, then loads
 * the chart text and music from persistentDataPath, or takes them from serialized assets when no
 * music is selected. While isLoading is true, the time and note queries return 0, null or
 * NoEvaluate. After Play sets the status to playing, each gesture overload first checks for a
 * stamina bottle under the pointer, then spends or checks stamina and passes the gesture, with the
 * audio time, to the strategy model; Update ends the session through Stop when the audio stops. A
 * coroutine that ticks once a second spawns bottles on an interval tied to intimacy level, and the
 * skill gauge event loads the hero's skill animation from an asset bundle so StartSkill can show
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Expects a GamePlayControllerFactory on the same GameObject by Awake, and a HeroSkillController
/// by StartSkill. The singletons read in LoadBGMConfig are touched during Awake itself, because
/// StartCoroutine runs a coroutine up to its first yield before returning.
/// </summary>
public class GamePlayController : MonoBehaviour
{

	/// <summary>
	/// Replaced by the factory's data model once the chart text is in place; the note queries,
	/// evaluation and gesture handlers read heroDataModel and gameDataModel from it.
	/// </summary>
	[SerializeField]
	private GamePlayDataModel dataModel;

	/// <summary>
	/// Score, combo, stamina and skill gauge calls forward to this. LoadBGMConfig assigns it before
	/// its first yield, so it is set by the time Awake returns.
	/// </summary>
	private GamePlayingStrategy strategyModel;


	/// <summary>
	/// Assigned only when the audio load succeeds (or in the branch with no selected music). Its
	/// playing time is the clock for rhythms, beats, evaluation and input.
	/// </summary>
	private GamePlayAudioModel audioModel;

	private GamePlaySceneModel sceneModel;

	/// <summary>
	/// Update, CheckBottole and the gesture handlers act only while this is GameStatus.playing;
	/// Play, Pause, Stop and CancelPlay set it.
	/// </summary>
	public GameStatus gameStatus;

	private BPMModel bpmModel;

    public GameObject musicHeroBounsAnim;

    public GameObject StaminaBottle;

	public ModelsController modelController;

	public GameObject GameScene;

	public Slider StaminaSlider;

	public Slider SkillSlider;

	public GameObject fullStar;

	public AudioClip jiaochengclip;

	/// <summary>
	/// While true, Chara_zun and Chara_guanggui (per characterType) play without spending stamina;
	/// it is also passed on every strategyModel.UserInput call.
	/// </summary>
	[HideInInspector]
	public bool skillLaunched = false;

	/// <summary>
	/// True from the start of LoadBGMConfig until the chart and audio are both in place, or until a
	/// load error sends the player to Home.
	/// </summary>
	private bool isLoading = false;

	/// <summary>
	/// 当前音乐难度
	/// </summary>
	[SerializeField]
	public float targetLevel;

	public AudioSource audioSource;

	/// <summary>
	/// Only UpdateStamina, the longTime overload and the UserInput calls read this field.
	/// StartSkill and OnSkillPlus ask HeroSelectorController for the hero type instead.
	/// </summary>
	public CharacterType characterType = CharacterType.Chara_deng;

	public bool excellentStar;

	public Text skillText;

	public Text staminaText;

	public TextAsset jiaochengtext;

	private GameObject akariAnimation;

	private GameObject mikoAnimation;

	private GameObject katoAnimation;

	private GameObject shoinAnimation;

	private GameObject kokiAnimation;

	private GameObject hoshoAnimation;

	public GameObject staminaAnimation;

	public GameObject staminaStaticHeart;

	public Animator enerhyEmptyAnima;

	public Image staminaImage;

	public Sprite greenStamina;

	public Sprite yellowStamina;

	public Sprite greenProgress;

	public Sprite yellowProgress;

    public Transform GameLayer;

    public bool downLoadSkill = false;

	/// <summary>
	/// Stamina added per bottle pickup, read from a table in LoadBGMConfig; 0 until then.
	/// </summary>
	private int StaminaNum = 0;

	public GamePlayController()
	{
	}

	void Awake()
	{
        // With a selected music, this call returns at the first file request; without one, the
        // whole load finishes inside this call.
        StartCoroutine(LoadBGMConfig());
        // Every PlayOneShot site in this class copies the global volume again first, so later
        // volume changes reach the next effect.
        audioSource.volume = AudioSourceController.Instance.totalVolume;
	}



    /// <summary>
    /// Reads the target level and bottle interval from tables and wires the strategy model. It then
    /// loads the chart JSON and the audio clip in sequence. Either failure logs, clears isLoading
    /// and loads the Home scene without assigning audioModel.
    /// </summary>
    IEnumerator LoadBGMConfig()
    {

        isLoading = true;

        HeroSelectorController heroSelector = HeroSelectorController.Instance;

        int heroPerformanceLevel = heroSelector.heroModel.PerformanceLevel;

        // The table is indexed by HeroID + 2 and PerformanceLevel + 1; e.g. HeroID 3 at
        // PerformanceLevel 0 reads (12, 5, 1). The result is used as the index for the next
        // lookup.
        int targetLV = int.Parse(CSVController.Instance.GetDataByRowAndCol(12, heroSelector.heroModel.HeroID + 2, heroPerformanceLevel + 1).Trim());

        // Parsed with InvariantCulture, so a '.' decimal separator reads the same on any device
        // locale. The value is written back to the selected hero's Performance and passed as
        // targetLevel to every UserInput call.
        targetLevel = float.Parse(CSVController.Instance.GetDataByRowAndCol(29, 2, targetLV+1).Trim(), System.Globalization.CultureInfo.InvariantCulture);
        heroSelector.GetHero().heroDatas.Performance = targetLevel;
        GamePlayControllerFactory modelFactory = gameObject.GetComponent<GamePlayControllerFactory>();

        strategyModel = modelFactory.GetStrategyModel();

        StaminaNum = int.Parse(CSVController.Instance.GetDataByRowAndCol(4, 12, 2));

        sceneModel = modelFactory.GetSceneModel();

        int intimacyLevel = 0;

        // Falls back to 0 when the first model slot is empty; NewModelAppearing uses 1 as its
        // fallback instead.
        if (ModelSelectController.Instance.Mtmodel[0] != null)
        {
            intimacyLevel = ModelSelectController.Instance.Mtmodel[0].HeroQinmidu;
        }

        // The stored bonus applies only when lastMusicBonusId equals HeroID + 1. With no saved
        // keys, the default id 1 matches HeroID 0, which then gets the default multiplier 1.05.
        if (PlayerPrefs.GetInt("lastMusicBonusId", 1) == heroSelector.heroModel.HeroID + 1)
        {
            strategyModel.getHeroScoreStrategy().musicHeroBonus = PlayerPrefs.GetFloat("lastMusicBouns", 1.05f);
            musicHeroBounsAnim.SetActive(true);
        }

        // Playing seconds between bottles, counted by CheckBottole. NewModelAppearing recomputes
        // it for the model it is given.
        bottleInterval = float.Parse(CSVController.Instance.GetDataByRowAndCol(5, 3, intimacyLevel + 1), System.Globalization.CultureInfo.InvariantCulture);


        // Both slider ranges come from the strategy model, so the bars and the gauge logic share
        // one maximum.
        SkillSlider.maxValue = getSkillMax();


        StaminaSlider.maxValue = strategyModel.getheroStaminaStrategy().getStaminaMax();
        StaminaSlider.value = getStamina();

        // OnSkillPlus then runs on each skillplus event, refreshing the skill slider and text and
        // starting the animation load when the gauge is full.
        strategyModel.getHeroSkillStrategy().skillplus += OnSkillPlus;

        bgmController = BgmController.Instance;

        bgmController.DestroyBgm();


        // Started by string name. It loops for as long as this component runs coroutines, but it
        // counts only while playing.
        StartCoroutine("CheckBottole");

        // BgmLoaded is the callback for this load. Until it runs, the effect clip fields hold only
        // their Inspector values.
        StartCoroutine(bgmController.Load("File:///" + Application.persistentDataPath + "/AudioBgm/playscenebgm", BgmLoaded));

        // A null CurrentMusicModel takes the last branch, which uses the serialized jiaochengtext
        // and jiaochengclip and never yields.
        if (MusicSelectorController.Instance.CurrentMusicModel != null)
        {
            string path = string.Empty;

            // Picks the chart file by difficulty; e.g. Upper_level with MusicId 7 builds
            // fullHard7.json under persistentDataPath.
            switch (MusicSelectorController.Instance.getLevel())
            {
                case MusicLevel.Normal_level: path = "File:///" + Application.persistentDataPath + "/fullEasy" + MusicSelectorController.Instance.CurrentMusicModel.MusicId + ".json"; break;
                case MusicLevel.Middle_level: path = "File:///" + Application.persistentDataPath + "/fullNormal" + MusicSelectorController.Instance.CurrentMusicModel.MusicId + ".json"; break;
                case MusicLevel.Upper_level: path = "File:///" + Application.persistentDataPath + "/fullHard" + MusicSelectorController.Instance.CurrentMusicModel.MusicId + ".json"; break;
                case MusicLevel.Super_level: path = "File:///" + Application.persistentDataPath + "/fullSpecial" + MusicSelectorController.Instance.CurrentMusicModel.MusicId + ".json"; break;
                default: break;
            }

            // A file URL makes WWW read the local file. The coroutine resumes once the request is
            // done.
            WWW www = new WWW(path);

            yield return www;

            if (www.error != null)
            {
                Debug.Log(www.error + "~~~~~~~~~~~~~");
                www.Dispose();
                isLoading = false;
                GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(
                                     SceneType.SceneType_Home));
            }
            else
            {
                Debug.Log(www.error + "~~~~~~~~~~~~~");
                // The chart JSON is stored on the factory before the BPM and data models are
                // requested from it.
                modelFactory.rhythmInfoText = www.text;


                bpmModel = modelFactory.GetBPMModel();

                dataModel = modelFactory.GetDataModel();

                www.Dispose();


                // Levels below Upper_level use the easy audio file. All others use the full
                // track.
                if (MusicSelectorController.Instance.getLevel() < MusicLevel.Upper_level)
                {
                    path = "File:///" + Application.persistentDataPath + "/easymusic" + MusicSelectorController.Instance.CurrentMusicModel.MusicId + ".mp3";
                }
                else
                {
                    path = "File:///" + Application.persistentDataPath + "/full" + MusicSelectorController.Instance.CurrentMusicModel.MusicId + ".mp3";
                }


                // Reuses the www variable for the audio request; the chart request was disposed
                // just above.
                www = new WWW(path);


                yield return www;

                if (www.error != null)
                {
                    Debug.Log(www.error + "~~~~~~~~~~~~~");
                    isLoading = false;
                    GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(
                                     SceneType.SceneType_Home));
                }
                else
                {
                    // The clip goes onto the factory's audioModel before GetAudioModel is called.
                    // isLoading clears only after audioModel is assigned, so the time and note
                    // queries get a model as soon as they stop returning defaults.
                    modelFactory.audioModel.SetClip(www.GetAudioClip());

                    audioModel = modelFactory.GetAudioModel();
                    isLoading = false;
                }
                // Reached on both outcomes of the audio request.
                www.Dispose();
            }

        }
        else
        {
            // Same order as the file branch: chart text, then the BPM and data models, then clip
            // and audio model. All of it completes within Awake.
            modelFactory.rhythmInfoText = jiaochengtext.text;
            bpmModel = modelFactory.GetBPMModel();
            dataModel = modelFactory.GetDataModel();
            modelFactory.audioModel.SetClip(jiaochengclip);
            audioModel = modelFactory.GetAudioModel();
            isLoading = false;
        }
    }

    /// <summary>
    /// Each clip is looked up by name in bgmController. Of these, this class itself plays only
    /// healBgm, skillLaunchedBgm and strengthBgm.
    /// </summary>
    private void BgmLoaded()
    {
        healBgm = bgmController.GetBgmByName("se13_Heal Item");
        ModelChangeBgm = bgmController.GetBgmByName("se11_Change");
        tapBgm = bgmController.GetBgmByName("se09_Tap");
        skillLaunchedBgm = bgmController.GetBgmByName("se12_Skill");
        FlickBgm = bgmController.GetBgmByName("se10_Flick");
		strengthBgm = bgmController.GetBgmByName("se24_strength");
    }


    public GamePlayingStrategy getStrageModel()
    {
        return this.strategyModel;
    }

    /// <summary>
    /// dataModel is assigned in LoadBGMConfig only after the chart text is available.
    /// </summary>
    public double getHeroPerformance()
    {
        return this.dataModel.heroDataModel.Performance;
    }

    /// <summary>
    /// Loads the bundle numbered (int)type + 1; e.g. an enum value of 2 reads heroskillanimation3.
    /// It then instantiates that hero's skill prefab under GameLayer and keeps it in the hero's
    /// field for StartSkill.
    /// </summary>
    IEnumerator DownLoadSkillAnimation(CharacterType type)
    {
        AssetBundleCreateRequest createRequest = AssetBundle.LoadFromFileAsync(Application.persistentDataPath + "/DTIRescrouse/heroskillanimation" + ((int)type + 1));
        yield return createRequest;
        this.skillAssetBundle = createRequest.assetBundle;

        // Yielding an object that is not a yield instruction makes the coroutine wait one frame
        // before the prefab is loaded.
        yield return this.skillAssetBundle;

        switch (type)
        {
            case CharacterType.Chara_deng:

                akariAnimation = GameObject.Instantiate(this.skillAssetBundle.LoadAsset("skill_akari") as GameObject);
                // Assigning parent keeps the world position, so the anchored position and local
                // scale are set explicitly right after.
                akariAnimation.transform.parent = GameLayer;
                // Chara_deng and Chara_baosheng sit at the layer origin; the other four heroes are
                // placed 180 units lower.
                akariAnimation.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);
                akariAnimation.transform.localScale = new Vector3(1f, 1f, 1f);
                break;

            case CharacterType.Chara_zun:
                mikoAnimation = GameObject.Instantiate(skillAssetBundle.LoadAsset("skill_mikoto") as GameObject);
                mikoAnimation.transform.parent = GameLayer;
                mikoAnimation.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -180f, 0f);
				mikoAnimation.transform.localScale = new Vector3(1f, 1f, 1f);
			break;

            case CharacterType.Chara_hairen:
                katoAnimation = GameObject.Instantiate(skillAssetBundle.LoadAsset("skill_kaito") as GameObject);
                katoAnimation.transform.parent = GameLayer;
                katoAnimation.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -180f, 0f);
                katoAnimation.transform.localScale = new Vector3(1f, 1f, 1f);
                break;

            case CharacterType.Chara_yunyin:
                shoinAnimation = GameObject.Instantiate(skillAssetBundle.LoadAsset("skill_shion") as GameObject);
                shoinAnimation.transform.parent = GameLayer;
                shoinAnimation.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -180f, 0f);
                shoinAnimation.transform.localScale = new Vector3(1f, 1f, 1f);
                break;

            case CharacterType.Chara_guanggui:
                kokiAnimation = GameObject.Instantiate(skillAssetBundle.LoadAsset("skill_koki") as GameObject);
                kokiAnimation.transform.parent = GameLayer;
                kokiAnimation.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -180f, 0f);
                kokiAnimation.transform.localScale = new Vector3(1f, 1f, 1f);
                break;

            case CharacterType.Chara_baosheng:
                hoshoAnimation = GameObject.Instantiate(skillAssetBundle.LoadAsset("skill_hosho") as GameObject);
                hoshoAnimation.transform.parent = GameLayer;
                hoshoAnimation.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, 0f);
                hoshoAnimation.transform.localScale = new Vector3(1f, 1f, 1f);
                break;
        }
        // Unload(false) releases the bundle but keeps the instance and the assets it loaded. A
        // later load for the same hero opens the bundle again and replaces the field with a new
        // instance.
        skillAssetBundle.Unload(false);
    }

    /// <summary>
    /// Activates the animation field that DownLoadSkillAnimation filled, so that load must have
    /// finished for the current hero type first. That load starts when OnSkillPlus sees a full
    /// gauge.
    /// </summary>
    public void StartSkill()
    {

        GetComponent<HeroSkillController>().OnLaunchSkill();

        fullStar.SetActive(true);
        fullStar.GetComponent<FullStarControll>().startFull();

        switch (HeroSelectorController.Instance.getHeroType())
        {
            case CharacterType.Chara_deng:
                skillTextAnimator.SetTrigger("akari");
                akariAnimation.SetActive(true);
                break;
            case CharacterType.Chara_zun:
                skillTextAnimator.SetTrigger("mikoto");
                mikoAnimation.SetActive(true);
                break;
            case CharacterType.Chara_hairen:
                skillTextAnimator.SetTrigger("kaito");
                katoAnimation.SetActive(true);
                break;
            case CharacterType.Chara_yunyin:
                skillTextAnimator.SetTrigger("shion");
                shoinAnimation.SetActive(true);
                break;
            case CharacterType.Chara_guanggui:
                skillTextAnimator.SetTrigger("koki");
                kokiAnimation.SetActive(true);
                break;
            case CharacterType.Chara_baosheng:
                skillTextAnimator.SetTrigger("hosho");
                hoshoAnimation.SetActive(true);
                break;
        }

        // The volume is reread before the skill sound so the global setting applies to this shot.
        audioSource.volume = AudioSourceController.Instance.totalVolume;
        audioSource.PlayOneShot(this.skillLaunchedBgm);

        // ActionOnPic is hidden once the skill has started.
        GetComponent<HeroSkillController>().ActionOnPic.SetActive(false);
    }

    private void OnSkillPlus(object sender, EventArgs e)
    {
        SkillSlider.value = getSkillGauge();

        skillText.text = getSkillGauge().ToString();

        // Loads the skill animation once, when the gauge is full. downLoadSkill keeps it from
        // loading again on every later increment.
        if (getSkillGauge() >= getSkillMax() && !downLoadSkill)
        {
            StartCoroutine(DownLoadSkillAnimation(HeroSelectorController.Instance.getHeroType()));
            downLoadSkill = true;
        }

        // The reset compares against a fixed 100, not getSkillMax(). Once the gauge is below 100,
        // the next full gauge starts another load.
        if (getSkillGauge() < 100)
        {
            downLoadSkill = false;
        }
    }

    /// <summary>
    /// Ticks once a second. While playing and with no bottle present, playTime grows by 1, and a
    /// bottle spawns once it reaches bottleInterval. With bottleInterval 20, the bottle appears on
    /// the 20th playing second after the previous one was picked up; a pause or a bottle on screen
    /// freezes the count.
    /// </summary>
    private IEnumerator CheckBottole()
    {
        while (true)
        {
            if (gameStatus == GameStatus.playing)
            {
                if (isBottleExist == false)
                {
                    playTime++;

                    if (playTime >= bottleInterval)
                    {
                        SpawnBottle();
                    }

                }
            }

            Debug.Log("PlayTime:" + playTime + " totalTime:" + bottleInterval);

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// LoadBGMConfig replaces this default before it starts CheckBottole.
    /// </summary>
    float bottleInterval = 2;

    /// <summary>
    /// Ends the session when playback stops on its own; Stop then runs the score and experience
    /// checks. It calls audioModel, so the status must not become playing before loading has
    /// assigned it.
    /// </summary>
    void Update()
    {
        if (gameStatus == GameStatus.playing)
        {
            if (!audioModel.IsPlaying())
            {
                gameStatus = GameStatus.Over;
                this.Stop();
            }
        }
    }

    /// <summary>
    /// Status and playback start in the same call, so Update never sees playing with audio that has
    /// not been started yet.
    /// </summary>
    public void Play()
    {
        gameStatus = GameStatus.playing;
        audioModel.Play();
    }

    /// <summary>
    /// Same bottle pickup as the gesture overloads, except it neither updates StaminaSlider nor
    /// sets hitbottle.
    /// </summary>
    void ClickBottle()
    {
        RaycastHit hit;

        // Casts from the main camera through the pointer, up to 15 units, against the "bottle"
        // layer only; the tag check then confirms the collider.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 15, LayerMask.GetMask("bottle")))
        {
            if (hit.collider.gameObject.tag == "bottle")
            {
                strategyModel.addStamina(StaminaNum);
                enerhyEmptyAnima.SetBool("hasenergy", true);
                // The colour follows stamina against the integer half of the maximum: with a
                // maximum of 5, 5 / 2 is 2, so 3 to 5 is green, 1 to 2 yellow, and 0 shows the
                // animated empty heart.
                if (getStamina() > strategyModel.getheroStaminaStrategy().getStaminaMax() / 2)
                {
                    staminaImage.sprite = greenProgress;
                    staminaAnimation.SetActive(false);
                    staminaStaticHeart.SetActive(true);
                    staminaStaticHeart.GetComponent<Image>().sprite = greenStamina;
                }
                else if (getStamina() <= strategyModel.getheroStaminaStrategy().getStaminaMax() / 2 && getStamina() > 0)
                {
                    staminaImage.sprite = yellowProgress;
                    staminaAnimation.SetActive(false);
                    staminaStaticHeart.SetActive(true);
                    staminaStaticHeart.GetComponent<Image>().sprite = yellowStamina;
                }
                else if (getStamina() == 0)
                {
                    staminaImage.sprite = yellowProgress;
                    staminaAnimation.SetActive(true);
                    staminaStaticHeart.SetActive(false);
                }
                // The StaminaBottle component sits on the collider's parent, not on the collider
                // object.
                hit.collider.gameObject.transform.parent.GetComponent<StaminaBottle>().DestroyGameObject();
            }
        }
    }

    /// <summary>
    /// Set by SpawnBottle and cleared by bottlePicked. While it is true CheckBottole stops
    /// counting, so this class spawns at most one bottle at a time.
    /// </summary>
    bool isBottleExist = false;

    /// <summary>
    /// Plays the heal sound, resets the counter, and places a new bottle at local (-4, -1.4) under
    /// GameScene with bottlePicked as its delete callback.
    /// </summary>
    void SpawnBottle()
    {
        audioSource.volume = AudioSourceController.Instance.totalVolume;
        audioSource.PlayOneShot(this.healBgm);
        playTime = 0;
        isBottleExist = true;

        GameObject bottleIns;
        float positionX = -4;
        float positionY = -1.4f;
        bottleIns = Instantiate(StaminaBottle);
        bottleIns.GetComponent<StaminaBottle>().deleteCallback = new Action(bottlePicked);
        bottleIns.transform.parent = GameScene.transform;
        bottleIns.transform.localPosition = new Vector3(positionX, positionY, 0f);
        bottleIns.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);

    }

    /// <summary>
    /// Registered as the bottle's deleteCallback. Clearing the flag lets CheckBottole resume
    /// counting toward the next bottle.
    /// </summary>
    public void bottlePicked()
    {
        isBottleExist = false;
    }

    /// <summary>
    /// Called from Update when the audio ends. It runs the high-score and experience checks before
    /// sceneModel.TapAndGet.
    /// </summary>
    public void Stop()
    {
        gameStatus = GameStatus.Over;
        audioModel.Stop();

        strategyModel.checkIsHighestScore();

        strategyModel.checkGainExp();

        sceneModel.TapAndGet();
    }

    /// <summary>
    /// Leaves for Home without the score and experience checks that Stop runs.
    /// </summary>
    public void CancelPlay()
    {
        gameStatus = GameStatus.Over;
        audioModel.Stop();
        GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(
                                     SceneType.SceneType_Home));
    }

    /// <summary>
    /// While paused, CheckBottole stops counting and the gesture handlers send nothing to the
    /// strategy model, though bottle pickups still work.
    /// </summary>
    public void Pause()
    {
        gameStatus = GameStatus.Pause;
        if (audioSource)
        {
            audioModel.Pause();
        }
    }

    public float GetAudioTime()
    {
        // audioModel is unset until loading finishes. While isLoading is true, time reads
        // return 0 and note queries return null.
        if (!isLoading)
        {
            return audioModel.GetPlayingTime();
        }
        return 0f;
    }

    /// <summary>
    /// 读取音频最大时长.
    /// </summary>
    /// <returns>最大时长.</returns>
    public float MaxAudioTime()
    {
        if (!isLoading)
        {
            return audioModel.MaxMusicTime();
        }
        return 0f;
    }

    /// <summary>
    /// Passes the current audio time, the chart's rhythms and both skill flags from heroDataModel
    /// to the strategy model.
    /// </summary>
    public List<RhythmEntity> GetNewRhythms()
    {
        if (!isLoading)
        {
            float playingTime = audioModel.GetPlayingTime();
            return strategyModel.GetNewRhythms(playingTime, dataModel.gameDataModel.rhythms, dataModel.heroDataModel.startSkill, dataModel.heroDataModel.startUniqueSkill);
        }
        return null;
    }

    /// <summary>
    /// Beats come from bpmModel rather than the strategy model, on the same audio clock.
    /// </summary>
    public List<BeatEntity> GetNewBeats()
    {
        if (!isLoading)
        {
            float playingTime = audioModel.GetPlayingTime();
            return bpmModel.GetNewBeats(playingTime);
        }
        return null;
    }

    private RhythmEntity lastrhy;

	/// <summary>
	/// Stores the strategy's evaluation at the current audio time in lastrhy; while loading, that
	/// is null.
	/// </summary>
	public void getEvaluateStrategy()
	{
		lastrhy = GetEvaluate();

	}

    private BgmController bgmController;

    /// <summary>
    /// BgmLoaded overwrites these clip fields with the clips it finds by name.
    /// </summary>
    public AudioClip healBgm;
    public AudioClip skillLaunchedBgm;
    public AudioClip ModelChangeBgm;

    public AudioClip tapBgm;
    public AudioClip FlickBgm;

	public AudioClip strengthBgm;

    public AudioClip Good;

	public Animator skillTextAnimator;

    /// <summary>
    /// Seconds counted by CheckBottole toward bottleInterval. SpawnBottle resets it to 0 and
    /// NewModelAppearing rescales it.
    /// </summary>
    private float playTime = 0;

    private float bottleStartTime = 0;

    private float pastTime = 0;

    /// <summary>
    /// A bottle under the pointer takes priority over the gesture. Otherwise, while playing, the
    /// gesture goes to the strategy model with longTime. Stamina is only checked here, never spent,
    /// and passes when it is above 0 or the skill exception from UpdateStamina applies.
    /// </summary>
    public void UserGestureInput(UserGestureType gestureType, float longTime, bool noCost)
    {

        RaycastHit hit;

        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 15, LayerMask.GetMask("bottle")))
        {
            if (hit.collider.gameObject.tag == "bottle")
            {
                enerhyEmptyAnima.SetBool("hasenergy", true);
                strategyModel.addStamina(StaminaNum);
                StaminaSlider.value = strategyModel.getheroStaminaStrategy().getStamina();
                if (getStamina() > strategyModel.getheroStaminaStrategy().getStaminaMax() / 2)
                {
                    staminaImage.sprite = greenProgress;
                    staminaAnimation.SetActive(false);
                    staminaStaticHeart.SetActive(true);
                    staminaStaticHeart.GetComponent<Image>().sprite = greenStamina;
                }
                else if (getStamina() <= strategyModel.getheroStaminaStrategy().getStaminaMax() / 2 && getStamina() > 0)
                {
                    staminaImage.sprite = yellowProgress;
                    staminaAnimation.SetActive(false);
                    staminaStaticHeart.SetActive(true);
                    staminaStaticHeart.GetComponent<Image>().sprite = yellowStamina;
                }
                else if (getStamina() == 0)
                {
                    staminaImage.sprite = yellowProgress;
                    staminaAnimation.SetActive(true);
                    staminaStaticHeart.SetActive(false);
                }
                hit.collider.gameObject.transform.parent.GetComponent<StaminaBottle>().DestroyGameObject();
                // Marks the pickup so that the next gesture missing every bottle is dropped once
                // rather than played.
                hitbottle = true;
            }
        }
        else
        {
            // Consumes the flag from an earlier pickup. This gesture is ignored and the ones after
            // it proceed normally.
            if (hitbottle)
            {
                hitbottle = false;
                return;
            }


            if (gameStatus == GameStatus.playing)
            {
                if (strategyModel.getStamina() > 0 || (skillLaunched && (characterType == CharacterType.Chara_zun || characterType == CharacterType.Chara_guanggui)))
                {
                    float playingTime = audioModel.GetPlayingTime();

                    strategyModel.UserInput(playingTime, gestureType, targetLevel, 0, dataModel.heroDataModel.startSkill, dataModel.heroDataModel.startUniqueSkill, longTime, skillLaunched, characterType);
                }
            }
        }
    }

    /// <summary>
    /// Shared by all gesture overloads, so a pickup in one of them swallows the next missing
    /// gesture in any of them.
    /// </summary>
    private bool hitbottle = false;

    /// <summary>
    /// Spends stamina through UpdateStamina before sending the gesture, then records in hasCost
    /// whether stamina is at 0 afterwards. The noCost overload reads that flag. Swipes reach
    /// modelController whenever playing, even when no stamina could be spent.
    /// </summary>
    public void UserGestureInput(UserGestureType gestureType)
    {

        RaycastHit hit;

        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 15, LayerMask.GetMask("bottle")))
        {
            if (hit.collider.gameObject.tag == "bottle")
            {
                enerhyEmptyAnima.SetBool("hasenergy", true);
                strategyModel.addStamina(StaminaNum);
                StaminaSlider.value = strategyModel.getheroStaminaStrategy().getStamina();
                if (getStamina() > strategyModel.getheroStaminaStrategy().getStaminaMax() / 2)
                {
                    staminaImage.sprite = greenProgress;
                    staminaAnimation.SetActive(false);
                    staminaStaticHeart.SetActive(true);
                    staminaStaticHeart.GetComponent<Image>().sprite = greenStamina;
                }
                else if (getStamina() <= strategyModel.getheroStaminaStrategy().getStaminaMax() / 2 && getStamina() > 0)
                {
                    staminaImage.sprite = yellowProgress;
                    staminaAnimation.SetActive(false);
                    staminaStaticHeart.SetActive(true);
                    staminaStaticHeart.GetComponent<Image>().sprite = yellowStamina;
                }
                else if (getStamina() == 0)
                {
                    staminaImage.sprite = yellowProgress;
                    staminaAnimation.SetActive(true);
                    staminaStaticHeart.SetActive(false);
                }
                hit.collider.gameObject.transform.parent.GetComponent<StaminaBottle>().DestroyGameObject();
                hitbottle = true;
            }
        }
        else
        {
            if (hitbottle)
            {
                hitbottle = false;
                return;
            }

            if (gameStatus == GameStatus.playing)
            {
                if (UpdateStamina())
                {
                    // After an accepted gesture, hasCost is true only if stamina now reads 0; e.g.
                    // a spend from 1 to 0 sets it, and any refused gesture clears it below.
                    if (getStamina() == 0)
                    {
                        enerhyEmptyAnima.SetBool("hasenergy", false);
                        hasCost = true;
                    }
                    else
                    {
                        hasCost = false;
                    }
                    float playingTime = audioModel.GetPlayingTime();

                    strategyModel.UserInput(playingTime, gestureType, targetLevel, 0, dataModel.heroDataModel.startSkill, dataModel.heroDataModel.startUniqueSkill, skillLaunched, characterType);

                    // TouchAction runs only for gestures that passed the stamina step, unlike the
                    // swipe handling below.
                    sceneModel.TouchAction();
                }
                else
                {
                    hasCost = false;
                }

                modelController.SwipToChangeModel(audioModel.GetPlayingTime(), gestureType);
            }
        }
    }

    /// <summary>
    /// Returns true without spending while the skill is launched for Chara_zun or Chara_guanggui.
    /// Otherwise it returns costStamina's result and, on success, refreshes the slider, colours and
    /// text. Only this path plays strengthBgm, when a spend leaves stamina at 0.
    /// </summary>
    private bool UpdateStamina()
    {
        if (skillLaunched)
        {
            if (characterType == CharacterType.Chara_zun || characterType == CharacterType.Chara_guanggui)
            {
                return true;
            }
        }
        if (strategyModel.costStamina())
        {
            StaminaSlider.value = getStamina();
            // With a maximum of 5, the integer half is 2, so stamina 3 to 5 shows green and 1 to 2
            // yellow.
            if (getStamina() > strategyModel.getheroStaminaStrategy().getStaminaMax() / 2)
            {
                staminaImage.sprite = greenProgress;
                staminaAnimation.SetActive(false);
                staminaStaticHeart.SetActive(true);
                staminaStaticHeart.GetComponent<Image>().sprite = greenStamina;
            }
            else if (getStamina() <= strategyModel.getheroStaminaStrategy().getStaminaMax() / 2 && getStamina() > 0)
            {
                staminaImage.sprite = yellowProgress;
                staminaAnimation.SetActive(false);
                staminaStaticHeart.SetActive(true);
                staminaStaticHeart.GetComponent<Image>().sprite = yellowStamina;
            }
            else if (getStamina() == 0)
            {
                audioSource.volume = AudioSourceController.Instance.totalVolume;
                audioSource.PlayOneShot(this.strengthBgm);

                staminaImage.sprite = yellowProgress;
                staminaAnimation.SetActive(true);
                staminaStaticHeart.SetActive(false);
            }
            staminaText.text = getStamina().ToString();
			return true;
        }

        return false;
    }

    /// <summary>
    /// Written only by the one-argument overload. It lets a free gesture through at 0 stamina right
    /// after the spend that emptied it.
    /// </summary>
    private bool hasCost = false;

    /// <summary>
    /// With noCost, nothing is spent. The gesture plays when stamina is nonzero, or at 0 only if
    /// hasCost is set. Without noCost it spends through UpdateStamina like the one-argument
    /// overload, but leaves hasCost unchanged and skips sceneModel.TouchAction.
    /// </summary>
    public void UserGestureInput(UserGestureType gestureType, bool noCost)
    {

        RaycastHit hit;

        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 15, LayerMask.GetMask("bottle")))
        {

            if (hit.collider.gameObject.tag == "bottle")
            {
                enerhyEmptyAnima.SetBool("hasenergy", true);
                strategyModel.addStamina(StaminaNum);
                StaminaSlider.value = strategyModel.getheroStaminaStrategy().getStamina();
                if (getStamina() > strategyModel.getheroStaminaStrategy().getStaminaMax() / 2)
                {
                    staminaImage.sprite = greenProgress;
                    staminaAnimation.SetActive(false);
                    staminaStaticHeart.SetActive(true);
                    staminaStaticHeart.GetComponent<Image>().sprite = greenStamina;
                }
                else if (getStamina() <= strategyModel.getheroStaminaStrategy().getStaminaMax() / 2 && getStamina() > 0)
                {
                    staminaImage.sprite = yellowProgress;
                    staminaAnimation.SetActive(false);
                    staminaStaticHeart.SetActive(true);
                    staminaStaticHeart.GetComponent<Image>().sprite = yellowStamina;
                }
                else if (getStamina() == 0)
                {
                    staminaImage.sprite = yellowProgress;
                    staminaAnimation.SetActive(true);
                    staminaStaticHeart.SetActive(false);
                }
                hit.collider.gameObject.transform.parent.GetComponent<StaminaBottle>().DestroyGameObject();
                hitbottle = true;
            }
        }
        else
        {
            if (hitbottle)
            {
                hitbottle = false;
                return;
            }
            if (gameStatus == GameStatus.playing)
            {
                if (noCost)
                {
                    // E.g. a costing gesture takes stamina from 1 to 0 and sets hasCost; a noCost
                    // gesture that follows still reaches UserInput, whereas one at 0 without
                    // hasCost is dropped.
                    if (getStamina() == 0 && hasCost)
                    {
                        enerhyEmptyAnima.SetBool("hasenergy", false);
                        float playingTime = audioModel.GetPlayingTime();

                        strategyModel.UserInput(playingTime, gestureType, targetLevel, 0, dataModel.heroDataModel.startSkill, dataModel.heroDataModel.startUniqueSkill, skillLaunched, characterType);
                    }
                    else if (getStamina() != 0)
                    {
                        float playingTime = audioModel.GetPlayingTime();

                        strategyModel.UserInput(playingTime, gestureType, targetLevel, 0, dataModel.heroDataModel.startSkill, dataModel.heroDataModel.startUniqueSkill, skillLaunched, characterType);
                    }

                    modelController.SwipToChangeModel(audioModel.GetPlayingTime(), gestureType);
                }
                else
                {

                    if (UpdateStamina())
                    {
                        if (getStamina() == 0)
                        {
                            enerhyEmptyAnima.SetBool("hasenergy", false);
                        }
                        float playingTime = audioModel.GetPlayingTime();

                        strategyModel.UserInput(playingTime, gestureType, targetLevel, 0, dataModel.heroDataModel.startSkill, dataModel.heroDataModel.startUniqueSkill, skillLaunched, characterType);
                    }

                    modelController.SwipToChangeModel(audioModel.GetPlayingTime(), gestureType);
                }
            }
        }
    }

    /// <summary>
    /// Evaluates the given rhythm at the current audio time using the hero's Performance and both
    /// skill flags; returns NoEvaluate while loading.
    /// </summary>
    public RhythmEvaluate GetEvaluate(RhythmEntity rhythm)
    {
        if (!isLoading)
        {
            float playingTime = audioModel.GetPlayingTime();
            return strategyModel.GetEvaluate(playingTime, rhythm, dataModel.heroDataModel.Performance, dataModel.heroDataModel.startSkill, dataModel.heroDataModel.startUniqueSkill);
        }
        return RhythmEvaluate.NoEvaluate;
    }

    /// <summary>
    /// Gets the evaluate.
    /// </summary>
    /// <returns>The evaluate.</returns>
    public RhythmEntity GetEvaluate()
    {
        if (!isLoading)
        {
            float playingTime = audioModel.GetPlayingTime();
            return strategyModel.GetEvaluate(playingTime);
        }
        return null;
    }

    public int GetCombo()
    {
        return strategyModel.GetCombo();
    }

    public void UpdateCombo()
    {
    }

    public int GetMaxCombo()
    {
        return strategyModel.GetMaxCombo();
    }

    public float GetModelScore(float modelAppearanceTime, CharacterType modelID)
    {
        return strategyModel.GetModelScore(modelAppearanceTime, modelID);
    }

    public void NewModelAppearing(float modelAppearanceTime, CharacterType modelID)
    {
        strategyModel.NewModelAppearing(modelAppearanceTime, modelID);

        // Falls back to level 1 when no selected model matches modelID. Both the lookup below and
        // the one in LoadBGMConfig read column intimacyLevel + 1.
        int intimacyLevel = 1;

        HttpHeroModel[] spmodel = ModelSelectController.Instance.Mtmodel;

        // Compares modelID's integer value with HeroID of each non-null slot; the first match
        // wins.
        for (int i = 0; i < spmodel.Length; i++)
        {
            if (spmodel[i] != null && (int)modelID == spmodel[i].HeroID)
            {
                intimacyLevel = spmodel[i].HeroQinmidu;
                break;
            }
        }

        // The old interval is kept so the time left before the next bottle carries over to the new
        // interval.
        float oldInterval = bottleInterval;

        bottleInterval = float.Parse(CSVController.Instance.GetDataByRowAndCol(5, 3, intimacyLevel + 1), System.Globalization.CultureInfo.InvariantCulture);

        // The remaining time is kept and clamped at 0; e.g. old interval 20 with playTime 15
        // leaves 5, so a new interval 30 gives playTime 25. If playTime had passed the old
        // interval, it becomes the new interval, so the next counting tick spawns a bottle.
        playTime = bottleInterval - ((oldInterval - playTime) < 0 ? 0 : (oldInterval - playTime));
    }

    public float GetScore()
    {
        return strategyModel.GetScore();
    }

    public int getStamina()
    {
        return strategyModel.getStamina();
    }

    /// <summary>
    /// Applies level as the stamina count and returns the resulting maximum from the stamina
    /// strategy.
    /// </summary>
    public int SetStamina(int level)
    {
        strategyModel.getheroStaminaStrategy().setStaminaCount(level);

        return strategyModel.getheroStaminaStrategy().getStaminaMax();
    }

    public int getSkillGauge()
    {
        return strategyModel.getSkillGauge();
    }

    public int getSkillMax()
    {
        return strategyModel.getSkillGaugeMax();
    }

    /// <summary>
    /// Holds the bundle only while DownLoadSkillAnimation loads from it; each load unloads it at
    /// the end.
    /// </summary>
    public AssetBundle skillAssetBundle;
}
