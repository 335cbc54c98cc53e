/*
 * Feeds notes into play in batches. When more than 3 s of audio time have passed since the last
 * batch, or while that time is still 0, it returns notes from the previous batch's end up to 8 s
 * ahead. Otherwise it returns null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    /// <summary>
    /// 节奏动态加载器
    /// </summary>
    public class HeroRhythmUpdateStrategy
    {
        private float _LastUpdateTime = 0f;
        private float _LastUpdateTimeRangeMax = 0f;

        private readonly float _Rhythmleading = 8f;
        private readonly float _UpdateSpace = 3f;

        public HeroRhythmUpdateStrategy()
        {
        }

        public List<RhythmEntity> GetNewRhythms(float audioTime, List<RhythmEntity> rhythms, bool Skill = false, bool UniqueSkill = false)
        {
            // A first call at 0 returns notes in [0, 8). A call at 3.5 then returns [8, 11.5).
            // Since each lower bound is the previous upper bound, a note comes back at most once
            // while time moves forward and the same list is passed.
            if (audioTime - this._LastUpdateTime > this._UpdateSpace  || _LastUpdateTime == 0) {
                float UpdateTimeRangeMax = audioTime + this._Rhythmleading ;
                float UpdateTimeRangeMin = this._LastUpdateTimeRangeMax;

                var rhythmsToAdd = rhythms.Where(Rhythm => Rhythm.time >= UpdateTimeRangeMin && Rhythm.time < UpdateTimeRangeMax);
                var result = rhythmsToAdd.ToList();

                this._LastUpdateTime = audioTime;
                this._LastUpdateTimeRangeMax = UpdateTimeRangeMax;

                return result;
            }
            return null;
        }
    }
