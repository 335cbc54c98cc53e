/*
 * Holds one song's data: ID, name and description, picture and audio paths, and chart paths for
 * four difficulties. Each difficulty also has a last score, last star, played marker and best
 * score, and the song carries a character ID and a float bonus. Four constructors fill different
 * subsets, from no fields to almost all of them; fields a constructor does not take stay null or
 * 0. MusicDifficulty is set by none of the constructors and only changes through its setter. All
 * properties are plain get/set with no checks, so the class enforces no relation between fields.
 */
using UnityEngine;  
  
public class MusicModel {  
    /**音乐ID */
    private int musicId;  
  
    /**音乐名称 */  
    private string musicName;  
  
    /**音乐的路径 */  
    private string musicPath;  

    private string shortMusicPath;

    /**上次游戏的最好成绩简单*/  
    private int bestScoreEasy;  

    private string musicPicPath;

    /**音乐文件里的描述 */  
    private string musicDes;

    /**谱子文件的路径简单 */  
    private string configUrlEasy;  
  
    /**谱子文件的路径普通 */  
    private string configUrlNormal;  
  
    /**谱子文件的路径难 */  
    private string configUrlHard;

    /**谱子文件的路径特别难 */
    private string configUrlSpecial;

    /**游戏难度 */  
    private int musicDifficulty;
    /**创建日期 */
    private string createDt;
    /**本次游戏得分 */
    private string points;

    /// <summary>
    /// Each difficulty keeps the same three values: last score, last star and a played marker held
    /// as an int rather than a bool. The Normal, Hard and Special groups below follow the same
    /// layout.
    /// </summary>
    private int lastScoreEasy;
    private int lastStarEasy;
    private int isPlayedEasy;

    private int lastScoreNormal;
    private int lastStarNormal;
    private int isPlayedNormal;


    private int lastScoreHard;
    private int lastStarHard;
    private int isPlayedHard;

    private int lastScoreSpecial;
    private int lastStarSpecial;
    private int isPlayedSpecial;
    /**最高分 */
    private int bestScoreNormal;
    /// <summary>
    /// Best scores for Hard and Special. These, like bestScoreEasy and bestScoreNormal, are filled
    /// only by the 32-argument constructor.
    /// </summary>
    private int bestScoreHard;
    private int bestScoreSpecial;

    /// <summary>
    /// Only the full constructor sets this; otherwise it stays 0.
    /// </summary>
    private int characterId;

    private float bonus;

    /// <summary>
    /// musicEasyPath is filled by the full and the nine-argument constructors; musicBigPicPath is
    /// filled only by the full one.
    /// </summary>
    private string musicEasyPath;
    private string musicBigPicPath;
    /// <summary>
    /// Leaves every field at its default: strings null, ints 0 and bonus 0.
    /// </summary>
    public MusicModel() {
       
    }

    /// <summary>
    /// Parameter order differs from field order. The description comes before the picture paths,
    /// points sits among the strings after createDt, and the four best scores come after all the
    /// per-difficulty groups. Many neighbouring parameters share a type, so a misplaced argument
    /// compiles and lands in the wrong field. musicDifficulty is not among the parameters.
    /// </summary>
    public MusicModel(int _musicId, string _musicName, string _musicDes, string _musicPicPath,string _musicBigPicPath, string _musicPath, string _musicEasyPath, string _shortMusicPath, string _configUrlEasy,string _configUrlNormal, string _configUrlHard, string _configUrlSpecial, string _createDt, string _points, int _lastScoreEasy, int _lastStarEasy, int _isPlayedEasy, int _lastScoreNormal,int _lastStarNormal,int _isPlayedNormal,int _lastScoreHard, int _lastStarHard, int _isPlayedHard,int _lastScoreSpecial,int _lastStarSpecial,int _isPlayedSpecial,int _bestScoreEasy,int _bestScoreNormal, int _bestScoreHard, int _bestScoreSpecial,int _characterId,float _bonus) {
        this.musicId = _musicId;
        this.musicName = _musicName;
        this.musicPicPath = _musicPicPath;
        this.musicBigPicPath = _musicBigPicPath;
        this.musicPath = _musicPath;
        this.musicEasyPath = _musicEasyPath;
        this.musicDes = _musicDes;
        this.shortMusicPath = _shortMusicPath;
        this.configUrlEasy = _configUrlEasy;
        this.configUrlHard = _configUrlHard;
        // Goes through the property instead of the field. The setter only stores the value, so the
        // effect matches the field assignments around it.
        this.ConfigUrlNormal = _configUrlNormal;
        this.configUrlSpecial = _configUrlSpecial;
        this.createDt = _createDt;
        this.lastScoreEasy = _lastScoreEasy;
        this.lastStarEasy = _lastStarEasy;
        this.isPlayedEasy = _isPlayedEasy;
        this.lastScoreNormal = _lastScoreNormal;
        this.lastStarNormal = _lastStarNormal;
        this.isPlayedNormal = _isPlayedNormal;
        this.lastScoreHard = _lastScoreHard;
        this.lastStarHard = _lastStarHard;
        this.isPlayedHard = _isPlayedHard;
        this.lastScoreSpecial = _lastScoreSpecial;
        this.lastStarSpecial = _lastStarSpecial;
        this.isPlayedSpecial = _isPlayedSpecial;
        // Points is kept as a string, while every score field is an int, so numeric use needs
        // parsing first.
        this.points = _points;
        this.bestScoreEasy = _bestScoreEasy;
        this.bestScoreHard = _bestScoreHard;
        this.bestScoreNormal = _bestScoreNormal;
        this.bestScoreSpecial = _bestScoreSpecial;
        this.characterId = _characterId;
        this.bonus = _bonus;
    }

    /// <summary>
    /// Fills only ID, name and picture path. The chart and audio paths stay null, and all scores
    /// stay 0.
    /// </summary>
    public MusicModel(int _musicId, string _musicName, string _musicPicPath) {
        this.musicId = _musicId;
        this.musicName = _musicName;
        this.musicPicPath = _musicPicPath;
    }

    /// <summary>
    /// Fills identity, picture, both audio paths and all four chart paths. It sets no description,
    /// short audio path, big picture, score, character ID or bonus.
    /// </summary>
    public MusicModel(int _musicId, string _musicName, string _musicPicPath, string _musicPath, string _musicEasyPath, string _configUrlEasy, string _configUrlNormal, string _configUrlHard, string _configUrlSpecial) {
        this.musicId = _musicId;
        this.musicName = _musicName;
        this.musicPicPath = _musicPicPath;
        this.musicPath = _musicPath;
        this.musicEasyPath = _musicEasyPath;
        this.configUrlEasy = _configUrlEasy;
        this.configUrlNormal = _configUrlNormal;
        this.configUrlHard = _configUrlHard;
        this.configUrlSpecial = _configUrlSpecial;
    }
    /**获取音乐的ID */  
    public int MusicId {  
        get {  
            return musicId;  
        }  
        set {  
            musicId = value;  
        }  
    }  
  
    /**获取音乐的名字*/  
    public string MusicName {  
        get {  
            return musicName;  
        }  
        set {  
            musicName = value;  
        }  
    }  
  
    /**获取音乐的路径 */  
    public string MusicPath {  
        get {  
            return musicPath;  
        }  
        set {  
            musicPath = value;  
        }  
    }  

    public string ShortMusicPath {
        get { return shortMusicPath; }
        set { shortMusicPath = value; }
    }
    /**获取上次游戏通关时候的最好成绩 */  
    public int BestScoreEasy {  
        get {  
            return bestScoreEasy;  
        }  
        set {  
            bestScoreEasy = value;  
        }  
    }  

    /**获取音乐的难度 */  
    public int MusicDifficulty {  
        // No constructor fills this, so it returns 0 until the setter has been used.
        get {  
            return musicDifficulty;  
        }  
        set {  
            musicDifficulty = value;  
        }  
    }  

    /**获取音乐图片的路径 */
    public string MusicPicPath {
        get { return musicPicPath; }
        set { musicPicPath = value; }
    }

    /**获取音乐的描述 */
    public string MusicDes {
        get { return musicDes; }
        set { musicDes = value; }
    }

    /**获取简单谱子的路径 */
    public string ConfigUrlEasy {
        get { return configUrlEasy; }
        set { configUrlEasy = value; }
    }


    /**获取普通谱子的路径 */
    public string ConfigUrlNormal {
        get { return configUrlNormal; }
        set { configUrlNormal = value; }
    }

    /**获取难谱子的路径 */
    public string ConfigUrlHard {
        get { return configUrlHard; }
        set { configUrlHard = value; }
    }

    /**获取特别难的谱子的路径 */
    public string ConfigUrlSpecial {
        get { return configUrlSpecial; }
        set { configUrlSpecial = value; }
    }

    /**获取音乐的创建日期 */
    public string CreateDt {
        get { return createDt; }
        set { createDt = value; }
    }

    /**获取本次游戏的分数 */
    public string Points {
        get { return points; }
        set { points = value; }
    }

    /**获取上次游戏的分数简单 */
    public int LastScoreEasy {
        get { return lastScoreEasy; }
        set { lastScoreEasy = value; }
    }

    /**获取上次游戏的星级简单 */
    public int LastStarEasy {
        get { return lastStarEasy; }
        set { lastStarEasy = value; }
    }

    /**获取配置文件是否玩过简单 */
    public int IsPlayedEasy {
        get { return isPlayedEasy; }
        set { isPlayedEasy = value; }
    }

    /**获取上次游戏的分数普通 */
    public int LastScoreNormal {
        get { return lastScoreNormal; }
        set { lastScoreNormal = value; }
    }

    /**获取上次游戏的星级普通 */
    public int LastStarNormal {
        get { return lastStarNormal; }
        set { lastStarNormal = value; }
    }

    /**获取配置文件是否玩过普通 */
    public int IsPlayedNormal {
        get { return isPlayedNormal; }
        set { isPlayedNormal = value; }
    }

    /**获取上次游戏的分数难 */
    public int LastScoreHard {
        get { return lastScoreHard; }
        set { lastScoreHard = value; }
    }

    /**获取上次游戏的星级难 */
    public int LastStarHard {
        get { return lastStarHard; }
        set { lastStarHard = value; }
    }

    /**获取配置文件是否玩过难 */
    public int IsPlayedHard {
        get { return isPlayedHard; }
        set { isPlayedHard = value; }
    }

    /**获取上次游戏的分数特别难 */
    public int LastScoreSpecial {
        get { return lastScoreSpecial; }
        set { lastScoreSpecial = value; }
    }

    /**获取上次游戏的星级特别难 */
    public int LastStarSpecial {
        get { return lastStarSpecial; }
        set { lastStarSpecial = value; }
    }

    /**获取配置文件是否玩过特别难 */
    public int IsPlayedSpecial {
        get { return isPlayedSpecial; }
        set { isPlayedSpecial = value; }
    }

    /**获取上次游戏通关时候的最好成绩普通 */
    public int BestScoreNormal {
        get { return bestScoreNormal; }
        set { bestScoreNormal = value; }
    }

    /**获取上次游戏通关时候的最好成绩难 */
    public int BestScoreHard {
        get { return bestScoreHard; }
        set { bestScoreHard = value; }
    }

    /**获取上次游戏通关时候的最好成绩特别难 */
    public int BestScoreSpecial {
        get { return bestScoreSpecial; }
        set { bestScoreSpecial = value; }
    }

    /**获取角色Id */
    public int CharacterId {
        get { return characterId; }
        set { characterId = value; }
    }

    /**获取音乐的评级系数 */
    public float Bonus {
        // Returned exactly as stored; nothing in this class applies it to a score.
        get { return bonus; }
        set { bonus = value; }
    }

    public string MusicEasyPath {
        get {
            return musicEasyPath;
        }
        set {
            musicEasyPath = value;
        }
    }

    public string MusicBigPicPath
    {
        get
        {
            return musicBigPicPath;
        }
        set
        {
            musicBigPicPath = value;
        }
    }
}  
