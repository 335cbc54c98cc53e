using UnityEngine;
using System;

/// <summary>
/// Holds the logged-in player, and the screenshot the story scene shows while it opens.
/// </summary>
public class PlayerController {
	private static PlayerController _instance = null;
	private Player player;
	public Sprite jieping;

	private PlayerController() {
		player = new Player();
	}

	public static PlayerController Instance {
		get {
			return _instance ?? (_instance = new PlayerController());
		}
	}

	public Player getPlayer() {
		return player;
	}

	/// <summary>
	/// The player level counts the thresholds of table 0 row 2 that the sum of the heroes' levels reaches
	/// (an untrained hero counts 1); a level never goes down here.
	/// </summary>
	public void calcPlayerLevel() {
		int heroLevels = 0;
		foreach (CharacterType type in Enum.GetValues(typeof(CharacterType))) {
			heroLevels += PlayerPrefs.GetInt(type.ToString() + "Level", 1);
		}
		int level = 0;
		for (int i = 2; CSVController.Instance.GetDataByRowAndCol(0, 2, i) != string.Empty; i++) {
			if (heroLevels < int.Parse(CSVController.Instance.GetDataByRowAndCol(0, 2, i))) {
				break;
			}
			level++;
		}
		if (level > player.getLevel()) {
			player.setLevel(level);
		}
	}
}
