/*
 * Holds a character's ID, name, level, current experience, a picture path and five counts, with a
 * plain get/set property over each field. The full constructor derives the picture path from the
 * ID. The empty constructor leaves every field at its default, so values are filled in through the
 * setters afterwards; in that case MtPicPath stays null unless it is set explicitly.
 */
using UnityEngine;

public class HttpMtModel {
    /**角色ID */
    private int mtId;

    /**角色名 */
    private string mtName;
    /**角色图片的路径 */
    private string mtPicPath;

    /// <summary>
    /// No constructor sets this, so it is 0 until MtQinmidu is assigned.
    /// </summary>
    private int mtQinmidu;
    /**角色等级 */
    private int mtLevel;

    /** 当前经验值*/
    private int currentEXP;

    private int s_count;
    private int m_count;
    private int l_count;
    private int ll_count;
    private int z_count;


    public HttpMtModel(int _mtId, string _mtName, int _mtLevel, int _currentEXP,int _s_count,int _m_count, int _l_count, int _ll_count, int _z_count) {
        this.mtId = _mtId;
        this.mtName = _mtName;
        this.mtLevel = _mtLevel; 
        this.currentEXP = _currentEXP;
        this.s_count = _s_count;
        this.m_count = _m_count;
        this.l_count = _l_count;
        this.ll_count = _ll_count;
        this.z_count = _z_count;
        // Uses the heroShortPic file numbered mtId + 1, the same file HttpHeroModel builds for
        // HeroShortUrl from an equal ID; mtId 0 gives heroShortPic1.png. The path is fixed here,
        // so later changes to MtId leave it unchanged.
        this.mtPicPath = "File:///" + Application.persistentDataPath + "/DRARITECRescrouse/heroShortPic" + (mtId + 1).ToString() + ".png";

      }

    /// <summary>
    /// Leaves strings null and numbers 0, including the picture path that the other constructor
    /// derives.
    /// </summary>
    public HttpMtModel()
    {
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
    /**角色的名字 */
    public string MtName {
        get {
            return mtName;
        }
        set {
            mtName = value;
        }
    }

    /** 角色的图片的路径*/
    public string MtPicPath {
        get {
            return mtPicPath;
        }
        set {
            mtPicPath = value;
        }
    }

    /**获取角色的亲密度 */
    public int MtQinmidu {
        get {
            return mtQinmidu;
        }
        set {
            mtQinmidu = value;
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
    /// 获取角色S图标的数量
    /// </summary>
    public int S_count {
        get { return s_count; }
        set { s_count = value; }
    }

    /// <summary>
    /// 获取角色M图标的数量
    /// </summary>
    public int M_count {
        get { return m_count; }
        set { m_count = value; }
    }
    /// <summary>
    /// 获取角色L图标的数量
    /// </summary>
    public int L_count {
        get { return l_count; }
        set { l_count = value; }
    }

    /// <summary>
    /// 获取角色LL图标的数量
    /// </summary>
    public int Ll_count {
        get { return ll_count; }
        set { ll_count = value; }
    }

    /// <summary>
    /// 获取角色Z图标的数量
    /// </summary>
    public int Z_count {
        get { return z_count; }
        set { z_count = value; }
    }

}
