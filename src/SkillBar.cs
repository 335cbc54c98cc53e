using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Preview of spending experience on one ability: the level now and the level the added points reach, the
/// experience against the next level's need, and the progress bars before and after.
/// </summary>
public class SkillBar : MonoBehaviour {

	public AbilityController abilityController;
	public Text currentLevel;
	public Text nextLevel;
	public Text expText;
	public Text addExpText;
	public Image currentProgressBar;
	public Image addedProgressBar;

	private AbilityType type;
	private int exp;
	private int level;
	private int shown;

	public void setBar(AbilityType type, int exp, int level){
		this.type = type;
		this.exp = exp;
		this.level = level;
		updateValue(0);
	}

	public void updateValue(int add){
		StopAllCoroutines();
		show(add);
	}

	/// <summary>
	/// Counts the added points up from the shown value to add over ten frames.
	/// </summary>
	public void increaseValue(int add){
		StopAllCoroutines();
		StartCoroutine(increase(add));
	}

	IEnumerator increase(int add){
		int from = shown;
		for (int i = 1; i <= 10; i++) {
			show(from + (add - from) * i / 10);
			yield return null;
		}
	}

	private void show(int add){
		shown = add;
		int total = exp + add;
		int newLevel = levelOf(total);
		int next = abilityController.getNeededExp(newLevel + 1, type);
		currentLevel.text = "Lv." + level.ToString();
		nextLevel.text = "Lv." + newLevel.ToString();
		// Past the last level there is no next need to show.
		expText.text = next > 0 ? total + "/" + next : total.ToString();
		addExpText.text = "+" + add.ToString();
		currentProgressBar.fillAmount = newLevel > level ? 0f : progress(exp, level);
		addedProgressBar.fillAmount = progress(total, newLevel);
	}

	private int levelOf(int total){
		switch (type) {
		case AbilityType.Ability_Performance:
			return abilityController.setExpToPerformance(total);
		case AbilityType.Ability_Skill:
			return abilityController.setExpToSkill(total);
		default:
			return abilityController.setExpToStamina(total);
		}
	}

	private float progress(int value, int lv){
		int from = abilityController.getNeededExp(lv, type);
		int to = abilityController.getNeededExp(lv + 1, type);
		if (to <= from) {
			return 1f;
		}
		return (float)(value - from) / (to - from);
	}
}
