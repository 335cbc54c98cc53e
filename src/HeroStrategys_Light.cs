/*
 * Wires the strategy set for the Chara_deng type, used for both stamina and score. Stamina is
 * built before level, level and combo before score, and score, combo and skill before the
 * evaluator, so one combo counter serves both. The input strategy calls back into this object.
 */
using UnityEngine;

public class HeroStrategys_Light : HeroStrategys
{
    public HeroStrategys_Light() : base()
    {
        this.staminaStrategy = new HeroStaminaStrategy(CharacterType.Chara_deng);
        this.levelStrategy = new HeroLevelStrategy(this.staminaStrategy);
        this.comboCalculateStrategy = new HeroCombCalculateStrategy();
        this.scoreCalculateStrategy = new HeroScoreCalculateStrategy(this.levelStrategy, this.comboCalculateStrategy, CharacterType.Chara_deng);
        this.skillStrategy = new HeroSkillStrategy();
        this.evaluateStrategy = new HeroEvaluateStrategy(this.scoreCalculateStrategy, this.comboCalculateStrategy, skillStrategy);
        this.musicPlaySpeedStrategy = new HeroMusicPlaySpeedStrategy();
        this.rhythmUpdateStrategy = new HeroRhythmUpdateStrategy();
        this.inputStrategy = new HeroUserInputStrategy(this);
        this.intimacyStrategy = new HeroIntimacyStrategy();
    }

}
