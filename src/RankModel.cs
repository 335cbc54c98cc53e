/*
 * Holds one ranking row: player name, song name, score, ranking and a hero ID. The only
 * constructor takes all five values, and each property is a plain get/set. The ranking is stored
 * as given and is never derived from the score.
 */
using UnityEngine;  
  
public class RankModel {  
  
    /**玩家名称*/  
    private string playerName;  
  
    /**音乐名称*/  
    private string musicName;  
  
    /**分数 */  
    private int score;  
  
    /**排名 */  
    private int ranking;  
  
    /**主角Id */  
    private int heroId;  
  
  
    /// <summary>
    /// The class has no parameterless constructor, so every instance starts with all five fields
    /// taken from the caller. The two strings can still be null if null is passed.
    /// </summary>
    public RankModel(string _playerName, string _musicName, int _score, int _ranking, int _heroId) {  
        this.playerName = _playerName;  
        this.musicName = _musicName;  
        this.score = _score;  
        this.ranking = _ranking;  
        this.heroId = _heroId;  
    }  
  
    /**玩家的昵称 */  
    public string PlayerName {  
        get {  
            return playerName;  
        }  
        set {  
            playerName = value;  
        }  
    }  
  
    /**音乐名称*/  
    public string MusicName {  
        get {  
            return musicName;  
        }  
        set {  
            musicName = value;  
        }  
    }  
  
    /**得分 */  
    public int Score {  
        get {  
            return score;  
        }  
        set {  
            score = value;  
        }  
    }  
  
    /**排名 */  
    public int Ranking {  
        get {  
            return ranking;  
        }  
        set {  
            ranking = value;  
        }  
    }  
  
    /**主角的Id */  
    public int HeroId {  
        get {  
            return heroId;  
        }  
        set {  
            heroId = value;  
        }  
    }  
}  
