/*
 * Fills a story-selection panel for one hero and hands the chosen episode to the story scene.
 * Setting HeroId swaps the portrait and name sprites, writes the four episode titles, and unlocks
 * as many buttons as storyLockModel.StoryDatas has entries. Each entry's read flag then shows or
 * hides a mark on its button. A click reaches setherostoryID, which stores the hero and story in
 * CSVController and asks gameStoryMainLayer to read the combined index. storyLockModel must be
 * assigned before HeroId is set, and Start must have run before any click.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryPanl:MonoBehaviour
{
	/// <summary>
	/// Zero-based hero index. It picks the sprite pair and the title set, and a value with no case
	/// in the switch keeps the previous titles.
	/// </summary>
	private int heroId;
	public StoryLoackModel storyLockModel;
	private AudioSource audiosource;

	//英雄图
	public Image heroImage;

	//英雄名
	public Image nameImage;

	public Sprite[] heroSprites;
	public Sprite[] nameSprites;

	/// <summary>
	/// storyBtn and storyText are used as four parallel slots, one per episode, indexed 0 to 3
	/// directly.
	/// </summary>
	public Button[] storyBtn;
	public Text[]  storyText;

	//剧情主页
	public GameStoryMainLayer gameStoryMainLayer;

	//传的值
	public int HeroId {
		get { return heroId; }
		set { 
			heroId = value; 
			heroImage.sprite = heroSprites [heroId];
			nameImage.sprite = nameSprites [heroId];
			nameImage.SetNativeSize ();

			switch (heroId) {
			case 0:
				storyText [0].text = "第1話  キャンドルは必然";
				storyText [1].text = "第2話  俺はクズ石";
				storyText [2].text = "第3話  脱がせたいから光りたい";
				storyText [3].text = "第4話  今日の脱衣は、明日の着衣";
				break;
			case 1:
				storyText [0].text = "第1話  ライブ前の俺たち";
				storyText [1].text = "第2話  初めて脱いだ日の服";
				storyText [2].text = "第3話  生まれながらのパーフェクトジュエル";
				storyText [3].text = "第4話  Ｄカップ優勝へ";
				break;
			case 2:
				storyText [0].text = "第1話  ザコはひっこんでろ";
				storyText [1].text = "第2話  俺は脱衣の破壊神";
				storyText [2].text = "第3話  舐めると、しょっぱい";
				storyText [3].text = "第4話  初志貫徹";
				break;
			case 3:
				storyText [0].text = "第1話  君臨するソルト";
				storyText [1].text = "第2話  お黙り、坊や";
				storyText [2].text = "第3話  脱がない脱モに明日はあるか";
				storyText [3].text = "第4話  ソルトは進化する";
				break;
			case 4:
				storyText [0].text = "第1話  DTIは見える絆";
				storyText [1].text = "第2話  生きるべきか脱ぐべきか、それが問題だ";
				storyText [2].text = "第3話  月明かりの再会";
				storyText [3].text = "第4話  ソルト、再結晶";
				break;
			case 5:
				storyText [0].text = "第1話  クズ石に用はない";
				storyText [1].text = "第2話  DTIは死んだ";
				storyText [2].text = "第3話  それぞれの脱ぐ理由";
				storyText [3].text = "第4話  DTIに終わりはない";
				break;
			}
			// Every button is shown again; locking is done through interactable, not visibility.
			storyBtn[0].gameObject.SetActive(true);
			storyBtn[1].gameObject.SetActive(true);
			storyBtn[2].gameObject.SetActive(true);
			storyBtn[3].gameObject.SetActive(true);


			// The entry count is the number of unlocked episodes. A count of 0 or above 4 matches
			// no branch and keeps the previous hero's interactable states and colors.
			if (storyLockModel.StoryDatas.Length ==1) {
				storyBtn[0].interactable =true;
				storyBtn[1].interactable =false;
				storyBtn[2].interactable =false;
				storyBtn[3].interactable =false;
				// Hides the second child of each locked button; the loop below then sets it for
				// the unlocked ones from their read flags.
				storyBtn[1].transform.GetChild (1).gameObject.SetActive(false);
				storyBtn[2].transform.GetChild (1).gameObject.SetActive(false);
				storyBtn[3].transform.GetChild (1).gameObject.SetActive(false);
				storyText[1].text="第2話  続きはキャラのレベルを3にあげてね";
				storyText[2].text="第3話  続きはキャラのレベルを7にあげてね";
				storyText[3].text="第4話  続きはキャラのレベルを15にしてね";

				// Unlocked titles are opaque white and locked hint titles are white at half alpha.
				storyText [0].color = Color.white;
				storyText [1].color = new Color (1.0f, 1.0f, 1.0f, 0.5f);
				storyText [2].color = new Color (1.0f, 1.0f, 1.0f, 0.5f);
				storyText [3].color = new Color (1.0f, 1.0f, 1.0f, 0.5f);

			}else if (storyLockModel.StoryDatas.Length==2) {
				storyBtn[0].interactable =true;
				storyBtn[1].interactable =true;
				storyBtn[2].interactable =false;
				storyBtn[3].interactable =false;
				storyBtn[2].transform.GetChild (1).gameObject.SetActive(false);
				storyBtn[3].transform.GetChild (1).gameObject.SetActive(false);

				storyText[2].text="第3話  続きはキャラのレベルを7にあげてね";
				storyText[3].text="第4話  続きはキャラのレベルを15にしてね";
				storyText [0].color = Color.white;
				storyText [1].color = Color.white;
				storyText [2].color = new Color (1.0f, 1.0f, 1.0f, 0.5f);
				storyText [3].color = new Color (1.0f, 1.0f, 1.0f, 0.5f);
			} else if (storyLockModel.StoryDatas.Length == 3) {
				storyBtn[0].interactable =true;
				storyBtn[1].interactable =true;
				storyBtn[2].interactable =true;
				storyBtn[3].interactable =false;
				storyBtn[3].transform.GetChild (1).gameObject.SetActive(false);
				storyText [3].text = "第4話  続きはキャラのレベルを15にしてね";
				storyText [3].color = new Color (1.0f, 1.0f, 1.0f, 0.5f);
				storyText [0].color = Color.white;
				storyText [1].color = Color.white;
				storyText [2].color = Color.white;
			}else if(storyLockModel.StoryDatas.Length==4){
				storyText [0].color = Color.white;
				storyText [1].color = Color.white;
				storyText [2].color = Color.white;
				storyText [3].color = Color.white;

				storyBtn[0].interactable =true;
				storyBtn[1].interactable =true;
				storyBtn[2].interactable =true;
				storyBtn[3].interactable =true;
			}

			// storyId counts across heroes, four per hero, so storyId % 4 picks the slot: 6 % 4 =
			// 2 gives storyBtn[1], and 8 % 4 = 0 is taken as storyBtn[3]. An isRead of 0 shows the
			// second child, and any other value hides it.
			foreach(storyDatas data in storyLockModel.StoryDatas){
				if(data.isRead==0){
					if(data.storyId%4==0){
						storyBtn[3].transform.GetChild (1).gameObject.SetActive(true);
					}else{
						storyBtn[data.storyId%4-1].transform.GetChild (1).gameObject.SetActive(true);
					}
				}else{
					if(data.storyId%4==0){
						storyBtn[3].transform.GetChild (1).gameObject.SetActive(false);
					}else{
						storyBtn[data.storyId%4-1].transform.GetChild (1).gameObject.SetActive(false);
					}
				}
			}
		}
	}

	// Use this for initialization
	void Start ()
	{

		// Needs an object tagged GlobalBtnAudio in the scene; its source plays the tap sound in
		// setherostoryID.
		audiosource=GameObject.FindGameObjectWithTag ("GlobalBtnAudio").GetComponent<AudioSource> ();

     }
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	//传参到CSVController
	public void setherostoryID (int storyId)
	{
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		// heroID is stored one-based, so hero 0 is written as "1". The story scene subtracts 1
		// again for its sprites and builds its file name from both strings.
		CSVController.Instance.heroID = (heroId + 1).ToString ();
		CSVController.Instance.storyID = storyId.ToString ();
		// heroId 2 with storyId 3 gives 11, and 11 % 4 = 3 maps back to storyBtn[2] in the
		// setter's read-flag loop.
		int storyReadId = heroId * 4 + storyId;
		gameStoryMainLayer.ReadStory (storyReadId);
	}
    

}
