using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three abilities of a character (performance, skill, stamina) with their levels and the experience the
/// character has to spend; tapping an ability opens the panel that spends it.
/// </summary>
public class PerformanceLayer : MonoBehaviour {

	public AbilityIcon performanceIcon, skillIcon, staminaIcon;
	public Text performanceLevel, skillLevel, staminaLevel;
	public Text currentExp;
	public AssignSkillPanel assignSkillPanel;

	private HttpTrainModel model;

	public void setInitial(HttpTrainModel model){
		this.model = model;
		performanceIcon.setInitial(AbilityType.Ability_Performance, model.MtPerformanceExp);
		skillIcon.setInitial(AbilityType.Ability_Skill, model.MtSkillExp);
		staminaIcon.setInitial(AbilityType.Ability_Stamina, model.MtStaminaExp);
		performanceLevel.text = "Lv." + model.MtPerformanceLevel.ToString();
		skillLevel.text = "Lv." + model.MtSkillLevel.ToString();
		staminaLevel.text = "Lv." + model.MtStaminaLevel.ToString();
		currentExp.text = model.CurrentEXP.ToString();
	}

	public void performanceClick(){
		openAssign(AbilityType.Ability_Performance);
	}

	public void skillClick(){
		openAssign(AbilityType.Ability_Skill);
	}

	public void staminaClick(){
		openAssign(AbilityType.Ability_Stamina);
	}

	private void openAssign(AbilityType type){
		assignSkillPanel.setInitial(type, model);
		assignSkillPanel.panel.SetTrigger("open");
	}
}
