/*
 * Switches between the hero page and the model page by moving them: the shown page sits at x 0 and
 * the other at x 1500, both at y -96. The inactive tab image is dimmed to half alpha. ToModelPage
 * plays its sound every time but switches only when downloaded is true, and then asks the
 * GameChooseModelController on this object to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShiftPage : MonoBehaviour {

    [SerializeField]
    private GameObject HeroPage;
    [SerializeField]
    private GameObject ModelPage;

    [SerializeField]
    private Image Hero;
    [SerializeField]
    private Image Model;

    [SerializeField]
    private Sprite HeroPic;
    [SerializeField]
    private Sprite HeroPicL;
    [SerializeField]
    private Sprite ModelPic;
    [SerializeField]
    private Sprite ModelPicL;

    public bool downloaded;
    public AudioSource audioSource;
	// Use this for initialization
    void Start() {

        // The inspector-set audioSource is replaced by the one tagged GlobalBtnAudio.
        audioSource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
        audioSource.volume = AudioSourceController.Instance.totalVolume;
    }

    public void ToHeroPage()
    {
        audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        Hero.color = Color.white;
        Model.color = new Color(1, 1, 1, 0.5f);
        HeroPage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -96);
        ModelPage.GetComponent<RectTransform>().anchoredPosition = new Vector2(1500, -96);
    }

    public void ToModelPage()
    {
         audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        // When downloaded is false, the press only plays the sound and the view stays unchanged.
        if (downloaded)
        {
            Hero.color = new Color(1, 1, 1, 0.5f);
            Model.color = Color.white;
            HeroPage.GetComponent<RectTransform>().anchoredPosition = new Vector2(1500, -96);
            ModelPage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -96);
            gameObject.GetComponent<GameChooseModelController>().refreshModelQMD();
        }
    }
}
