/*
 * Lets the player spend a pool of experience on one ability (performance, skill or stamina) of a
 * trained character. setInitial reads that ability's level and experience from the HttpTrainModel,
 * tints the outlines and progress sprites to match, and works out the starting and maximum amounts
 * for the NumberBox. Start wires the box's plus, minus and edit callbacks so every change redraws
 * the SkillBar preview. confirm closes the panel and passes the chosen amount to
 * AbilityController.AssignAbility only when it is above zero, while cancel just closes it.
 * setInitial must run before confirm, because confirm uses the model and ability type stored
 * there.
 */
using UnityEngine;
using UnityEngine.UI;
public class AssignSkillPanel : MonoBehaviour {

    public SkillBar skillBar;


    public Outline curLvOutLine1, curLvOutLine2, nameOutline1, nameOutline2, 
        nextLvOutline1, nextLvOutline2, expOutline, addExpOutline;

    public Sprite green, yellow, pink;

    public Image currentProgressBar, addedProgressBar;

    public NumberBox box;
    public Animator panel;
    public AbilityController abilityController;

    public AudioSource audiosource;
    private AudioClip backclip, okclip;

    public DetailPanel detailPanel;
    public Image bgPanel;

    private int exp;
    private int current;
    private AbilityType abilityType;
    private CharacterType characterType;

    private HttpTrainModel httpTrainModel;
    void Awake()
    {
        // Awake runs before Start, so the volume and both clips are ready before any button can
        // play them.
        audiosource.volume = AudioSourceController.Instance.totalVolume;
        backclip = BgmController.Instance.GetDefaultBgmByName("se21_Cancel");
        okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
    }
    // Use this for initialization
    void Start()
    {
        // All three callbacks only redraw the bar from the box's current value.
        box.plusAction = addSkillBar;
        box.minusAction = minusSkillBar;
        box.editAction = editSkillBar;
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
    public void setInitial(AbilityType type, HttpTrainModel model)
    {
        bgPanel.enabled = true;
        httpTrainModel = model;
        abilityType = type;
        characterType = (CharacterType)model.MtId;

        int currentLv;
        int originExp;
         
        // Stamina and any other ability type fall through to the default branch.
        switch(type) {
            case AbilityType.Ability_Performance:
                skillBar.setBar(type, model.MtPerformanceExp, model.MtPerformanceLevel);
                currentLv = model.MtPerformanceLevel;
                originExp = model.MtPerformanceExp;

                nextLvOutline1.effectColor = curLvOutLine1.effectColor = nameOutline1.effectColor = new Color(0.886f, 0.486f, 0.863f);
                nextLvOutline2.effectColor = curLvOutLine2.effectColor = nameOutline2.effectColor = new Color(0.675f, 0.18f, 0.443f);
                expOutline.effectColor = addExpOutline.effectColor = new Color(0.5529412f, 0.20392157f, 0.58431375f);
                
                currentProgressBar.sprite = addedProgressBar.sprite = pink;
                break;
            case AbilityType.Ability_Skill:
                skillBar.setBar(type, model.MtSkillExp, model.MtSkillLevel);
                currentLv = model.MtSkillLevel;
                originExp = model.MtSkillExp;

                nextLvOutline1.effectColor = curLvOutLine1.effectColor = nameOutline1.effectColor = new Color(3/255f, 179/255f, 106/255f);
                nextLvOutline2.effectColor = curLvOutLine2.effectColor = nameOutline2.effectColor = new Color(8/255f, 108/255f, 68/255f);
                expOutline.effectColor = addExpOutline.effectColor = new Color(48/255f, 97/255f, 82/255f);
                
                currentProgressBar.sprite = addedProgressBar.sprite = green;
                break;
            default:
                skillBar.setBar(type, model.MtStaminaExp, model.MtStaminaLevel);
                currentLv = model.MtStaminaLevel;
                originExp = model.MtStaminaExp;

                nextLvOutline1.effectColor = curLvOutLine1.effectColor = nameOutline1.effectColor = new Color(185/255f, 124/255f, 61/255f);
                nextLvOutline2.effectColor = curLvOutLine2.effectColor = nameOutline2.effectColor = new Color(143/255f, 86/255f, 26/255f);
                expOutline.effectColor = addExpOutline.effectColor = new Color(141/255f, 88/255f, 38/255f);
                currentProgressBar.sprite = addedProgressBar.sprite = yellow;
                break;
        }
        // The default amount is capped at what reaches the next level, with getNeededExp treated
        // as a total. For example, originExp 300, CurrentEXP 500 and nextLvExp 600 give 800 > 600,
        // so the amount is 300. With CurrentEXP 200 the sum is 500, so all 200 is offered.
        exp = originExp + model.CurrentEXP;

        int nextLvExp = abilityController.getNeededExp(currentLv+1, abilityType);
        if(exp > nextLvExp) {
            exp = nextLvExp - originExp;
        } else {
            exp = model.CurrentEXP;
        }

        // The upper limit is the smaller of the room left below the ability's maximum and the pool
        // held. For example, max 1000 and originExp 300 leave 700, which is capped at a CurrentEXP
        // of 500.
        int maxExp = AbilityController.getMaxExp(type) - originExp;
        maxExp = maxExp < model.CurrentEXP ? maxExp : model.CurrentEXP;

        box.setInitial(exp, maxExp, 1);
        // The bar is reset to zero first so that the increase that follows previews only the
        // offered amount.
        skillBar.updateValue(0);
        skillBar.increaseValue(box.getCurrent());
    }
    public void cancel()
    {
        audiosource.PlayOneShot(backclip);
        bgPanel.enabled = false;
        panel.SetTrigger("close");
    }
    public void confirm()
    {
        audiosource.PlayOneShot(okclip);
        // The panel closes before the amount is checked, so a zero selection still closes it.
        bgPanel.enabled = false;
        panel.SetTrigger("close");

        // Nothing is assigned when the box holds zero or less.
        if(box.getCurrent() <= 0) {
            return;
        }

        abilityController.AssignAbility(httpTrainModel, abilityType, box.getCurrent());
    }
    private void addSkillBar() {
        skillBar.updateValue(box.getCurrent());
    }

    private void minusSkillBar()
    {
        skillBar.updateValue(box.getCurrent());
    }

    private void editSkillBar()
    {
        skillBar.updateValue(box.getCurrent());
    }
}
