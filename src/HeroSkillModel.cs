/*
 * Holds one character's skill record: an id, the character name, skill name, skill description and
 * a parameter string, all set by the constructor and exposed through read-write properties.
 * GameChooseModelController reads SkillName and SkillDes from an entry found by characterId minus
 * one.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class HeroSkillModel {
	private int id;
	private string characterName;
	private string skillName;
	private string skillDes;
	private string parameter;
	public HeroSkillModel(int _id,string _characterName,string _skillName,string _skillDes,string _parameter){
		id=_id;
		characterName=_characterName;
		skillName=_skillName;
		skillDes=_skillDes;
		parameter=_parameter;
	}

	public int Id {
		get {
			return this.id;
		}
		set {
			id = value;
		}
	}

	public string CharacterName {
		get {
			return this.characterName;
		}
		set {
			characterName = value;
		}
	}

	public string SkillName {
		get {
			return this.skillName;
		}
		set {
			skillName = value;
		}
	}

	public string SkillDes {
		get {
			return this.skillDes;
		}
		set {
			skillDes = value;
		}
	}

	public string Parameter {
		get {
			return this.parameter;
		}
		set {
			parameter = value;
		}
	}
}
