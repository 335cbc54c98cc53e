using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays one item card: a character portrait (hero) layered with an item-size cover and a count
/// label. SetItem and setCount dim the card when the count is below 1. SetShowItem and setShowCount
/// always show the card at full opacity with its count. The stored id, type and count are what
/// Clicked hands to useItemPanel when the card is tapped.
/// </summary>
public class Card : MonoBehaviour {

	public Image hero;
	public Image cover;
	public Text text;

	public Sprite akari;
	public Sprite mikoto;
	public Sprite kaito;
	public Sprite koki;
	public Sprite shion;
	public Sprite hosho;

	public Sprite sitem;
	public Sprite mitem;
	public Sprite litem;
	public Sprite llitem;
	public Sprite zitem;

	public UseItemPanel useItemPanel;


	AudioSource audiosource;

	CharacterType _id;
	ItemType _type;
	int _count;

	/// <summary>
	/// Clicked relies on the audio source found here, and its volume follows the global volume only
	/// as it was read at start.
	/// </summary>
	void Start () {
		audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
		audiosource.volume = AudioSourceController.Instance.totalVolume;
	}

	/*
	内容空的时候
	*/
	public void CloseTrigger(){
		hero.raycastTarget = false;
		cover.raycastTarget = false;
		text.raycastTarget = false;
	}

	/// <summary>
	/// Also updates the count that Clicked passes on, using the same dimming rule as SetItem.
	/// </summary>
	public void setCount(int count){
		_count = count;
		if (count >= 1) {
			text.text = "X" + count.ToString ();
			Color coverColor = cover.color;
			Color heroColor = hero.color;
			coverColor.a = 1f;
			cover.color = coverColor;
			heroColor.a = 1f;
			hero.color = heroColor;
		} else {
			text.text = string.Empty;
			Color coverColor = cover.color;
			Color heroColor = hero.color;
			coverColor.a = 0.667f;
			cover.color = coverColor;
			heroColor.a = 0.275f;
			hero.color = heroColor;
		}
	}

	public void SetItem(CharacterType id, ItemType type, int count){
		_id = id;
		_type = type;
		_count = count;

		hero.enabled = true;
		cover.enabled = true;

		// Any character type other than the five listed gets the hosho sprite.
		switch(id){
		case CharacterType.Chara_deng:
			hero.sprite = akari;
			break;
		case CharacterType.Chara_zun:
			hero.sprite = mikoto;
			break;
		case CharacterType.Chara_hairen:
			hero.sprite = kaito;
			break;
		case CharacterType.Chara_guanggui:
			hero.sprite = koki;
			break;
		case CharacterType.Chara_yunyin:
			hero.sprite = shion;
			break;
		default:
			hero.sprite = hosho;
			break;
		}

		// Any item type beyond S, M, L and LL gets zitem.
		switch (type) {
		case ItemType.S:
			cover.sprite = sitem;
			break;
		case ItemType.M:
			cover.sprite = mitem;
			break;
		case ItemType.L:
			cover.sprite = litem;
			break;
		case ItemType.LL:
			cover.sprite = llitem;
			break;
		default:
			cover.sprite = zitem;
			break;
		}

		// At 1 or more the label reads, for example, "X3" at full opacity. At 0 or less the label
		// is blank, and the cover and hero fade to alpha 0.667 and 0.275.
		if (count >= 1) {
			text.text = "X" + count.ToString ();
			Color coverColor = cover.color;
			Color heroColor = hero.color;
			coverColor.a = 1f;
			cover.color = coverColor;
			heroColor.a = 1f;
			hero.color = heroColor;
		} else {
			text.text = string.Empty;
			Color coverColor = cover.color;
			Color heroColor = hero.color;
			coverColor.a = 0.667f;
			cover.color = coverColor;
			heroColor.a = 0.275f;
			hero.color = heroColor;
		}

	}
	/// <summary>
	/// Unlike setCount, this shows "X0" or a negative count at full opacity.
	/// </summary>
	public void setShowCount(int count){
		_count = count;
			text.text = "X" + count.ToString ();
			Color coverColor = cover.color;
			Color heroColor = hero.color;
			coverColor.a = 1f;
			cover.color = coverColor;
			heroColor.a = 1f;
			hero.color = heroColor;
	}

	/// <summary>
	/// Picks the same sprites as SetItem, without the dimming.
	/// </summary>
	public void SetShowItem(CharacterType id, ItemType type, int count){
		_id = id;
		_type = type;
		_count = count;

		hero.enabled = true;
		cover.enabled = true;

		switch(id){
		case CharacterType.Chara_deng:
			hero.sprite = akari;
			break;
		case CharacterType.Chara_zun:
			hero.sprite = mikoto;
			break;
		case CharacterType.Chara_hairen:
			hero.sprite = kaito;
			break;
		case CharacterType.Chara_guanggui:
			hero.sprite = koki;
			break;
		case CharacterType.Chara_yunyin:
			hero.sprite = shion;
			break;
		default:
			hero.sprite = hosho;
			break;
		}

		switch (type) {
		case ItemType.S:
			cover.sprite = sitem;
			break;
		case ItemType.M:
			cover.sprite = mitem;
			break;
		case ItemType.L:
			cover.sprite = litem;
			break;
		case ItemType.LL:
			cover.sprite = llitem;
			break;
		default:
			cover.sprite = zitem;
			break;
		}


			text.text = "X" + count.ToString ();
			Color coverColor = cover.color;
			Color heroColor = hero.color;
			coverColor.a = 1f;
			cover.color = coverColor;
			heroColor.a = 1f;
			hero.color = heroColor;

	}

	/// <summary>
	/// Passes on the last stored id, type and count, so a card must have been set before it is
	/// tapped.
	/// </summary>
	public void Clicked(){
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
		useItemPanel.setInitial (_id, _type, _count);
		useItemPanel.GetComponent<Animator> ().SetTrigger ("open");
	}

	// Update is called once per frame
	void Update () {
		
	}
}
