/*
 * Holds a hero's stat levels and experience and derives levels from CSV threshold tables. init
 * loads saved values without recomputing anything. Each setExpTo call replaces one stat's
 * experience and rescans its table. calcLevel then turns the three stat levels into an overall
 * level, saves it and asks PlayerController to recompute the player level. PlayerPrefs keys are
 * the current hero type name plus a suffix, so HeroSelectorController must already point at this
 * hero.
 */
using System;
using UnityEngine;

    public class HeroLevelStrategy
    {
        public static int HERO_MAX_LEVEL = 100;
	    private int level;
        private int skillLevel;
        private int innerSkillLevel;
        private int innerPerformanceLevel;
        private int innerStaminaLevel;
        private int staminaLevel;
        private int performanceLevel;
	    private float totalExp ;
	    private float exp ;
	    private float skillExp;
        private float staminaExp; 
	    private float performanceExp;
        private HeroStaminaStrategy _staminaStrategy;
        public HeroLevelStrategy(HeroStaminaStrategy staminaStrategy)
        {
            _staminaStrategy = staminaStrategy;
        }
        public float getExp(){
		    return this.exp;
	    }
	    public void setExp(float exp){
            this.exp = exp;
	    }
        public float TotalExp {
            get{
                return this.totalExp; 
	        }
	        set{
	            this.totalExp = value;
	        }
        }
        /// <summary>
        /// Negative values are ignored, but the current exp is still written to PlayerPrefs. No
        /// level is recomputed.
        /// </summary>
        public void addExp(float value){
            if (value >= 0)
            {
                exp += value;
            }

            PlayerPrefs.SetFloat(HeroSelectorController.Instance.getHeroType().ToString() + "Exp", exp);
        }
        /// <summary>
        /// Kept in memory only, and negative values are ignored.
        /// </summary>
        public void addTotalExp(float value){
		    if (value >= 0){
			    this.totalExp += value;
		    }
	    }
	    public int getLevel(){
            return level;
	    }

        /// <summary>
        /// Above HERO_MAX_LEVEL it returns Int32.MaxValue, a threshold no one can reach. An empty
        /// cell gives 0. The table is offset by one, so level 1 reads index 2. A non-integer cell
        /// makes int.Parse throw.
        /// </summary>
        public static int GetLevelExp(int _level) {
            if (_level > HERO_MAX_LEVEL) return Int32.MaxValue;
            if(CSVController.Instance.GetDataByRowAndCol(1, 1, _level+1).CompareTo(string.Empty) == 0){
                return 0;
            }
            return int.Parse(CSVController.Instance.GetDataByRowAndCol(1, 2, _level+1));
        }
        private void calcLevel()
        {
            // For example, performance 4, skill 2 and stamina 3 give a sum of 8. The level is the
            // number of consecutive table-1 thresholds from index 2 that 8 meets, stopping early
            // at an empty cell.
            int levelSum = performanceLevel + skillLevel + staminaLevel - 1;
            int i = 2;
            level = 0;
            while (
                levelSum >=
                int.Parse(CSVController.Instance.GetDataByRowAndCol(1, 2, i)))
            {
                level++;
                i++;
                if (CSVController.Instance.GetDataByRowAndCol(1, 1, i).CompareTo(string.Empty) == 0)
                {
                    break;
                }
            }
            PlayerPrefs.SetInt(HeroSelectorController.Instance.getHeroType().ToString() + "Level", level);
            PlayerController.Instance.calcPlayerLevel();
        }
        /// <summary>
        /// Trusts the given level and runs no calcLevel. The inner skill and performance counters
        /// keep their earlier values.
        /// </summary>
        public void init(int level, int skilllevel, int staminalevel,int performancelevel,float exp,float skillexp,float staminaexp, float performanceexp) {
            this.level = level;
            this.skillLevel = skilllevel;
            this.staminaLevel = staminalevel;
            _staminaStrategy.setStaminaCount(this.staminaLevel);
            this.performanceLevel = performancelevel;
            this.exp = exp;
            this.skillExp = skillexp;
            this.staminaExp = staminaexp;
            this.performanceExp = performanceexp;
        }
        public void save()
        {
            PlayerPrefs.SetFloat(HeroSelectorController.Instance.getHeroType().ToString() + "Exp", exp);
        }

        public int getSkillLevel() {
            return this.skillLevel;
        }
        public int getStaminaLevel()
        {
            return this.staminaLevel;
        }
        public int getPerformanceLevel()
        {
            return this.performanceLevel;
        }
        /// <summary>
        /// Replaces the stamina experience rather than adding to it, then counts the thresholds
        /// from the top of the table. Always returns true.
        /// </summary>
        public bool setExpToStamina(float value) {
                staminaExp = value;
                staminaLevel = 0;

                int i = 2;
                while (
                    staminaExp >=
                    float.Parse(CSVController.Instance.GetDataByRowAndCol(2, 6, i), System.Globalization.CultureInfo.InvariantCulture))
                {
                    staminaLevel++;
                    i++;
                    // The end test reads the next row's column 5 while thresholds come from column
                    // 6. With thresholds 100, 300 and 600, a value of 350 gives staminaLevel 2.
                    if (CSVController.Instance.GetDataByRowAndCol(2, 5, i).CompareTo(string.Empty) == 0)
                    {
                        break;
                    }
                }
                calcLevel();
                _staminaStrategy.setStaminaCount(staminaLevel);
                return true;
        }
        /// <summary>
        /// Unlike stamina, the level is read from column 9 of the last row passed, while
        /// innerSkillLevel counts the rows. A value below the first threshold leaves both at 0. The
        /// new exp and level are saved before calcLevel runs.
        /// </summary>
        public bool setExpToSkill(float value)
        {
                skillExp = value;
                skillLevel = 0;
                innerSkillLevel = 0;

                int i = 2;
                while (
                    skillExp >=
                    float.Parse(CSVController.Instance.GetDataByRowAndCol(2, 10, i), System.Globalization.CultureInfo.InvariantCulture))
                {
                    innerSkillLevel++;
                    skillLevel = int.Parse(CSVController.Instance.GetDataByRowAndCol(2, 9, i));
                    i++;
                    if (CSVController.Instance.GetDataByRowAndCol(2, 8, i).CompareTo(string.Empty) == 0)
                    {
                        break;
                    }
                }
                PlayerPrefs.SetFloat(HeroSelectorController.Instance.getHeroType().ToString() + "skillExp", skillExp);
                PlayerPrefs.SetInt(HeroSelectorController.Instance.getHeroType().ToString() + "skillLevel", skillLevel);
                calcLevel();

                return true;
        }
        /// <summary>
        /// Follows the same pattern as setExpToSkill but uses columns 1 to 3 of table 2 and the
        /// performance keys.
        /// </summary>
        public bool setExpToPerformance(float value)
        {
                performanceExp = value;
                performanceLevel = 0;

                innerPerformanceLevel = 0;
                int i = 2;
                while (
                    performanceExp >=
                    float.Parse(CSVController.Instance.GetDataByRowAndCol(2, 3, i), System.Globalization.CultureInfo.InvariantCulture))
                {
                    innerPerformanceLevel++;
                    performanceLevel = int.Parse(CSVController.Instance.GetDataByRowAndCol(2, 2, i));
                    i++;
                    if (CSVController.Instance.GetDataByRowAndCol(2, 1, i).CompareTo(string.Empty) == 0)
                    {
                        break;
                    }
                }
                PlayerPrefs.SetFloat(HeroSelectorController.Instance.getHeroType().ToString() + "performanceExp", performanceExp);
                PlayerPrefs.SetInt(HeroSelectorController.Instance.getHeroType().ToString() + "performanceLevel", performanceLevel);
                calcLevel();
                return true;
        }
    }
