/*
 * Shows a popup reporting a level-up for one ability of a trained hero. SetLayer reads that
 * ability's level and experience from the training model into the title and skill icon. It then
 * starts a coroutine that loads the hero's picture from local storage. btnConfirm plays a tap
 * sound fetched in Start and hides the layer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DRARITECFramework;

public class PowerUpLayer : MonoBehaviour {

    public Text title;

    public SkillIcon skillIcon;

    public Image HeroPic;
    public AudioSource audioSource;
    AudioClip okclip;
    // Use this for initialization

    void Start () {
        audioSource.volume = AudioSourceController.Instance.totalVolume;
        okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
    }

    // Update is called once per frame
    void Update () {

    }
        
    public void SetLayer(HttpTrainModel model,AbilityType type)
    {
        string abilityName = string.Empty;
        int level=0;
        int exp = 0;
        // Any type other than performance or stamina uses the skill name, level and experience.
        switch (type) {
            case AbilityType.Ability_Performance:
                abilityName = DRARITECGameConfig.performance;
                level = model.MtPerformanceLevel;
                exp = model.MtPerformanceExp;
                break;
            case AbilityType.Ability_Stamina:
                abilityName = DRARITECGameConfig.stamina;
                level = model.MtStaminaLevel;
                exp = model.MtStaminaExp;
                break;
            default:
                abilityName = DRARITECGameConfig.skill;
                level = model.MtSkillLevel;
                exp = model.MtSkillExp;
                break;
        }

        // Rich-text tags enlarge and tint only the level number; for example, level 3 appears as "
        // 3 " between the config strings.
        title.text = abilityName + DRARITECGameConfig.zhuci + "<size=45><color=#ece58bff> " + level + " </color></size>" + DRARITECGameConfig.powerLevelup;
        this.skillIcon.SetSkillIcon(exp,level,type);
        StartCoroutine(LoadHero(model.MtId));
    }

    IEnumerator LoadHero(int heroID)
    {
        // The file index is one above the hero id, so MtId 0 loads heroPic1.png under
        // persistentDataPath.
        string url = "File:///" + Application.persistentDataPath + "/DRARITECRescrouse/heroPic" + (heroID + 1).ToString() + ".png";
        Debug.Log(url);

        WWW www = new WWW(url);
        yield return www;

        // On a load error the picture keeps its previous sprite and color.
        if (www.error != null)
        {
            Debug.Log(www.error.ToString());
        }
        else
        {
            Texture2D texture = www.texture;
            Sprite spriteImage = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            // The color is reset to white so the new sprite is drawn untinted.
            HeroPic.color = Color.white;
            HeroPic.sprite = spriteImage;
        }
        // Runs on both the error and success paths.
        www.Dispose();
    }

    public void btnConfirm()
    {
        audioSource.PlayOneShot(okclip);
        this.gameObject.SetActive(false);
    }
}
