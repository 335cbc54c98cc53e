/*
 * Holds one hero's data as plain state: identity, level and experience, three levels with their
 * experience values, skill text, two local picture paths and five counts. Three constructors fill
 * larger and larger sets of fields. Whatever a constructor does not take keeps its C# default, so
 * the shortest one leaves names, paths and counts null or zero. The two picture paths are built
 * from the ID once, at construction, and are not recomputed later. Every property is a plain
 * get/set over its field with no checks.
 */
using UnityEngine;  
  
public class HttpHeroModel {  
    /**角色ID */
    private int heroID;  
  
    /**角色名 */  
    private string heroName;  
  
    /// <summary>
    /// Starts at 1 and no constructor assigns it, so each new instance reports 1 until HeroQinmidu
    /// is set; HttpMtModel's matching field starts at 0 instead.
    /// </summary>
    private int heroQinmidu = 1;  
    /**角色等级 */  
    private int heroLevel;  
  
    /** 当前经验值*/  
    private int currentEXP;  
  
    /**角色升级总共需要的经验值 */  
    private int totalExp;  
  
    /**技能经验值 */  
    private float skillEXP;  
  
    /**操作经验值 */  
    private float performanceEXP;  
  
    /**爆发经验值 */  
    private float staminaEXP;  
    /**技能名 */  
    private string skillName;  
  
    /** 技能描述*/  
    private string skillContext;  
  
    /**技能图片 */  
    private string heroPicUrl;  
    /**技能等级 */  
    private int skillLevel;  
  
    /**操作等级 */  
    private int performanceLevel;  
  
    /**爆发等级 */  
    private int staminaLevel;  

    /// <summary>
    /// Same folder and numbering as heroPicUrl but with the heroShortPic prefix; for heroID 2 the
    /// file name is heroShortPic3.png.
    /// </summary>
    private string heroShortUrl;

    /// <summary>
    /// Only the longest constructor fills this; the other two leave this and the next four counts
    /// at 0.
    /// </summary>
    private int scount;
    private int mcount;
    private int lcount;
    private int llcount;
    private int zcount;


    /// <summary>
    /// Sets only ID, level and total experience. heroName, the skill strings, heroPicUrl and
    /// heroShortUrl stay null, and numeric fields stay 0, apart from heroQinmidu at 1.
    /// </summary>
    public HttpHeroModel(int _heroID, int _heroLevel, int _totalExp) {
        this.heroID = _heroID;
        this.heroLevel = _heroLevel;
        this.totalExp = _totalExp;
    }
  
    /// <summary>
    /// Takes total experience before current experience, the reverse of the field order. Both are
    /// int, so swapped arguments compile without error and land in the wrong fields. The three
    /// experience values are float while the three levels are int.
    /// </summary>
    public HttpHeroModel(int _heroID, string _heroName, int _heroLevel, int _totalExp, int _currentEXP, string _skillName, string _skillContext, int _skillLevel, int _performanceLevel, int _staminaLevel, float _skillEXP, float _performanceEXP, float _staminaEXP)  
    {  
        this.heroID = _heroID;  
        this.heroName = _heroName;  
        this.heroLevel = _heroLevel;  
        this.currentEXP = _currentEXP;  
        this.totalExp = _totalExp;  
        this.skillEXP = _skillEXP;  
        this.performanceEXP = _performanceEXP;  
        this.staminaEXP = _staminaEXP;  
        this.skillName = _skillName;  
        this.skillContext = _skillContext;  
        // Picture files are numbered from 1 while IDs start at 0. For example, heroID 0 gives
        // ".../DRARITECRescrouse/heroPic1.png" under the persistent data folder. heroID must
        // already be assigned at this point.
        this.heroPicUrl = "File:///" + Application.persistentDataPath + "/DRARITECRescrouse/heroPic" + (heroID + 1).ToString() + ".png";  
        this.skillLevel = _skillLevel;  
        this.performanceLevel = _performanceLevel;  
        this.staminaLevel = _staminaLevel;
        // Built with the same heroID + 1 rule as heroPicUrl just above, so both pictures of one
        // hero share one file number.
        this.heroShortUrl = "File:///" + Application.persistentDataPath + "/DRARITECRescrouse/heroShortPic" + (heroID + 1).ToString() + ".png";  
  
    }  

    /// <summary>
    /// Does the same as the previous constructor, with the same argument order, and then also
    /// stores the five counts. The path strings are built the same way from heroID.
    /// </summary>
    public HttpHeroModel(int _heroID, string _heroName, int _heroLevel, int _totalExp, int _currentEXP, string _skillName, string _skillContext, int _skillLevel, int _performanceLevel, int _staminaLevel, float _skillEXP, float _performanceEXP, float _staminaEXP,int _scount,int _mcount,int _lcount,int _llcount,int _zcount) {
        this.heroID = _heroID;
        this.heroName = _heroName;
        this.heroLevel = _heroLevel;
        this.totalExp = _totalExp;

        this.currentEXP = _currentEXP;
        this.skillEXP = _skillEXP;
        this.performanceEXP = _performanceEXP;
        this.staminaEXP = _staminaEXP;
        this.skillName = _skillName;
        this.skillContext = _skillContext;
        this.heroPicUrl = "File:///" + Application.persistentDataPath + "/DRARITECRescrouse/heroPic" + (heroID + 1).ToString() + ".png";
        this.skillLevel = _skillLevel;
        this.performanceLevel = _performanceLevel;
        this.staminaLevel = _staminaLevel;
        this.heroShortUrl = "File:///" + Application.persistentDataPath + "/DRARITECRescrouse/heroShortPic" + (heroID + 1).ToString() + ".png";
        this.scount = _scount;
        mcount = _mcount;
        lcount = _lcount;
        llcount = _llcount;
        zcount = _zcount;
    }

    /** 角色ID*/  
    public int HeroID {  
        get {  
            return heroID;  
        }  
        // Changing the ID here does not rebuild HeroPicUrl or HeroShortUrl; those keep the number
        // derived in the constructor unless they are set as well.
        set {  
            heroID = value;  
        }  
    }  
  
    /** 角色的名字*/  
    public string HeroName {  
        get {  
            return heroName;  
        }  
        set {  
            heroName = value;  
        }  
    }  
  
    /**角色的亲密度 */  
    public int HeroQinmidu {  
        get {  
            return heroQinmidu;  
        }  
        set {  
            heroQinmidu = value;  
        }  
    }  
  
    /**角色的等级 */  
    public int HeroLevel {  
        get {  
            return heroLevel;  
        }  
        set {  
            heroLevel = value;  
        }  
    }  
  
    /**角色的当前经验值 */  
    public int CurrentEXP {  
        get {  
            return currentEXP;  
        }  
        set {  
            currentEXP = value;  
        }  
    }  
  
    /**角色的总经验值 */  
    public int TotalExp {  
        get {  
            return totalExp;  
        }  
        set {  
            totalExp = value;  
        }  
    }  
  
    /**角色的技能经验值 */  
    public float SkillEXP {  
        get {  
            return skillEXP;  
        }  
        set {  
            skillEXP = value;  
        }  
    }  
  
    /**角色的操作经验值 */  
    public float PerformanceEXP {  
        get {  
            return performanceEXP;  
        }  
        set {  
            performanceEXP = value;  
        }  
    }  
  
    /**角色的爆发经验值 */  
    public float StaminaEXP {  
        get {  
            return staminaEXP;  
        }  
        set {  
            staminaEXP = value;  
        }  
    }  
    /** 角色的技能名称*/  
    public string SkillName {  
        get {  
            return skillName;  
        }  
        set {  
            skillName = value;  
        }  
    }  
  
    /**角色的技能描述 */  
    public string SkillContext {  
        get {  
            return skillContext;  
        }  
        set {  
            skillContext = value;  
        }  
    }  
  
    /**角色的技能图片 */  
    public string HeroPicUrl {  
        get {  
            return heroPicUrl;  
        }  
        set {  
            // Accepts any string, so a caller can replace the path the constructor derived from
            // heroID.
            heroPicUrl = value;  
        }  
    }  
  
    /**角色的技能等级 */  
    public int SkillLevel {  
        get {  
            return skillLevel;  
        }  
        set {  
            skillLevel = value;  
        }  
    }  
  
    /**角色的操作等级 */  
    public int PerformanceLevel {  
        get {  
            return performanceLevel;  
        }  
        set {  
            performanceLevel = value;  
        }  
    }  
  
    /**角色的爆发等级 */  
    public int StaminaLevel {  
        get {  
            return staminaLevel;  
        }  
        set {  
            staminaLevel = value;  
        }  
    }  
  
    /**角色小头像的路径*/  
    public string HeroShortUrl {  
        get {  
            return heroShortUrl;  
        }  
        set {  
            heroShortUrl = value;  
        }  
    }  
    /// <summary>
    /// Returns the count stored by the longest constructor, or 0 when another constructor was used
    /// and nothing was set since.
    /// </summary>
    public int Scount {
        get { return scount; }
        set { scount = value; }
    }

    public int Mcount {
        get { return mcount; }
        set { mcount = value; }
    }

    public int Lcount {
        get { return lcount; }
        set { lcount = value; }
    }

    public int Llcount {
        get { return llcount; }
        set { llcount = value; }
    }

    public int Zcount {
        get { return zcount; }
        set { zcount = value; }
    }
}  
