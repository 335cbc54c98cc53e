/*
 * Groups five counts with a CharacterType value, each stored through a plain get/set property.
 */
using UnityEngine;

public class ItemModel {
    private CharacterType modelType;
    private int sCount;
    private int mCount;
    private int lCount;
    private int llCount;
    private int zCount;

    /// <summary>
    /// Assigns through the properties rather than the fields. Each setter only stores the value, so
    /// the result is the same. Any logic added to a setter would also run here during construction.
    /// </summary>
    public ItemModel(CharacterType _characterType, int _sCount, int _mCount, int _lCount, int _llCount, int _zCount) {
        this.ModelType = _characterType;
        this.SCount = _sCount;
        this.MCount = _mCount;
        this.LCount = _lCount;
        this.LlCount = _llCount;
        this.ZCount = _zCount;
    }

    /// <summary>
    /// Stores the given CharacterType unchanged, without any check.
    /// </summary>
    public CharacterType ModelType {
        get {
            return modelType;
        }
        set {
            modelType = value;
        }
    }
    /**角色S图标的数量 */
    public int SCount {
        get {
            return sCount;
        }
        set {
            sCount = value;
        }
    }

    /** 角色M图标的数量*/
    public int MCount {
        get {
            return mCount;
        }

        set {
            mCount = value;
        }
    }

    /**角色L图标的数量 */
    public int LCount {
        get {
            return lCount;
        }
        set {
            lCount = value;
        }
    }

    /** 角色LL图标的数量*/
    public int LlCount {
        get {
            return llCount;
        }
        set {
            llCount = value;
        }
    }

    /**角色Z图标的数量 */
    public int ZCount {
        get {
            return zCount;
        }
        set {
            zCount = value;
        }
    }

}
