using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Use or sell a number of one character's item: the card, a NumberBox from 1 to the count held, and the
/// experience and CP that number gives; using and selling go through the ItemController.
/// </summary>
public class UseItemPanel : MonoBehaviour {

	public ItemController itemController;
	public NumberBox box;
	public Card card;
	public Text expText;
	public Text cpText;
	public Image bgPanel;
	public AudioSource audiosource;

	private CharacterType characterType;
	private ItemType itemType;

	public void setInitial(CharacterType id, ItemType type, int count){
		characterType = id;
		itemType = type;
		bgPanel.enabled = true;
		card.SetShowItem(id, type, count);
		box.plusAction = showGain;
		box.minusAction = showGain;
		box.editAction = showGain;
		box.setInitial(1, count, 1);
		showGain();
	}

	private void showGain(){
		expText.text = itemController.checkGainExp(itemType, box.getCurrent()).ToString();
		cpText.text = itemController.checkGainCP(characterType, itemType, box.getCurrent()).ToString();
	}

	public void useItem(){
		close("se20_Button Tap");
		if (box.getCurrent() > 0) {
			itemController.UseItem(characterType, itemType, box.getCurrent());
		}
	}

	public void sellItem(){
		close("se20_Button Tap");
		if (box.getCurrent() > 0) {
			itemController.SellItem(characterType, itemType, box.getCurrent());
		}
	}

	public void cancel(){
		close("se21_Cancel");
	}

	private void close(string clip){
		audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName(clip));
		bgPanel.enabled = false;
		GetComponent<Animator>().SetTrigger("close");
	}
}
