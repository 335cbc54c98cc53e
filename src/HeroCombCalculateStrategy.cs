/*
 * Tracks the current and best combo streak for a play. Each judged hit extends the streak, Miss or
 * Bad resets it, and every call notifies an optional listener. The best streak then decides
 * whether a combo star is earned at the current difficulty.
 */
using System;

    public class HeroCombCalculateStrategy
    {
        private int comboCount = 0;
        /// <summary>
        /// Highest streak reached, which a later reset never lowers.
        /// </summary>
        private int comboMAX = 0;
        public Action updateComboAction = null; 
        public HeroCombCalculateStrategy()
        {
        }
        public int GetCombo() {
            return comboCount;
        }
        /// <summary>
        /// Skill and UniqueSkill are not read. NoEvaluate leaves both counts as they are, yet the
        /// listener still fires on every call.
        /// </summary>
        public void AddCombo(RhythmEvaluate evaluate, bool Skill, bool UniqueSkill) {
            if (evaluate == RhythmEvaluate.Miss || evaluate == RhythmEvaluate.Bad) {
                comboCount = 0;
            }
            else if (evaluate == RhythmEvaluate.NoEvaluate) {
                ;
            }
            else
            {
                comboCount++;

                if (comboCount > comboMAX) {
                    comboMAX = comboCount;
                }
            }
            
            if (updateComboAction != null)
            {
                updateComboAction();
            }
        }
        public int GetMaxCombo() {
            return comboMAX;
        }
        /// <summary>
        /// Thresholds on the best combo: Normal 20, Middle 30, Upper 50, Super 70. For example, a
        /// best of 35 earns the star on Middle but not on Upper. Any other level returns false.
        /// </summary>
        public bool getMaxComboStar()
        {
            switch (MusicSelectorController.Instance.getLevel())
            {
                case MusicLevel.Normal_level:
                    if (comboMAX >= 20) return true; else return false;
                case MusicLevel.Middle_level:
                    if (comboMAX >= 30) return true; else return false;
                case MusicLevel.Upper_level:
                    if (comboMAX >= 50) return true; else return false;
                case MusicLevel.Super_level:
                    if (comboMAX >= 70) return true; else return false;
                default:
                    return false;
            }
        }
    }
