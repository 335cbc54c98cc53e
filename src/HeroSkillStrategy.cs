/*
 * Tracks a hero's skill gauge during play. Each judgement passed to addGauge adds an amount taken
 * from the tables and raises skillplus. Reaching the maximum raises launchSkill, sets
 * SkillLaunched, empties the gauge and counts the launch. getSkillStar later turns the launch
 * count into a star using a per-difficulty threshold.
 */
using UnityEngine;
using System;


public class HeroSkillStrategy//技能系数
{
    private int skillGauge;//技能条
    private int skillGaugeMax;//技能条max
    private float percent;
    /// <summary>
    /// While true, addGauge ignores every judgement; nothing in this class clears it, so the caller
    /// must reset it for the gauge to fill again.
    /// </summary>
    public bool SkillLaunched;
    private bool skillStar;
    private bool excellentStar;
    /// <summary>
    /// Counts launches over the instance's lifetime; getSkillStar compares it with the difficulty
    /// threshold.
    /// </summary>
    private int launchCount;//发动技能次数

    public HeroSkillStrategy()
    {
        this.skillGauge = 0;
        // The maximum comes from a CSV cell parsed as int, so a non-integer cell throws at
        // construction.
        SkillGaugeMax = int.Parse(CSVController.Instance.GetDataByRowAndCol(4, 17, 2));
        percent = 0;
    }
    #region properties
    public int SkillGaugeMax
    {
        get
        {
            return skillGaugeMax;
        }

        set
        {
            skillGaugeMax = value;
        }
    }
    #endregion

    #region CJ

    /// <summary>
    /// skillplus and launchSkill are invoked without a null check, so both need a subscriber before
    /// addGauge runs.
    /// </summary>
    public event System.EventHandler skillplus;
    public event System.EventHandler skilldecrease;
    public event System.EventHandler launchSkill;

    public void addGauge(RhythmEvaluate entity)//add技能条
    {
        if (SkillLaunched) return;
        int gaugePlus = 0;
        // Any evaluate not listed, such as None, adds 0 but still raises skillplus.
        switch (entity)
        {
            case RhythmEvaluate.Miss:
                {
                    gaugePlus = int.Parse(CSVController.Instance.GetDataByRowAndCol(4, 18, 2));
                    break;
                }
            case RhythmEvaluate.Bad:
                {
                    gaugePlus = int.Parse(CSVController.Instance.GetDataByRowAndCol(4, 19, 2));
                    break;
                }
            case RhythmEvaluate.Good:
                {
                    gaugePlus = int.Parse(CSVController.Instance.GetDataByRowAndCol(4, 20, 2));
                    break;
                }
            case RhythmEvaluate.Excellent:
                {
                    gaugePlus = int.Parse(CSVController.Instance.GetDataByRowAndCol(4, 21, 2));
                    break;
                }
            case RhythmEvaluate.Cool:
                {
                    gaugePlus = int.Parse(CSVController.Instance.GetDataByRowAndCol(4, 22, 2));
                    break;
                }
        }
        this.skillGauge += gaugePlus;
        skillplus(this, System.EventArgs.Empty);
        // Overflow is dropped: with max 100 and gauge 95, a gain of 10 reaches 105, launches the
        // skill and leaves the gauge at 0.
        if (skillGauge >= SkillGaugeMax)
        {
            launchSkill(this, System.EventArgs.Empty);
            skillStar = true;
            SkillLaunched = true;
            skillGauge = 0;
            this.launchCount += 1;
        }

        percent = (float)skillGauge / skillGaugeMax;
        if (percent >= 1)
        {
            percent = 0f;
        }
    }

    /// <summary>
    /// Needs 1, 2, 3 or 4 launches for Normal, Middle, Upper and Super; for example, two launches
    /// on Upper give false, and any other level gives false.
    /// </summary>
    public bool getSkillStar()
    {
        switch (MusicSelectorController.Instance.getLevel())
        {
            case MusicLevel.Normal_level:
                if (launchCount >= 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case MusicLevel.Middle_level:
                if (launchCount >= 2)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case MusicLevel.Upper_level:
                if (launchCount >= 3)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case MusicLevel.Super_level:
                if (launchCount >= 4)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            default:
                return false;
        }
    }

    public bool getExcellentStar()
    {
        return excellentStar;
    }

    public void SetExcellentStar(bool star)
    {
        excellentStar = star;
    }

    public int getSkillGauge()
    {
        return skillGauge;
    }

    public int getLaunchCount()
    {
        return launchCount;
    }
    #endregion

}
