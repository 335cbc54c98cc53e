/*
 * Runs the bonus tap stage after a song. startAnim picks a table by music level, finds the column
 * matching the hero's max combo and reads the item count. With no items it ends the game;
 * otherwise it shows the layer and flies the combo label in, and MoveMaxCombo's end calls
 * StartFadeIn, which reads the rarity rates and splits the combo into taps. Each tap lowers the
 * shown combo, and once it reaches 0, result rolls the items, shows a card per kind and ends the
 * game a second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class TapGetLayer : MonoBehaviour {
    
    public Button tapButton;
    public GameObject layer;
    public GameObject gamePlayController;
    public GameObject gotItem;
    public GameObject horizontalLayout;
    public GameObject card;
    public ItemController itemController;
    GamePlaySceneModel sceneModel;
    public GameObject GuideBG;
    public GameObject magicBar;
    public GameObject maxComboImage;
    public Animator magicBarAnim;
    public Animator layoutAnim;
    public Animator bgFadeInAnim;
    public ParticleSystem star;
    AudioSource audiosource;
    /// <summary>
    /// Remaining combo, lowered by step on each tap.
    /// </summary>
    float maxComboCount;
    int itemCount;
    /// <summary>
    /// Rarity rates in percent, read from rows 3 to 7 of the chosen column.
    /// </summary>
    float s_part;
    float m_part;
    float l_part;
    float ll_part;
    float z_part;
    int tapCount;
    float step;
    /// <summary>
    /// Column chosen by startAnim. CanTouch reads the rarity rates from the same column.
    /// </summary>
    int column;
    CSVType csvType;

    public MoveMaxCombo moveCombo;
    public void closeGuide()
    {
        GuideBG.SetActive(false);
    }
	// Use this for initialization
	void Start () {
        // tapCallback plays its sound through this source.
        audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
	}
	
    public void startAnim()
    {
        maxComboCount = HeroSelectorController.Instance.GetHero().heroStrategy.GetMaxCombo();
        sceneModel = gamePlayController.gameObject.GetComponent<GamePlayControllerFactory>().GetSceneModel();

        Debug.Log("maxCombo:" + maxComboCount);
        switch (MusicSelectorController.Instance.getLevel())
        {
            case MusicLevel.Normal_level:
                csvType = CSVType.CSV_TAPGET_Easy;
                break;
            case MusicLevel.Middle_level:
                csvType = CSVType.CSV_TAPGET_NORMAL;
                break;
            case MusicLevel.Upper_level:
                csvType = CSVType.CSV_TAPGET_HARD;
                break;
            default:
                csvType = CSVType.CSV_TAPGET_SPECIAL;
                break;
        }
        column = 2;
        // Advances while the combo reaches the threshold in row 1 and stops at an empty cell, then
        // steps back one. Example: thresholds 0, 50, 100 in columns 2 to 4 with combo 70 stop at
        // column 4, and the step back gives column 3. A combo past the last threshold ends on the
        // last filled column.
        while (maxComboCount >= Single.Parse(CSVController.Instance.GetDataByRowAndCol((int)csvType, 1, column)))
        {
            column++;
            if (CSVController.Instance.GetDataByRowAndCol((int)csvType, 1, column).CompareTo(string.Empty) == 0)
            {
                break;
            }
        }
        column--;
        // Row 2 of the chosen column is the number of items to award.
        itemCount = Int32.Parse(CSVController.Instance.GetDataByRowAndCol((int)csvType, 2, column));
        if (itemCount > 0)
        {

            layer.SetActive(true);
            moveCombo.SetMoveText((int)maxComboCount);
            moveCombo.StartMove();
        }
        else
        {
            sceneModel.GameOver();
        }

    }

    public void StartFadeIn()
    {
        CanTouch();
        LeanTween.alpha(magicBar.GetComponent<RectTransform>(), 1.0f, 0.5f).setRecursive(false);
        LeanTween.alpha(maxComboImage.GetComponent<RectTransform>(), 1.0f, 0.5f);
        tapButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the guide background only while the help guide is active, then loads the rates and tap
    /// count for this stage.
    /// </summary>
    void CanTouch()
    {
        if (GuideBG != null)
        {

            if (HelpController.Instance.isInGuide)
            {

                GuideBG.SetActive(true);

            }
            else
            {
                GuideBG.SetActive(false);
            }

        }

        // The % sign is dropped and the number is parsed culture-independently, so "12.5%" reads
        // as 12.5.
        s_part = float.Parse(CSVController.Instance.GetDataByRowAndCol((int)csvType, 3, column).Replace("%", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
        m_part = float.Parse(CSVController.Instance.GetDataByRowAndCol((int)csvType, 4, column).Replace("%", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
        l_part = float.Parse(CSVController.Instance.GetDataByRowAndCol((int)csvType, 5, column).Replace("%", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
        ll_part = float.Parse(CSVController.Instance.GetDataByRowAndCol((int)csvType, 6, column).Replace("%", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
        z_part = float.Parse(CSVController.Instance.GetDataByRowAndCol((int)csvType, 7, column).Replace("%", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
        Debug.Log(itemCount + "|" + s_part + "|" + m_part + "|" + l_part + "|" + ll_part + "|" + z_part);
        // More combo gives more taps: above 90 gives 7, above 50 gives 5, otherwise 3.
        if (maxComboCount>90){
            tapCount = 7;
        }else if (maxComboCount>50){
            tapCount = 5;
        }else{
            tapCount = 3;
        }
        // step is the combo removed per tap; for example, 120 over 7 taps is about 17.14.
        step = maxComboCount / tapCount;
    }
    public void tapCallback(){
        audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        // The tap sound plays even after the taps are used up.
        if (tapCount<=0){
            return;
        }
        magicBarAnim.SetTrigger("shake");
        tapCount--;
        maxComboCount = maxComboCount - step;
        // A combo used up (a combo of 0 at once) makes this tap the last one.
        if (maxComboCount < 0.1f) tapCount = 0;
        star.Play();
        // Animates the counter from the value before this tap to the value after it.
        StartCoroutine(DecreaseMaxCombo(maxComboCount + step, maxComboCount, 0.5f));

    }

    /// <summary>
    /// Counts the label down over time seconds. An end below 0.1 counts as 0, so the last tap
    /// reaches result.
    /// </summary>
    IEnumerator DecreaseMaxCombo( float start,float next, float time)
    {
        float end = next;
        if (end < 0.1)
        {
            end = 0;
        }
        float t = 0.0f;
        Debug.Log("start" + start + "end" + end);
        // t goes from 0 to 1 in steps of deltaTime / time.
        while (t < 1.0f)
        {
            yield return null;
            t += Time.deltaTime / time;
            moveCombo.SetMoveText((int)Mathf.Lerp(start, end, t));
        }
        moveCombo.SetMoveText((int)end);
        star.Stop();
        if (end <= 0){
            result();
        }
    }

    /// <summary>
    /// Gives itemCount items, each with a random character among six (Range with ints excludes 6)
    /// and a rarity from the rates. It then shows one card per character and rarity, carrying its
    /// count.
    /// </summary>
    void result()
    {
        gotItem.SetActive(true);
        itemController.InitItemsArray();
        CharacterType type = CharacterType.Chara_deng;
        for (int i = 0; i < itemCount; i++)
        {
            switch (UnityEngine.Random.Range(0, 6))
            {
                case 0:
                    type = CharacterType.Chara_deng;
                    break;
                case 1:
                    type = CharacterType.Chara_zun;
                    break;
                case 2:
                    type = CharacterType.Chara_hairen;
                    break;
                case 3:
                    type = CharacterType.Chara_yunyin;
                    break;
                case 4:
                    type = CharacterType.Chara_guanggui;
                    break;
                case 5:
                    type = CharacterType.Chara_baosheng;
                    break;
            }
            // Draws 0 to 99 and compares it against the running sum of the rates. With rates
            // 50/30/15/4, 0–49 gives type 0 and 50–79 gives type 1. Values from the sum of all
            // four up give type 4.
            float randomNum = UnityEngine.Random.Range(0, 100);
            int j;
            if (randomNum >= s_part + m_part + l_part + ll_part)
            {
                j = 4;
            }
            else if (randomNum >= s_part + m_part + l_part)
            {
                j = 3;
            }
            else if (randomNum >= s_part + m_part)
            {
                j = 2;
            }
            else if (randomNum >= s_part)
            {
                j = 1;
            }
            else
            {
                j = 0;
            }
            itemController.AddItem(type, j, 1);
        }
        // Items are read as a 6 by 5 grid of counts, character by rarity.
        int[,] items = itemController.getItems();
        
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (items[i, j] > 0)
                {
                    GameObject obj = Instantiate(card);
                    obj.GetComponent<Card>().SetItem((CharacterType) i, (ItemType)j , items[i, j]);
                    obj.transform.parent = horizontalLayout.transform;
                    // Scale is reset to 1 after parenting under the layout.
                    obj.transform.localScale = new Vector3(1, 1, 1);

                }
            }
        }
        layoutAnim.SetTrigger("show");
        bgFadeInAnim.SetTrigger("show");
        // Sends the updated items. GameOver then runs 1 s later through finish.
        itemController.UpdateItemHttp();
        Invoke("finish", 1);
    }

    void finish()
    {
        sceneModel.GameOver();
    }
	// Update is called once per frame
	void Update () {
	
	}
}
