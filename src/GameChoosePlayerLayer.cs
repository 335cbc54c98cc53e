/*
 * Lets the player pick a hero and three models from dropdowns, shows that hero's saved levels and
 * experience from PlayerPrefs, and applies experience typed into three fields before the music
 * selection scene loads. Start selects hero 0, makes sure the model list has at least three
 * entries, and sets all three slots to index 0. Each edit…End method parses its field, passes the
 * amount to the hero's heroStrategy, and then shows the resulting levels along with the player's
 * level, baoshi and cp.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameChoosePlayerLayer : MonoBehaviour {
	private SMSceneManager mSceneManager;
	public Dropdown dropdownPower;
	public Dropdown dropdownModel1;
	public Dropdown dropdownModel2;
	public Dropdown dropdownModel3;
	public Text heroLv ;
	public Text performanceLv ;
	public Text staminaLv;
	public Text skillLv ;
	public Text playerLv;
    public Text playerExp;
    public Text cp;
    public Text baoshi;
	public InputField performanceLevelupExp;
	public InputField staminaLevelupExp;
	public InputField skillLevelupExp;
	// Use this for initialization
	void Start () {
		mSceneManager = GameEnvironment.Instance.SceneManager;
		HeroSelectorController.Instance.SetHero (0);
		ModelSelectController.Instance.init ();
		while (ModelSelectController.Instance.Models.Count < 3) ModelSelectController.Instance.Models.Add (CharacterType.Chara_deng);
		ModelSelectController.Instance.SetModelForIndex (0, 0);
		ModelSelectController.Instance.SetModelForIndex (0, 1);
		ModelSelectController.Instance.SetModelForIndex (0, 2);
		// Keys are the hero type string plus a suffix. Level and staminaLevel default to 1, and
		// every other value defaults to 0.
		heroLv.text = PlayerPrefs.GetInt (HeroSelectorController.Instance.getHeroType() + "Level", 1).ToString();
		performanceLv.text = PlayerPrefs.GetInt (HeroSelectorController.Instance.getHeroType() + "performanceLevel",0).ToString();
		staminaLv.text = PlayerPrefs.GetInt (HeroSelectorController.Instance.getHeroType() + "staminaLevel", 1).ToString();
		skillLv.text = PlayerPrefs.GetInt (HeroSelectorController.Instance.getHeroType() + "skillLevel", 0).ToString();
		performanceLevelupExp.text = PlayerPrefs.GetFloat (HeroSelectorController.Instance.getHeroType() + "performanceExp", 0).ToString();
		staminaLevelupExp.text = PlayerPrefs.GetFloat (HeroSelectorController.Instance.getHeroType() + "staminaExp", 0).ToString();
		skillLevelupExp.text = PlayerPrefs.GetFloat (HeroSelectorController.Instance.getHeroType() + "skillExp", 0).ToString();
		playerExp.text = PlayerPrefs.GetFloat (HeroSelectorController.Instance.getHeroType() + "Exp", 0).ToString();
		setPlayerText ();
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void BackToHome(){
		Debug.Log ("btn backtohome clicked");
		mSceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
	}

	/// <summary>
	/// Applies all three experience fields, even if no end-edit event fired, before leaving the
	/// scene, in the order skill, stamina, performance.
	/// </summary>
	public void Choose(){
		Debug.Log ("btn choose clicked");
		editSkillEnd ();
		editStaminaEnd ();
		editPerformanceEnd ();
		mSceneManager.LoadScreen (SceneName.SceneNameWithType(SceneType.SceneType_ChooseMusic));
	}
		
	public void onPowerValueChanged(){
		Debug.Log ("Power dropdown value:"+dropdownPower.value);
 		// The dropdown index is used as the hero index, and the same PlayerPrefs keys as in Start
 		// are read again for the new hero. The player texts are not refreshed here.
 		HeroSelectorController.Instance.SetHero (dropdownPower.value);
		heroLv.text = PlayerPrefs.GetInt (HeroSelectorController.Instance.getHeroType() + "Level", 1).ToString();
		performanceLv.text = PlayerPrefs.GetInt (HeroSelectorController.Instance.getHeroType() + "performanceLevel",0).ToString();
		staminaLv.text = PlayerPrefs.GetInt (HeroSelectorController.Instance.getHeroType() + "staminaLevel", 1).ToString();
		skillLv.text = PlayerPrefs.GetInt (HeroSelectorController.Instance.getHeroType() + "skillLevel", 0).ToString();
		performanceLevelupExp.text = PlayerPrefs.GetFloat (HeroSelectorController.Instance.getHeroType() + "performanceExp", 0).ToString();
		staminaLevelupExp.text = PlayerPrefs.GetFloat (HeroSelectorController.Instance.getHeroType() + "staminaExp", 0).ToString();
		skillLevelupExp.text = PlayerPrefs.GetFloat (HeroSelectorController.Instance.getHeroType() + "skillExp", 0).ToString();
		playerExp.text = PlayerPrefs.GetFloat (HeroSelectorController.Instance.getHeroType() + "Exp", 0).ToString();
	}

	public void onModel1ValueChanged(){
		Debug.Log ("Model1 dropdown value:"+dropdownModel1.value);
		// Each model dropdown writes its value into its own slot: 0, 1 or 2.
		ModelSelectController.Instance.SetModelForIndex (dropdownModel1.value, 0);
	}

	public void onModel2ValueChanged(){
		Debug.Log ("Model2 dropdown value:"+dropdownModel2.value);
		ModelSelectController.Instance.SetModelForIndex (dropdownModel2.value, 1);
	}

	public void onModel3ValueChanged(){
		Debug.Log ("Model3 dropdown value:"+dropdownModel3.value);
		ModelSelectController.Instance.SetModelForIndex (dropdownModel3.value, 2);
	}

	/// <summary>
	/// Passes the parsed amount to setExpToPerformance, then reads the performance level and hero
	/// level back from heroStrategy instead of computing them here.
	/// </summary>
	public void editPerformanceEnd(){
		// A field that is empty or not numeric leaves the stat as it was.
		float levelupExp;
		if (!float.TryParse (performanceLevelupExp.text, out levelupExp)) return;
		Debug.Log ("performanceLevelupExp" + levelupExp);
		HeroSelectorController.Instance.GetHero ().heroStrategy.setExpToPerformance (levelupExp);
		performanceLv.text = HeroSelectorController.Instance.GetHero ().heroStrategy.getPerformanceLevel ().ToString();
		heroLv.text = HeroSelectorController.Instance.GetHero ().heroStrategy.getLevel ().ToString();
		setPlayerText ();
	}
		
	/// <summary>
	/// Reads level, baoshi and cp from the current Player each time, so it shows whatever the edit
	/// methods changed.
	/// </summary>
	private void setPlayerText(){
		playerLv.text = PlayerController.Instance.getPlayer ().getLevel ().ToString();
        baoshi.text = PlayerController.Instance.getPlayer().getBaoshi().ToString();
        cp.text = PlayerController.Instance.getPlayer().getCp().ToString();

    }

	/// <summary>
	/// Works like editPerformanceEnd for stamina, including returning early on text that does not
	/// parse.
	/// </summary>
	public void editStaminaEnd(){
		float levelupExp;
		if (!float.TryParse (staminaLevelupExp.text, out levelupExp)) return;
		Debug.Log ("staminaLevelupExp" + levelupExp);
		HeroSelectorController.Instance.GetHero ().heroStrategy.setExpToStamina (levelupExp);
		staminaLv.text = HeroSelectorController.Instance.GetHero ().heroStrategy.getStaminaLevel ().ToString();
		heroLv.text = HeroSelectorController.Instance.GetHero ().heroStrategy.getLevel().ToString();
		setPlayerText ();
	}

	/// <summary>
	/// Works like editPerformanceEnd for skill: text that does not parse leaves the skill
	/// untouched.
	/// </summary>
	public void editSkillEnd(){
		float levelupExp;
		if (!float.TryParse (skillLevelupExp.text, out levelupExp)) return;
		Debug.Log ("skillLevelupExp" + levelupExp);
		HeroSelectorController.Instance.GetHero ().heroStrategy.setExpToSkill (levelupExp);
		skillLv.text = HeroSelectorController.Instance.GetHero ().heroStrategy.getSkillLevel ().ToString();
		heroLv.text = HeroSelectorController.Instance.GetHero ().heroStrategy.getLevel().ToString();
		setPlayerText ();
	}

}
