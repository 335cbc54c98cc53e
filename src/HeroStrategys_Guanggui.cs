/*
 * Creates Guanggui's strategies so each consumer is built after what it receives. Stamina feeds
 * level, level and combo feed score, and score, combo and skill feed the evaluator, giving scoring
 * and judging a shared combo counter. The input strategy holds this object for callbacks.
 */
using UnityEngine;

public class HeroStrategys_Guanggui : HeroStrategys {

    public HeroStrategys_Guanggui() : base()
    {
        this.staminaStrategy = new HeroStaminaStrategy(CharacterType.Chara_guanggui);
        this.levelStrategy = new HeroLevelStrategy(this.staminaStrategy);
        this.comboCalculateStrategy = new HeroCombCalculateStrategy();
        this.scoreCalculateStrategy = new HeroScoreCalculateStrategy(this.levelStrategy, this.comboCalculateStrategy, CharacterType.Chara_guanggui);
        this.skillStrategy = new HeroSkillStrategy();
        this.evaluateStrategy = new HeroEvaluateStrategy(this.scoreCalculateStrategy, this.comboCalculateStrategy, skillStrategy);
        this.musicPlaySpeedStrategy = new HeroMusicPlaySpeedStrategy();
        this.rhythmUpdateStrategy = new HeroRhythmUpdateStrategy();
        this.inputStrategy = new HeroUserInputStrategy(this);
        this.intimacyStrategy = new HeroIntimacyStrategy();
    }
}
