/// <summary>
/// A shop entry for one hero, set once through the constructor and then only read: id, name, the Cp
/// and Points the shop rows show as its price, IsHad, description, skill name and level.
/// </summary>
public class StoreHeroModel
{
	private int heroId;
	private string name;
	private int cp;
	private int points;
	private int isHad;
	private string description;
	private string skillName;
	private int level;

	public StoreHeroModel (int heroId, string name, int cp, int points, int isHad, string description, string skillName, int level)
	{
		this.heroId = heroId;
		this.name = name;
		this.cp = cp;
		this.points = points;
		this.isHad = isHad;
		this.description = description;
		this.skillName = skillName;
		this.level = level;
	}

	public int HeroId {
		get { return heroId; }
	}

	public string Name {
		get { return name; }
	}

	public int Cp {
		get { return cp; }
	}

	public int Points {
		get { return points; }
	}

	public int IsHad {
		get { return isHad; }
	}

	public string Description {
		get { return description; }
	}

	public string SkillName {
		get { return skillName; }
	}

	public int Level {
		get { return level; }
	}
}
