/*
 * Turns a hero's experience into progress toward the next level as a 0–1 fraction, using per-level
 * experience thresholds read from the CSV table through getNeededExp.
 */
using UnityEngine;

public static class HeroLvHelper
{
		public static float getLvPercent (int exp, int level)
		{
				if (level < 1) {
						return 0f;
				}
				if (level >= HeroLevelStrategy.HERO_MAX_LEVEL) {
						return 1f;
				}
		
				Debug.Log ("Lv exp" + exp + "  " + level);
				float vPercent = 0f;
		
				float newExp = exp;
		
				int levelExp = HeroLvHelper.getNeededExp (level);
				int nextLevelExp = HeroLvHelper.getNeededExp (level + 1);
				if (nextLevelExp == -1) {
						vPercent = 0f;
						return vPercent;
				}
				// Fraction of the current level's span already earned; for example exp 150 with
				// thresholds 100 and 200 gives (150-100)/(200-100) = 0.5.
				vPercent = (newExp - levelExp) / (nextLevelExp - levelExp);
		
				if (vPercent > 1) {
						vPercent = 1; //Next level
				}
				return vPercent;
		
		}
	
		public static int getNeededExp (int level)
		{
				int neededExp = 0;
	
				// The threshold is read from column level+1; an empty cell means no such level and
				// is returned as -1.
				if (CSVController.Instance.GetDataByRowAndCol (1, 2, level + 1).CompareTo (string.Empty) == 0) {
						neededExp = -1;
						return neededExp;
				}
				neededExp = int.Parse (CSVController.Instance.GetDataByRowAndCol (1, 2, level + 1));
				return neededExp;
		}
}
