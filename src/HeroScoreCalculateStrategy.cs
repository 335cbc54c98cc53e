/*
 * Accumulates one hero's score during a song and works out the experience earned afterward. Each
 * judged hit reaches addEvaluate, which adds level, rhythm and combo points from the CSV tables.
 * It then scales them by the current model factor, the music bonus and, while a skill runs, the
 * skill factor, and adds the result to the total and to the newest per-model entry.
 * NewModelAppearing must run when a model appears, because it opens that entry and sets the model
 * factor. After play, checkIsHighestScore must run before checkGainExp, which reads its flag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroScoreCalculateStrategy
{
    private float totalScore;
    /// <summary>
    /// Peak combo of each finished run, appended by addCombo when a combo of 0 ends the run.
    /// </summary>
    private List<int> combos;
    /// <summary>
    /// Highest combo reported since the last break.
    /// </summary>
    private int tmpCombo;

    private float gainExp;
    private bool isHighestScore;

    private HeroLevelStrategy heroLevelStrategy;
    private HeroCombCalculateStrategy heroComboCalculateStrategy;

    /// <summary>
    /// One entry per appearance time and model pair; addEvaluate credits only the last one added.
    /// </summary>
    private List<ModelScore> modelScores;
    /// <summary>
    /// Per-hit multiplier set from outside; the default 1 leaves scores unchanged.
    /// </summary>
    public float musicHeroBonus = 1.0f;
    private float skillScore;
    private int ResultLevel;
    /// <summary>
    /// Current model multiplier from NewModelAppearing; it starts at 0, so every hit before the
    /// first model appearance scores 0.
    /// </summary>
    private float charaX;
    private CharacterType _type;
    public HeroScoreCalculateStrategy(HeroLevelStrategy heroLevelStrategy, HeroCombCalculateStrategy heroComboCalculateStrategy, CharacterType _type)
    {
        this.heroLevelStrategy = heroLevelStrategy;
        this.heroComboCalculateStrategy = heroComboCalculateStrategy;
        this.modelScores = new List<ModelScore>();

        combos = new List<int>();
        totalScore = 0;
        tmpCombo = 0;
        isHighestScore = false;
        // The skill multiplier is fetched once for the given hero type and applied in addEvaluate
        // only when a skill is launched.
        this.skillScore = JsonController.Instance.GetSkillScore(_type);
    }

    /// <summary>
    /// Raised after each scored hit, once the total already includes it.
    /// </summary>
    public event System.EventHandler addScorehandle;
    public void SetResultLevel(int level)
    {
        ResultLevel = level;
    }
    public int GetResultLevel()
    {
        return ResultLevel;
    }
    public float GetScore()
    {
        return totalScore;
    }

    private int GetComboScore()
    {
        return 0;
    }

    /// <summary>
    /// A combo of 0 marks a break: the peak so far is stored and reset. Any other value only raises
    /// the peak, so calls 1, 2, 3, 0 append 3, and a second 0 right after appends 0.
    /// </summary>
    public void addCombo(int combo)
    {
        int combo_score_tmp = 0;

        if (combo == 0)
        {
            combos.Add(tmpCombo);
            tmpCombo = 0;
        }
        else
        {
            if (combo > tmpCombo)
                tmpCombo = combo;
        }
        if (modelScores.Count > 0)
        {
            modelScores.Last().score += combo_score_tmp;
        }

    }

    /// <summary>
    /// None and Miss return early, adding no score and firing no event.
    /// </summary>
    public void addEvaluate(RhythmEvaluate evaluate, bool isSkillLaunched, CharacterType characterType)//加分数
    {
        if (evaluate == RhythmEvaluate.None)
        {
            return;
        }
        if (RhythmEvaluate.Miss == evaluate)
        {
            return;
        }
        float rhythm_score = 0;
        float score_tmp = 0;
        rhythm_score = EvaluationToScore.Score(evaluate);
        float heroLevelPoint = 0;
        int heroLevel = heroLevelStrategy.getLevel();
        // CSV cells are parsed with the invariant culture, so a decimal point reads the same on
        // every device locale; a non-numeric cell throws FormatException.
        heroLevelPoint = float.Parse(CSVController.Instance.GetDataByRowAndCol(3, 2, heroLevel + 1), System.Globalization.CultureInfo.InvariantCulture);
        Debug.Log("sztest:heroLevel:" + heroLevel + " heroLevelPoint:" + heroLevelPoint);
        int comboCount = heroComboCalculateStrategy.GetCombo();
        float comboBonus = CSVController.Instance.GetComboBonus(comboCount);
        Debug.Log("sztest:comboCount:" + comboCount + " x" + comboBonus);
        float comboScore = float.Parse(CSVController.Instance.GetDataByRowAndCol(4, 11, 2), System.Globalization.CultureInfo.InvariantCulture);
        // Only hits past the first in a combo earn combo points. Example: level points 5, rhythm
        // 10, combo 4 and combo score 2 give 5 + 10 + 3 × 2 = 21, times a combo bonus of 1.5 =
        // 31.5; with charaX 2, music bonus 1 and skill factor 1.2 while launched, the hit adds
        // 75.6.
        score_tmp = (heroLevelPoint + rhythm_score + (comboCount > 1 ? comboCount - 1 : 0) * comboScore) * comboBonus;
        Debug.Log("sztest:comboCount:" + comboCount + " comboBonus:" + ((comboCount > 1 ? comboCount - 1 : 0) * comboScore));
        score_tmp *= this.charaX;
        Debug.Log("sztest:charaX:" + this.charaX);
        score_tmp *= musicHeroBonus;
        Debug.Log("sztest:musicHeroBonus:" + musicHeroBonus);
        if (isSkillLaunched)
        {
            score_tmp *= this.skillScore;
        }
        Debug.Log("sztest:skilling x:" + this.skillScore);
        totalScore += score_tmp;
        if (addScorehandle != null) addScorehandle(this, null);
        // With no model entry yet, the hit counts only toward the total.
        if (modelScores.Count > 0)
        {
            modelScores.Last().score += score_tmp;
        }
    }

    /// <summary>
    /// With no current music the flag is false; otherwise the selector compares this total against
    /// its record.
    /// </summary>
    public void checkIsHighestScore()//判断是不是最高分
    {
        if (MusicSelectorController.Instance.CurrentMusicModel == null)
        {
            isHighestScore = false;
        }
        else
        {
            isHighestScore = MusicSelectorController.Instance.IsHighScore(GetScore());
        }
    }

    /// <summary>
    /// Picks the result table by difficulty, with any level other than Normal, Middle and Upper
    /// using the super table, and finds the row by music id. Column 2 is read when the score
    /// reaches the target, column 3 otherwise. Example: with cells 100 and 40 and a column 4 bonus
    /// of 50, meeting the target on a new best gives 150, and missing it gives 90.
    /// </summary>
    public void checkGainExp()//检查获取多少经验
    {
        float targetScore = MusicSelectorController.Instance.getTargetScore();
        // The score compared is the selected hero's, taken through HeroSelectorController rather
        // than this instance's own total.
        float score = HeroSelectorController.Instance.GetHero().heroStrategy.GetScore();
        int rowId;
        switch (MusicSelectorController.Instance.getLevel())
        {
            case MusicLevel.Normal_level:
                {
                    rowId = CSVController.Instance.GetRowId(MusicSelectorController.Instance.GetMusicId(), CSVType.CSV_Play_result_normal);
                    gainExp = float.Parse(CSVController.Instance.GetDataByRowAndCol((int)CSVType.CSV_Play_result_normal, rowId, (score >= targetScore ? 2 : 3)), System.Globalization.CultureInfo.InvariantCulture);
                    break;
                }
            case MusicLevel.Middle_level:
                {
                    rowId = CSVController.Instance.GetRowId(MusicSelectorController.Instance.GetMusicId(), CSVType.CSV_Play_result_intermediate);
                    gainExp = float.Parse(CSVController.Instance.GetDataByRowAndCol((int)CSVType.CSV_Play_result_intermediate, rowId, (score >= targetScore ? 2 : 3)), System.Globalization.CultureInfo.InvariantCulture);
                    break;
                }
            case MusicLevel.Upper_level:
                {
                    rowId = CSVController.Instance.GetRowId(MusicSelectorController.Instance.GetMusicId(), CSVType.CSV_Play_result_high);
                    gainExp = float.Parse(CSVController.Instance.GetDataByRowAndCol((int)CSVType.CSV_Play_result_high, rowId, (score >= targetScore ? 2 : 3)), System.Globalization.CultureInfo.InvariantCulture);
                    break;
                }
            default:
                {
                    rowId = CSVController.Instance.GetRowId(MusicSelectorController.Instance.GetMusicId(), CSVType.CSV_Play_result_super);
                    gainExp = float.Parse(CSVController.Instance.GetDataByRowAndCol((int)CSVType.CSV_Play_result_super, rowId, (score >= targetScore ? 2 : 3)), System.Globalization.CultureInfo.InvariantCulture);
                    break;
                }
        }

        // Uses the flag left by the last checkIsHighestScore call; the column 4 bonus of the same
        // row is added on top.
        if (getIsHighestScore())//如果是最高分
        {
            switch (MusicSelectorController.Instance.getLevel())
            {
                case MusicLevel.Normal_level:
                    {
                        gainExp += float.Parse(CSVController.Instance.GetDataByRowAndCol((int)CSVType.CSV_Play_result_normal, rowId, 4), System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                case MusicLevel.Middle_level:
                    {
                        gainExp += float.Parse(CSVController.Instance.GetDataByRowAndCol((int)CSVType.CSV_Play_result_intermediate, rowId, 4), System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                case MusicLevel.Upper_level:
                    {
                        gainExp += float.Parse(CSVController.Instance.GetDataByRowAndCol((int)CSVType.CSV_Play_result_high, rowId, 4), System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                default:
                    {
                        gainExp += float.Parse(CSVController.Instance.GetDataByRowAndCol((int)CSVType.CSV_Play_result_super, rowId, 4), System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
            }
        }
    }

    public float getGainExp()//获取经验值
    {
        return gainExp;
    }
    public bool getIsHighestScore()//判断是否是最高分
    {
        return isHighestScore;
    }
    /// <summary>
    /// Entries match on exact float equality of time and id, so a repeat call adds nothing, but the
    /// multiplier is reloaded either way.
    /// </summary>
    public void NewModelAppearing(float modelAppearanceTime, CharacterType modelID)
    {
        //判断是否有
        var matches = modelScores.Where<ModelScore>(delegate (ModelScore modelScore)
        {
            return (modelScore.appearanceTime == modelAppearanceTime) && (modelScore.id == modelID);
        });
        if (matches.ToList().Count() == 0)
        {
            ModelScore model = new ModelScore(modelID, modelAppearanceTime);
            modelScores.Add(model);
        }
        // The multiplier cell is chosen by hero type plus 2 and model id plus 2, so it changes
        // with both the selected hero and the appearing model.
        this.charaX = float.Parse(CSVController.Instance.GetDataByRowAndCol(11, (int)(HeroSelectorController.Instance.getHeroType()) + 2, (int)modelID + 2), System.Globalization.CultureInfo.InvariantCulture);
        Debug.Log("sztest:heroId:" + (int)HeroSelectorController.Instance.getHeroType() + " modelId:" + (int)modelID + " x" + this.charaX);
    }
    /// <summary>
    /// Returns the stored score only when exactly one entry matches; an unregistered pair yields 0.
    /// </summary>
    public float GetModelScore(float modelAppearanceTime, CharacterType modelID)
    {
        var matches = modelScores.Where<ModelScore>(delegate (ModelScore modelScore)
        {
            return (modelScore.appearanceTime == modelAppearanceTime) && (modelScore.id == modelID);
        });
        List<ModelScore> res = matches.ToList();
        if (res.Count == 1)
        {
            return res.First().score;
        }
        return 0;
    }

}
