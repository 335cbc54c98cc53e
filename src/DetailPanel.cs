/*
 * Shows one hero's details in an animated panel and routes item taps to the item-use panel.
 * loadDetail plays the confirm sound, triggers "open" on anim, shows the background and then calls
 * reLoadDetail, which can also be called alone to refresh the fields without replaying the
 * animation. reLoadDetail stores the model that getDetailHeroId and the five item click handlers
 * read later, gives each item card its count, and passes a training model to the performance
 * layer. closePanel plays the cancel sound, triggers "close" on this object's own Animator and
 * hides the background.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 角色详细页面scr
/// </summary>
public class DetailPanel : MonoBehaviour {

    /// <summary>
    /// Taken in Awake from the main camera's GameObject, so an HttpHandle must be attached there
    /// before this panel wakes.
    /// </summary>
    HttpHandle hp;
    Dictionary<string, string> dic;
    /// <summary>
    /// 当前详细的模型
    /// </summary>
    HttpHeroModel currentHeroModel;
    /// <summary>
    /// SE
    /// </summary>
    public AudioSource audiosource;

    /// <summary>
    /// Both clips are looked up by name once in Awake: backclip plays on close, okclip on open and
    /// on each accepted item tap.
    /// </summary>
    AudioClip backclip;
    AudioClip okclip;
    /// <summary>
    /// 角色名字
    /// </summary>
    public Text HeroName;
    /// <summary>
    /// 星星级数
    /// </summary>
    public Text HeroQinmidu;
    /// <summary>
    /// 当前level
    /// </summary>
    public Text HeroLevel;
    /// <summary>
    /// EXP
    /// </summary>
    public Slider EXPslider;
    /// <summary>
    /// Skill名字
    /// </summary>
    public Text HeroSkillName;
    /// <summary>
    /// Skill内容
    /// </summary>
    public Text HeroSkillContext;
    /// <summary>
    /// Animator
    /// </summary>
    public Animator anim;
    /// <summary>
    /// 警报处理类
    /// </summary>
    public PopUpController popUpController;
    /// <summary>
    /// 物品信息
    /// </summary>
    public GameObject useItemPanel;

    /// <summary>
    /// 物品卡
    /// </summary>
    public GameObject s_card;

    /// <summary>
    /// 物品卡
    /// </summary>
    public GameObject m_card;

    /// <summary>
    /// 物品卡
    /// </summary>
    public GameObject l_card;

    /// <summary>
    /// 物品卡
    /// </summary>
    public GameObject ll_card;

    /// <summary>
    /// 物品卡
    /// </summary>
    public GameObject z_card;

    /// <summary>
    /// Play去 player 角色面板
    /// </summary>
    public GameChooseModelController gameChooseModelController;

    /// <summary>
    /// 取得机能类
    /// </summary>
    public PerformanceLayer performanceLayer;

    public Image bgPanel;

    /// <summary>
    /// Reads the AudioSourceController and BgmController singletons, so they must exist before this
    /// runs; the volume is copied once here, not re-read before each play.
    /// </summary>
    void Awake()
    {
        hp = Camera.main.gameObject.GetComponent<HttpHandle>();
        audiosource.volume = AudioSourceController.Instance.totalVolume;
        backclip = BgmController.Instance.GetDefaultBgmByName("se21_Cancel");
        okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
    }
    // Use this for initialization
    void Start () {
    }
    int currentId = 0;
    /// <summary>
    /// Gives -1 until a model has been passed to reLoadDetail, then the HeroID of the most recent
    /// one.
    /// </summary>
    public int getDetailHeroId()
    {
        if (currentHeroModel == null)
            return -1;
        return currentHeroModel.HeroID;
    }
    /// <summary>
    /// Use this to open the panel; use reLoadDetail directly to refresh an already open panel
    /// without sound or animation.
    /// </summary>
    public void loadDetail(HttpHeroModel model)
    {
        audiosource.PlayOneShot(okclip);
        anim.SetTrigger("open");
        bgPanel.enabled = true;
        reLoadDetail(model);
    }
    public void reLoadDetail(HttpHeroModel model)
    {
        // Stored first so that the click handlers and getDetailHeroId see the model whose values
        // are being shown.
        currentHeroModel = model;
        HeroName.text = model.HeroName;
        HeroQinmidu.text = model.HeroQinmidu.ToString();
        HeroLevel.text ="Lv."+ model.HeroLevel.ToString();
        EXPslider.value = HeroLvHelper.getLvPercent(model.TotalExp, model.HeroLevel);
        HeroSkillName.text = "『" + model.SkillName + "』";
        // Replaces every "X" in the skill text with the value from table 19, at row HeroID + 2 (after
        // the header row) and column SkillLevel + 2.
        HeroSkillContext.text = model.SkillContext.Replace("X", CSVController.Instance.GetDataByRowAndCol(19, model.HeroID + 2, model.SkillLevel + 2));

        // HeroID is cast straight to CharacterType, so hero ids must match that enum's values;
        // each card gets its own size's count.
        s_card.GetComponent<Card>().SetItem((CharacterType)model.HeroID, ItemType.S, model.Scount);
        m_card.GetComponent<Card>().SetItem((CharacterType)model.HeroID, ItemType.M, model.Mcount);
        l_card.GetComponent<Card>().SetItem((CharacterType)model.HeroID, ItemType.L, model.Lcount);
        ll_card.GetComponent<Card>().SetItem((CharacterType)model.HeroID, ItemType.LL, model.Llcount);
        z_card.GetComponent<Card>().SetItem((CharacterType)model.HeroID, ItemType.Z, model.Zcount);


        // Builds the training state from the same model; the stamina, skill and performance EXP
        // values are narrowed with (int) casts.
        HttpTrainModel trainModel = new HttpTrainModel(model.HeroID, model.HeroLevel, model.CurrentEXP, (int)model.StaminaEXP, (int)model.SkillEXP, (int)model.PerformanceEXP, model.StaminaLevel, model.PerformanceLevel, model.SkillLevel);
        performanceLayer.setInitial(trainModel);
    }

    public void closePanel()
    {
        audiosource.PlayOneShot(backclip);
        this.gameObject.GetComponent<Animator>().SetTrigger("close");
        bgPanel.enabled = false;
    }
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Only opens the item-use panel when the hero holds at least one S item; with a count of zero
    /// the tap does nothing, not even a sound.
    /// </summary>
    public void sClick()
    {
        if (currentHeroModel.Scount > 0)
        {
            audiosource.PlayOneShot(okclip);
            useItemPanel.GetComponent<UseItemPanel>().setInitial((CharacterType)currentHeroModel.HeroID, ItemType.S, currentHeroModel.Scount);
            useItemPanel.GetComponent<Animator>().SetTrigger("open");
        }
    }
    /// <summary>
    /// Same pattern as sClick, for LL items and Llcount.
    /// </summary>
    public void llClick()
    {
        if (currentHeroModel.Llcount > 0)
        {
            audiosource.PlayOneShot(okclip);
            useItemPanel.GetComponent<UseItemPanel>().setInitial((CharacterType)currentHeroModel.HeroID, ItemType.LL, currentHeroModel.Llcount);
            useItemPanel.GetComponent<Animator>().SetTrigger("open");
        }
    }
    /// <summary>
    /// Same pattern as sClick, for M items and Mcount.
    /// </summary>
    public void mClick()
    {
        if (currentHeroModel.Mcount > 0)
        {
            audiosource.PlayOneShot(okclip);
            useItemPanel.GetComponent<UseItemPanel>().setInitial((CharacterType)currentHeroModel.HeroID, ItemType.M, currentHeroModel.Mcount);
            useItemPanel.GetComponent<Animator>().SetTrigger("open");
        }
    }
    /// <summary>
    /// Same pattern as sClick, for L items and Lcount.
    /// </summary>
    public void lClick()
    {
        if (currentHeroModel.Lcount > 0)
        {
            audiosource.PlayOneShot(okclip);
            useItemPanel.GetComponent<UseItemPanel>().setInitial((CharacterType)currentHeroModel.HeroID, ItemType.L, currentHeroModel.Lcount);
            useItemPanel.GetComponent<Animator>().SetTrigger("open");
        }
    }
    /// <summary>
    /// Same pattern as sClick, for Z items and Zcount.
    /// </summary>
    public void zClick()
    {
        if (currentHeroModel.Zcount > 0)
        {
            audiosource.PlayOneShot(okclip);
            useItemPanel.GetComponent<UseItemPanel>().setInitial((CharacterType)currentHeroModel.HeroID, ItemType.Z, currentHeroModel.Zcount);
            useItemPanel.GetComponent<Animator>().SetTrigger("open");
        }
    }

}
