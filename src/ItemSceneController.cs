/*
 * Shows the player's items as a grid of cards, one for each nonzero count per character and item
 * type. Awake subscribes Loaded to itemController.requestFinished before Start requests the list,
 * so the cards are built when the response arrives. After a use or sell, ItemController calls
 * Reload to destroy and rebuild them. The popup's OK and Cancel events only play sounds here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class ItemSceneController : MonoBehaviour {
	public ItemController itemController;
	public PopMessageController popmessageController;
	public GameObject card;
	public UseItemPanel useItemPanel;
	ItemModel[] itemModel;
	List<GameObject> _items;
	public Image noItemImage;
	/// <summary>
	/// Number of cards built since the last Reload; Loaded adds to it and Reload resets it.
	/// </summary>
	int count;
	public AudioSource audioSource;
	// Use this for initialization
	void Awake () {
		itemController.requestFinished += Loaded;
		_items = new List<GameObject> ();

		popmessageController.OKbtn+=Confirm;
		popmessageController.Cancelbtn+=Cancel;


	}

	void Start () {
	
		itemController.GetItemList();
	}

	/// <summary>
	/// count is reset along with the card list; otherwise Loaded would add onto the old total and
	/// size the panel too tall.
	/// </summary>
	public void Reload(){
		count = 0;
		foreach (GameObject rb in _items) { 
			
			Destroy(rb);
			
		}
		
		_items.Clear();
		Loaded (null, null);
	}
	
	void Loaded (object sender, EventArgs e){
		// Uses the array ItemController last built or reduced, so it must already be set.
		itemModel = itemController.itemModel;

	
		for (int i = 0; i< itemModel.Length; i++) {
		
			// Each of the five counters yields at most one card showing that count, so a character
			// whose counts are all zero adds none.
			if(itemModel[i] .SCount != 0){
				GameObject cardObj1 = GameObject.Instantiate(card);
				cardObj1.GetComponent<Card> ().SetItem (itemModel [i].ModelType, ItemType.S, itemModel [i].SCount);
				cardObj1.GetComponent<Card>().useItemPanel = this.useItemPanel;

				cardObj1.transform.parent = this.transform;
				cardObj1.transform.localScale = new Vector3 (1.237f, 1.237f, 1.237f);
				_items.Add(cardObj1);
				count ++;
			}

			if(itemModel[i] .MCount != 0){
				GameObject cardObj2 = GameObject.Instantiate(card);
				cardObj2.GetComponent<Card> ().SetItem (itemModel [i].ModelType, ItemType.M, itemModel [i].MCount);
				cardObj2.GetComponent<Card>().useItemPanel = this.useItemPanel;

				cardObj2.transform.parent = this.transform;
				cardObj2.transform.localScale = new Vector3 (1.237f, 1.237f, 1.237f);
				_items.Add(cardObj2);
				count ++;
			}

			if(itemModel[i] .LCount != 0){
				GameObject cardObj3 = GameObject.Instantiate(card);
				cardObj3.GetComponent<Card> ().SetItem (itemModel [i].ModelType, ItemType.L, itemModel [i].LCount);
				cardObj3.GetComponent<Card>().useItemPanel = this.useItemPanel;

				cardObj3.transform.parent = this.transform;
				cardObj3.transform.localScale = new Vector3 (1.237f, 1.237f, 1.237f);
				_items.Add(cardObj3);
				count ++;
			}

			if(itemModel[i] .LlCount != 0){
				GameObject cardObj4 = GameObject.Instantiate(card);
				cardObj4.GetComponent<Card> ().SetItem (itemModel [i].ModelType, ItemType.LL, itemModel [i].LlCount);
				cardObj4.GetComponent<Card>().useItemPanel = this.useItemPanel;
				cardObj4.transform.parent = this.transform;
				cardObj4.transform.localScale = new Vector3 (1.237f, 1.237f, 1.237f);
				_items.Add(cardObj4);
				count ++;
			}

			if(itemModel[i] .ZCount != 0){
				GameObject cardObj5 = GameObject.Instantiate(card);
				cardObj5.GetComponent<Card> ().SetItem (itemModel [i].ModelType, ItemType.Z, itemModel [i].ZCount);
				cardObj5.GetComponent<Card>().useItemPanel = this.useItemPanel;
				cardObj5.transform.parent = this.transform;
				cardObj5.transform.localScale = new Vector3 (1.237f, 1.237f, 1.237f);
				_items.Add(cardObj5);
				count ++;
			}

		}

		// The empty image shows only when no card was built. The height set below uses integer
		// division: 7 cards give 388 × (7/3 + 1) = 1164, and 0 cards still give 388.
		if(count==0){
			noItemImage.enabled=true;

		}else{
			noItemImage.enabled=false;
		}

		//这段代码让动态生成的card始终能填充card界面
		this.GetComponent<RectTransform> ().sizeDelta= new Vector2 (this.GetComponent<RectTransform> ().sizeDelta.x, 
		                                                        388 * (count / 3 + 1));
	
	}
	void Cancel(object sender, EventArgs e){
		audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se21_Cancel"));
	}
	void Confirm(object sender, EventArgs e){
		audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
	}
	
	
	/// <summary>
	/// The character id is not used; only the text is shown, in a popup without an OK button.
	/// </summary>
	public void CharacterNotHaveWarn(CharacterType id,string warnText){
		popmessageController.SetHintText(warnText);
		popmessageController.PopUpMessageNoOk(false);
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
