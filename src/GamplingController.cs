/*
 * Runs a five-capsule gacha screen. It loads hero names and percentage weights from a CSV table,
 * draws five random heroes, sorts the draw into a hand pattern and turns that pattern into item
 * cards and per-hero item totals. A draw is paid either with diamonds (CPBtn, CostDiamond,
 * CPBtnFinished) or with free gacha times (UseThreeTimes, UseThreeTimesFinished); both paths set
 * GameResult, start the cheer sound and start the watiForCP coroutine. After a draw, SetName and
 * LockBtn lock one hero so that a follow-up draw rerolls only the other capsules, at a price
 * chosen by choupaiCount; popUpReceivebox shows the rewards and setResBTN clears the round and
 * posts the totals. Each server callback checks for a "status" field; on failure it hooks a retry
 * handler to popController.retry, and that handler unhooks itself before posting dic again. Shared
 * fields such as dic, Locked, hasCP, GameResult, niudan and heroCounts carry state from one step
 * to the next, so these calls depend on running in this order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using LitJson;

public class GamplingController : MonoBehaviour {

	/// <summary>
	/// Scene that BackToShop returns to; this class only reads it, so it has to be set before this
	/// scene loads.
	/// </summary>
	public static SceneType preScene;
	/// <summary>
	/// Hero names that line up with probability: index 0 holds an empty placeholder, so the hero
	/// for the band between probability[i] and probability[i+1] sits at index i+1.
	/// </summary>
	ArrayList HeroNameAR;
	/// <summary>
	/// Running totals of whole-number percentages, starting at 0; LoadCSV fills it and XiPai
	/// searches it.
	/// </summary>
	ArrayList probability;
	public Image[] HeroImage;

	//抽到的英雄和对应编号
	Dictionary<string, int> heroCounts ;
	/// <summary>
	/// Body of the last request; every request method replaces it, and the retry handlers post
	/// whatever it holds when the retry fires.
	/// </summary>
	Dictionary<string, string> dic;

	/// <summary>
	/// The five capsules of the current draw; StartXiPai sorts it by id in place, so after a draw
	/// its order no longer matches niudanCol.
	/// </summary>
	NiuDan[] niudan;
	/// <summary>
	/// Pattern of the latest draw, None until the first draw finishes; SetResult, watiForCP and
	/// setResBTN branch on it.
	/// </summary>
	public Gashapon GameResult;

	public string selectHeroName;
	public GameObject shouquImage;
	public GameObject shouquButton;
	/// <summary>
	/// Set once a draw request succeeds and cleared by popUpReceivebox; SetName only acts while it
	/// is set.
	/// </summary>
	bool hasCP;
	public NiudanController[] niudanCol;
	/// <summary>
	/// Read when the component is created; setResBTN and CPBtn read GachaTimes through this
	/// reference, while the other methods fetch the player again.
	/// </summary>
	private Player player = PlayerController.Instance.getPlayer();
	/// <summary>
	/// Prepares selection and draw state and builds the weight tables before Start runs; the button
	/// clips come from the default set, while the shuffle and cheer clips arrive later in
	/// bgmLoadFinish.
	/// </summary>
	void Awake()
	{
		selectHeroName = string.Empty;
		niudan = new NiuDan[5];
		GameResult = Gashapon.None;
        LoadCSV();
		audioSource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();

        audioSource.volume = AudioSourceController.Instance.totalVolume;
        cheerAudioSource.volume = AudioSourceController.Instance.totalVolume;
        okclip = BgmController.Instance.GetDefaultBgmByName("se20_Button Tap");
        cancelclip = BgmController.Instance.GetDefaultBgmByName("se21_Cancel");

    }



	/// <summary>
	/// Callback for the background-music load started in Start; member info is first requested
	/// here, and the two clips stay null until this point, which PlayCheerMusic checks.
	/// </summary>
	void bgmLoadFinish()
	{
        ReFocus();

		shuffleclip = BgmController.Instance.GetBgmByName("28_shuffle");
		cheerclip = BgmController.Instance.GetBgmByName("29_ Cheer");
	}

	public Sprite normoralCard;

	public HttpHandle hp;
	public PopUpController popController;
	public ItemController itemController;
	public UpdateLevelBar updateLevelBar;
	public NormalPopMessageController normalPopMessageController;
	public PopMessageController popMessageController;

	public Animator receiveAnimator;
	public Image receiveImage;

	public Text costText;

	/// <summary>
	/// Item totals for six heroes by five item types; SetResult allocates it fresh for each reward
	/// popup, AddItem adds to it, and setResBTN serializes it.
	/// </summary>
	int[][] ItemsArray;
	public Sprite[] niudanHeroPicture;

    public GameObject cardPrefab;
    public Transform cards;

    public Image backImage;

	public Button startBtn;


	// Use this for initialization
	void Start () {

		// Same table cell that CPBtn charges for an unlocked paid draw, shown as the starting
		// price.
		costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,3).Trim();
        cardLists = new ArrayList();


	// The purchase button gets a product id from table 31 (row = player level, column 5) and a
	// completion listener only when the level is above 1.
	int leve1 = PlayerController.Instance.getPlayer().getLevel();
	if(leve1 > 1) {
		iapbutton.productId = CSVController.Instance.GetDataByRowAndCol(31,leve1,5).Trim();
	iapbutton.onPurchaseComplete.AddListener(BuyThreeTimes);
	}

		BgmController.Instance.DestroyBgm();

		// The background-music bundle is loaded from persistentDataPath through a file URL;
		// bgmLoadFinish runs once it is ready.
		StartCoroutine(BgmController.Instance.Load( "File:///" + Application.persistentDataPath + "/AudioBgm/dubobgm",bgmLoadFinish));

	}

	/// <summary>
	/// Regaining focus requests member info again, so free-draw counts and the level-up offer
	/// reflect changes made outside the app.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
		//第二次進來應該重新get信息
		ReFocus();

		}
	}

    /// <summary>
    /// Posts the member id for member info and shows the loading overlay, which GetInfoFinished
    /// closes on success.
    /// </summary>
    void ReFocus()
    {

		Player player = PlayerController.Instance.getPlayer();
		dic = new Dictionary<string, string>();
		dic.Add("memberId",player.MemberId.ToString());

		hp.HTTPPost(hp.GetMemberInfo(),dic,GetInfoFinished);
		popController.SetLoadingStatus();
    }
	public AudioSource audioSource;
	public AudioSource cheerAudioSource;
	public Sprite normalCPBtn;
	public Sprite freeCPBtn;
	public Sprite normalshowSprite;
	public Sprite freeshowSprite;
	public Sprite LimitSprite;
	//第4个ui梯形框
	public GameObject freeGiftGB; 

	public Button lockButton;
	public RectTransform cpbuttonpostion;
	public RectTransform cpprepostion;
	public Sprite cpSprite;
	public GameObject shouquMessage;
	public GameObject controlBtn;
	public Sprite[] resultSprites;
	public Sprite[] lockNumbers;
	public int nowPlayCount;
	public GameObject startShouquBtn;

	AudioClip okclip;
	AudioClip cancelclip;
	AudioClip shuffleclip;
	AudioClip cheerclip;

	public bool oneNiuDanHasSetshouqu;
	public bool oneNiuDanHasSetshouquBtn;
	public bool oneNiudanstartBtn;
	long leftTime;
	public bool Locked;
	NiudanController selectedNiudanController;
	public int lockNum;
	bool firstCP;
	bool waitForCp;
	public int choupaiCount;

	/// <summary>
	/// Unhooks itself before posting again, so each error adds at most one pending retry per
	/// handler.
	/// </summary>
	void RetryLoadInfo(object sender,EventArgs e)
	{
		popController.retry -= RetryLoadInfo;
			hp.HTTPPost(hp.GetMemberInfo(),dic,GetInfoFinished);
	popController.SetLoadingStatus();
	}

	/// <summary>
	/// A response without "status" is shown as the error text itself; a parsed status other than
	/// "True" shows the server's msg instead.
	/// </summary>
	void GetInfoFinished(string mContent)
	{
	if(mContent.Contains("status"))
		{
			JsonData data = JsonMapper.ToObject(mContent);
			if(data["status"].ToString() == "True")
			{
				popController.retry -= RetryLoadInfo;

				Player player = PlayerController.Instance.getPlayer();
				// LevelUpTime is treated as seconds remaining; the countdown subtracts 1 per
				// second, and 0 means there is no offer.
				player.LevelUpTime = long.Parse(data["data"]["levelUpTime"].ToString());
				player.GachaTimes =  int.Parse(data["data"]["gachaTimes"].ToString());
				//levelUpTime为0不存在!
				if(player.LevelUpTime == 0)
				{
					//不显示
					freeGiftGB.SetActive(false);

				}else
				{
					//显示
					freeGiftGB.SetActive(true);
					// If a countdown is already running, only its remaining value is replaced, so
					// a second coroutine is not started on every refresh.
					if(leftTime > 0) leftTime = player.LevelUpTime; else
					StartCoroutine(LevelUpTime(player.LevelUpTime,freeGiftGB.GetComponentInChildren<Text>()));
					
				}

				//是否锁定及购买状态
				if(!Locked && startBtn.gameObject.GetComponent<Image>().sprite != cpSprite)
				{
					// With no free draws the preview is dimmed to half alpha and the normal price
					// is shown; otherwise the free count is shown.
					if(player.GachaTimes == 0)
					{
						//不是免费购买状态
						shouquImage.GetComponent<Image>().color = new Color(1,1,1,0.5f); 
						shouquImage.transform.GetChild(0).GetComponent<Image>().sprite = normalshowSprite;
						shouquImage.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
						startBtn.gameObject.GetComponent<Image>().sprite = normalCPBtn;
						costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,3).Trim();

					}else
					{
						shouquImage.GetComponent<Image>().color = Color.white;
						shouquImage.transform.GetChild(0).GetComponent<Image>().sprite = freeshowSprite;
						shouquImage.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
						startBtn.gameObject.GetComponent<Image>().sprite = freeCPBtn;
						costText.text = "無料 " + player.GachaTimes;
					}

				}
				

				popController.CloseStatus();

			}else
			{
				popController.SetErrorStatus(data["data"]["msg"].ToString());
				popController.retry += RetryLoadInfo;
			}

		}else
		{
			popController.SetErrorStatus(mContent);
			popController.retry += RetryLoadInfo;
		}
	}

	/// <summary>
	/// Counts leftTime down once per second and prints hours and minutes. Example: 37000 becomes
	/// 36999 after one second, hour = 36999/3600 = 10, minute = (36999-36000)/60 = 16, shown as
	/// "10:16". leftTime is a field, so GetInfoFinished can reset the running count. At zero the
	/// offer panel is hidden.
	/// </summary>
	IEnumerator LevelUpTime(long _lefttime,Text timeText)
	{

		leftTime = _lefttime;
		while(leftTime > 0)
		{
			yield return new WaitForSeconds(1);
			leftTime -= 1;
			if(leftTime>0)
			{
			int hour = (int)(leftTime/(60*60));
			int minute = (int)((leftTime-hour*60*60) /(60));
			//10時間限定
			timeText.text = "10時間限定  <size=15> あと" + hour.ToString("00") + ":" + minute.ToString("00") + "で終了 </size> ";
			}
		}
		freeGiftGB.SetActive(false);

	}
    
	/// <summary>
    /// Adds the item.
	/// 暂时硬编码好像也行
	/// 必须编码，方便TYPE
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="type">Type.</param>
    /// <param name="number">Number.</param>
    ArrayList cardLists;
    /// <summary>
    /// Each of the six known names maps to a fixed ItemsArray row (0 to 5) and CharacterType; type
    /// is used both as a column index (0 to 4) and cast to ItemType. An unknown name adds nothing
    /// and creates no card. Each card goes into cardLists so that setResBTN can destroy it.
    /// </summary>
    public void AddItem(string name, int type,int number)
    {
        switch (name)
        {
            case "Akari":
				ItemsArray[0][type] += number;
                GameObject card = Instantiate(cardPrefab);
                cardLists.Add(card);
                // Assigning transform.parent keeps the world transform, so the scale and z offset
                // are reset afterwards to make the card sit flat in the layout at normal size.
                card.transform.parent = cards;
                card.transform.localScale = new Vector3(1, 1, 1);
                RectTransform rect = card.GetComponent<RectTransform>();
                rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, rect.anchoredPosition3D.y, 0);
                card.GetComponent<Card>().SetItem(CharacterType.Chara_deng, (ItemType)type, number);
                break;
            case "Mikoto":
				ItemsArray[1][type] += number;
                GameObject card1 = Instantiate(cardPrefab);
                cardLists.Add(card1);
                card1.transform.parent = cards;
                card1.transform.localScale = new Vector3(1, 1, 1);
                RectTransform rect1 = card1.GetComponent<RectTransform>();
                rect1.anchoredPosition3D = new Vector3(rect1.anchoredPosition3D.x, rect1.anchoredPosition3D.y, 0);             
                card1.GetComponent<Card>().SetItem(CharacterType.Chara_zun, (ItemType)type, number);
                break;
            case "Kaito":
				ItemsArray[2][type] += number;
                GameObject card2 = Instantiate(cardPrefab);
                cardLists.Add(card2);
                card2.transform.parent = cards;
                card2.transform.localScale = new Vector3(1, 1, 1);
                RectTransform rect2 = card2.GetComponent<RectTransform>();
                rect2.anchoredPosition3D = new Vector3(rect2.anchoredPosition3D.x, rect2.anchoredPosition3D.y, 0);
                card2.GetComponent<Card>().SetItem(CharacterType.Chara_hairen, (ItemType)type, number);
                break;
            case "Shion":
				ItemsArray[3][type] += number;
                GameObject card3 = Instantiate(cardPrefab);
                cardLists.Add(card3);
                card3.transform.parent = cards;
                card3.transform.localScale = new Vector3(1, 1, 1);
                RectTransform rect3 = card3.GetComponent<RectTransform>();
                rect3.anchoredPosition3D = new Vector3(rect3.anchoredPosition3D.x, rect3.anchoredPosition3D.y, 0);
                card3.GetComponent<Card>().SetItem(CharacterType.Chara_yunyin, (ItemType)type, number);
                break;
            case "Koki":
				ItemsArray[4][type] += number;
                GameObject card4 = Instantiate(cardPrefab);
                cardLists.Add(card4);
                card4.transform.parent = cards;
                card4.transform.localScale = new Vector3(1, 1, 1);
                RectTransform rect4 = card4.GetComponent<RectTransform>();
                rect4.anchoredPosition3D = new Vector3(rect4.anchoredPosition3D.x, rect4.anchoredPosition3D.y, 0);
                card4.GetComponent<Card>().SetItem(CharacterType.Chara_guanggui, (ItemType)type, number);
                break;
            case "Hosho":
				ItemsArray[5][type] += number;
                GameObject card5 = Instantiate(cardPrefab);
                cardLists.Add(card5);
                card5.transform.parent = cards;
                card5.transform.localScale = new Vector3(1, 1, 1);
                RectTransform rect5 = card5.GetComponent<RectTransform>();
                rect5.anchoredPosition3D = new Vector3(rect5.anchoredPosition3D.x, rect5.anchoredPosition3D.y, 0);
                card5.GetComponent<Card>().SetItem(CharacterType.Chara_baosheng, (ItemType)type, number);
                break;
            default:
                break;
        }
        Debug.Log(name + "   " + type + "    " + number);
    }

	/// <summary>
	/// Ends the lock state of the round, re-enables locking, opens the receive popup and builds the
	/// reward cards through SetResult.
	/// </summary>
	public void popUpReceivebox()
	{

		//关闭续抽按钮
		startShouquBtn.SetActive(false);
		Locked = false;
		hasCP = false;
		lockButton.interactable = true;
		selectedNiudanController = null;
		audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se22_Pop-up"));

		receiveAnimator.SetTrigger("open");
		backImage.enabled = true;

		SetResult();

	}

	/// <summary>
	/// Closes the receive popup, destroys the cards and, if a draw happened, restores the pre-draw
	/// button layout and posts the item totals.
	/// </summary>
	public void setResBTN()
	{
		//原价扭蛋按钮解锁
		firstCP = false;

		startBtn.transform.GetChild(1).gameObject.SetActive(true);
		startBtn.interactable = true;
		costText.color = Color.white;
		audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));

		//关闭并清除占位 清除游戏资源缓存
		receiveAnimator.SetTrigger("close");
		backImage.enabled = false;
        // Unused assets are unloaded only after cards were destroyed, because the card images are
        // what become unused.
        if (cardLists.Count != 0)
        {
            foreach (GameObject gc in cardLists)
            {
                Destroy(gc);
            }
            cardLists.Clear();

            //没有卡片时清楚图片资源
            Resources.UnloadUnusedAssets();
        }

		// GameResult None means no draw took place, so nothing is reset or posted.
		if(GameResult != Gashapon.None) {
		shouquButton.SetActive(false);
		shouquImage.SetActive(true);
		shouquImage.transform.GetChild(1).gameObject.SetActive(false);
		shouquImage.transform.GetChild(0).gameObject.SetActive(true);
		controlBtn.SetActive(true);

		// Free draws left show the free price and art; otherwise the paid price from the same cell
		// as in Start is shown.
		if(player.GachaTimes != 0)
		{
			costText.text = "無料 " + player.GachaTimes;
			startBtn.image.sprite = freeCPBtn;
			shouquImage.transform.GetChild(0).GetComponent<Image>().sprite = freeshowSprite;
		}else
		{
			//原版配合状态
			startBtn.image.sprite = normalCPBtn;
			costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,3).Trim();
			shouquImage.transform.GetChild(0).GetComponent<Image>().sprite = normalshowSprite;
		}

		// Moves the start button back to the pre-draw rectangle that watiForCP replaced with
		// cpbuttonpostion.
		startBtn.gameObject.GetComponent<RectTransform>().anchoredPosition3D = cpprepostion.anchoredPosition3D;
		startBtn.gameObject.GetComponent<RectTransform>().sizeDelta = cpprepostion.sizeDelta;


		// Every capsule is unlocked and shows the face-down card again, so the next round starts
		// with no selection.
		foreach(NiudanController _controller in niudanCol)
		{
			_controller.img.color = Color.white;
			_controller.Loack.SetActive(false);
			_controller.img.sprite = normoralCard; 
			_controller.Isloacked = false;
		}
		selectHeroName = string.Empty;

		//增加抽到的角色
		string characterItem = "1:" + ItemsArray[0][0] + "," + ItemsArray[0][1] + "," + ItemsArray[0][2] + "," + ItemsArray[0][3] + "," + ItemsArray[0][4] + "|" +
					"2:" + ItemsArray[1][0] + "," + ItemsArray[1][1] + "," + ItemsArray[1][2] + "," + ItemsArray[1][3] + "," + ItemsArray[1][4] + "|" +
					"3:" + ItemsArray[2][0] + "," + ItemsArray[2][1] + "," + ItemsArray[2][2] + "," + ItemsArray[2][3] + "," + ItemsArray[2][4] + "|" +
					"4:" + ItemsArray[3][0] + "," + ItemsArray[3][1] + "," + ItemsArray[3][2] + "," + ItemsArray[3][3] + "," + ItemsArray[3][4] + "|" +
					"5:" + ItemsArray[4][0] + "," + ItemsArray[4][1] + "," + ItemsArray[4][2] + "," + ItemsArray[4][3] + "," + ItemsArray[4][4] + "|" +
					"6:" + ItemsArray[5][0] + "," + ItemsArray[5][1] + "," + ItemsArray[5][2] + "," + ItemsArray[5][3] + "," + ItemsArray[5][4];
		Debug.Log(characterItem);
		UpdateItemHttp(characterItem);

		}



	}
	/// <summary>
	/// Rebuilds ItemsArray and maps the pattern to rewards using heroCounts from the latest
	/// StartXiPai; resultSprites is indexed 0 to 6 in the same pattern order.
	/// </summary>
	void SetResult()
	{
		ItemsArray = new int[6][];
		for (int i=0;i<ItemsArray.Length;i++)
		{
			ItemsArray[i] = new int[5];
		}

		switch(GameResult)
		{

		// With all five capsules alike, the sorted niudan[0] is that hero; it receives one item of
		// type 4.
		case Gashapon.AAAAA:
			AddItem(niudan[0].getName(),4,1);
			receiveImage.sprite = resultSprites[0] ;

			break;
		case Gashapon.AAAAD:
			// Only the hero with four capsules receives one type-3 item; the single odd capsule
			// gives nothing.
			foreach(KeyValuePair<string,int> dic in heroCounts )
			{
				if(dic.Value == 4)
				{
					AddItem(dic.Key,3,1);
					break;
				}
			}
			receiveImage.sprite = resultSprites[1] ;

			break;
		case Gashapon.AAABB:
			// This pattern has exactly two entries, so the else branch is always the pair: the
			// triple gets two type-2 items and the pair gets two type-1 items.
			foreach(KeyValuePair<string,int> dic in heroCounts )
			{

                if (dic.Value == 3)
                {
					AddItem(dic.Key,2,2);
                }
                else
                {
                    AddItem(dic.Key, 1, 2);
                }
                
			}
			receiveImage.sprite = resultSprites[2] ;

		break;
		case Gashapon.AAABD:
			// Only the triple is rewarded, with one type-2 item; the two singles give nothing.
			foreach(KeyValuePair<string,int> dic in heroCounts )
			{
				if(dic.Value == 3)
				{
					AddItem(dic.Key,2,1);
					break;
				}
			}
			receiveImage.sprite = resultSprites[3] ;
			break;
		case Gashapon.AABBD:
			// Both pairs receive two type-1 items each; the single capsule gives nothing.
			foreach(KeyValuePair<string,int> dic in heroCounts )
			{
					Debug.Log(dic.Key + "   " + dic.Value);

				if(dic.Value == 2)
				{		Debug.Log("123222");
					AddItem(dic.Key,1,2);
				}
			}
			receiveImage.sprite = resultSprites[4] ;
			break;
		case Gashapon.AABCD:

			// The one pair receives a single type-1 item; the loop stops at the first count of 2.
			foreach(KeyValuePair<string,int> dic in heroCounts )
			{

				if(dic.Value == 2)
				{		Debug.Log("123333");
					AddItem(dic.Key,1,1);
						break;
				}
			}
			receiveImage.sprite = resultSprites[5] ;
			break;
		case Gashapon.ABCDE:
			// With five different heroes, each one receives a single type-1 item.
			foreach(KeyValuePair<string,int> dic in heroCounts )
			{
					AddItem(dic.Key,1,1);
					
			}
			receiveImage.sprite = resultSprites[6] ;
			break;
		}

		receiveImage.SetNativeSize();

	}

	/// <summary>
	/// Passes the serialized totals built in setResBTN to the item controller.
	/// </summary>
	public void UpdateItemHttp(string str)
	{
		itemController.UpdateItem(str);

	}

	//选择钮蛋 用于配合
	public void SetName(NiudanController nc)
	{
		// Acts only after a draw and once the four-second wait in watiForCP has ended. Capsules
		// are first highlighted by id, then LockBtn marks them again by name, and that second pass
		// decides the final state.
		if(hasCP && !waitForCp)
		{
			startBtn.interactable = true;
			startBtn.transform.GetChild(0).GetComponent<Text>().color = Color.white;
			foreach(NiudanController controller in niudanCol)
			{
				if(nc._niudan.getId() == controller._niudan.getId())
				{
					controller.img.color = new Color(1,1,1,0.5f);
				}else
				{
					controller.img.color = Color.white;
				}
			}
			selectedNiudanController = nc; 
			selectHeroName = nc._niudan.getName();

			LockBtn();
		}
	}

	//选择后不触发 不触发 不可点击
	//锁定可以由选出来的英雄直接锁定
	public void LockBtn()
	{
		audioSource.PlayOneShot(okclip);
		// Without a selected capsule only a message is shown and nothing is locked.
		if(selectedNiudanController != null)
		{
			lockButton.interactable = false;
			lockNum = 0;
			// Each capsule whose name matches is marked locked and numbered in turn from
			// lockNumbers, so up to five matches need five number sprites.
			foreach(NiudanController controller in niudanCol)
			{
				//有标识的名字
				if(controller._niudan.getName() == selectHeroName)
				{
					controller.img.color = new Color(1,1,1,0.5f);
					controller.Loack.SetActive(true);
					controller.Loack.transform.GetChild(0).GetComponent<Image>().sprite = lockNumbers[lockNum++];
					controller.Loack.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
					controller.Isloacked = true;	
				}else
				{
					controller.img.color = Color.white;
					controller.Loack.SetActive(false);
					controller.Isloacked = false;
				}
			}

			Locked = true;

			//计数锁定改变抽蛋显示金额
			if(!firstCP)
			{
				firstCP = true;

				if(CSVController.Instance.GetDataByRowAndCol(4,23,2).Trim() == "0")
				{
					costText.text = "無料";
				}else
				{
				costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,2).Trim();
				}
			}


		}else
		{
			normalPopMessageController.popUpMessage("please selector character!");
		} 



	}

	/// <summary>
	/// Waits the given delay (callers pass 2.6 seconds) and skips all sound if either clip has not
	/// loaded yet. AAABD, AABBD and AABCD play only the shuffle clip; the other patterns also play
	/// the cheer clip.
	/// </summary>
	IEnumerator PlayCheerMusic(float time,Gashapon result)
	{
		yield return new WaitForSeconds(time);
		if(cheerclip != null && shuffleclip != null)
		{
			switch(result)
			{
			case Gashapon.AAAAA:
				audioSource.PlayOneShot(cheerclip);
				cheerAudioSource.PlayOneShot(shuffleclip);
				break;
			case Gashapon.AAAAD:
				audioSource.PlayOneShot(cheerclip);
				cheerAudioSource.PlayOneShot(shuffleclip);
				break;
			case Gashapon.AAABB:
				audioSource.PlayOneShot(cheerclip);
				cheerAudioSource.PlayOneShot(shuffleclip);
				break;
			case Gashapon.AAABD:
				cheerAudioSource.PlayOneShot(shuffleclip);
				break;
			case Gashapon.AABBD:
				cheerAudioSource.PlayOneShot(shuffleclip);
				break;
			case Gashapon.AABCD:
				cheerAudioSource.PlayOneShot(shuffleclip);
				break;
			case Gashapon.ABCDE:
				audioSource.PlayOneShot(cheerclip);
				cheerAudioSource.PlayOneShot(shuffleclip);
				break;
			}


		}
	}

	#region IENUMERATOR
	/// <summary>
	/// Diamond cost of the pending draw, set in CPBtn, sent as "count" and subtracted locally in
	/// CPBtnFinished.
	/// </summary>
	int httpcount;
	float lastClickTime;
	/// <summary>
	/// Holds waitForCp true for four seconds so that SetName ignores taps during the draw
	/// animation, then reads Locked. An unlocked, fresh draw turns the start button into the
	/// disabled cpSprite button at cpbuttonpostion. A locked follow-up draw re-enables the start
	/// button while choupaiCount is below 5, except after AAAAA. In both cases the result sprite is
	/// shown and the receive button is enabled.
	/// </summary>
	IEnumerator watiForCP()
	{
		waitForCp = true;
		yield return new WaitForSeconds(4f);
		waitForCp = false;

		if(!Locked)
		{

			// Fresh draw: the start button becomes the disabled free-continue button and the
			// receive button becomes active, so the player has to lock a hero or take the rewards.
			startShouquBtn.SetActive(false);
			startBtn.image.sprite = cpSprite;
			startBtn.gameObject.GetComponent<RectTransform>().anchoredPosition3D = cpbuttonpostion.anchoredPosition3D;
			startBtn.gameObject.GetComponent<RectTransform>().sizeDelta = cpbuttonpostion.sizeDelta;
			costText.text = "無料";
			startBtn.interactable = false;
			shouquButton.SetActive(true);
			shouquButton.GetComponent<Button>().interactable = true;

			switch(GameResult)
			{
			case Gashapon.AAAAA:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[0];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				break;
			case Gashapon.AAAAD:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[1];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				break;
			case Gashapon.AAABB:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[2];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				break;
			case Gashapon.AAABD:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[3];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				break;
			case Gashapon.AABBD:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[4];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				break;
			case Gashapon.AABCD:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[5];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				break;
			case Gashapon.ABCDE:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[6];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				break;
			}
		}else
		{
			// Follow-up draw: the lock is still in place, so only the receive button and, under
			// the count limit, the start button are re-enabled.
			shouquButton.GetComponent<Button>().interactable = true;
			switch(GameResult)
			{
			case Gashapon.AAAAA:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[0];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);

				break;
			case Gashapon.AAAAD:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[1];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				if(choupaiCount < 5)
				{
				startBtn.interactable = true;
				startBtn.transform.GetChild(0).GetComponent<Text>().color = Color.white;
				}
				break;
			case Gashapon.AAABB:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[2];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				if(choupaiCount < 5)
				{
				startBtn.interactable = true;
				startBtn.transform.GetChild(0).GetComponent<Text>().color = Color.white;
				}
				controlBtn.SetActive(false);
				break;
			case Gashapon.AAABD:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[3];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				if(choupaiCount < 5)
				{
				startBtn.interactable = true;
				startBtn.transform.GetChild(0).GetComponent<Text>().color = Color.white;
				}
				break;
			case Gashapon.AABBD:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[4];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				if(choupaiCount < 5)
				{
				startBtn.interactable = true;
				startBtn.transform.GetChild(0).GetComponent<Text>().color = Color.white;
				}
				break;
			case Gashapon.AABCD:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[5];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				if(choupaiCount < 5)
				{
				startBtn.interactable = true;
				startBtn.transform.GetChild(0).GetComponent<Text>().color = Color.white;
				}
				break;
			case Gashapon.ABCDE:
				shouquImage.transform.GetChild(0).gameObject.SetActive(false);
				shouquImage.transform.GetChild(1).gameObject.SetActive(true);
				shouquImage.transform.GetChild(1).GetComponent<Image>().sprite = resultSprites[6];
				shouquImage.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
				controlBtn.SetActive(false);
				if(choupaiCount < 5)
				{
				startBtn.interactable = true;
				startBtn.transform.GetChild(0).GetComponent<Text>().color = Color.white;
				}
				break;
			}
		}
	}
	#endregion

	/// <summary>
	/// Stores the istoshop flag in PlayerPrefs before leaving for the shop scene.
	/// </summary>
	void ToShop(object sender,EventArgs e)
	{
		//设定BnoolValue
		PlayerPrefs.SetInt("istoshop",1);

		//跳转
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Shop));
	}

	/// <summary>
	/// Set while a draw request is pending so that repeated taps on CPBtn do nothing; each result
	/// and error branch of the callbacks clears it.
	/// </summary>
	bool isCp;
	/// <summary>
	/// Picks the cost and the request. With a locked hero, choupaiCount 0 to 4 selects columns 2 to
	/// 6 of the row-23 cell, and a count of 5 or more disables the button and returns. Without a
	/// lock, a paid draw costs the column-3 cell and a free draw goes to UseThreeTimes with no
	/// diamond check.
	/// </summary>
	public void CPBtn()
	{
		if(!isCp)
		{
			audioSource.PlayOneShot(okclip);

			dic = new Dictionary<string, string>();
			dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());

			if(selectHeroName != string.Empty && Locked)
			{
				//检测出来的名字是正确的
				if(choupaiCount == 0)
				{
					httpcount =  int.Parse(CSVController.Instance.GetDataByRowAndCol(4,23,2).Trim());
				}else
				{
					if(choupaiCount == 1)
					{
						httpcount =  int.Parse(CSVController.Instance.GetDataByRowAndCol(4,23,3).Trim());
					}else
					{

						if(choupaiCount == 2)
						{
						httpcount = int.Parse(CSVController.Instance.GetDataByRowAndCol(4,23,4).Trim());
						}else
						{
							if(choupaiCount == 3)
							{
								httpcount = int.Parse(CSVController.Instance.GetDataByRowAndCol(4,23,5).Trim());
							}else
							{
								if(choupaiCount == 4)
								{
									//暂时只支持4次内 第5次没数据
									httpcount =  int.Parse(CSVController.Instance.GetDataByRowAndCol(4,23,6).Trim());

									// On the last allowed follow-up, if it can be paid, the button
									// is switched to LimitSprite and disabled, because no later
									// price exists.
									if(PlayerController.Instance.getPlayer().getBaoshi() >= httpcount)
									{
										startBtn.transform.GetChild(1).gameObject.SetActive(false);
										startBtn.interactable = false;
										startBtn.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
										startBtn.gameObject.GetComponent<Image>().sprite = LimitSprite;
									}
								}else
								{
									startBtn.interactable = false;
									startBtn.transform.GetChild(0).GetComponent<Text>().color = new Color(1,1,1,0.5f);
									return;
								}
							}
						}
					}
				}


				// The receive button is disabled only when the draw will really be sent; if the
				// player cannot pay, it stays usable.
				if(PlayerController.Instance.getPlayer().getBaoshi() >= httpcount)
				{
				shouquButton.GetComponent<Button>().interactable = false;
				}

			}else
			{
				shouquButton.GetComponent<Button>().interactable = false;
				//可能存在无名字第101状态 或者免费次数不为0的状态
				if(player.GachaTimes == 0)
				{
					//检测是不是为免费连抽第一次
					httpcount = int.Parse(CSVController.Instance.GetDataByRowAndCol(4,23,3).Trim());
					costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,3).Trim();

				}
			}
				
				

			// Locked path: the cost text is moved ahead to the next follow-up price. Example:
			// choupaiCount 0 charges the column-2 cell and displays the column-3 cell, since
			// CPBtnFinished will raise the count to 1.
			if(selectHeroName != string.Empty && Locked)
			{
				//购买情况包含两种 名字和没名字
				if(PlayerController.Instance.getPlayer().getBaoshi() >= httpcount)
				{
					//改变金额
					if(selectHeroName != string.Empty && Locked)
					{
						if(choupaiCount == 0)
						{
							costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,3).Trim();

						}else
						{
							if(choupaiCount == 1)
							{
								costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,4).Trim();
							}else if(choupaiCount == 2)
							{
								costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,5).Trim();
							}else if(choupaiCount == 3)
							{
								costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,6).Trim();
							}
						}
					}
					dic.Add("count",httpcount.ToString());
					hp.HTTPPost(hp.CostDiamond(),dic,CPBtnFinished);
					isCp = true;
					popController.SetLoadingStatus();
				}else
				{ 
					// Not enough diamonds: a message appears and isCp stays false, so the button
					// can be pressed again.
					normalPopMessageController.popUpMessageByNoOK("DTIジュエルが不足しています\nショップで購入してください");

				}
			}else
			{
				// Unlocked path: paid draws need enough diamonds; free draws are spent on the
				// server by UseThreeTimes.
				if(player.GachaTimes == 0)
				{
					if(PlayerController.Instance.getPlayer().getBaoshi() >= httpcount)
					{
						dic.Add("count",httpcount.ToString());
						hp.HTTPPost(hp.CostDiamond(),dic,CPBtnFinished);
						isCp = true;
						popController.SetLoadingStatus();
					}else
					{ 
						normalPopMessageController.popUpMessageByNoOK("DTIジュエルが不足しています\nショップで購入してください");

					}
				}else
				{
					UseThreeTimes();
					isCp = true;
				}

			}


		}
	}


	/// <summary>
	/// Shows the close button and the loading overlay together; closeInnerShop hides both.
	/// </summary>
	public void InnerShop()
	{
		innerClosebtn.SetActive(true);

		popController.SetLoadingStatus();
	}

	public void closeInnerShop()
	{
		innerClosebtn.SetActive(false);

		popController.CloseStatus();
	}

	/// <summary>
	/// Posts dic again, which still holds memberId and count from CPBtn unless another request has
	/// replaced it since.
	/// </summary>
	void RetryCP(object sender,EventArgs e)
	{
		popController.retry -= RetryCP;
		hp.HTTPPost(hp.CostDiamond(),dic,CPBtnFinished);
		popController.SetLoadingStatus();
	}
	public PopMessageController diamandesNotEnoughPop;

    public GameObject innerClosebtn;
	/// <summary>
	/// On success, starts watiForCP, disables the start button and draws. A locked hero rerolls
	/// only the other capsules and raises choupaiCount; otherwise a fresh draw resets it to 0.
	/// Diamonds are then taken off the local balance by httpcount, and any paid points reported by
	/// the server are logged as an analytics event.
	/// </summary>
	void CPBtnFinished(string mContent)
	{
		if(mContent.Contains("status"))
		{
			Debug.Log(mContent);
			JsonData data = JsonMapper.ToObject(mContent);
			if(data["status"].ToString() == "True")
			{
				popController.retry -= RetryCP;

				StartCoroutine(watiForCP());
				startBtn.interactable = false;
				startBtn.transform.GetChild(0).GetComponent<Text>().color = new Color(1,1,1,0.5f);

				popController.CloseStatus();
				hasCP = true;

				//判定是否有名字限定
				if(selectHeroName != string.Empty && Locked)
				{
					Debug.Log(selectHeroName);
					// The lock test runs before the draw, because StartXiPai(name) keeps the
					// locked capsules and reads their current order from niudanCol.
					GameResult = (Gashapon)StartXiPai(selectHeroName);
					choupaiCount++;

					StartCoroutine(PlayCheerMusic(2.6f,GameResult));
				}else
				{
					GameResult = (Gashapon)StartXiPai();
					choupaiCount = 0;
					StartCoroutine(PlayCheerMusic(2.6f,GameResult));
				}

				PlayerController.Instance.getPlayer().setBaoshi(PlayerController.Instance.getPlayer().getBaoshi() - httpcount);
				updateLevelBar.UpdateBar();
				isCp = false;

				//详细获得钻石数日志
				int mPaid = Int32.Parse(data["data"]["usePaidPoints"].ToString());
				// The event is sent only when usePaidPoints is positive, with the amount as custom
				// metric 4.
				if (mPaid > 0){  
				GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder()
                                         .SetEventCategory("アイテム")
                                         .SetEventAction("DRARITEC_diamond")
                                         .SetCustomMetric(4, mPaid.ToString())); //获得数量
				}

			}else
			{
				// On failure isCp is cleared at once, so the player can either retry through the
				// popup or press the button again.
				popController.SetErrorStatus(data["data"]["msg"].ToString());
				popController.retry += RetryCP;
				isCp = false;
			}

		}else
		{
			popController.SetErrorStatus(mContent);
			popController.retry += RetryCP;
			isCp = false;
		}
	}

	public void XPBtn()
	{
		if(hasCP)
		{
			
			//弹框说明
		}
	}


	/// <summary>
	/// Draws five capsules with XiPai, shows them in draw order with delays of 0, 0.2, … 0.8, then
	/// sorts niudan by id and counts runs of equal ids into heroCounts. The number of entries and
	/// their values give the pattern. Example: sorted ids 1,1,2,3,3 yield {1:2, 2:1, 3:2}, which is
	/// three entries with no 3, so the result is AABBD.
	/// </summary>
	int StartXiPai()
	{
        

		for(int i=0;i<niudan.Length ;i++)
		{
			NiuDanSturct res = XiPai();
			niudan[i] = new NiuDan(res.name,res.id);
			niudanCol[i]._niudan = niudan[i];
            niudanCol[i].setPic((i * 0.2f));

		}

		SortArray(niudan);
        int[] counter = new int[5]{0,0,0,0,0};
		int index = 0;
		 heroCounts = new Dictionary<string, int>();
		// Walks neighbouring pairs: a change of id closes the current run at counter+1; when the
		// last pair matches, the final run is closed at counter+2, or at 5 when every pair matched
		// (index 0). Example for 1,1,1,1,1: counter[0] reaches 3, then the last pair adds 5.
		for(int i=0;i< niudan.Length-1 ;i++)
		{
			if(niudan[i].getId() == niudan[i+1].getId())
			{
				//是否为最后重复
				if(i == (niudan.Length - 2))
				{
					//最后收入
					if(index == 0)
					{
						heroCounts.Add(niudan[i].getName(),niudan.Length);
					}else
					{
						heroCounts.Add(niudan[i].getName(),counter[index] + 2);
					}

				}

				counter[index] ++;
			}else      
			{
				heroCounts.Add(niudan[i].getName(),counter[index] + 1);

				// When the change happens on the last pair, the final capsule forms its own run of
				// 1, which the loop would otherwise never add.
				if(i == (niudan.Length - 2))
				{
					heroCounts.Add(niudan[i+1].getName(),1);
				}
				index ++;
			}

		}


		//5个数都不一样
		if(heroCounts.Count == 5)
		{
			return (int)Gashapon.ABCDE;        
		}

		//5个数都一样
		if(heroCounts.Count == 1)
		{
			return (int)Gashapon.AAAAA;
		}

		//4个不同 即一对
		if(heroCounts.Count == 4)
		{
			return (int)Gashapon.AABCD;


		}

		//剩2个
		if(heroCounts.Count == 2)
		{
			if(heroCounts.ContainsValue(1))
			{
				return (int)Gashapon.AAAAD;

			}else
			{
				return (int)Gashapon.AAABB;
			}

		}

		//剩3个
		if(heroCounts.Count == 3)
		{
			if(heroCounts.ContainsValue(3))
			{
				return (int)Gashapon.AAABD;
			}else
			{
				return (int)Gashapon.AABBD;
			}
		}


		return (int)Gashapon.None;
	}

#region 重载获取名字
	/// <summary>
	/// Keeps the capsules showing the locked name and rerolls the rest with no display delay, then
	/// counts and classifies exactly like StartXiPai(). A null name returns None without drawing.
	/// </summary>
	public int StartXiPai(string name)
	{
		if(name != null)
		{
			//当做转化器 不能直接存入NiuDAN
			//已锁图片中
			for(int i=0;i<niudan.Length ;i++)
			{
				// niudan was sorted in place by the previous draw, so it is reloaded from
				// niudanCol to line index i up with the capsule shown in slot i before rerolling.
				niudan[i] = niudanCol[i]._niudan;

			}

			//检查此次loack出来的已存在的数据
			for(int i=0;i<niudan.Length ;i++)
			{
				//不是选中英雄的忽循环抽卡
				if(niudan[i].getName() != name)
				{

					NiuDanSturct res = XiPai();
					niudan[i] = new NiuDan(res.name,res.id);
					niudanCol[i]._niudan = niudan[i];
			        niudanCol[i].setPic((i * 0f));
				}

			}

			SortArray(niudan);
			int[] counter = new int[5]{0,0,0,0,0};
			int index = 0;
			heroCounts = new Dictionary<string, int>();
			for(int i=0;i< niudan.Length-1 ;i++)
			{
				if(niudan[i].getId() == niudan[i+1].getId())
				{
					//是否为最后重复
					if(i == (niudan.Length - 2))
					{
						//最后收入
						if(index == 0)
						{
							heroCounts.Add(niudan[i].getName(),niudan.Length);
						}else
						{
							heroCounts.Add(niudan[i].getName(),counter[index] + 2);
						}

					}

					counter[index] ++;
				}else      
				{
					heroCounts.Add(niudan[i].getName(),counter[index] + 1);

					if(i == (niudan.Length - 2))
					{
						heroCounts.Add(niudan[i+1].getName(),1);
					}
					index ++;
				}

			}


			//5个数都不一样
			if(heroCounts.Count == 5)
			{
				return (int)Gashapon.ABCDE;
			}

			//5个数都一样
			if(heroCounts.Count == 1)
			{
				return (int)Gashapon.AAAAA;
			}

			//4个不同 即一对
			if(heroCounts.Count == 4)
			{
				return (int)Gashapon.AABCD;


			}

			//剩2个
			if(heroCounts.Count == 2)
			{
				if(heroCounts.ContainsValue(1))
				{
					return (int)Gashapon.AAAAD;

				}else
				{
					return (int)Gashapon.AAABB;
				}

			}

			//剩3个
			if(heroCounts.Count == 3)
			{
				if(heroCounts.ContainsValue(3))
				{
					return (int)Gashapon.AAABD;
				}else
				{
					return (int)Gashapon.AABBD;
				}
			}


			return (int)Gashapon.None;
		}
		return (int)Gashapon.None;
	}
#endregion

	// Update is called once per frame
	void Update () {

	}

	//bubble sort
	void SortArray(NiuDan[] nd)
	{
		NiuDan temp;
		for(int i = nd.Length - 1 ; i > 0 ;i--)
		{
			for(int j=0;j<i;j++)
			{
				if(nd[j].getId()>nd[j+1].getId())
				{
					temp = nd[j];
					nd[j] = nd[j+1];
					nd[j+1] = temp;
				}
			}
		}

	}

	NiuDanSturct XiPai()
	{
		// The integer overload of Random.Range excludes the upper bound, so pro falls between 0
		// and 99.
		int pro = UnityEngine.Random.Range(0,100);
		NiuDanSturct NDS;
		NDS = new NiuDanSturct();
		//这个逻辑不是很容易看明白貌似还行
		for(int i =0;i < probability.Count-1 ;i++)
		{
			if(pro >= (int)probability[i] && pro < (int)probability[i+1])
			{
				NDS.id = i + 1;
				NDS.name = HeroNameAR[i+1].ToString();
				return NDS;
			}
		}
		return NDS;
	}

	/// <summary>
	/// Reads table 18 from row 2 until column 1 is empty; column 2 is a decimal fraction parsed
	/// with the invariant culture and scaled to a whole percent, so "0.25" becomes 25.
	/// </summary>
	void LoadCSV()
	{

		HeroNameAR = new ArrayList();
		probability =  new ArrayList();
		probability.Add(0);
		HeroNameAR.Add(string.Empty);
		for(int i=2; CSVController.Instance.GetDataByRowAndCol(18,i,1) != string.Empty;i++)
		{
			//CSV到的是小数点后两位数的string
			string prize = CSVController.Instance.GetDataByRowAndCol(18,i,2);
			int pr = (int)Math.Round(double.Parse(prize, System.Globalization.CultureInfo.InvariantCulture) * 100);
			probability.Add(pr);
			HeroNameAR.Add(CSVController.Instance.GetDataByRowAndCol(18,i,1));
		}

		// Turns the weights into running totals. Example: 0,30,25,45 becomes 0,30,55,100.
		for(int i=1;i<probability.Count;i++)
		{
			probability[i] = (int)probability[i-1] + (int)probability[i];
		}

	}
	#region ButtonEvent
	//view
	public void BackToShop()
	{
		audioSource.PlayOneShot(okclip);
		// Returning to the result scene first clears GameResultLayer.sendRequest; any other
		// previous scene is loaded directly.
		switch(preScene)
		{
		case SceneType.SceneType_Result:
			GameResultLayer.sendRequest = false;
			GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(preScene));
			break;
		default:
			GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(preScene));

			break;
		}
	}

	public void GoToItemList()
	{
		audioSource.PlayOneShot(okclip);
		// Records this scene as the item list's previous scene, so it can return here.
		GameItemSceneController.preScene = SceneType.SceneType_NiuDan;
		GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_ItemScene));
	}

	public void BuyThreeBtn()
	{
		popMessageController.PopUpMessage(true);
	}

	public IAPButton iapbutton;

	#endregion ButtonEvent

	#region RequestEvents
	/// <summary>
	/// Purchase-complete listener, hooked in Start only for levels above 1. It sends the gacha
	/// count and cp values from table 31 (row = player level, columns 2 and 3) for the server to
	/// grant.
	/// </summary>
	void BuyThreeTimes(UnityEngine.Purchasing.Product pro)
	{
		dic = new Dictionary<string, string>();
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		dic.Add("gachaTimes",CSVController.Instance.GetDataByRowAndCol(31,PlayerController.Instance.getPlayer().getLevel(),2).Trim());
		dic.Add("cp",CSVController.Instance.GetDataByRowAndCol(31,PlayerController.Instance.getPlayer().getLevel(),3).Trim());
		hp.HTTPPost(hp.BuyGachaTimes(),dic,BuyThreeTimesFinished);
		popController.SetLoadingStatus();
	}

	/// <summary>
	/// Posts dic again, which holds the purchase body unless a later request has replaced it.
	/// </summary>
	void RetryBuyThreeTimes(object sender,EventArgs e)
	{
		popController.retry -= RetryBuyThreeTimes;
		hp.HTTPPost(hp.BuyGachaTimes(),dic,BuyThreeTimesFinished);
		popController.SetLoadingStatus();
	}

	/// <summary>
	/// On success the server's new free-draw count replaces the local one, the timed offer panel is
	/// hidden, and the button art switches to the free state.
	/// </summary>
	void BuyThreeTimesFinished(string mContent)
	{
		if(mContent.Contains("status"))
		{
			JsonData data = JsonMapper.ToObject(mContent);
			if(data["status"].ToString() == "True")
			{
				popController.retry -= RetryBuyThreeTimes;

				Player player = PlayerController.Instance.getPlayer();
				player.GachaTimes =  int.Parse(data["data"]["gachaTimes"].ToString());

				freeGiftGB.SetActive(false);
				//结合cp按钮图片状态
			{
						shouquImage.GetComponent<Image>().color = Color.white;
						shouquImage.transform.GetChild(0).GetComponent<Image>().sprite = freeshowSprite;
						shouquImage.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
						startBtn.gameObject.GetComponent<Image>().sprite = freeCPBtn;
						// While a hero is locked, the cost text keeps the follow-up price instead
						// of the free count.
						if(!Locked)
						{
							costText.text = "無料 " + player.GachaTimes;
						}
				

			}
				

				popController.CloseStatus();

			}else
			{
				popController.SetErrorStatus(data["data"]["msg"].ToString());
				popController.retry += RetryBuyThreeTimes;
			}

		}else
		{
			popController.SetErrorStatus(mContent);
			popController.retry += RetryBuyThreeTimes;
		}
	}

	/// <summary>
	/// Spends one free draw on the server; the draw itself runs only in UseThreeTimesFinished,
	/// after the server confirms.
	/// </summary>
	void UseThreeTimes()
	{
		dic = new Dictionary<string, string>();
		dic.Add("memberId",PlayerController.Instance.getPlayer().MemberId.ToString());
		hp.HTTPPost(hp.UseGachaTimes(),dic,UseThreeTimesFinished);
		popController.SetLoadingStatus();
	}

	/// <summary>
	/// Posts dic again, which still holds the memberId from UseThreeTimes unless another request
	/// has replaced it.
	/// </summary>
	void RetryUseThreeTimes(object sender,EventArgs e)
	{
		popController.retry -= RetryUseThreeTimes;
		hp.HTTPPost(hp.UseGachaTimes(),dic,UseThreeTimesFinished);
		popController.SetLoadingStatus();
	}

	/// <summary>
	/// On success it takes the remaining free count from the server, updates the button art to
	/// match, and runs a fresh unlocked draw with choupaiCount reset to 0; the diamond balance is
	/// not changed on this path.
	/// </summary>
	void UseThreeTimesFinished(string mContent)
	{
		if(mContent.Contains("status"))
		{
			JsonData data = JsonMapper.ToObject(mContent);
			if(data["status"].ToString() == "True")
			{
				popController.retry -= RetryUseThreeTimes;

				StartCoroutine(watiForCP());
				Player player = PlayerController.Instance.getPlayer();
				player.GachaTimes =  int.Parse(data["data"]["gachaTimes"].ToString());


				startBtn.interactable = false;
				startBtn.transform.GetChild(0).GetComponent<Text>().color = new Color(1,1,1,0.5f);

				// When the last free draw has been used, the button goes back to the dimmed paid
				// state with the normal price.
				if(player.GachaTimes == 0)
				{
					//不是免费购买状态
					shouquImage.GetComponent<Image>().color = new Color(1,1,1,0.5f); 
					shouquImage.transform.GetChild(0).GetComponent<Image>().sprite = normalshowSprite;
					shouquImage.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
					startBtn.gameObject.GetComponent<Image>().sprite = normalCPBtn;
					costText.text = CSVController.Instance.GetDataByRowAndCol(4,23,3).Trim();

				}else
				{
					shouquImage.GetComponent<Image>().color = Color.white;
					shouquImage.transform.GetChild(0).GetComponent<Image>().sprite = freeshowSprite;
					shouquImage.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
					startBtn.gameObject.GetComponent<Image>().sprite = freeCPBtn;
					costText.text = "無料 " + player.GachaTimes;
				}

				hasCP = true;
				GameResult = (Gashapon)StartXiPai();
				choupaiCount = 0;

				StartCoroutine(PlayCheerMusic(2.6f,GameResult));

				isCp = false;
				popController.CloseStatus();


			}else
			{
				popController.SetErrorStatus(data["data"]["msg"].ToString());
				popController.retry += RetryUseThreeTimes;
				isCp = false;
			}

		}else
		{
			popController.SetErrorStatus(mContent);
			popController.retry += RetryUseThreeTimes;
			isCp = false;
		}
	}


	#endregion requestm
}
