/*
 * A short shop row: setting StoreHeroModel fills in the name and price, and a click sends
 * ClickHeroItem upward with this row's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopHeroItem : MonoBehaviour {

	public Text nameText;
	public Text priceText;
	private StoreHeroModel storeHeroModel;

	public StoreHeroModel StoreHeroModel {
		set {
			storeHeroModel = value;
			nameText.text = storeHeroModel.Name;
			priceText.text = storeHeroModel.Cp + "CP / " + storeHeroModel.Points;
		}
	}

	//点击展开 名字即序号
	public void OnClick () {
		// The object's name must be an integer, or int.Parse throws.
		SendMessageUpwards ("ClickHeroItem", int.Parse (gameObject.name));
	}
}
