/// <summary>
/// The song and level chosen for the next live, shared by the scenes.
/// </summary>
public class MusicSelectorController
{
	private static MusicSelectorController _instance;

	private int musicId;
	private MusicLevel level;

	public MusicModel CurrentMusicModel;

	public static MusicSelectorController Instance {
		get {
			if (_instance == null) {
				_instance = new MusicSelectorController();
			}
			return _instance;
		}
	}

	public void SetMusicID(int id)
	{
		musicId = id;
	}

	public int GetMusicId()
	{
		return musicId;
	}

	/// <summary>
	/// 0 Easy (Normal_level), 1 Normal (Middle_level), 2 Hard (Upper_level), 3 Special (Super_level).
	/// </summary>
	public void SetLevel(int _level)
	{
		level = (MusicLevel)_level;
	}

	public MusicLevel getLevel()
	{
		return level;
	}

	/// <summary>
	/// The song's target score at the chosen level: column 5 of the song's row in that level's
	/// play-result table (tables 6 to 9); 0 when the song is not listed.
	/// </summary>
	public float getTargetScore()
	{
		CSVType type;
		switch (level) {
		case MusicLevel.Normal_level:
			type = CSVType.CSV_Play_result_normal;
			break;
		case MusicLevel.Middle_level:
			type = CSVType.CSV_Play_result_intermediate;
			break;
		case MusicLevel.Upper_level:
			type = CSVType.CSV_Play_result_high;
			break;
		default:
			type = CSVType.CSV_Play_result_super;
			break;
		}
		string target = CSVController.Instance.GetDataByRowAndCol((int)type, CSVController.Instance.GetRowId(musicId, type), 5);
		return target == string.Empty ? 0 : float.Parse(target, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The score one of the three companions on stage aims at: a third of the song's target.
	/// </summary>
	public int getModelTargetScore()
	{
		return (int)(getTargetScore() / 3);
	}

	/// <summary>
	/// True when the score beats the best score of the song at the chosen level.
	/// </summary>
	public bool IsHighScore(float score)
	{
		int best;
		switch (level) {
		case MusicLevel.Normal_level:
			best = CurrentMusicModel.BestScoreEasy;
			break;
		case MusicLevel.Middle_level:
			best = CurrentMusicModel.BestScoreNormal;
			break;
		case MusicLevel.Upper_level:
			best = CurrentMusicModel.BestScoreHard;
			break;
		default:
			best = CurrentMusicModel.BestScoreSpecial;
			break;
		}
		return score > best;
	}

	/// <summary>
	/// Keeps a score the server took as the song's best at the chosen level when it beats the best,
	/// so a replay without a new song fetch compares with it.
	/// </summary>
	public void RecordScore(float score)
	{
		if (CurrentMusicModel == null || !IsHighScore(score)) return;
		switch (level) {
		case MusicLevel.Normal_level:
			CurrentMusicModel.BestScoreEasy = (int)score;
			break;
		case MusicLevel.Middle_level:
			CurrentMusicModel.BestScoreNormal = (int)score;
			break;
		case MusicLevel.Upper_level:
			CurrentMusicModel.BestScoreHard = (int)score;
			break;
		default:
			CurrentMusicModel.BestScoreSpecial = (int)score;
			break;
		}
	}
}
