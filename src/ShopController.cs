/*
 * Builds the store's hero list from a server reply and sells gacha-time packs through an in-app
 * purchase button. LoadStoreList posts the member id, and LoadStoreListFinished rebuilds the list,
 * shows or hides the free-gift column and starts a countdown that reloads the list when it ends. A
 * completed purchase on the IAP button calls BuyThreeTimes, whose reply replaces the player's
 * gacha count and reloads the list. A failed request shows an error and subscribes a retry handler
 * to the popup; the handler unsubscribes itself and resends the shared dic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Purchasing;

public class ShopController : MonoBehaviour
{
		public GameObject shopHeroItem;
		public GameObject shopHeroItemFull;
		public HttpHandle hp;
		public PopUpController popcontroller;
		public UpdateLevelBar updateLevelBar;
		public Sprite[] herobgSprite;
		/// <summary>
		/// Request body of the last post. LoadStoreList and BuyThreeTimes both replace it, and each
		/// retry handler resends whatever it holds at that moment.
		/// </summary>
		private Dictionary<string, string> dic;
		/// <summary>
		/// Parallel arrays: item i's model and its rect share index i.
		/// </summary>
		private StoreHeroModel[] storeHeroModel;
		private RectTransform[] storeItemRect;
		public GameObject freeGiftColum;
		public Text duboText;
		public Text duboTitle;
		private GameObject itemFull;
		public IAPButton iapbutton;
		public PopMessageController popUpmessageController;
		/// <summary>
		/// Seconds left in the LevelUpTime countdown, lowered by one each second.
		/// </summary>
		private float leftTime;
		/// <summary>
		/// Y of the first item: -268 with the gift column shown, -90 with it hidden. Each later
		/// item sits sizeHeight lower, so with -268 item 2 is at -608.
		/// </summary>
		private float height = -268;
		private float sizeHeight = 170;


		void Start ()
		{
				LoadStoreList ();
				int cLevel = PlayerController.Instance.getPlayer ().getLevel ();
				// Only players above level 1 get the button set up. The lookups use the player's
				// level: the third argument 5 gives the product id, 4 the price, and 2 and 3 the
				// title's times and CP.
				if (PlayerController.Instance.getPlayer ().getLevel () > 1) {
						iapbutton.productId = CSVController.Instance.GetDataByRowAndCol (31, cLevel, 5).Trim ();
						iapbutton.onPurchaseComplete.AddListener (BuyThreeTimes);
						(iapbutton.transform.GetChild (0)).GetComponent<Text> ().text = "￥" + CSVController.Instance.GetDataByRowAndCol (31, cLevel, 4).Trim ();
						duboTitle.text = "シャッフルガチャ" + CSVController.Instance.GetDataByRowAndCol (31, cLevel, 2).Trim () + "回+" + CSVController.Instance.GetDataByRowAndCol (31, PlayerController.Instance.getPlayer ().getLevel (), 3) + "CP";
				}
	
		}
		public void LoadStoreList ()
		{
				dic = new Dictionary<string,string> ();
				dic.Add ("memberId", PlayerController.Instance.getPlayer ().MemberId.ToString ());
				hp.HTTPPost (hp.GetStoreList (), dic, LoadStoreListFinished);
				popcontroller.SetLoadingStatus ();
		}
		public void UpdateBar (int type, int count)
		{
				Player cPlayer = PlayerController.Instance.getPlayer ();
				// Type 1 deducts from CP, and any other type deducts from baoshi; the bar is then
				// redrawn from the player.
				if (type == 1) {
						cPlayer.setCp (cPlayer.getCp () - count);
				} else {
						cPlayer.setBaoshi (cPlayer.getBaoshi () - count);
				}
				updateLevelBar.UpdateBar ();
		}
		IEnumerator LevelUpTime (long _lefttime, Text timeText)
		{
				leftTime = _lefttime;
				// Each pass waits one second, then decrements. For example, 3725 seconds shows
				// hours 01 and minutes 02; seconds are not shown.
				while (leftTime > 0) {
						yield return new WaitForSeconds (1);
						leftTime--;
						if (leftTime > 0) {
								long hour = (int)(leftTime / 3600);
								long min = (int)((leftTime - hour * 60 * 60) / 60);
								timeText.text = "あと" + hour.ToString ("00") + ":" + min.ToString ("00") + "で終了";
						} 
				}
				// At zero the gift column is hidden and the list reloaded, which sets height again
				// from the server data.
				freeGiftColum.SetActive (false);
				LoadStoreList ();
		
		}
		private void LoadStoreListFinished (string mContent)
		{
				// A reply without a status field counts as an error and is shown as raw text.
				if (mContent.Contains ("status")) {
						JsonData jsonObject = JsonMapper.ToObject (mContent);
						if ((jsonObject ["status"]).ToString () == "True") {
								// Removing the handler on success stops a leftover retry from an
								// earlier failure.
								popcontroller.retry -= RetryLoadStoreList;
								//先删除
								if (storeItemRect != null) {
										for (int i = 0; i<storeItemRect.Length; i++) {
												Destroy (storeItemRect [i].gameObject);
										}
								}
						//设置产品
						JsonData jsonObjectData = jsonObject ["data"];
						//蛋剩余倒计时
						Player cPlayer = PlayerController.Instance.getPlayer ();
						// A levelUpTime of 0 hides the gift column and moves the list up.
						// Otherwise StopAllCoroutines ends any running countdown before a new one
						// starts from the server value.
						if (long.Parse (jsonObjectData ["memberData"] ["levelUpTime"].ToString ()) == 0) {
							freeGiftColum.SetActive(false);
								height = -90;
						} else {
								freeGiftColum.SetActive (true);
								freeGiftColum.transform.GetChild (1).GetChild (0).GetComponent<Text> ().text = "￥" + CSVController.Instance.GetDataByRowAndCol (31, cPlayer.getLevel (), 4); //引号里面的是价格
								height = -268;
								StopAllCoroutines ();
								StartCoroutine(LevelUpTime (long.Parse (jsonObjectData ["memberData"] ["levelUpTime"].ToString ()), duboText));
						}
						if (itemFull != null) {
								Destroy (itemFull);
						}
						//商品列表
						JsonData itemDatas = jsonObject ["data"] ["storeDatas"];
						int itemCount = itemDatas.Count;
						storeHeroModel = new StoreHeroModel[itemCount];
						storeItemRect = new RectTransform[itemCount];
						RectTransform rect = GetComponent<RectTransform> ();
						// The content height grows by 200 per item, so 5 items give 1000.
						rect.sizeDelta = new Vector2 (rect.sizeDelta.x,200 * itemCount);
						for (int i = 0; i<itemCount; i++)
						{
				
					storeHeroModel[i] = new StoreHeroModel(int.Parse(itemDatas[i]["characterData"]["characterId"].ToString()),
					                                       itemDatas[i]["characterData"]["characterName"].ToString(),
					                                       int.Parse(itemDatas[i]["cp"].ToString()),
					                                       int.Parse(itemDatas[i]["points"].ToString()),
					                                       int.Parse(itemDatas[i]["isHad"].ToString()),
					                                       itemDatas[i]["description"].ToString(),
					                                       itemDatas[i]["characterData"]["skillName"].ToString(),
					                                       int.Parse(itemDatas[i]["level"].ToString()));
					
					GameObject shopItemInstance = Instantiate(shopHeroItem);
					shopItemInstance.name = i.ToString();
					shopItemInstance.transform.parent = transform;

					RectTransform itemRect = shopItemInstance.GetComponent<RectTransform>();
					storeItemRect[i] = itemRect;
					// Width delta is the parent width times -0.01, so a 600-wide parent gives -6;
					// the height is fixed at 180.
					itemRect.sizeDelta = new Vector2(itemRect.transform.parent.GetComponent<RectTransform>().rect.width*-0.01f,180);
					itemRect.anchoredPosition3D = new Vector3(0,height-i*sizeHeight,0);
					itemRect.localScale = new Vector3(1,1,1);
					
					// The sprite index is HeroId minus 3, so HeroId 5 uses herobgSprite[2].
					shopItemInstance.GetComponent<Image>().sprite = herobgSprite[storeHeroModel[i].HeroId-3];
					shopItemInstance.GetComponent<Image>().color=Color.white;
					shopItemInstance.GetComponent<ShopHeroItem>().StoreHeroModel = storeHeroModel[i];
					// Owned heroes get a disabled button and a half-transparent image.
					if(storeHeroModel[i].IsHad==1)
					{
					shopItemInstance.GetComponent<Button>().enabled = false;
					shopItemInstance.GetComponent<Image>().color = new Color(1,1,1,0.5f);
				}
		}
		popcontroller . CloseStatus ();

		} else {
		// On a failure reported by the server, data.msg is shown and the retry handler is armed.
		popcontroller . SetErrorStatus ((jsonObject ["data"] ["msg"]).ToString ());
		popcontroller .retry += RetryLoadStoreList;
		}
		} else {
		popcontroller . SetErrorStatus (mContent);
		popcontroller .retry += RetryLoadStoreList;
		}
		}
		private void RetryLoadStoreList (object sender, System.EventArgs e)
		{
		// The handler removes itself before resending, so the next failure adds it back only once.
		popcontroller .retry -= RetryLoadStoreList;
		hp . HTTPPost (hp.GetStoreList (), dic,LoadStoreListFinished);
		popcontroller. SetLoadingStatus ();
		}
		void Update ()
		{

		}







		/// <summary>
		/// Expands row itemIndex. Its compact row moves to x 1000, the full view goes 85 below its
		/// slot, and later rows move down 170. For example, with height -268 and itemIndex 1, the
		/// full view is at -523 and row 2 moves from -608 to -778.
		/// </summary>
		private void ClickHeroItem (int itemIndex)
		{
		for (int i = 0; i<storeItemRect.Length; i++) {

		if (i == itemIndex) {
		if (itemFull != null) {
				itemFull . GetComponent<ShopHeroItemFull> () . DestroyEvent ();
		}
		Destroy (itemFull);
		storeItemRect [i].anchoredPosition = new Vector2 (1000, height - i * sizeHeight);
		itemFull = Instantiate (shopHeroItemFull);
		itemFull .transform . parent = transform;
		itemFull .transform . localScale = new Vector3 (1, 1, 1);
		RectTransform rect = itemFull .GetComponent<RectTransform> ();
		rect . anchoredPosition3D=new Vector3(0,height-i*sizeHeight-85,0);
		rect . offsetMin=new Vector2(0,rect.offsetMin.y);
		rect . offsetMax=new Vector2(0,rect.offsetMax.y);
		itemFull .GetComponent<ShopHeroItemFull> ().StoreHeroModel = storeHeroModel [i];

		} else if (i > itemIndex) {
		storeItemRect [i] . anchoredPosition = new Vector2 (0, height - i * sizeHeight - 170);
		} else if (i < itemIndex) {
		storeItemRect [i] . anchoredPosition = new Vector2 (0, height - i * sizeHeight);
		}
		}
		}

		void OnApplicationFocus (bool focus)
		{
		// Regaining focus closes the message popup and fetches the store list again.
		if (focus) {
				popUpmessageController . noEffectCancel ();
				LoadStoreList (); 
		}
		}
		/// <summary>
		/// Runs when the IAP button completes a purchase. The gacha times and CP sent come from the
		/// same CSV lookups used for the title in Start.
		/// </summary>
		public void BuyThreeTimes (Product pro)
		{
				dic = new Dictionary<string,string> ();
				dic.Add ("memberId", PlayerController.Instance.getPlayer ().MemberId.ToString ());
				dic.Add ("gachaTimes", CSVController.Instance.GetDataByRowAndCol (31, PlayerController.Instance.getPlayer ().getLevel (), 2).Trim ());
				dic.Add ("cp", CSVController.Instance.GetDataByRowAndCol (31, PlayerController.Instance.getPlayer ().getLevel (), 3).Trim ());
				hp.HTTPPost (hp.BuyGachaTimes (), dic, BuyThreeTimesFinished);
				popcontroller.SetLoadingStatus ();
		}
		private void RetryBuyThreeTimes (object sender, System.EventArgs e)
		{
				popcontroller.retry -= RetryBuyThreeTimes;
				hp.HTTPPost (hp.BuyGachaTimes (), dic, BuyThreeTimesFinished);
				popcontroller.SetLoadingStatus ();
		}
		private void BuyThreeTimesFinished (string mContent)
		{
				if (mContent.Contains ("status")) {
						JsonData jsonObject = JsonMapper.ToObject (mContent);
						if ((jsonObject ["status"]).ToString () == "True") {
								popcontroller.retry -= RetryBuyThreeTimes;
								Player cPlayer = PlayerController.Instance.getPlayer ();
								// The server's gachaTimes replaces the local count instead of
								// being added to it.
								cPlayer.GachaTimes = int.Parse (jsonObject ["data"] ["gachaTimes"].ToString ());
								LoadStoreList ();
								popcontroller.CloseStatus ();
								GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder().SetEventCategory("課金統計")
				                                    .SetEventAction("課金統計")
				                                    .SetCustomMetric(2, "100"));
				// IsRecharge marks the first purchase, so the second analytics event is logged
				// only while the flag is still 0.
				if(cPlayer.IsRecharge == 0)
				{
					cPlayer.IsRecharge = 1;
					GoogleAnalyticsV4.getInstance().LogEvent(new EventHitBuilder().SetEventCategory("課金統計")
				                                    .SetEventAction("課金統計").SetCustomMetric(1, "1"));
				}
						} else {
								popcontroller.SetErrorStatus ((jsonObject ["data"] ["msg"]).ToString ());
								popcontroller.retry += RetryBuyThreeTimes;
						}
				} else {
						popcontroller.SetErrorStatus (mContent);
						popcontroller.retry += RetryBuyThreeTimes;
				}
		}
}
