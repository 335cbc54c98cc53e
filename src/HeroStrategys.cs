/*
 * Bundles the per-hero strategy objects behind one facade, so play code talks to a single object.
 * Nearly every method forwards straight to one member. The fields stay null here, so a hero
 * subclass must fill all of them in its constructor. Input runs in a loop: UserInput goes to
 * inputStrategy, which calls back into SetEvaluate here, which asks evaluateStrategy for the
 * judgement. Result checks run in order: checkIsHighestScore, then checkGainExp, then getGainExp.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroStrategys : GamePlayingStrategy
{
    /// <summary>
    /// The subclasses pass the same score, combo and skill instances to the evaluator, so the combo
    /// and score read here match what judging updates.
    /// </summary>
    public HeroEvaluateStrategy evaluateStrategy;
    public HeroScoreCalculateStrategy scoreCalculateStrategy;
    public HeroCombCalculateStrategy comboCalculateStrategy;
    public HeroMusicPlaySpeedStrategy musicPlaySpeedStrategy;
    public HeroRhythmUpdateStrategy rhythmUpdateStrategy;
    public HeroUserInputStrategy inputStrategy;
    /// <summary>
    /// Each subclass constructor passes this same instance to levelStrategy.
    /// </summary>
    public HeroStaminaStrategy staminaStrategy;//体力
    public HeroLevelStrategy levelStrategy;//等级
    public HeroIntimacyStrategy intimacyStrategy;//亲密度
    public HeroSkillStrategy skillStrategy;//技能条


    /// <summary>
    /// 设置等级
    /// </summary>
    /// <param name="level"></param>
    public void SetResultLevel(int level)
    {
        // The level is stored on the score strategy, so it lasts as long as that object.
        scoreCalculateStrategy.SetResultLevel(level);
    }
    public int GetResultLevel()
    {
        return scoreCalculateStrategy.GetResultLevel();
    }
    /// <summary>
    /// Optional flags default to false and pass straight through to the rhythm update strategy.
    /// </summary>
    public List<RhythmEntity> GetNewRhythms(float audioTime, List<RhythmEntity> rhythms, bool Skill = false, bool UniqueSkill = false)
    {
        return rhythmUpdateStrategy.GetNewRhythms(audioTime, rhythms, Skill, UniqueSkill);
    }
    public RhythmEvaluate GetEvaluate(float audioTime, RhythmEntity rhythm, float Performance, bool Skill, bool UniqueSkill)
    {
        return evaluateStrategy.GetEvaluate(audioTime, rhythm, Performance, Skill, UniqueSkill);
    }
    /// <summary>
    /// Returns the judgement; the two overloads differ only by longTime and call the matching
    /// evaluator overload.
    /// </summary>
    public RhythmEvaluate SetEvaluate(float audioTime, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, bool isSkillLaunched, CharacterType characterType)
    {
        return evaluateStrategy.SetEvaluate(audioTime, GestureType, Performance, skilllevel, Skill, UniqueSkill, isSkillLaunched, characterType);
    }
    public RhythmEvaluate SetEvaluate(float audioTime, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, float longTime, bool isSkillLaunched, CharacterType characterType)
    {
        return evaluateStrategy.SetEvaluate(audioTime, GestureType, Performance, skilllevel, Skill, UniqueSkill, longTime, isSkillLaunched, characterType);
    }
    /// <summary>
    /// Returns a rhythm entity for the given time, not a judgement.
    /// </summary>
    public RhythmEntity GetEvaluate(float audioTime)
    {
        return evaluateStrategy.GetEvaluate(audioTime);
    }
    public double GetMissTime(double Performance)
    {
        return evaluateStrategy.getMissTime(Performance);
    }
    public int GetCombo()
    {//得Combo数目
        return comboCalculateStrategy.GetCombo();
    }

    #region skillGauge
    /// <summary>
    /// Does nothing while a skill is launched, since the skill strategy ignores judgements then.
    /// </summary>
    public void addSkillGauge(RhythmEvaluate entity)
    {
        skillStrategy.addGauge(entity);
    }
    #endregion


    public int GetMaxCombo()
    {
        return comboCalculateStrategy.GetMaxCombo();
    }
    public float GetScore()
    {
        return scoreCalculateStrategy.GetScore();
    }

    /// <summary>
    /// 获得节奏播放速度
    /// </summary>
    /// <param name="audioTime">参数：歌曲播放进度</param>
    /// <returns>返回值：节奏播放速度</returns>
    public float GetSpeed(float audioTime, bool Skill, bool UniqueSkill)
    {
        return musicPlaySpeedStrategy.GetSpeed(audioTime, Skill, UniqueSkill);
    }

    /// <summary>
    /// 接收玩家手势输入，得到判定结果
    /// </summary>
    /// <param name="audioTime"></param>
    /// <param name="GestureType"></param>
    /// <param name="isSkillLaunched">技能释放状态</param>
    public void UserInput(float audioTime, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, bool isSkillLaunched, CharacterType characterType)
    {
        // The judgement is not returned to the caller; it passes through inputStrategy back to
        // SetEvaluate here.
        inputStrategy.UserInput(audioTime, GestureType, Performance, skilllevel, Skill, UniqueSkill, isSkillLaunched,characterType);
    }

    public void UserInput(float audioTime, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, float longTime, bool isSkillLaunched, CharacterType characterType)
    {
        inputStrategy.UserInput(audioTime, GestureType, Performance, skilllevel, Skill, UniqueSkill, longTime, isSkillLaunched, characterType);
    }


    /// <summary>
    /// Returns 0 for a model appearance that was never registered through NewModelAppearing.
    /// </summary>
    public float GetModelScore(float modelAppearanceTime, CharacterType modelID)
    {
        return scoreCalculateStrategy.GetModelScore(modelAppearanceTime, modelID);
    }

    /// <summary>
    /// Must run before that model's hits are scored, because it sets the multiplier that
    /// addEvaluate applies.
    /// </summary>
    public void NewModelAppearing(float modelAppearanceTime, CharacterType modelID)
    {
        scoreCalculateStrategy.NewModelAppearing(modelAppearanceTime, modelID);
    }

    public void addStamina(int value)
    {
        staminaStrategy.addStamina(value);
    }

    public bool costStamina()
    {
        // Returns false once stamina is already 0.
        return staminaStrategy.costStamina();
    }

    public int getStamina()
    {
        return staminaStrategy.getStamina();
    }

    public int getSkillGauge()
    {
        return skillStrategy.getSkillGauge();
    }

    public int getSkillGaugeMax()
    {
        // The maximum is fixed when the skill strategy is built.
        return skillStrategy.SkillGaugeMax;
    }

    public HeroSkillStrategy getHeroSkillStrategy()
    {
        return skillStrategy;
    }

    public HeroStaminaStrategy getheroStaminaStrategy()
    {
        return staminaStrategy;
    }

    public HeroLevelStrategy getHeroLevelStrategy()
    {
        return levelStrategy;
    }

    public HeroScoreCalculateStrategy getHeroScoreStrategy()
    {
        return this.scoreCalculateStrategy;
    }

    public HeroCombCalculateStrategy getHeroCombCalculateStrategy()
    {
        return this.comboCalculateStrategy;
    }

    public int getLevel()
    {
        return this.levelStrategy.getLevel();
    }

    public int getIntimacyLevel(CharacterType model, int playCount)
    {
        return this.intimacyStrategy.getIntimacyLevel(model, playCount);
    }

    public void initLevelStrategy(int level, int skilllevel, int staminalevel, int performancelevel, float exp, float skillexp, float staminaexp, float performanceexp)
    {
        this.levelStrategy.init(level, skilllevel, staminalevel, performancelevel, exp, skillexp, staminaexp, performanceexp);
    }

    public void saveLevelStrategyToLocal()
    {
        this.levelStrategy.save();
    }

    public float getExp()
    {
        return this.levelStrategy.getExp();
    }

    public void setExp(float exp)
    {
        this.levelStrategy.setExp(exp);
    }

    public void addExp(float exp)
    {
        this.levelStrategy.addExp(exp);
    }

    public float getTotalExp()
    {
        return this.levelStrategy.TotalExp;
    }

    public void setTotalExp(float exp)
    {
        this.levelStrategy.TotalExp = exp;
    }

    public void addTotalExp(float exp)
    {
        // Both addExp and addTotalExp forward to levelStrategy.addExp; only setTotalExp writes
        // TotalExp directly.
        this.levelStrategy.addExp(exp);
    }

    public int getStaminaLevel()
    {
        return this.levelStrategy.getStaminaLevel();
    }

    public int getSkillLevel()
    {
        return this.levelStrategy.getSkillLevel();
    }

    public int getPerformanceLevel()
    {
        return this.levelStrategy.getPerformanceLevel();
    }

    public void increasePlayCount()
    {
        this.intimacyStrategy.increasePlayCount();
    }

    public void checkIsHighestScore()//判断是不是最高分
    {
        this.scoreCalculateStrategy.checkIsHighestScore();
    }

    public void checkGainExp()//检查获取经验值
    {
        // Reads the flag set by checkIsHighestScore, so call that first for the highest-score
        // bonus to count.
        this.scoreCalculateStrategy.checkGainExp();
    }

    public float getGainExp()//获取经验值
    {
        // Holds the value from the last checkGainExp call, and 0 before any call.
        return this.scoreCalculateStrategy.getGainExp();
    }

    public bool getIsHighestScore()//判断是否是最高分
    {
        return this.scoreCalculateStrategy.getIsHighestScore();
    }

    public bool setExpToStamina(float value)
    {
        // The three setExpTo methods return the level strategy's bool result unchanged.
        return this.levelStrategy.setExpToStamina(value);
    }

    public bool setExpToSkill(float value)
    {
        return this.levelStrategy.setExpToSkill(value);
    }

    public bool setExpToPerformance(float value)
    {
        return this.levelStrategy.setExpToPerformance(value);
    }

}
