/*
 * Fills one row of a gift-message list from a GiftInfoModel and reports clicks on that row to its
 * parent list controller. Assigning GiftInfoModel redraws the row at once. The icon sprite is
 * chosen from the Genre, IsRead and IsReceived flags. The creation time is shown as a local date
 * and time. A click passes the model and then the row's name to GameInfoController, in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickInfo : MonoBehaviour {

	private GameInfoController gic;
	private GiftInfoModel giftInfoModel;
	public Sprite noReadSprite;
	public Sprite isReadSprite;
	public Sprite noReadnoRecSprite;
	public Sprite ReadnoRecSprite;

	public GiftInfoModel GiftInfoModel {
		get {
			return giftInfoModel;
		}
		set {
			giftInfoModel = value;
			SetMessage ();
		}
	}

	public Image frontImage;
	public Image iconImage;
	public Text tittleText;
	public Text typeText;
	public Text dateText;
	public Text timeText;
	// Use this for initialization
	void Start () {

		// The controller is looked up on the direct parent, so the row must already be parented
		// under the GameInfoController object when Start runs, as MessageLoaded does.
		gic = transform.parent.GetComponent<GameInfoController> ();
	}


	public void ClickInfoBtn(){
		// The model has to be set first, because the SelectId setter passes clickedInfoModel to
		// the detail panel.
		gic.ClickedInfoModel = giftInfoModel;
		gic.SelectId = gameObject.name;
	}

	private void SetMessage(){
		
		if (giftInfoModel.Genre == 1 && giftInfoModel.IsRead == 0) {
			iconImage.sprite = noReadSprite;
		} else if (giftInfoModel.Genre == 1 && giftInfoModel.IsRead == 1) {
			iconImage.sprite = isReadSprite; 
			frontImage.enabled=true;
			dateText.color=Color.white;
			timeText.color=Color.white;
		}
		else if (giftInfoModel.Genre >= 2 && giftInfoModel.IsRead == 0&& giftInfoModel.IsReceived == 0)
			iconImage.sprite=noReadnoRecSprite;

		else if (giftInfoModel.Genre >= 2 && giftInfoModel.IsRead == 1&& giftInfoModel.IsReceived == 0)
			iconImage.sprite=ReadnoRecSprite;

		else if (giftInfoModel.Genre >= 2 && giftInfoModel.IsRead == 1&& giftInfoModel.IsReceived == 1) {
			iconImage.sprite=isReadSprite;
			frontImage.enabled=true;
			dateText.color=Color.white;
			timeText.color=Color.white;
		}

		tittleText.text = giftInfoModel.MessageTittle;
		typeText.text = "["+giftInfoModel.Type+"]";
		// CreateDt is read as milliseconds since the Unix epoch, so "0" gives 1970/01/01 00:00 UTC
		// before conversion to local time; a non-numeric string makes long.Parse throw.
		long milliseconds = long.Parse( giftInfoModel.CreateDt );

		System.DateTime dt1970 = new System.DateTime(1970,1,1, 0,0,0, System.DateTimeKind.Utc);
		System.DateTime dt = dt1970.AddMilliseconds(milliseconds).ToLocalTime();

		dateText.text = dt.ToString("yyyy/MM/dd");
		timeText.text = dt.ToString("HH:mm");
	}
}
