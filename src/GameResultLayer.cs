/*
 * Shows the result screen after a song: the rank, score, stars, hero and model experience, a
 * spoken line and the result voice. Start works out the rank (0 to 4) and the star count from the
 * hero strategy. When the static sendRequest flag is set, SendRequest applies a CSV-based star
 * bonus to the experience gains and posts the result. The replies then run in a chain:
 * resultCallback updates the player, hero and model data and asks for the member's characters,
 * LoadData rebuilds those models, and ChangeQMD sends intimacy requests whose replies LoadQMD
 * applies to the model panels. Without the flag, showResult paints the cached values instead. The
 * statics carry gains and the bonus limit across these steps, and each failed request registers a
 * self-removing retry handler on the popup controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.IO;
using AssetBundles;
using LitJson;

public class GameResultLayer : MonoBehaviour
{	
    /// <summary>
    /// True when the player had no bonus plays left (BonusTimes of 0 or less) when Start ran. It
    /// decides whether the labels and the response handling show real gains or the limited zero
    /// text. It is static, so it keeps its value after this screen is gone, and only the
    /// sendRequest path reassigns it.
    /// </summary>
    public static bool isBonusLimit;
    //モデル会得視力
	public static float modelExp;
    //自分の会得視力
    public static float heroGainExp;
    /// <summary>
    /// Taken from the game environment in Start; BackToHome and PlayAgain load the next scene
    /// through it.
    /// </summary>
    private SMSceneManager mSceneManager;
    public UpdateLevelBar updateLevelBar;
    public Text score;
    public Text exp;
    public Text modelExpText;
    public Text SpeakText;
    /// <summary>
    /// Read once in Start. When true, the result is sent to the server and the result voice is
    /// loaded. When false, the screen is only repainted from the statics above, which still hold
    /// whatever the last SendRequest left in them.
    /// </summary>
    public static bool sendRequest = false;
    int starCount; //星星个数
    /// <summary>
    /// HTTP helper found on the main camera in Start. Every post in this class goes through it, and
    /// each reply comes back in the callback passed to HTTPPost.
    /// </summary>
    HttpHandle hp;
    public Image heroImage;
    /// <summary>
    /// Character list that LoadData fills from the member-character reply. ChangeQMD and LoadQMD
    /// iterate over it, so it must be filled before either of them runs.
    /// </summary>
    private HttpHeroModel[] _httpHeroModels;
    /// <summary>
    /// Indexed by the hero type cast to int, so its order must match the CharacterType enum values.
    /// </summary>
    public Sprite[] heroSprite;
    /// <summary>
    /// Three star icons. Start enables the first starCount of them and disables the rest.
    /// </summary>
    public Image[] starImage;

    public Image levelImage;
    public Image tuoYiLevelImage;
    public HeroResultImage model1;
    public HeroResultImage model2;
    public HeroResultImage model3;
    public Slider heroLevelSlider;
    public Text currentLv;
    public Text nextLv;
    public Text currentExpText;
    /// <summary>
    /// Indexed by resultLevel, so it needs five entries, one for each rank from 0 to 4.
    /// tuoyiLevelSprite below is indexed the same way.
    /// </summary>
    public Sprite[] levelSprite;

	public Sprite[] tuoyiLevelSprite;

    /// <summary>
    /// resultCallback activates this layer only when the server reports a member level-up, and then
    /// passes it the new level and the gains.
    /// </summary>
    public GameObject levelUpLayer;

    public Image messageImage;
    public Animator messageAnima;

    private BgmController bgmController;
    /// <summary>
    /// Shows the loading and error states. Its retry event is where every failed request registers
    /// a handler, and each handler removes itself before resending.
    /// </summary>
    public PopUpController popupController;

	// Use this for initialization
	int resultLevel;
	private AudioSource audiosource;
	/// <summary>
	/// Request body shared by two posts. SendRequest fills it with the result fields, which
	/// RetryresultCallback resends. resultCallback then replaces it with a body holding only
	/// memberId, which httpRetry resends to the member-character endpoint.
	/// </summary>
	Dictionary<string, string> dic;
    Dictionary<string, string> QMDdic;
    /// <summary>
    /// Zero-based hero ID that the intimacy requests were made for. LoadQMD compares reply IDs
    /// against this value plus one, and httpQMDRetry passes it back to ChangeQMD.
    /// </summary>
    private int _currentHeroId;

    /// <summary>
    /// The rank, sprites, score and stars are set before the branch, so both paths start from the
    /// same screen state. Only then is either the server request or the local repaint chosen.
    /// </summary>
    void Start()
    {
		// Finds the shared button audio source by tag. It plays the result voice and the button
		// sounds, and BgmLoaded sets its volume.
		audiosource = GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();
        hp = Camera.main.gameObject.GetComponent<HttpHandle>();
        mSceneManager = GameEnvironment.Instance.SceneManager;
        float targetScore = MusicSelectorController.Instance.getTargetScore();
        HeroStrategys strategy = HeroSelectorController.Instance.GetHero().heroStrategy;
        // The score is scaled so that reaching the target equals rank 4, then truncated and
        // clamped. For example, 7500 of a 10000 target gives 3.0, so rank 3. A score of 12000
        // gives 4.8, truncated to 4. A score of 2400 gives 0.96, so rank 0.
        strategy.SetResultLevel(Mathf.Clamp((int)(strategy.GetScore() * 4 / targetScore), 0, 4));
        resultLevel = strategy.GetResultLevel();
        levelImage.sprite = levelSprite[resultLevel];//0-4
        levelImage.color = Color.white;
		tuoYiLevelImage.sprite = tuoyiLevelSprite[resultLevel];
		tuoYiLevelImage.color = Color.white;
        // The score is truncated for display; SendRequest truncates it the same way for the score
        // field it sends.
        int scorevalue = (int)strategy.GetScore();
        score.text = "=" + scorevalue.ToString();
        // One star each for the skill star, the max-combo star and a rank of 3 or more, so the
        // count runs from 0 to 3. SendRequest recomputes the same sum to pick the bonus rate.
        starCount = (strategy.getHeroSkillStrategy().getSkillStar() ? 1 : 0)
                    + (strategy.getHeroCombCalculateStrategy().getMaxComboStar() ? 1 : 0) 
                    + (resultLevel >= 3 ? 1 : 0);
        bgmController = BgmController.Instance;
        // Stops the music left from the previous scene. On the request path, SendRequest loads the
        // result voice after this.
        bgmController.DestroyBgm();

        // The hero portrait uses the same zero-based type index as heroSprite.
        heroImage.sprite = heroSprite[(int)HeroSelectorController.Instance.getHeroType()];

        // Any count outside 1 to 3 falls to default and hides every star.
        switch (starCount)
        {

            case 3:
                starImage[0].enabled = true;
                starImage[1].enabled = true;
                starImage[2].enabled = true;
                break;
            case 2:
                starImage[0].enabled = true;
                starImage[1].enabled = true;
                starImage[2].enabled = false;
                break;
            case 1:
                starImage[0].enabled = true;
                starImage[1].enabled = false;
                starImage[2].enabled = false;
                break;
            default:
                starImage[0].enabled = false;
                starImage[1].enabled = false;
                starImage[2].enabled = false;

                break;
        }

        if (GameResultLayer.sendRequest)
        {
            // Decided before the request is sent. If BonusTimes is 0 or less, the play counts as
            // limited, and that choice holds for the whole reply, even though resultCallback then
            // overwrites BonusTimes from the server.
            isBonusLimit = PlayerController.Instance.getPlayer().BonusTimes > 0? false : true;
            SendRequest();
            
        }
        else
        {
            // No result voice is loaded on this path, so BgmLoaded never runs; showResult fills
            // the speech text by calling playText itself.
            showResult();
        }
		
		
	}

    /// <summary>
    /// Shows levels and experience from cached values only. When the bonus is limited, it shows
    /// zero gain.
    /// </summary>
    private void showResult()
    {
        // Both branches draw the hero bar the same way from the hero model. They differ only in
        // the two experience labels, which show either the stored gains or a fixed zero text with
        // a limit note.
        if (!isBonusLimit)
        {
            currentLv.text = "Lv." + HeroSelectorController.Instance.heroModel.HeroLevel;
            if (HeroSelectorController.Instance.heroModel.HeroLevel >= HeroLevelStrategy.HERO_MAX_LEVEL)
            {
                // At the max level the bar still shows getLvPercent for the current level. The
                // next-level text reads Max and no remaining-experience text is shown.
                heroLevelSlider.value = HeroLvHelper.getLvPercent(HeroSelectorController.Instance.heroModel.TotalExp, HeroSelectorController.Instance.heroModel.HeroLevel);
                nextLv.text = "Lv.Max";
                currentExpText.text = string.Empty;
            }
            else
            {
                heroLevelSlider.value = HeroLvHelper.getLvPercent(HeroSelectorController.Instance.heroModel.TotalExp, HeroSelectorController.Instance.heroModel.HeroLevel);
                nextLv.text = "Lv." + (HeroSelectorController.Instance.heroModel.HeroLevel + 1);
                // Remaining experience is GetLevelExp of the next level minus TotalExp, so
                // GetLevelExp is treated as a cumulative total. For example, at level 5 with
                // GetLevelExp(6) of 1200 and a TotalExp of 1000, the label shows 200.
                currentExpText.text = "あと " + (HeroLevelStrategy.GetLevelExp(HeroSelectorController.Instance.heroModel.HeroLevel + 1) - HeroSelectorController.Instance.heroModel.TotalExp) + " Exp";
            }

            // These statics are whatever the last SendRequest computed; nothing in this method
            // recalculates them.
            modelExpText.text = GameResultLayer.modelExp.ToString();
            exp.text = GameResultLayer.heroGainExp.ToString();

            // Shows one panel per selected model. The default case also covers a count of 0 or
            // more than 3, and it still reads Mtmodel[0].
            switch (ModelSelectController.Instance.Models.Count)
            {
                case 3:
                    model1.gameObject.SetActive(true);
                    model2.gameObject.SetActive(true);
                    model3.gameObject.SetActive(true);
                    model1.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[0], ModelSelectController.Instance.Mtmodel[0].TotalExp, ModelSelectController.Instance.Mtmodel[0].HeroLevel);
                    model2.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[1], ModelSelectController.Instance.Mtmodel[1].TotalExp, ModelSelectController.Instance.Mtmodel[1].HeroLevel);
                    model3.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[2], ModelSelectController.Instance.Mtmodel[2].TotalExp, ModelSelectController.Instance.Mtmodel[2].HeroLevel);
                    break;
                case 2:
                    model1.gameObject.SetActive(true);
                    model2.gameObject.SetActive(true);
                    model3.gameObject.SetActive(false);
                    model1.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[0], ModelSelectController.Instance.Mtmodel[0].TotalExp, ModelSelectController.Instance.Mtmodel[0].HeroLevel);
                    model2.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[1], ModelSelectController.Instance.Mtmodel[1].TotalExp, ModelSelectController.Instance.Mtmodel[1].HeroLevel);
                    break;
                default:
                    model1.gameObject.SetActive(true);
                    model2.gameObject.SetActive(false);
                    model3.gameObject.SetActive(false);
                    model1.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[0], ModelSelectController.Instance.Mtmodel[0].TotalExp, ModelSelectController.Instance.Mtmodel[0].HeroLevel);
                    break;
            }
        }
        else
        {
            // TotalExp is held as a float here, so the slider call casts it back to int and the
            // remaining-experience difference is computed as a float.
            int level = HeroSelectorController.Instance.heroModel.HeroLevel;
            float totalExp = HeroSelectorController.Instance.heroModel.TotalExp;
            currentLv.text = "Lv." + level.ToString();
            if (level >= HeroLevelStrategy.HERO_MAX_LEVEL)
            {
                heroLevelSlider.value = HeroLvHelper.getLvPercent((int)totalExp, level);
                nextLv.text = "Lv.Max";
                currentExpText.text = string.Empty;
            }
            else
            {
                heroLevelSlider.value = HeroLvHelper.getLvPercent((int)totalExp, level);
                nextLv.text = "Lv." + (level + 1);
                currentExpText.text = "あと " + (HeroLevelStrategy.GetLevelExp(level + 1) - totalExp) + " Exp";
            }

            // The limited path never shows the stored modelExp or heroGainExp values.
            modelExpText.text = "0(報酬制限)";
            exp.text = "0(報酬制限)";

            switch (ModelSelectController.Instance.Models.Count)
            {
                case 3:
                    model1.gameObject.SetActive(true);
                    model2.gameObject.SetActive(true);
                    model3.gameObject.SetActive(true);
                    model1.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[0], ModelSelectController.Instance.Mtmodel[0].TotalExp, ModelSelectController.Instance.Mtmodel[0].HeroLevel);
                    model2.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[1], ModelSelectController.Instance.Mtmodel[1].TotalExp, ModelSelectController.Instance.Mtmodel[1].HeroLevel);
                    model3.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[2], ModelSelectController.Instance.Mtmodel[2].TotalExp, ModelSelectController.Instance.Mtmodel[2].HeroLevel);
                    break;
                case 2:
                    model1.gameObject.SetActive(true);
                    model2.gameObject.SetActive(true);
                    model3.gameObject.SetActive(false);
                    model1.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[0], ModelSelectController.Instance.Mtmodel[0].TotalExp, ModelSelectController.Instance.Mtmodel[0].HeroLevel);
                    model2.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[1], ModelSelectController.Instance.Mtmodel[1].TotalExp, ModelSelectController.Instance.Mtmodel[1].HeroLevel);
                    break;
                default:
                    model1.gameObject.SetActive(true);
                    model2.gameObject.SetActive(false);
                    model3.gameObject.SetActive(false);
                    model1.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[0], ModelSelectController.Instance.Mtmodel[0].TotalExp, ModelSelectController.Instance.Mtmodel[0].HeroLevel);
                    break;
            }
        }

        // Refreshes the bonus display before the speech text is set.
        updateLevelBar.updateBonus();
        
        playText();
    }

    /// <summary>
    /// Computes the gains, builds the result body, logs analytics events and posts the body. The
    /// reply arrives in resultCallback while the result voice loads separately through the BGM
    /// coroutine.
    /// </summary>
    private void SendRequest()
    {

        HeroStrategys strategy = HeroSelectorController.Instance.GetHero().heroStrategy;
        // Re-reads the rank that Start stored, so the star sum below matches the one Start showed.
        resultLevel = strategy.GetResultLevel();
        // Loads the hero's voice bank from persistent storage; the file suffix is the hero type
        // plus one. BgmLoaded plays from that bank once loading finishes.
        StartCoroutine(bgmController.Load("File:///" + Application.persistentDataPath + "/AudioBgm/resultbgm" + ((int)HeroSelectorController.Instance.getHeroType()+1).ToString(), BgmLoaded));

        //ボーナスを取得して会得視力計算
        modelExp = float.Parse(CSVController.Instance.GetDataByRowAndCol(4, 2, 2), System.Globalization.CultureInfo.InvariantCulture);
        // Base hero experience from the strategy, before the star bonus is applied.
        float expbase = strategy.getGainExp();
        starCount = (strategy.getHeroSkillStrategy().getSkillStar() ? 1 : 0)
                      + (strategy.getHeroCombCalculateStrategy().getMaxComboStar() ? 1 : 0)
                      + (resultLevel >= 3 ? 1 : 0);
        // Starts at 1, but every case, default included, overwrites it from the CSV, so this
        // starting value never reaches the multiplication.
        float bonusRate = 1;
        // The last CSV argument moves from 2 for no stars up to 5 for three stars. Each value is
        // parsed with the invariant culture, so a decimal point reads the same whatever the device
        // locale.
        switch (starCount)
        {
            case 3:
                bonusRate = float.Parse(CSVController.Instance.GetDataByRowAndCol(30, 2, 5), System.Globalization.CultureInfo.InvariantCulture);
                break;
            case 2:
                bonusRate = float.Parse(CSVController.Instance.GetDataByRowAndCol(30, 2, 4), System.Globalization.CultureInfo.InvariantCulture);
                break;
            case 1:
                bonusRate = float.Parse(CSVController.Instance.GetDataByRowAndCol(30, 2, 3), System.Globalization.CultureInfo.InvariantCulture);
                break;
            default:
                bonusRate = float.Parse(CSVController.Instance.GetDataByRowAndCol(30, 2, 2), System.Globalization.CultureInfo.InvariantCulture);
                break;
        }

        // Both gains are rounded up by Ceil after the multiplication, so the body carries whole
        // numbers.
        modelExp = Ceil(modelExp * bonusRate);
        heroGainExp = Ceil(expbase * bonusRate);
        // A fresh body on each call. A retry resends this same instance, so it must not change
        // until the result reply succeeds.
        dic = new Dictionary<string, string>();
        Player player = PlayerController.Instance.getPlayer();
        dic.Add("memberId", player.MemberId.ToString());
        dic.Add("musicId", MusicSelectorController.Instance.GetMusicId().ToString());
        // Local enum values are zero-based and the server IDs are one-based, so the level, hero
        // and model IDs get +1. LoadData subtracts 1 when it reads IDs back.
        dic.Add("musicLevel", ((int)MusicSelectorController.Instance.getLevel() + 1).ToString());
        dic.Add("heroCharacterId", ((int)HeroSelectorController.Instance.getHeroType() + 1).ToString());
        dic.Add("heroExp", heroGainExp.ToString());
        dic.Add("model1CharacterId", ((int)ModelSelectController.Instance.getModelTypeByIndex(0) + 1).ToString());
        // Every model slot that is sent receives the same modelExp.
        dic.Add("model1Exp", modelExp.ToString());

        // Logs one event for the hero and one for each selected model, each with custom metric 5
        // set to 1. These are logged before the post, so they stay logged even when the post later
        // fails.
        GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
                .SetEventCategory("能力者")
                .SetEventAction(HeroSelectorController.Instance.heroModel.HeroName)
                .SetCustomMetric(5, "1"));
        GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
                .SetEventCategory("モデル")
                .SetEventAction(ModelSelectController.Instance.Mtmodel[0].HeroName)
                .SetCustomMetric(5, "1"));

        // Empty second and third slots are still sent, with ID and experience 0, so the body
        // always has the same set of keys.
        if (ModelSelectController.Instance.Models.Count > 1)
        {
            dic.Add("model2CharacterId", ((int)ModelSelectController.Instance.getModelTypeByIndex(1) + 1).ToString());
            dic.Add("model2Exp", modelExp.ToString());
            GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
                    .SetEventCategory("モデル")
                    .SetEventAction(ModelSelectController.Instance.Mtmodel[1].HeroName)
                    .SetCustomMetric(5, "1"));

        }
        else
        {
            dic.Add("model2CharacterId", 0.ToString());
            dic.Add("model2Exp", 0.ToString());

        }

        if (ModelSelectController.Instance.Models.Count > 2)
        {
            dic.Add("model3CharacterId", ((int)ModelSelectController.Instance.getModelTypeByIndex(2) + 1).ToString());
            dic.Add("model3Exp", modelExp.ToString());
            GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
                    .SetEventCategory("モデル")
                    .SetEventAction(ModelSelectController.Instance.Mtmodel[2].HeroName)
                    .SetCustomMetric(5, "1"));
        }
        else
        {
            dic.Add("model3CharacterId", 0.ToString());
            dic.Add("model3Exp", 0.ToString());
        }
		
		int scorevalue = (int)strategy.GetScore ();
        dic.Add("score", scorevalue.ToString());
        dic.Add("starCount", starCount.ToString());
        // This screen always sends isQuit as 0.
        dic.Add("isQuit", 0.ToString());
        hp.HTTPPost(hp.GetGameResult(), dic, resultCallback);
        // The loading popup opens right after the post; resultCallback then closes it or switches
        // it to an error.
        popupController.SetLoadingStatus();
    }

    /// <summary>
    /// Rounds a non-negative gain up to a whole number, ignoring tiny float error above an integer.
    /// </summary>
    int Ceil(float value)
    {
        int i = (int)value;
        // Values less than 0.001 above an integer count as that integer. For example, 10.0005
        // gives 10, 10.2 gives 11, and 10.0 gives 10.
        if (value >= i + 0.001f) return i + 1;
        return i;
    }
    /// <summary>
    /// The handler removes itself first, so each failure adds one handler and each retry uses it
    /// up, and repeated failures never resend the body twice. A new EventHandler for the same
    /// method and target compares equal, which is why -= works with a fresh instance.
    /// </summary>
    private void RetryresultCallback(object sender, EventArgs e)
    {
        popupController.retry -= new EventHandler(RetryresultCallback);
        hp.HTTPPost(hp.GetGameResult(), dic, resultCallback);
        popupController.SetLoadingStatus();
    }

    /// <summary>
    /// Picks a line from the rank and the hero type. A type not listed leaves SpeakText as it was,
    /// and a rank outside 0 to 4 matches no case.
    /// </summary>
    private void playText()
    {
        switch (resultLevel)
        {
            case 0:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        SpeakText.text = "俺…クズ石だったのか";
                        break;
                    case CharacterType.Chara_zun:
                        SpeakText.text = "はあ…頭痛がしてきた";
                        break;
                    case CharacterType.Chara_hairen:
                        SpeakText.text = "これじゃ脱衣は極められねえよ";
                        break;
                    case CharacterType.Chara_yunyin:
                        SpeakText.text = "あなたに脱がされたくありません";
                        break;
                    case CharacterType.Chara_guanggui:
                        SpeakText.text = "こんなのはDTIじゃない";
                        break;
                    case CharacterType.Chara_baosheng:
                        SpeakText.text = "クズ石決定だな";
                        break;
                }
                break;
            case 1:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        SpeakText.text = "トレーニングしないと";
                        break;
                    case CharacterType.Chara_zun:
                        SpeakText.text = "もっと脱衣して絆を深めよう";
                        break;
                    case CharacterType.Chara_hairen:
                        SpeakText.text = "半端な脱衣してると死ぬぜ";
                        break;
                    case CharacterType.Chara_yunyin:
                        SpeakText.text = "まだ相手として不足です";
                        break;
                    case CharacterType.Chara_guanggui:
                        SpeakText.text = "まだ褒めてはあげられないな";
                        break;
                    case CharacterType.Chara_baosheng:
                        SpeakText.text = "君が私を信頼していない証拠だ";
                        break;
                }
                break;
            case 2:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        SpeakText.text = "これが絆の脱衣";
                        break;
                    case CharacterType.Chara_zun:
                        SpeakText.text = "Foo…爽快だぜ！";
                        break;
                    case CharacterType.Chara_hairen:
                        SpeakText.text = "俺達は絶対君主！";
                        break;
                    case CharacterType.Chara_yunyin:
                        SpeakText.text = "みんなおそろいの裸ですね";
                        break;
                    case CharacterType.Chara_guanggui:
                        SpeakText.text = "もう少しで君の光。欲しくなりそう";
                        break;
                    case CharacterType.Chara_baosheng:
                        SpeakText.text = "ナイス脱衣！";
                        break;
                }
                break;
            case 3:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        SpeakText.text = "たまらないって…こういう気持ち？";
                        break;
                    case CharacterType.Chara_zun:
                        SpeakText.text = "もう一生服はいらないな";
                        break;
                    case CharacterType.Chara_hairen:
                        SpeakText.text = "おおお！！ぬがしてくれえええ！！";
                        break;
                    case CharacterType.Chara_yunyin:
                        SpeakText.text = "今、脱ぎたくてたまらない";
                        break;
                    case CharacterType.Chara_guanggui:
                        SpeakText.text = "俺のものにならない？";
                        break;
                    case CharacterType.Chara_baosheng:
                        SpeakText.text = "脱衣の芸術を見せてもらった";
                        break;
                }
                break;
            case 4:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        SpeakText.text = "これが神の領域…！！ゴットランドリー！";
                        break;
                    case CharacterType.Chara_zun:
                        SpeakText.text = "DATSUI is エキサイティング！";
                        break;
                    case CharacterType.Chara_hairen:
                        SpeakText.text = "なんでこんなに奇麗なんだよ…！";
                        break;
                    case CharacterType.Chara_yunyin:
                        SpeakText.text = "光で眼鏡が割れそうだ…！";
                        break;
                    case CharacterType.Chara_guanggui:
                        SpeakText.text = "二人で脱衣を支配しよう？";
                        break;
                    case CharacterType.Chara_baosheng:
                        SpeakText.text = "HADAKA IS ビューティフル！！";
                        break;
                }
                break;

        }
    }
		
    /// <summary>
    /// Callback for bgmController.Load. It sets the volume from the global setting, then plays a
    /// one-shot clip named after the hero and the rank. The rank words are kuso, giri, nice, oni
    /// and god for ranks 0 to 4.
    /// </summary>
    private void BgmLoaded()
    {
		audiosource.volume = AudioSourceController.Instance.totalVolume;
        switch (resultLevel)
        {
            case 0:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_akari_kuso"));
                        break;
                    case CharacterType.Chara_zun:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_mikoto_kuso"));
                        break;
                    case CharacterType.Chara_hairen:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_kaito_kuso"));
                        break;
                    case CharacterType.Chara_yunyin:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_shion_kuso"));
                        break;
                    case CharacterType.Chara_guanggui:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_koki_kuso"));
                        break;
                    case CharacterType.Chara_baosheng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_hosho_kuso"));
                        break;
                }
                break;
            case 1:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_akari_giri"));
                        break;
                    case CharacterType.Chara_zun:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_mikoto_giri"));
                        break;
                    case CharacterType.Chara_hairen:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_kaito_giri"));
                        break;
                    case CharacterType.Chara_yunyin:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_shion_giri"));
                        break;
                    case CharacterType.Chara_guanggui:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_koki_giri"));
                        break;
                    case CharacterType.Chara_baosheng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_hosho_giri"));
                        break;
                }
                break;
            case 2:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_akari_nice"));
                        break;
                    case CharacterType.Chara_zun:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_mikoto_nice"));
                        break;
                    case CharacterType.Chara_hairen:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_kaito_nice"));
                        break;
                    case CharacterType.Chara_yunyin:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_shion_nice"));
                        break;
                    case CharacterType.Chara_guanggui:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_koki_nice"));
                        break;
                    case CharacterType.Chara_baosheng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_hosho_nice"));
                        break;
                }
                break;
            case 3:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_akari_oni"));
                        break;
                    case CharacterType.Chara_zun:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_mikoto_oni"));
                        break;
                    case CharacterType.Chara_hairen:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_kaito_oni"));
                        break;
                    case CharacterType.Chara_yunyin:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_shion_oni"));
                        break;
                    case CharacterType.Chara_guanggui:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_koki_oni"));
                        break;
                    case CharacterType.Chara_baosheng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_hosho_oni"));
                        break;
                }
                break;
            case 4:
                switch (HeroSelectorController.Instance.getHeroType())
                {
                    case CharacterType.Chara_deng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_akari_god"));
                        break;
                    case CharacterType.Chara_zun:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_mikoto_god"));
                        break;
                    case CharacterType.Chara_hairen:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_kaito_god"));
                        break;
                    case CharacterType.Chara_yunyin:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_shion_god"));
                        break;
                    case CharacterType.Chara_guanggui:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_koki_god"));
                        break;
                    case CharacterType.Chara_baosheng:
                        audiosource.PlayOneShot(bgmController.GetBgmByName("result_hosho_god"));
                        break;
                }
                break;
        }

        // On the request path this is the only call to playText, so the speech text appears when
        // the voice has loaded, whatever the state of the server reply.
        playText();

    }
    /// <summary>
    /// Subtracting the local UTC offset from the local time elapsed since the Unix epoch gives UTC
    /// epoch seconds; NoBonusTime is then added to that count. For example, in a UTC+9 zone the
    /// local span is nine hours ahead, and removing the nine-hour offset brings it back to the UTC
    /// count.
    /// </summary>
    private long GetNoBonusDate()
    {
        DateTime dt1970 = new DateTime(1970, 1, 1);
        DateTime now = DateTime.Now;
        TimeSpan span = now - dt1970;
        TimeZone cur = TimeZone.CurrentTimeZone;
        TimeSpan tsp = cur.GetUtcOffset(now);
        span -= tsp;

        return (long)span.TotalSeconds + PlayerController.Instance.getPlayer().NoBonusTime;

    }
    /// <summary>
    /// Handles the result reply. On success it stores the server's player, hero and model values
    /// and, unless limited, starts the member-character request. On failure it shows the error and
    /// arms a retry that resends the same result body.
    /// </summary>
    private void resultCallback(string mContent)
    {
        Debug.Log(mContent.ToString());
        // A body without the word status is treated as a transport error and shown as it is.
        if (mContent.Contains("status"))
        {
            JsonData result = JsonMapper.ToObject(mContent);
            Player player = PlayerController.Instance.getPlayer();
            if (result["status"].ToString() == "True")
            {
                // Drops any retry handler still registered from an earlier failure.
                popupController.retry -= new EventHandler(RetryresultCallback);
                // Records the unrounded strategy score, and only after the server has accepted the
                // result.
                MusicSelectorController.Instance.RecordScore(HeroSelectorController.Instance.GetHero().heroStrategy.GetScore());
                // The old cp and points are saved before the server values replace them, so the
                // level-up layer can show the gain. For example, 100 before and 130 after gives
                // 30.
                int oldCp = player.getCp();
                int oldBaoshi = player.getBaoshi();

                // The bonus counters are updated whether or not this play was limited.
                player.BonusTimes = int.Parse(result["data"]["bonusTimes"].ToString());
                player.NoBonusTime = long.Parse(result["data"]["noBonusTime"].ToString());
                // GetNoBonusDate reads the NoBonusTime assigned just above, so these two lines
                // must stay in this order.
                player.NoBonusDt = GetNoBonusDate();
                updateLevelBar.updateBonus();

                // Uses the flag decided in Start, not the BonusTimes just received.
                if (!isBonusLimit)
                {
                    player.setLevel(int.Parse(result["data"]["memberData"]["level"].ToString()));
                    player.Exp =  int.Parse(result["data"]["memberData"]["exp"].ToString());
                    player.setCp(int.Parse(result["data"]["memberData"]["cp"].ToString()));
                    player.setBaoshi(int.Parse(result["data"]["memberData"]["points"].ToString()));
                    updateLevelBar.UpdateBar();
                    // The hero model is updated before the labels are set, because the labels read
                    // the values back from it.
                    HeroSelectorController.Instance.heroModel.HeroLevel = int.Parse(result["data"]["hero"]["level"].ToString());
                    HeroSelectorController.Instance.heroModel.TotalExp = int.Parse(result["data"]["hero"]["totalExp"].ToString());
                    currentLv.text = "Lv." + HeroSelectorController.Instance.heroModel.HeroLevel;
                    // The max-level test uses the reply's level, which is the value just stored in
                    // HeroLevel.
                    if (int.Parse(result["data"]["hero"]["level"].ToString()) >= HeroLevelStrategy.HERO_MAX_LEVEL)
                    {
                        heroLevelSlider.value = HeroLvHelper.getLvPercent(HeroSelectorController.Instance.heroModel.TotalExp, HeroSelectorController.Instance.heroModel.HeroLevel);
                        nextLv.text = "Lv.Max";
                        currentExpText.text = string.Empty;
                    }
                    else
                    {
                        heroLevelSlider.value = HeroLvHelper.getLvPercent(HeroSelectorController.Instance.heroModel.TotalExp, HeroSelectorController.Instance.heroModel.HeroLevel);
                        nextLv.text = "Lv." + (HeroSelectorController.Instance.heroModel.HeroLevel + 1);
                        currentExpText.text = "あと " + (HeroLevelStrategy.GetLevelExp(HeroSelectorController.Instance.heroModel.HeroLevel + 1) - HeroSelectorController.Instance.heroModel.TotalExp) + " Exp";
                    }

                    // Shows the gains SendRequest computed, not values from the reply.
                    modelExpText.text = GameResultLayer.modelExp.ToString();
                    exp.text = GameResultLayer.heroGainExp.ToString();
                    // Each visible panel is set from the reply's model1 to model3 entries, and the
                    // same numbers are written back into Mtmodel, so later readers such as
                    // showResult see the updated level and experience.
                    switch (ModelSelectController.Instance.Models.Count)
                    {
                        case 3:
                            model1.gameObject.SetActive(true);
                            model2.gameObject.SetActive(true);
                            model3.gameObject.SetActive(true);
                            model1.setModelExpAndLevel(ModelSelectController.Instance.Mtmodel[0], int.Parse(result["data"]["model1"]["totalExp"].ToString()), int.Parse(result["data"]["model1"]["level"].ToString()));
                            model2.setModelExpAndLevel(ModelSelectController.Instance.Mtmodel[1], int.Parse(result["data"]["model2"]["totalExp"].ToString()), int.Parse(result["data"]["model2"]["level"].ToString()));
                            model3.setModelExpAndLevel(ModelSelectController.Instance.Mtmodel[2], int.Parse(result["data"]["model3"]["totalExp"].ToString()), int.Parse(result["data"]["model3"]["level"].ToString()));

                            ModelSelectController.Instance.Mtmodel[0].TotalExp = int.Parse(result["data"]["model1"]["totalExp"].ToString());
                            ModelSelectController.Instance.Mtmodel[0].HeroLevel = int.Parse(result["data"]["model1"]["level"].ToString());
                            ModelSelectController.Instance.Mtmodel[1].TotalExp = int.Parse(result["data"]["model2"]["totalExp"].ToString());
                            ModelSelectController.Instance.Mtmodel[1].HeroLevel = int.Parse(result["data"]["model2"]["level"].ToString());
                            ModelSelectController.Instance.Mtmodel[2].TotalExp = int.Parse(result["data"]["model3"]["totalExp"].ToString());
                            ModelSelectController.Instance.Mtmodel[2].HeroLevel = int.Parse(result["data"]["model3"]["level"].ToString());
                            break;
                        case 2:
                            model1.gameObject.SetActive(true);
                            model2.gameObject.SetActive(true);
                            model3.gameObject.SetActive(false);
                            model1.setModelExpAndLevel(ModelSelectController.Instance.Mtmodel[0], int.Parse(result["data"]["model1"]["totalExp"].ToString()), int.Parse(result["data"]["model1"]["level"].ToString()));
                            model2.setModelExpAndLevel(ModelSelectController.Instance.Mtmodel[1], int.Parse(result["data"]["model2"]["totalExp"].ToString()), int.Parse(result["data"]["model2"]["level"].ToString()));

                            ModelSelectController.Instance.Mtmodel[0].TotalExp = int.Parse(result["data"]["model1"]["totalExp"].ToString());
                            ModelSelectController.Instance.Mtmodel[0].HeroLevel = int.Parse(result["data"]["model1"]["level"].ToString());
                            ModelSelectController.Instance.Mtmodel[1].TotalExp = int.Parse(result["data"]["model2"]["totalExp"].ToString());
                            ModelSelectController.Instance.Mtmodel[1].HeroLevel = int.Parse(result["data"]["model2"]["level"].ToString());

                            break;
                        default:
                            model1.gameObject.SetActive(true);
                            model2.gameObject.SetActive(false);
                            model3.gameObject.SetActive(false);
                            model1.setModelExpAndLevel(ModelSelectController.Instance.Mtmodel[0], int.Parse(result["data"]["model1"]["totalExp"].ToString()), int.Parse(result["data"]["model1"]["level"].ToString()));
                            ModelSelectController.Instance.Mtmodel[0].TotalExp = int.Parse(result["data"]["model1"]["totalExp"].ToString());
                            ModelSelectController.Instance.Mtmodel[0].HeroLevel = int.Parse(result["data"]["model1"]["level"].ToString());
                            break;
                    }

                    // Only a value of exactly 1 opens the level-up layer.
                    if (int.Parse(result["data"]["isMemberLevelUp"].ToString()) == 1)
                    {
                        levelUpLayer.SetActive(true);
                        oldCp = player.getCp() - oldCp;
                        oldBaoshi = player.getBaoshi() - oldBaoshi;
                        levelUpLayer.GetComponent<GameLevelUpLayer>().SetBonus(player.getLevel(), oldCp, oldBaoshi);
                    }
                    // The result popup closes and a new loading state opens for the
                    // member-character request. dic is replaced, so httpRetry resends the memberId
                    // body rather than the result body.
                    popupController.CloseStatus();
                    dic = new Dictionary<string, string>();
                    dic.Add("memberId", player.MemberId.ToString());
                    hp.HTTPPost(hp.GetMemberCharacter(), dic, LoadData);
                    popupController.SetLoadingStatus();
                }
                else
                {
                    // Repaints from the cached hero and model data and ends the chain here: no
                    // member-character or intimacy request is sent.
                    int level = HeroSelectorController.Instance.heroModel.HeroLevel;
                    float totalExp = HeroSelectorController.Instance.heroModel.TotalExp;
                    currentLv.text = "Lv." + level.ToString();
                    if (level >= HeroLevelStrategy.HERO_MAX_LEVEL)
                    {
                        heroLevelSlider.value = HeroLvHelper.getLvPercent((int)totalExp, level);
                        nextLv.text = "Lv.Max";
                        currentExpText.text = string.Empty;
                    }
                    else
                    {
                        heroLevelSlider.value = HeroLvHelper.getLvPercent((int)totalExp, level);
                        nextLv.text = "Lv." + (level + 1);
                        currentExpText.text = "あと " + (HeroLevelStrategy.GetLevelExp(level + 1) - totalExp) + " Exp";
                    }

                    modelExpText.text = "0(報酬制限)";
                    exp.text = "0(報酬制限)";

                    switch (ModelSelectController.Instance.Models.Count)
                    {
                        case 3:
                            model1.gameObject.SetActive(true);
                            model2.gameObject.SetActive(true);
                            model3.gameObject.SetActive(true);
                            model1.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[0], ModelSelectController.Instance.Mtmodel[0].TotalExp, ModelSelectController.Instance.Mtmodel[0].HeroLevel);
                            model2.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[1], ModelSelectController.Instance.Mtmodel[1].TotalExp, ModelSelectController.Instance.Mtmodel[1].HeroLevel);
                            model3.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[2], ModelSelectController.Instance.Mtmodel[2].TotalExp, ModelSelectController.Instance.Mtmodel[2].HeroLevel);
                            break;
                        case 2:
                            model1.gameObject.SetActive(true);
                            model2.gameObject.SetActive(true);
                            model3.gameObject.SetActive(false);
                            model1.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[0], ModelSelectController.Instance.Mtmodel[0].TotalExp, ModelSelectController.Instance.Mtmodel[0].HeroLevel);
                            model2.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[1], ModelSelectController.Instance.Mtmodel[1].TotalExp, ModelSelectController.Instance.Mtmodel[1].HeroLevel);
                            break;
                        default:
                            model1.gameObject.SetActive(true);
                            model2.gameObject.SetActive(false);
                            model3.gameObject.SetActive(false);
                            model1.setModelExpAndLevelLimited(ModelSelectController.Instance.Mtmodel[0], ModelSelectController.Instance.Mtmodel[0].TotalExp, ModelSelectController.Instance.Mtmodel[0].HeroLevel);
                            break;
                    }

                    popupController.CloseStatus();
                }
            }
            else
            {
                // The server reported a failure: its message is shown and a retry is registered
                // that resends the same result body.
                popupController.SetErrorStatus(result["data"]["msg"].ToString());
                popupController.retry += new EventHandler(RetryresultCallback);
            }
        }
        else
        {
            popupController.SetErrorStatus(mContent);
            popupController.retry += new EventHandler(RetryresultCallback);
        }
    }
    /// <summary>
    /// Handles the member-character reply. It rebuilds _httpHeroModels, swaps the selected hero and
    /// models for the fresh entries, and then starts the intimacy requests.
    /// </summary>
    private void LoadData(string mContent)
    {
        if (mContent.Contains("status"))
        {
            JsonData result = JsonMapper.ToObject(mContent);
            // Skill names and descriptions come from this local list, not from the reply.
            ArrayList heroSkill = HeroSelectorController.Instance.heroSkillmodel;
            if (result["status"].ToString() == "True")
            {
                // Clears a retry handler left by an earlier failed member-character request.
                popupController.retry -= new EventHandler(httpRetry);
                Debug.Log(mContent);

                JsonData datum = result["data"];
                Debug.Log(datum.Count);
                // The array is reallocated to the reply's length on every successful load.
                this._httpHeroModels = new HttpHeroModel[datum.Count];
                for (int i = 0; i < datum.Count; i++)
                {
                    // Character IDs become zero-based. The same index picks the skill name and
                    // description from heroSkillmodel, so that list needs an entry for every
                    // returned ID.
                    _httpHeroModels[i] = new HttpHeroModel(
                        int.Parse(datum[i]["characterData"]["characterId"].ToString()) - 1,
                        datum[i]["characterData"]["characterName"].ToString(),
                        int.Parse(datum[i]["level"].ToString()),
                        int.Parse(datum[i]["totalExp"].ToString()),
                        int.Parse(datum[i]["exp"].ToString()),
                        ((HeroSkillModel)heroSkill[int.Parse(datum[i]["characterData"]["characterId"].ToString()) - 1]).SkillName,
                        ((HeroSkillModel)heroSkill[int.Parse(datum[i]["characterData"]["characterId"].ToString()) - 1]).SkillDes,
                        //新版skill
                        int.Parse(datum[i]["skillLevel"].ToString()),
                        int.Parse(datum[i]["performanceLevel"].ToString()),
                        int.Parse(datum[i]["staminaLevel"].ToString()),
                        float.Parse(datum[i]["skillExp"].ToString()),
                        float.Parse(datum[i]["performanceExp"].ToString()),
                        float.Parse(datum[i]["staminaExp"].ToString()),
                        int.Parse(datum[i]["scount"].ToString()), int.Parse(datum[i]["mcount"].ToString()), int.Parse(datum[i]["lcount"].ToString()), int.Parse(datum[i]["llCount"].ToString()), int.Parse(datum[i]["zcount"].ToString())
                        );

                    // The matching entry replaces the selected hero model object outright, and the
                    // loop below does the same for each selected model slot, so later reads see
                    // the reply's values.
                    if (_httpHeroModels[i].HeroID == HeroSelectorController.Instance.heroModel.HeroID)
                    {
                        HeroSelectorController.Instance.heroModel = _httpHeroModels[i];
                    }
                    for (int j = 0; j < ModelSelectController.Instance.Models.Count; j++)
                    {
                        if (_httpHeroModels[i].HeroID == ModelSelectController.Instance.Mtmodel[j].HeroID)
                        {
                            ModelSelectController.Instance.Mtmodel[j] = _httpHeroModels[i];
                        }
                    }
                }

                popupController.CloseStatus();
                // The intimacy requests start only after every character is loaded, because
                // ChangeQMD walks _httpHeroModels.
                ChangeQMD(HeroSelectorController.Instance.heroModel.HeroID);
            }
            else
            {
                // Failure shows the message and registers httpRetry, which resends dic to this
                // same endpoint.
                popupController.SetErrorStatus(result["data"]["msg"].ToString());

                popupController.retry += new EventHandler(httpRetry);
                Debug.Log(mContent);
            }

        }
        else
        {
            popupController.SetErrorStatus(mContent);
            popupController.retry += new EventHandler(httpRetry);
        }
    }
    /// <summary>
    /// Posts one intimacy request per loaded character, pairing the given hero with each of them,
    /// itself included, with one-based IDs. For example, hero 0 and three loaded characters give
    /// three posts, each with character1Id 1.
    /// </summary>
    public void ChangeQMD(int heroID)
    {
        // Stored before the posts, so LoadQMD can match the replies and a retry can rebuild the
        // same set of pairs.
        _currentHeroId = heroID;
        for (int i = 0; i < _httpHeroModels.Length; i++)
        {
            // QMDdic is rebuilt on each pass, so after the loop it holds only the last pair built;
            // httpQMDRetry therefore sends every pair again through this method.
            QMDdic = new Dictionary<string, string>();
            Player player = PlayerController.Instance.getPlayer();
            QMDdic.Add("memberId", player.MemberId.ToString());
            QMDdic.Add("character1Id", (heroID + 1).ToString());
            QMDdic.Add("character2Id", (_httpHeroModels[i].HeroID + 1).ToString());
            hp.HTTPPost(hp.GetGameIntimacyValue(), QMDdic, LoadQMD);
            popupController.SetLoadingStatus();
        }
    }

    /// <summary>
    /// Removes itself, then reissues every pair through ChangeQMD.
    /// </summary>
    private void httpQMDRetry(object sender, EventArgs e)
    {
        popupController.retry -= new EventHandler(httpQMDRetry);
        ChangeQMD(_currentHeroId);
    }

    /// <summary>
    /// 重新加载仰慕度
    /// </summary>
    /// <param name="mContext"></param>
    private void LoadQMD(string mContext)
    {
        // Handles a single intimacy reply. Replies arrive one per request, in any order, and each
        // one updates only the characters whose pair it matches.
        if (mContext.Contains("status"))
        {
            JsonData result = JsonMapper.ToObject(mContext);
            if (result["status"].ToString() == "True")
            {
                popupController.retry -= new EventHandler(httpQMDRetry);
                // The point value is turned into a level once per reply, and that level is given
                // to every character the reply matches.
                int modelQMD = HeroSelectorController.Instance.getIntimacyLevel(float.Parse(result["data"]["point"].ToString()));
                // A reply counts for character i when its pair is the current hero and i, in
                // either order. For example, with current hero 0 and character 2, a reply of
                // character1Id 3 and character2Id 1 fails the first test, but then 3 equals 3 and
                // 1 equals 1, so it is accepted.
                for (int i = 0; i < _httpHeroModels.Length; i++)
                {
                    //请求qmd和屏幕上的人物不符合则略过
                    if (result["data"]["character2Data"]["characterId"].ToString() != (_httpHeroModels[i].HeroID + 1).ToString() || 
                        result["data"]["character1Data"]["characterId"].ToString() != (_currentHeroId + 1).ToString())
                    {
                        if (result["data"]["character1Data"]["characterId"].ToString() != (_httpHeroModels[i].HeroID + 1).ToString())
                        {
                            continue;
                        }
                        if (result["data"]["character2Data"]["characterId"].ToString() != (_currentHeroId + 1).ToString())
                        {
                            continue;
                        }
                    }
                    // Matched characters get the level. Each model slot with the same ID is then
                    // updated and its panel redrawn, with slots 0 to 2 mapping to model1 to
                    // model3.
                    _httpHeroModels[i].HeroQinmidu = modelQMD;

                    for (int j = 0; j < ModelSelectController.Instance.Models.Count; j++)
                    {
                        if (_httpHeroModels[i].HeroID == ModelSelectController.Instance.Mtmodel[j].HeroID)
                        {
                            ModelSelectController.Instance.Mtmodel[j].HeroQinmidu = modelQMD;
                            switch (j)
                            {
                                case 0:
                                    model1.setModel(ModelSelectController.Instance.Mtmodel[j]);
                                    break;
                                case 1:
                                    model2.setModel(ModelSelectController.Instance.Mtmodel[j]);
                                    break;
                                case 2:
                                    model3.setModel(ModelSelectController.Instance.Mtmodel[j]);
                                    break;
                            }
                        }
                    }
                }
                // ChangeQMD opens the loading state once per request, while each successful reply
                // closes it.
                popupController.CloseStatus();
            }
            else
            {
                Debug.Log(mContext);
                popupController.SetErrorStatus(result["data"]["msg"].ToString());
                // Removing the handler before adding it keeps at most one retry handler, even when
                // several of the intimacy requests fail.
                popupController.retry -= new EventHandler(httpQMDRetry);
                popupController.retry += new EventHandler(httpQMDRetry);

            }
        }
        else
        {
            popupController.SetErrorStatus(mContext);
            popupController.retry -= new EventHandler(httpQMDRetry);
            popupController.retry += new EventHandler(httpQMDRetry);
        }
    }

    /// <summary>
    /// Paired with CloseMessage: each one toggles the message image, sends the animator its open or
    /// close trigger, and plays its own sound effect.
    /// </summary>
    public void OpenMessage()
    {
        audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        messageImage.enabled = true;
        messageAnima.SetTrigger("open");
    }
    public void CloseMessage()
    {
        audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se21_Cancel"));
        messageImage.enabled = false;
        messageAnima.SetTrigger("close");
    }

    /// <summary>
    /// Resends dic, which resultCallback left holding only memberId, to the member-character
    /// endpoint and opens the loading state again.
    /// </summary>
    private void httpRetry(object sender, EventArgs e)
    {
        popupController.retry -= new EventHandler(httpRetry);
        hp.HTTPPost(hp.GetMemberCharacter(), dic, LoadData);
        popupController.SetLoadingStatus();
    }

    void Update()
    {
    }

    /// <summary>
    /// Plays the tap sound and loads the home scene through the scene manager taken in Start.
    /// </summary>
    public void BackToHome()
    {
        Debug.Log("back to home");
        audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
    }

    /// <summary>
    /// Reselects the same hero type and reinitialises the model selector. It then sets each slot by
    /// index, only as far as Models.Count reaches, before loading the play scene.
    /// </summary>
    public void PlayAgain()
    {
        Debug.Log("play again");
        HeroSelectorController.Instance.setHeroByType(HeroSelectorController.Instance.getHeroType());
        ModelSelectController.Instance.init();

        ModelSelectController.Instance.SetModelForIndex((int)ModelSelectController.Instance.getModelTypeByIndex(0), 0);
        if (ModelSelectController.Instance.Models.Count > 1) ModelSelectController.Instance.SetModelForIndex((int)ModelSelectController.Instance.getModelTypeByIndex(1), 1);
        if (ModelSelectController.Instance.Models.Count > 2) ModelSelectController.Instance.SetModelForIndex((int)ModelSelectController.Instance.getModelTypeByIndex(2), 2);
        mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Play));
    }

}
