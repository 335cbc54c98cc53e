/*
 * Counts plays for each hero pair in PlayerPrefs and turns a play count into an intimacy level
 * using CSV thresholds.
 */
using UnityEngine;

    public class HeroIntimacyStrategy
    {
        public HeroIntimacyStrategy() {
        }
        public void increasePlayCount() {
            CharacterType heroType = HeroSelectorController.Instance.getHeroType();
            // Covers model indexes 0 and 1, so each call adds one play to both pairings with the
            // current hero.
            for (int i = 0; i < 2; i++) {
                CharacterType model = ModelSelectController.Instance.getModelTypeByIndex(i);
                // The lower enum value comes first, so hero A with model B and B with A share one
                // counter.
                string currentKey = (heroType < model) ? (heroType.ToString() + model.ToString() + "c") : (model.ToString() + heroType.ToString() + "c");
                int currentCount = PlayerPrefs.GetInt(currentKey, 0);
                PlayerPrefs.SetInt(currentKey, currentCount + 1);
                Debug.Log("increase playcount" + currentKey + (currentCount+1));
            }
        }
        public int getIntimacyLevel(CharacterType model,int playCount) {
            CharacterType heroType = HeroSelectorController.Instance.getHeroType();
            string currentKey = (heroType < model) ? (heroType.ToString() + model.ToString() + "c") : (model.ToString() + heroType.ToString() + "c");
            int level = 0;
            // Intimacy is playCount times a CSV factor. Thresholds from index 2 onward are counted
            // until one exceeds it or the next cell is empty. For example, factor 2 with 10 plays
            // gives 20, and thresholds 5, 15, 30 give level 2.
            float currentIntimacy = playCount * float.Parse(CSVController.Instance.GetDataByRowAndCol(4, 3, 2), System.Globalization.CultureInfo.InvariantCulture);
            int i = 2;
            while (
                currentIntimacy >= float.Parse(CSVController.Instance.GetDataByRowAndCol(5, 2, i), System.Globalization.CultureInfo.InvariantCulture))
            {
                level++;
                i++;
                if (CSVController.Instance.GetDataByRowAndCol(5, 2, i).CompareTo(string.Empty) == 0)
                {
                    break;
                }
            }
            return level;
        }
    }
