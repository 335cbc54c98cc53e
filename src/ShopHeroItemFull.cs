/*
 * The expanded shop row: setting StoreHeroModel fills in the hero's details and grows the row from
 * zero height to full size over 0.2 seconds; DestroyEvent cancels that tween.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopHeroItemFull : MonoBehaviour {

	public Text nameText;
	public Text levelText;
	public Text skillNameText;
	public Text descriptionText;
	public Text priceText;
	private StoreHeroModel storeHeroModel;
	private int openTweenId;

	public StoreHeroModel StoreHeroModel {
		set {
			storeHeroModel = value;
			nameText.text = storeHeroModel.Name;
			levelText.text = "Lv." + storeHeroModel.Level;
			skillNameText.text = storeHeroModel.SkillName;
			descriptionText.text = storeHeroModel.Description;
			priceText.text = storeHeroModel.Cp + "CP / " + storeHeroModel.Points;
			//展开动画
			transform.localScale = new Vector3 (1, 0, 1);
			// The uniqueId is kept so that DestroyEvent cancels only this row's tween.
			openTweenId = LeanTween.scale (gameObject, new Vector3 (1, 1, 1), 0.2f).uniqueId;
		}
	}

	//销毁前停止动画
	public void DestroyEvent () {
		LeanTween.cancel (openTweenId);
	}
}
