using System.Collections.Generic;

/// <summary>
/// The config tables, one per CSV file, numbered as the callers read them. A cell is read by 1-based row (line)
/// and column (field); past the data it is empty.
/// </summary>
public class CSVController {
	private static CSVController _instance = null;

	private Dictionary<string, int> csvArray;
	private List<string[]>[] tables;

	public bool[] loadedArray;

	// The story the story scene opens: hero (1-based) and episode.
	public string heroID;
	public string storyID;

	public static CSVController Instance {
		get {
			return _instance ?? (_instance = new CSVController());
		}
	}

	private CSVController() {
		csvArray = new Dictionary<string, int> {
			{"MemberLevel.csv", 0},
			{"HeroLevel.csv", 1},
			{"Ability.csv", 2},
			{"LevelPoint.csv", 3},
			{"Parameter.csv", 4},
			{"Intimacy.csv", 5},
			{"PlayResultNormal.csv", (int)CSVType.CSV_Play_result_normal},
			{"PlayResultIntermediate.csv", (int)CSVType.CSV_Play_result_intermediate},
			{"PlayResultHigh.csv", (int)CSVType.CSV_Play_result_high},
			{"PlayResultSuper.csv", (int)CSVType.CSV_Play_result_super},
			{"ComboBonus.csv", 10},
			{"PairBonus.csv", 11},
			{"PerformanceTarget.csv", 12},
			{"Stamina.csv", 13},
			{"TapGetEasy.csv", (int)CSVType.CSV_TAPGET_Easy},
			{"TapGetNormal.csv", (int)CSVType.CSV_TAPGET_NORMAL},
			{"TapGetHard.csv", (int)CSVType.CSV_TAPGET_HARD},
			{"TapGetSpecial.csv", (int)CSVType.CSV_TAPGET_SPECIAL},
			{"Gacha.csv", 18},
			{"SkillTime.csv", 19},
			{"SkillTarget.csv", 20},
			{"ItemExp.csv", 25},
			{"ItemCp.csv", 26},
			{"PointPack.csv", 27},
			{"JudgeLevel.csv", 29},
			{"StarBonus.csv", 30},
			{"GachaPack.csv", 31}
		};
		tables = new List<string[]>[32];
		loadedArray = new bool[32];
		// Numbers that no table uses have nothing to load.
		for (int i = 0; i < loadedArray.Length; i++) {
			loadedArray[i] = GetCsvName(i) == null;
		}
	}

	public bool containsFile(string name) {
		return csvArray.ContainsKey(name);
	}

	public string GetCsvName(int index) {
		foreach (KeyValuePair<string, int> kv in csvArray) {
			if (kv.Value == index) {
				return kv.Key;
			}
		}
		return null;
	}

	public void convertTextToArray(string text, string name) {
		int index;
		if (!csvArray.TryGetValue(name, out index)) {
			return;
		}
		List<string[]> rows = new List<string[]>();
		foreach (string line in text.Split('\n')) {
			string row = line.TrimEnd('\r');
			if (row.Length > 0) {
				rows.Add(row.Split(','));
			}
		}
		tables[index] = rows;
		loadedArray[index] = true;
	}

	public string GetDataByRowAndCol(int table, int row, int col) {
		List<string[]> rows = tables[table];
		if (rows == null || row < 1 || row > rows.Count || col < 1 || col > rows[row - 1].Length) {
			return string.Empty;
		}
		return rows[row - 1][col - 1];
	}

	/// <summary>
	/// The last column index that holds data in any row of the table.
	/// </summary>
	public int GetMaxColumnIndex(int table) {
		int max = 0;
		if (tables[table] != null) {
			foreach (string[] row in tables[table]) {
				if (row.Length > max) {
					max = row.Length;
				}
			}
		}
		return max;
	}

	/// <summary>
	/// The score factor of a combo: table 10 row 2, in the last column whose row 1 combo the count reaches.
	/// </summary>
	public float GetComboBonus(int combo) {
		float bonus = 1;
		for (int col = 2; GetDataByRowAndCol(10, 1, col) != string.Empty; col++) {
			if (combo < int.Parse(GetDataByRowAndCol(10, 1, col))) {
				break;
			}
			bonus = float.Parse(GetDataByRowAndCol(10, 2, col), System.Globalization.CultureInfo.InvariantCulture);
		}
		return bonus;
	}

	/// <summary>
	/// The row of a song in a play-result table (column 1 holds the song id); 0 when the song is not listed.
	/// </summary>
	public int GetRowId(int musicId, CSVType type) {
		for (int row = 2; GetDataByRowAndCol((int)type, row, 1) != string.Empty; row++) {
			if (GetDataByRowAndCol((int)type, row, 1) == musicId.ToString()) {
				return row;
			}
		}
		return 0;
	}
}
