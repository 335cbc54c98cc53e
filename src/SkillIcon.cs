using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The icon of one ability with its level and its experience against the ability's maximum.
/// </summary>
public class SkillIcon : MonoBehaviour {

	public Sprite performanceSprite, skillSprite, staminaSprite;
	public Image icon;
	public Text levelText;
	public Slider expSlider;

	public void SetSkillIcon(int exp, int level, AbilityType type){
		switch (type) {
		case AbilityType.Ability_Performance:
			icon.sprite = performanceSprite;
			break;
		case AbilityType.Ability_Stamina:
			icon.sprite = staminaSprite;
			break;
		default:
			icon.sprite = skillSprite;
			break;
		}
		levelText.text = "Lv." + level.ToString();
		expSlider.value = (float)exp / AbilityController.getMaxExp(type);
	}
}
