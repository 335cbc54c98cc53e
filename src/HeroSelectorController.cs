using System.Collections;

/// <summary>
/// The lead hero chosen for the next live, shared by the scenes: its server record, the skill
/// list of all heroes, and the hero object (data and strategies) that plays.
/// </summary>
public class HeroSelectorController
{
	private static HeroSelectorController _instance;

	private CharacterType heroType;
	private AbstractHero hero;

	// The chosen hero's record from the server (HeroID 0-based).
	public HttpHeroModel heroModel;
	// The hero shown on the choose screen before it is confirmed.
	public HttpHeroModel currentheroModel;
	// HeroSkillModel per hero, in HeroID order.
	public ArrayList heroSkillmodel = new ArrayList();
	// When set, a live starts with the hero already chosen, without asking the server.
	public bool loadDefaultHero;

	public static HeroSelectorController Instance {
		get {
			if (_instance == null) {
				_instance = new HeroSelectorController();
			}
			return _instance;
		}
	}

	public CharacterType getHeroType()
	{
		return heroType;
	}

	public AbstractHero GetHero()
	{
		if (hero == null) {
			setHeroByType(heroType);
		}
		return hero;
	}

	public void SetHero(int heroId)
	{
		setHeroByType((CharacterType)heroId);
	}

	/// <summary>
	/// Makes a fresh hero of the type, its levels and exps taken from heroModel when that is
	/// this hero's record.
	/// </summary>
	public void setHeroByType(CharacterType type)
	{
		heroType = type;
		switch (type) {
		case CharacterType.Chara_zun:
			hero = new Hero_Zun();
			break;
		case CharacterType.Chara_hairen:
			hero = new Hero_Hairen();
			break;
		case CharacterType.Chara_yunyin:
			hero = new Hero_Yunyin();
			break;
		case CharacterType.Chara_guanggui:
			hero = new Hero_Guanggui();
			break;
		case CharacterType.Chara_baosheng:
			hero = new Hero_Baosheng();
			break;
		default:
			hero = new Hero_Light();
			break;
		}
		if (heroModel != null && heroModel.HeroID == (int)type) {
			hero.heroStrategy.initLevelStrategy(heroModel.HeroLevel, heroModel.SkillLevel, heroModel.StaminaLevel, heroModel.PerformanceLevel, heroModel.CurrentEXP, heroModel.SkillEXP, heroModel.StaminaEXP, heroModel.PerformanceEXP);
			hero.heroStrategy.setTotalExp(heroModel.TotalExp);
		}
	}

	/// <summary>
	/// The intimacy level of an intimacy point count: how many of table 5's thresholds (row 2,
	/// from column 2) it reaches.
	/// </summary>
	public int getIntimacyLevel(float point)
	{
		int level = 0;
		for (int col = 2; CSVController.Instance.GetDataByRowAndCol(5, 2, col) != string.Empty; col++) {
			if (point < float.Parse(CSVController.Instance.GetDataByRowAndCol(5, 2, col), System.Globalization.CultureInfo.InvariantCulture)) {
				break;
			}
			level++;
		}
		return level;
	}
}
