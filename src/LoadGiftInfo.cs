/*
 * Fills the gift detail panel each time GiftInfoModel is assigned, which GameInfoController does
 * when a row is opened. From Genre, IsRead and IsReceived it picks the icon and sets the state of
 * the remove and receive buttons. A banner is shown for genre 1 messages that have a picture. Cp,
 * points and item reward blocks are shown when non-zero, and the item string is turned into up to
 * three cards. The containers are then sized from the summed text, reward and banner heights.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadGiftInfo : MonoBehaviour {
	private GiftInfoModel giftInfoModel;
	public GameInfoController gameinfoController;
	public Sprite noReadSprite;
	public Sprite isReadSprite;
	public Sprite noReadnoRecSprite;
	public Sprite ReadnoRecSprite;
	public Image iconImage;
	public Image bannerImage;
	public GameObject cp;
	public GameObject item;
	public GameObject points;
	public Text cpText;
	public Text pointsText;
	public RectTransform giftimageRect;
	public Text content;
	public Text title;
	public Text type;
	public RectTransform scrollContent;
	public RectTransform itemContent;
	public RectTransform contentSize;
	public Button receiveBtn;
	public Sprite receivedSprite;
	public Sprite noreceivedSprite;
	public Button removeBtn;
	private float bannerHeight;
	private float textHeight;
	private float giftHeight;
	public Sprite[] sizeSprites;
	public Sprite[] heroSprites;
	public GiftInfoModel GiftInfoModel {
		get {
			return giftInfoModel;
		}
		set {
			giftInfoModel = value;
			SetInfo();
		}
	}

	void Start () {
	
	}

	void Update () {
	
	}

	public void readClose(){
	}

	private void SetInfo(){
		// The panel is reused for every message, so the heights are reset before being summed
		// again.
		bannerHeight=0;
		textHeight=0;
		giftHeight=0;
		if (giftInfoModel.Genre == 1 && giftInfoModel.IsRead == 0) {
			removeBtn.interactable=true;
			iconImage.sprite = noReadSprite;
			receiveBtn.gameObject.SetActive(false);
		} else if (giftInfoModel.Genre == 1 && giftInfoModel.IsRead == 1) {
			removeBtn.interactable=true;
			iconImage.sprite = isReadSprite;
			receiveBtn.gameObject.SetActive(false);
		} else if (giftInfoModel.Genre >= 2 && giftInfoModel.IsRead == 0 && giftInfoModel.IsReceived == 0) {
			// A gift that has not been received cannot be removed, and its receive button is shown
			// active.
			removeBtn.interactable=false;
			receiveBtn.gameObject.SetActive(true);
			receiveBtn.interactable=true;
			receiveBtn.gameObject.GetComponent<Image>().sprite=noreceivedSprite;
			iconImage.sprite=noReadnoRecSprite;
		} else if (giftInfoModel.Genre >= 2 && giftInfoModel.IsRead == 1 && giftInfoModel.IsReceived == 0) {
			removeBtn.interactable=false;
			
			receiveBtn.gameObject.SetActive(true);
			receiveBtn.interactable=true;
			receiveBtn.gameObject.GetComponent<Image>().sprite=noreceivedSprite;
			iconImage.sprite=ReadnoRecSprite;
		} else if (giftInfoModel.Genre >= 2 && giftInfoModel.IsRead == 1 && giftInfoModel.IsReceived == 1) {
			removeBtn.interactable=true;
			receiveBtn.gameObject.GetComponent<Image>().sprite=receivedSprite;
			receiveBtn.interactable=false;
			receiveBtn.gameObject.SetActive(true);
			iconImage.sprite = isReadSprite;
		}

		bannerImage.enabled=false;
		// Only genre 1 messages with a non-empty PictureUrl show the banner, and they add its
		// preferred height to the layout.
		if (giftInfoModel.Genre == 1 && giftInfoModel.PictureUrl!=string.Empty) {
			bannerImage.enabled=true;
			bannerHeight=bannerImage.preferredHeight;
		}

		content.text = "\n"+giftInfoModel.MessageContent;
		title.text = giftInfoModel.MessageTittle;
		type.text = "["+giftInfoModel.Type+"]";
		// The height is read from the Text on scrollContent after the text is set, with 70 added.
		textHeight=scrollContent.GetComponent<Text>().preferredHeight+70;
		if (giftInfoModel.Genre >= 2) {
			itemContent.gameObject.SetActive(true);
			if(giftInfoModel.Cp==0){
				cp.SetActive(false);
			}else{
				// Cp and points each add 125 and items add 350, so a gift with cp and an item
				// gives a giftHeight of 475.
				giftHeight+=125;
				cp.SetActive(true);
				cpText.text=giftInfoModel.Cp.ToString();
			}
			if(giftInfoModel.Points==0){
				points.SetActive(false);
			}else{
				giftHeight+=125;
				points.SetActive(true);
				pointsText.text=giftInfoModel.Points.ToString();
			}
			if(giftInfoModel.Item==string.Empty){
				item.SetActive(false);
			}else{
				giftHeight+=350;
				item.SetActive(true);
				int count = 0;
	
				Debug.Log(giftInfoModel.Item);
				// Item has the form "unit:amount,amount|...". Each non-zero amount fills the next
				// card with (CharacterType)(unit - 1), (ItemType)index and the amount. Since
				// count<=2, at most three cards are filled. For example, "2:0,5" fills one card
				// with (CharacterType)1, (ItemType)1 and 5.
				string[] heroItem=giftInfoModel.Item.Split('|');
				for(int i=0;i<heroItem.Length;i++){
					string[] unit=heroItem[i].Split(':');
					string[] amounts = unit[1].Split(',');
					for(int j=0;j<amounts.Length;j++){
						if(int.Parse(amounts[j])!=0 && count<=2)
						{
							item.transform.GetChild(1).GetChild(count).gameObject.SetActive(true);
							item.transform.GetChild(1).GetChild(count).GetComponent<Card>().SetItem((CharacterType)(int.Parse(unit[0])-1),(ItemType)j,int.Parse(amounts[j]));
							item.transform.GetChild(1).GetChild(count).GetComponent<Card>().CloseTrigger();

							count=count+1;
						}

					}
				}
				// Unused slots are hidden; each filled slot is shown again above.
				if(count==2)
				{
				
					item.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
				}
				else if(count==1)
				{
				
					item.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
					item.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
				}
			}
			// The reward area takes giftHeight, and the gift image is raised by half of it plus
			// 30, so 475 gives 267.5.
			itemContent.sizeDelta=new Vector2(itemContent.rect.width,giftHeight);
			giftimageRect.anchoredPosition=new Vector2(0,giftHeight/2+30);
		} else {
			itemContent.gameObject.SetActive(false);
		}
		scrollContent.sizeDelta=new Vector2(scrollContent.rect.width,textHeight);

		// The outer content height is the sum of the text, reward and banner heights worked out
		// above.
		contentSize.sizeDelta=new Vector2(contentSize.rect.width,textHeight+giftHeight+bannerHeight);
	}
}
