using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The name, level and level progress of the character shown in the training panel.
/// </summary>
public class HeroIntroductionLayer : MonoBehaviour {

	public Text heroName;
	public Text heroLevel;
	public Slider expSlider;

	public void setDetail(string name, int level, float percent){
		heroName.text = name;
		heroLevel.text = "Lv." + level.ToString();
		expSlider.value = percent;
	}
}
