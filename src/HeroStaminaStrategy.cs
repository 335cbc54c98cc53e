/*
 * Holds a hero's stamina for play. setStaminaCount fills it from the table for the hero type and
 * level and fixes that value as the cap. addStamina raises it up to the cap and ignores zero or
 * negative values, and costStamina spends one per call.
 */
using UnityEngine;

public class HeroStaminaStrategy
{
    private int staminaCount;
    private int staminaCountMax;
    private CharacterType _type;

    public HeroStaminaStrategy(CharacterType type)
    {
        _type = type;
    }

    public void setStaminaCount(int level)
    {
        Debug.Log("level" + level + "type" + _type);
        //根据当前等级设置体力值
        staminaCount = int.Parse(CSVController.Instance.GetDataByRowAndCol(13, (int)_type + 2, level + 1));
        //根据当前等级设置体力值上限
        staminaCountMax = staminaCount;
        Debug.Log("StaminaCount:" + staminaCount);
    }

    public void addStamina(int value)
    {
        if (value > 0)
        {
            if (staminaCount + value <= this.staminaCountMax)
            {
                staminaCount += value;
            }
            else
            {
                staminaCount = staminaCountMax;
            }
        }
    }

    /// <summary>
    /// Spending at 0 leaves it at 0 and returns false; at 1 it drops to 0 and returns true.
    /// </summary>
    public bool costStamina()
    {
        staminaCount--;
        if (staminaCount < 0)
        {
            staminaCount = 0;
            return false;
        }
        else
        {
            return true;
        }
    }

    public int getStamina()
    {
        return staminaCount;
    }

    public int getStaminaMax()
    {
        return staminaCountMax;
    }
}
