/*
 * The calls the play scene makes on a hero's strategy set: the notes to spawn, judging, touch
 * input, combo and score, stamina, the skill gauge and the end-of-live checks, plus the four
 * strategy parts the set is built from.
 */
using System.Collections.Generic;

/// <summary>
/// What the play scene asks of a hero's strategy set (HeroStrategys implements it).
/// </summary>
public interface GamePlayingStrategy
{
	/// <summary>
	/// Both skill flags default to false, so a caller may pass only the time and the list.
	/// </summary>
	List<RhythmEntity> GetNewRhythms(float audioTime, List<RhythmEntity> rhythms, bool Skill = false, bool UniqueSkill = false);
	RhythmEvaluate GetEvaluate(float audioTime, RhythmEntity rhythm, float Performance, bool Skill, bool UniqueSkill);
	RhythmEntity GetEvaluate(float audioTime);
	void UserInput(float audioTime, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, bool isSkillLaunched, CharacterType characterType);
	void UserInput(float audioTime, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, float longTime, bool isSkillLaunched, CharacterType characterType);
	int GetCombo();
	int GetMaxCombo();
	float GetScore();
	float GetModelScore(float modelAppearanceTime, CharacterType modelID);
	void NewModelAppearing(float modelAppearanceTime, CharacterType modelID);
	void addStamina(int value);
	bool costStamina();
	int getStamina();
	int getSkillGauge();
	int getSkillGaugeMax();
	void checkIsHighestScore();
	void checkGainExp();
	HeroSkillStrategy getHeroSkillStrategy();
	HeroStaminaStrategy getheroStaminaStrategy();
	HeroLevelStrategy getHeroLevelStrategy();
	HeroScoreCalculateStrategy getHeroScoreStrategy();
}
