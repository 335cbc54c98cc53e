/*
 * Holds one character's training values: ID, level, current experience and three level/experience
 * pairs, all int. A single constructor fills these fields, and each property is a plain get/set
 * over its field.
 */
using UnityEngine;

public class HttpTrainModel {

    /**角色ID */
    private int mtId;
    /**角色等级 */
    private int mtLevel;
   

    /** 当前经验值*/
    private int currentEXP;
    /**角色的技能等级 */
    private int mtSkillLevel;

    /**角色的操作等级 */
    private int mtPerformanceLevel;

    /**角色的爆发等级 */
    private int mtStaminaLevel;
    /**角色的技能经验值 */
    private int mtSkillExp;

    /**角色的操作经验值 */
    private int mtPerformanceExp;

    /**角色的爆发经验值 */
    private int mtStaminaExp;




    /// <summary>
    /// Parameters come in a different order from the fields: the experience values run stamina,
    /// skill, performance, and the levels run stamina, performance, skill. Each one goes to the
    /// field of its own name. Since all are int, a caller who passes them in another order gets
    /// swapped values without a compile error.
    /// </summary>
    public HttpTrainModel(int _mtId, int _mtLevel, int _currentExp, int _staminaExp, int _skillExp, int _performanceExp,int _staminaLevel,int _performanceLevel,int _skillLevel) {
        this.mtId = _mtId;
        this.mtLevel = _mtLevel;
        this.currentEXP = _currentExp;
        this.mtStaminaExp = _staminaExp;
        this.mtSkillExp = _skillExp;
        this.mtPerformanceExp = _performanceExp;
        this.mtStaminaLevel = _staminaLevel;
        this.mtSkillLevel = _skillLevel;
        this.mtPerformanceLevel = _performanceLevel;

    }

    /**角色的技能等级 */
    public int MtSkillLevel {
        get {
            return mtSkillLevel;
        }
        set {
            mtSkillLevel = value;
        }
    }

    /**角色的操作等级 */
    public int MtPerformanceLevel {
        get {
            return mtPerformanceLevel;
        }
        set {
            mtPerformanceLevel = value;
        }
    }

    /**角色的爆发等级 */
    public int MtStaminaLevel {
        get {
            return mtStaminaLevel;
        }
        set {
            mtStaminaLevel = value;
        }
    }
    /**角色的技能经验值 */
    public int MtSkillExp {
        get {
            return mtSkillExp;
        }
        set {
            mtSkillExp = value;
        }
    }

    /**角色的操作经验值 */
    public int MtPerformanceExp {
        get {
            return mtPerformanceExp;
        }
        set {
            mtPerformanceExp = value;
        }
    }

    /**角色的爆发经验值 */
    public int MtStaminaExp {
        get {
            return mtStaminaExp;
        }
        set {
            mtStaminaExp = value;
        }
    }
    /** 角色ID*/
    public int MtId {
        get {
            return mtId;
        }
        set {
            mtId = value;
        }
    }
    /**角色的等级 */
    public int MtLevel {
        get {
            return mtLevel;
        }
        set {
            mtLevel = value;
        }
    }

    /**角色的当前经验 */
    public int CurrentEXP {
        get {
            return currentEXP;
        }
        set {
            currentEXP = value;
        }
    }

    /// <summary>
    /// An auto-property with its own storage, separate from MtSkillLevel. The constructor does not
    /// set it, so it reads 0 until code in the same assembly assigns it through the internal
    /// setter.
    /// </summary>
    public int MtSkilllevel
    {
        get;

        internal set;
    }
}
