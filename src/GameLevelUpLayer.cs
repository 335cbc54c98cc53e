/*
 * Drives a level-up popup. SetBonus writes the new level and the CP reward, and shows the diamond
 * panel only when diamonds were awarded. One button closes the popup; the other stores sceneType
 * in GamplingController.preScene and loads the NiuDan scene. Both buttons play the tap clip
 * fetched in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLevelUpLayer : MonoBehaviour {
    public Text title;
    public GameObject cpandBaoshiPanel;
    public Text cpText;
    public Text baoshiText;
    public SceneType sceneType;//判断传到哪里去
    public AudioSource audioSource;
    private AudioClip   okclip;
	// Use this for initialization
	void Start () {
        audioSource.volume = AudioSourceController.Instance.totalVolume;
        okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetBonus(int level, int cp, int dtiDiamond)
    {
        // Unity rich-text tags colour and enlarge only the number, e.g. level 5 appears at size
        // 65.
        title.text = "レベルが <color=#ece58bff><size=65>" + level + "</size></color> まで上がりました!";

        // Exactly zero diamonds hides the panel; any other value, negative included, is shown.
        if (dtiDiamond==0)
        {
            cpandBaoshiPanel.SetActive(false);
            cpText.text = cp.ToString();
        }
        else
        {
            cpandBaoshiPanel.SetActive(true);
            cpText.text = cp.ToString();
            baoshiText.text = dtiDiamond.ToString();
        }

    }

    public void btnConfirm()
    {
        audioSource.PlayOneShot(okclip);
        // Only the popup is hidden, so it can be shown again later with a new SetBonus call.
        this.gameObject.SetActive(false);
    }

    public void GotoNiuDan()
    {
        audioSource.PlayOneShot(okclip);
        GamplingController.preScene = sceneType;
        GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_NiuDan));
    }
}
