public enum AbilityType
{
	Ability_Performance,
	Ability_Skill,
	Ability_Stamina
}
