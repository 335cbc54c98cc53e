using UnityEngine;
using UnityEngine.UI;

public class AbilityIcon : MonoBehaviour {

	public Sprite performanceSprite, skillSprite, staminaSprite;
	public Sprite performanceSpriteHL, skillSpriteHL, staminaSpriteHL;
	public Image sliderBg;
	public Image sliderImage;
	public Slider abilitySlider;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Any type other than Performance and Stamina gets the skill sprites.
	/// </summary>
	public void setInitial(AbilityType type,int currentExp)
	{
		switch (type) {
		case AbilityType.Ability_Performance:
			sliderBg.sprite = performanceSprite;
			sliderImage.sprite = performanceSpriteHL;
			break;
		case AbilityType.Ability_Stamina:
			sliderBg.sprite = staminaSprite;
			sliderImage.sprite = staminaSpriteHL;
			break;
		default:
			sliderBg.sprite = skillSprite;
			sliderImage.sprite = skillSpriteHL;
			break;
		}

		// The cast keeps the fraction, e.g. 30 of 120 gives 0.25, where integer division would
		// give 0.
		abilitySlider.value = (float)currentExp / AbilityController.getMaxExp (type);
	}

}
