/*
 * Routes player gesture input back into the owning strategy set. Each UserInput overload calls the
 * matching SetEvaluate on the HeroStrategys it was given, and the returned judgement is dropped.
 * HeroStrategys.UserInput calls in here, so the round trip ends in evaluateStrategy.
 */
using UnityEngine;

public class HeroUserInputStrategy
{
    public HeroStrategys _HeroStrategys;
    public HeroUserInputStrategy(HeroStrategys heroStrategys)
    {
        this._HeroStrategys = heroStrategys;
    }
    public void UserInput(float audioTime, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, bool isSkillLaunched, CharacterType characterType)
    {
        this._HeroStrategys.SetEvaluate(audioTime, GestureType, Performance, skilllevel, Skill, UniqueSkill, isSkillLaunched,characterType);
    }
    public void UserInput(float audioTime, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, float longTime, bool isSkillLaunched, CharacterType characterType)
    {
        this._HeroStrategys.SetEvaluate(audioTime, GestureType, Performance, skilllevel, Skill, UniqueSkill, longTime, isSkillLaunched, characterType);
    }
}
