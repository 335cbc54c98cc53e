/*
 * Shows the player's level, name, EXP, CP, gems and level progress, plus the bonus-limit display.
 * Start caches the player and fills the bar; outside GameHomeScene and GameResultScene it also
 * finds the popup controller by tag and calls updateBonus, which runs again whenever the app
 * regains focus. updateBonus shows the remaining bonus count, or counts down to NoBonusDt with a
 * coroutine and shows a full 10 when time runs out. UnlockBonus prices an early end in gems; on
 * confirmation the server is called, and its reply either refreshes the player and display or
 * shows an error whose retry resends the same request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

public class UpdateLevelBar : MonoBehaviour {

    /// <summary>
    /// LimitBtn's child Text shows the countdown; limitPanel's child 1 holds the "n/10" text and
    /// child 2 holds the count images.
    /// </summary>
    public GameObject LimitBtn;
    public GameObject limitPanel;
    public Text limitValue;
    public Text limitTime;
    public Sprite fullLimit;

    public Slider lvSlider;

    Text noBonusTimeLeft;
    public NormalPopMessageController normalPopMessageController;
    public HttpHandle hp;
    public PopUpController popUpController;

	// Use this for initialization
	void Start () {
        
        // UpdateBar reads this cached reference, so it must be set before UpdateBar is called.
        _player = PlayerController.Instance.getPlayer();
        UpdateBar();
        // When the controller is assigned in the inspector, only the countdown text is fetched
        // here and updateBonus is not called.
        if(normalPopMessageController!=null)
        {
            noBonusTimeLeft = LimitBtn.GetComponentInChildren<Text>();
        }
        if (SceneManager.GetActiveScene().name != "GameHomeScene")
        {
            if (SceneManager.GetActiveScene().name != "GameResultScene")
            {
                // In every other scene the controller is found by the "normalpopmessage" tag, so
                // such an object must exist there.
                normalPopMessageController = GameObject.FindGameObjectWithTag("normalpopmessage").GetComponent<NormalPopMessageController>();
                noBonusTimeLeft = LimitBtn.GetComponentInChildren<Text>();
                updateBonus();
            }
        }
        
    }

    /// <summary>
    /// Recomputes the remaining time from the clock when the app regains focus, instead of relying
    /// on the coroutine's one-per-second count.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (SceneManager.GetActiveScene().name != "GameHomeScene" && SceneManager.GetActiveScene().name != "GameResultScene" && focus)
        {
            updateBonus();
        }
    }
    public void updateBonus()
    {
        // A nonzero BonusTimes means bonuses are still available, so the unlock button is hidden
        // and that many images are filled.
        if (PlayerController.Instance.getPlayer().BonusTimes != 0)
        {
            LimitBtn.SetActive(false);
            setBonusTime(PlayerController.Instance.getPlayer().BonusTimes);
        }
        else
        {
            LimitBtn.SetActive(true);
            //daoji shi
            System.DateTime startTime = new System.DateTime(1970, 1, 1);
            System.DateTime currentTime = System.DateTime.Now;
            System.TimeSpan nowtime = (currentTime - startTime);
            System.TimeZone localZone = System.TimeZone.CurrentTimeZone;
            System.TimeSpan localOffset = localZone.GetUtcOffset(currentTime);
            nowtime -= localOffset;
            long nowdt = (long)nowtime.TotalSeconds;
            // NoBonusDt is compared in those same Unix seconds as the moment the wait ends.
            long leftTime = PlayerController.Instance.getPlayer().NoBonusDt - nowdt;
            if (leftTime>0)
            {
                // Stops any timer already running on this behaviour so only one countdown
                // decrements leftTime.
                StopAllCoroutines();
                StartCoroutine(noBonusTimer(leftTime));
            }
            else
            {
                LimitBtn.SetActive(false);
                setBonusTime(10);
            }
            
        }
    }

    //time is second type
    IEnumerator noBonusTimer(long _lefttime)
    {
        // Writes the leftTime field, which UnlockBonus reads to price the unlock.
        leftTime = _lefttime;
        while (leftTime > 0)
        {
            yield return new WaitForSeconds(1.0f);
            leftTime--;
            if (leftTime > 0)
            {

                // For 3725 s: h = 1, m = (3725 - 3600) / 60 = 2, s = 5, shown as "01:02:05".
                int h = (int)(leftTime / 3600);
                int m = (int)((leftTime - (h * 60 * 60)) / 60);
                int s = (int)(leftTime - h * 60 * 60 - m * 60);
                noBonusTimeLeft.text = h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
            }
           
        }
        // When the count reaches zero the last value is not drawn; the full limit panel replaces
        // the button.
        limitPanel.SetActive(true);
        LimitBtn.SetActive(false);
        setBonusTime(10);

    }
    void setBonusTime(int count)
    {
        // Expects child 2 to hold at least count Image components, since the first count of them
        // get the full sprite.
        limitPanel.transform.GetChild(1).GetComponent<Text>().text = count + "/10";
        Image[] imgs = limitPanel.transform.GetChild(2).GetComponentsInChildren<Image>();
        for(int i = 0; i < count; i++)
        {
            imgs[i].sprite = fullLimit;

        }

    }
    Player _player;
    long leftTime;
    // Update is called once per frame
    void Update () {
		
	}
    public Text levelText;
    public Text Name;
    public Text Exp;
    public Text cp;
    public Text Gem;
    
    public void UpdateBar()
    {
        levelText.text = _player.getLevel().ToString();
        lvSlider.value = (float)_player.getLevel() / getPlayerTotalLv();
        Name.text = _player.Name;
        Exp.text = _player.Exp.ToString();
        cp.text = _player.getCp().ToString();
        Gem.text = _player.getBaoshi().ToString();
    }
    int getPlayerTotalLv()
    {
        // maxCount is (table 1's max column index - 2) * 6; row 2 of table 0 is then scanned from
        // column 2, counting columns whose value is at most maxCount. For a max index of 7,
        // maxCount is 30, and values 10, 20, 30, 40 give 3.
        int maxCount = (CSVController.Instance.GetMaxColumnIndex(1) - 2) * 6;

        int i = 2;
        int lv = 0;
        int count = CSVController.Instance.GetMaxColumnIndex(0);
        while(maxCount >= int.Parse(CSVController.Instance.GetDataByRowAndCol(0, 2, i)))
        {
            lv ++;
            i ++;
            if (i > count)
                break;
        }

        return lv;
    }
    string cost;
    public void UnlockBonus()
    {
        // Rounds up to one gem per started 180 s: 360 s costs 2, 400 s costs 3.
        if (leftTime % 180 == 0)
            cost = (leftTime / 180).ToString();
        else
            cost = (leftTime / 180 + 1).ToString();
        this.GetComponent<AudioSource>().volume = AudioSourceController.Instance.totalVolume;
        this.GetComponent<AudioSource>().PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        normalPopMessageController.popUpMessage("解除するには" + cost + "DTIジュエルが必要です。よろしいですか？");
        // Both handlers are removed before one is added, so repeated taps never stack
        // subscriptions and an earlier shortage prompt's toShop does not also fire.
        normalPopMessageController.okbtn -= toShop;
        normalPopMessageController.okbtn -= confirmToUnlock;
        normalPopMessageController.okbtn += confirmToUnlock;
    }
    private void toShop(object sender, System.EventArgs e)
    {
        // Sets the "istoshop" PlayerPrefs flag before loading the shop scene.
        PlayerPrefs.SetInt("istoshop", 1);
        GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Shop));
    }
    Dictionary<string, string> dic;
    private void confirmToUnlock(object sender, System.EventArgs e)
    {
        // Unsubscribes first so one OK press runs this once; cost is the string set by the latest
        // UnlockBonus.
        normalPopMessageController.okbtn -= confirmToUnlock;
        if (PlayerController.Instance.getPlayer().getBaoshi() >= int.Parse(cost))
        {
            dic = new Dictionary<string, string>();
            dic.Add("memberId", PlayerController.Instance.getPlayer().MemberId.ToString());
            // The request body is kept in the dic field so retryConfirmToUnlock can resend it
            // unchanged.
            hp.HTTPPost(hp.CancelNoBonus(), dic, finishCancel);
            popUpController.SetLoadingStatus();
        }
        else
        {
            normalPopMessageController.popUpMessage("DTIジュエルが不足しています\nショップに移動しますか？");
            // Subscribes toShop so the next OK on this shortage prompt opens the shop.
            normalPopMessageController.okbtn += toShop;
        }
    }
    private void retryConfirmToUnlock(object sender, System.EventArgs e)
    {
        popUpController.retry -= retryConfirmToUnlock;
        hp.HTTPPost(hp.CancelNoBonus(), dic, finishCancel);
        popUpController.SetLoadingStatus();
    }
    private void finishCancel(string mContent)
    {
        // A reply without "status" is shown as a raw error; otherwise the status is compared with
        // the string "True".
        if (mContent.Contains("status"))
        {
            JsonData obj = JsonMapper.ToObject(mContent);
            if (obj["status"].ToString() == "True")
            {
                // Removes the retry handler so a later retry press does not resend this request.
                popUpController.retry -= retryConfirmToUnlock;
                noBonusTimeLeft.text = string.Empty;
                Player player = PlayerController.Instance.getPlayer();
                player.setLevel(int.Parse(obj["data"]["level"].ToString()));
                player.Name = obj["data"]["memberName"].ToString();
                player.Exp = int.Parse(obj["data"]["exp"].ToString());
                player.setCp(int.Parse(obj["data"]["cp"].ToString()));
                player.setBaoshi(int.Parse(obj["data"]["points"].ToString()));
                player.setBaoshi(int.Parse(obj["data"]["points"].ToString()));
                player.BonusTimes = int.Parse(obj["data"]["bonusTimes"].ToString());

                // With NoBonusTime at 0, GetNoBonusDate returns the current time, so the next
                // updateBonus finds no time left.
                player.NoBonusTime = 0;
                player.NoBonusDt = GetNoBonusDate();
                UpdateBar();
                limitPanel.SetActive(true);
                LimitBtn.SetActive(false);
                setBonusTime(10);

                popUpController.CloseStatus();
            }
            else
            {
                popUpController.SetErrorStatus(obj["data"]["msg"].ToString());
                // Retry resends the request; the handler removes itself before posting, so it runs
                // once per error.
                popUpController.retry += retryConfirmToUnlock;
            }
        }
        else
        {
            popUpController.SetErrorStatus(mContent);
            popUpController.retry += retryConfirmToUnlock;
        }
    }
    /// <summary>
    /// Returns the current UTC Unix seconds plus the player's NoBonusTime, computed the same way as
    /// in updateBonus.
    /// </summary>
    private long GetNoBonusDate()
    {
        System.DateTime startTime = new System.DateTime(1970, 1, 1);
        System.DateTime currentTime = System.DateTime.Now;
        System.TimeSpan nowtime = (currentTime - startTime);
        System.TimeZone localZone = System.TimeZone.CurrentTimeZone;
        System.TimeSpan localOffset = localZone.GetUtcOffset(currentTime);
        nowtime -= localOffset;
        return (long)nowtime.TotalSeconds + PlayerController.Instance.getPlayer().NoBonusTime;
    }


}
