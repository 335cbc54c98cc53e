/*
 * Judges player input against chart notes and passes every result on to the combo, score and
 * skill-gauge strategies. The public GetEvaluate that takes a rhythm stores each note the first
 * time it sees it. It later turns any unhit note more than 0.55 s late into Miss, or into Pass
 * when the note is hidden. The tap overload of SetEvaluate judges the unjudged note nearest in
 * time. The release overload judges hold length for the note saved in lastrhy. Calls share
 * _Rhythms, lastrhy, rhyLength and isTap: a successful Tap or Long hit sets isTap, and the release
 * call clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    public class HeroEvaluateStrategy
    {
        /// <summary>
        /// Every note passed to the public GetEvaluate is kept here and never removed, so each
        /// lookup scans the whole play so far.
        /// </summary>
        private List<RhythmEntity> _Rhythms = new List<RhythmEntity>();
        private HeroScoreCalculateStrategy scoreCalculateStrategy;
        private HeroCombCalculateStrategy comboCalculateStrategy;
        private HeroSkillStrategy skillStrategy;

		private float rhyLength = 0;
        /// <summary>
        /// Each point of Performance above 1 widens every timing window by 0.5%. See getMissTime
        /// for worked numbers.
        /// </summary>
        private float lvLength = 0.005f;

        /// <summary>
        /// Set after a Tap or Long note gets any result other than NoEvaluate or Miss, and cleared
        /// only by the release overload. While it is set, a new tap judgment becomes NoEvaluate and
        /// lastrhy is not replaced.
        /// </summary>
        private bool isTap;
        private RhythmEvaluate lastrhyEvaluate;
		/// <summary>
		/// Note whose release the hold overload judges. It is set when a Tap or Long gesture hits a
		/// Tap or Long note, and cleared after its release is reported.
		/// </summary>
		private RhythmEntity lastrhy=null;
        public HeroEvaluateStrategy(HeroScoreCalculateStrategy scoreCalculateStrategy, HeroCombCalculateStrategy comboCalculateStrategy, HeroSkillStrategy skillStrategy) {
            this.scoreCalculateStrategy = scoreCalculateStrategy;
            this.comboCalculateStrategy = comboCalculateStrategy;
            this.skillStrategy = skillStrategy;
            lvLength = 0.005f;
        }
        /// <summary>
        /// Finds stored notes by exact time equality and returns the first match's result at once,
        /// so two notes at the same time share one record. A note that is still unjudged and is
        /// more than 0.55 s past its time becomes Miss, or Pass when the passed rhythm is hidden. A
        /// note not yet stored is added and reported as NoEvaluate.
        /// </summary>
        public RhythmEvaluate GetEvaluate(float audioTime, RhythmEntity rhythm, float Performance,bool Skill, bool UniqueSkill) {
            var OldRhythms = _Rhythms.Where(OldRhythm => OldRhythm.time == rhythm.time);

            foreach (var Rhythm in OldRhythms)
            {
                if (Rhythm.evaluate == RhythmEvaluate.NoEvaluate && isMiss(audioTime, Rhythm.time, Performance,Skill,UniqueSkill))
                {
                    if (!rhythm.hide)
                    {
                        Rhythm.evaluate = RhythmEvaluate.Miss;

                        comboCalculateStrategy.AddCombo(RhythmEvaluate.Miss,Skill,UniqueSkill);
                        // Timeout misses are always scored with no skill launched and as
                        // Chara_zun, whichever hero is playing.
                        scoreCalculateStrategy.addEvaluate(RhythmEvaluate.Miss, false, CharacterType.Chara_zun);
                        skillStrategy.addGauge(RhythmEvaluate.Miss);
                    }
                    else
                    {
                        // A hidden note that times out is marked Pass and sends nothing to combo,
                        // score or gauge.
                        Rhythm.evaluate = RhythmEvaluate.Pass;
                    }
                }

                return Rhythm.evaluate;
            }

            _Rhythms.Add(rhythm);
            return RhythmEvaluate.NoEvaluate;
        }

        /// <summary>
        /// Picks the unjudged note with the smallest distance from audioTime among all stored
        /// notes, whatever its gesture type. When every stored note is judged, it returns
        /// NoEvaluate with no side effects.
        /// </summary>
        public RhythmEvaluate SetEvaluate(float audioTime, UserGestureType GestureType,float Performance,int skilllevel,bool Skill,bool UniqueSkill, bool isSkillLaunched, CharacterType characterType) {
            var OldRhythm = _Rhythms.Where(Rhythm => Rhythm.evaluate == RhythmEvaluate.NoEvaluate)
                .OrderBy(Rhythm => Math.Abs(Rhythm.time - audioTime)).FirstOrDefault();

            if (OldRhythm != null)
            {
                OldRhythm.evaluate = GetEvaluate(audioTime, OldRhythm, GestureType,Performance,skilllevel,Skill,UniqueSkill,isSkillLaunched, characterType);
                // An earlier hit is still waiting for its release, so this result is dropped. The
                // note stays unjudged and can be hit again once the release overload has run.
                if (isTap)
                {
                    OldRhythm.evaluate = RhythmEvaluate.NoEvaluate;
                }

                comboCalculateStrategy.AddCombo(OldRhythm.evaluate,Skill,UniqueSkill);
                scoreCalculateStrategy.addEvaluate(OldRhythm.evaluate, isSkillLaunched, characterType);
                skillStrategy.addGauge(OldRhythm.evaluate);

                // Bad also counts as a successful hit here and sets isTap. Only NoEvaluate and
                // Miss leave isTap unchanged.
                if (OldRhythm.type == UserGestureType.Tap || OldRhythm.type == UserGestureType.Long)
                {
                    if (OldRhythm.evaluate != RhythmEvaluate.NoEvaluate && OldRhythm.evaluate != RhythmEvaluate.Miss)
                    {
                        isTap = true;
                    }
                }

                return OldRhythm.evaluate;
            }

            return RhythmEvaluate.NoEvaluate;
		}

		/// <summary>
		/// Always clears isTap first. It acts only when lastrhy is set and has a non-zero length.
		/// Otherwise it returns NoEvaluate with no side effects.
		/// </summary>
		public RhythmEvaluate SetEvaluate(float audioTime, UserGestureType GestureType,float Performance,int skilllevel,bool Skill,bool UniqueSkill,float longTime, bool isSkillLaunched, CharacterType characterType) {
			isTap = false;


            RhythmEntity OldRhythm = lastrhy;

			if(lastrhy != null )
            {
                if (lastrhy.lenth != 0)
                {
                    if (OldRhythm != null)
                    {
                        if (OldRhythm.lenth != 0)
                        {
                            // This compares enum values, so which results count as at or below
                            // Miss depends on the declared order of RhythmEvaluate.
                            if (OldRhythm.evaluate <= RhythmEvaluate.Miss)
                            {
                                OldRhythm.evaluate = RhythmEvaluate.Miss;
                                rhyLength = 0;
                            }

                            else
                            {
                                // OldRhythm is lastrhy itself. If the release gesture is not Long,
                                // this yields NoEvaluate, which is still reported below, and
                                // lastrhy is still cleared.
                                OldRhythm.evaluate = GetEvaluate(audioTime, OldRhythm, GestureType, Performance, skilllevel, Skill, UniqueSkill, longTime, isSkillLaunched, characterType);
                                rhyLength = 0;
                            }
                        }

                        // Runs for the stored lastrhy with non-zero length, which is then cleared so a
                        // later release does not report the same note again.
                        comboCalculateStrategy.AddCombo(OldRhythm.evaluate, Skill, UniqueSkill);
                        scoreCalculateStrategy.addEvaluate(OldRhythm.evaluate, isSkillLaunched, characterType);
                        skillStrategy.addGauge(OldRhythm.evaluate);
                        lastrhy = null;

                        return OldRhythm.evaluate;
                    }

                    return RhythmEvaluate.NoEvaluate;
                }
                return RhythmEvaluate.NoEvaluate;
            }

            
            return RhythmEvaluate.NoEvaluate;

           
        }

        /// <summary>
        /// Returns the judged note with the latest chart time, or null when nothing has been judged
        /// yet. Since OrderByDescending is stable, notes with equal times come back in the order
        /// they were stored.
        /// </summary>
        public RhythmEntity GetEvaluate(float audioTime){
            var OldRhythm = _Rhythms.Where(Rhythm => Rhythm.evaluate != RhythmEvaluate.NoEvaluate)
            .OrderByDescending(Rhythm => Rhythm.time).FirstOrDefault();
            if (OldRhythm != null){
                return OldRhythm;
            }

            return null;
        }

        /// <summary>
        /// The cutoff is a fixed 0.55 s after the note and does not grow with Performance the way
        /// getMissTime does. Earlier or on-time input never counts here.
        /// </summary>
        private bool isMiss(float audioTime, float rhythmTime, float Performance, bool Skill, bool UniqueSkill)
        {

            if (audioTime - rhythmTime > 0.55f) return true;

            return false;
        }

        /// <summary>
        /// Each window is (Performance - 1) * 0.005 + 1 times its base. At Performance 1 the factor
        /// is 1, giving Miss 0.55, Bad 0.457, Good 0.225 and Excellent 0.132 s. At Performance 41
        /// the factor is 1.2, giving Miss 0.66 and Excellent 0.1584 s. A value below 1 narrows the
        /// windows.
        /// </summary>
        public double getMissTime(double Performance)
        {
            return ((Performance - 1) * lvLength + 1) * 0.55f;

        }

        public double getBadTime(float Performance)
        {
            return ((Performance - 1) * lvLength + 1) * 0.457f;
        }

        public double getGoodTime(float Performance)
        {
            return ((Performance - 1) * lvLength + 1) * 0.225f;
        }

        public double getExcellentTime(float Performance)
        {
            return ((Performance - 1) * lvLength + 1) * 0.132f;
        }

        /// <summary>
        /// Uses the same 0.132 base as Excellent, so no Cool check after an Excellent one passes:
        /// Cool comes only from a hidden swipe or a skill.
        /// </summary>
        public double getCoolTime(float Performance)
        {
            return ((Performance - 1) * lvLength + 1) * 0.132f;
        }

        /// <summary>
        /// While a skill is launched for Chara_hairen or Chara_baosheng, every non-Long note is
        /// rewritten to Tap on the entity itself. Later judgments of that note therefore also see
        /// Tap.
        /// </summary>
        private RhythmEvaluate GetEvaluate(float audioTime, RhythmEntity rhythm, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, bool isSkillLaunched, CharacterType characterType) {
            if (isSkillLaunched)
            {
                if (characterType == CharacterType.Chara_hairen || characterType == CharacterType.Chara_baosheng)
                {
                    if (rhythm.type != UserGestureType.Long)
                    {
                        rhythm.type = UserGestureType.Tap;
                    }
                }
            }

            // Tap and Long notes accept only Tap or Long gestures. Any other gesture gives
            // NoEvaluate and records nothing.
            if (rhythm.type == UserGestureType.Long || rhythm.type == UserGestureType.Tap)
            {
                if (GestureType == UserGestureType.Long || GestureType == UserGestureType.Tap)
                {
                    // Records the hold length and this note as lastrhy, which the release overload
                    // later reads; while an earlier hit's release is pending (isTap) that note stays.
                    rhyLength = rhythm.lenth;

                    if (!isTap && (GestureType == UserGestureType.Tap || GestureType == UserGestureType.Long))
                    {
                        lastrhy = rhythm;
                    }

                    float rhythmDif = Math.Abs(audioTime - rhythm.time);
                    float adjustTime = lvLength * Performance;

                    if (rhythm.type == UserGestureType.Tap)
                    {
                        //乖乖技能
                        if (isSkillLaunched && characterType == CharacterType.Chara_guanggui)
                        {
                            RhythmEvaluate result = RhythmEvaluate.NoEvaluate;
                            // The result depends only on the first letter of the skill parameter:
                            // E gives Excellent, C gives Cool and G gives Good. Any other letter
                            // gives NoEvaluate, and an empty string throws.
                            string name = ((HeroSkillModel)HeroSelectorController.Instance.heroSkillmodel[(int)CharacterType.Chara_guanggui]).Parameter;
                            if (name[0] == 'E' || name[0] == 'e')
                            {
                                result = RhythmEvaluate.Excellent;
                            }
                            if (name[0] == 'c' || name[0] == 'C')
                            {
                                result = RhythmEvaluate.Cool;
                            }
                            if (name[0] == 'G' || name[0] == 'g')
                            {
                                result = RhythmEvaluate.Good;
                            }


                            if (getExcellentTime(Performance) > rhythmDif && rhythm.type == GestureType)
                            {
                                return result;
                            }

                            if (getCoolTime(Performance) > rhythmDif && rhythm.type == GestureType)
                            {
                                return result;
                            }

                            if (getGoodTime(Performance) > rhythmDif)
                            {
                                return result;
                            }

                            if (getBadTime(Performance) > rhythmDif)
                            {
                                return result;
                            }

                            // 技能状态miss无效
                            if (getMissTime(Performance) > rhythmDif)
                            {
                                return result;
                            }

                            // Every branch returns the same result, so timing has no effect while
                            // this skill is active.
                            return result;
                        }

                        //技能状态撞撞练习曲判定
                        if (isSkillLaunched && characterType == CharacterType.Chara_hairen)
                        {
                            // The whole miss window counts as Excellent here, for example anything
                            // within 0.55 s at Performance 1. Input outside it gives NoEvaluate.
                            if (getMissTime(Performance) > rhythmDif)
                            {
                                return RhythmEvaluate.Excellent;
                            }

                            return RhythmEvaluate.NoEvaluate;
                        }
                    }

                    // Windows are tested narrowest first, and the first one that holds wins. At
                    // Performance 1, a 0.2 s offset fails 0.132 but passes 0.225 and gives Good. A
                    // 0.5 s offset gives Miss, and 0.6 s gives NoEvaluate, leaving the note to the
                    // timeout pass.
                    if (!rhythm.hide)
                    {
                        if (getExcellentTime(Performance) > rhythmDif)
                        {
                            return RhythmEvaluate.Excellent;
                        }

                        if (getCoolTime(Performance) > rhythmDif)
                        {
                            return RhythmEvaluate.Cool;
                        }

                        if (getGoodTime(Performance) > rhythmDif)
                        {
                            return RhythmEvaluate.Good;
                        }

                        if (getBadTime(Performance) > rhythmDif)
                        {
                            return RhythmEvaluate.Bad;
                        }

                        if (getMissTime(Performance) > rhythmDif)
                        {
                            return RhythmEvaluate.Miss;
                        }

                        return RhythmEvaluate.NoEvaluate;
                    }
                    else
                    {
                        // Hidden notes never give Bad or Miss. Outside the Good window the note
                        // stays unjudged until the timeout pass marks it Pass.
                        if (getExcellentTime(Performance) > rhythmDif)
                        {
                            switch (rhythm.type)
                            {
                                case UserGestureType.SwipUp:
                                case UserGestureType.SwipDown:
                                case UserGestureType.SwipLeft:
                                case UserGestureType.SwipRight:
                                    return RhythmEvaluate.Cool;
                                default:
                                    return RhythmEvaluate.Excellent;
                            }
                        }

                        if (getGoodTime(Performance) > rhythmDif)
                        {
                            return RhythmEvaluate.Good;
                        }

                        return RhythmEvaluate.NoEvaluate;
                    }
                }
                return RhythmEvaluate.NoEvaluate;

            }
            // From here on the note is neither Tap nor Long. A Long gesture is ignored for such
            // notes.
            if (GestureType == UserGestureType.Long)
            {
                return RhythmEvaluate.NoEvaluate;
            }

            rhyLength = rhythm.lenth;

            float rhythmDif2 = Math.Abs(audioTime - rhythm.time);
            float adjustTime2 = lvLength * Performance;

            if (!rhythm.hide)
            {
                // Excellent requires the gesture type to match the note type, but Good, Bad and
                // Miss test timing only. A wrong-direction swipe within 0.225 s at Performance 1
                // still gives Good.
                if (getExcellentTime(Performance) > rhythmDif2 && rhythm.type == GestureType)
                {
                    return RhythmEvaluate.Excellent;
                }

                if (getCoolTime(Performance) > rhythmDif2 && rhythm.type == GestureType)
                {
                    return RhythmEvaluate.Cool;
                }

                if (getGoodTime(Performance) > rhythmDif2)
                {
                    return RhythmEvaluate.Good;
                }

                if (getBadTime(Performance) > rhythmDif2)
                {
                    return RhythmEvaluate.Bad;
                }

                if (getMissTime(Performance) > rhythmDif2)
                {
                    return RhythmEvaluate.Miss;
                }

                return RhythmEvaluate.NoEvaluate;
            }
            else
            {
                // A hidden swipe in the right direction within the Excellent window scores Cool.
                // Any other matching type scores Excellent.
                if (getExcellentTime(Performance) > rhythmDif2 && rhythm.type == GestureType)
                {
                    switch (rhythm.type)
                    {
                        case UserGestureType.SwipUp:
                        case UserGestureType.SwipDown:
                        case UserGestureType.SwipLeft:
                        case UserGestureType.SwipRight:
                            return RhythmEvaluate.Cool;
                        default:
                            return RhythmEvaluate.Excellent;
                    }
                }

                if (getGoodTime(Performance) > rhythmDif2)
                {
                    return RhythmEvaluate.Good;
                }

                return RhythmEvaluate.NoEvaluate;
            }
        }

        /// <summary>
        /// Judges the hold duration, not the timing. The difference between lastrhy.lenth and
        /// longTime goes through the same windows, and anything past Bad is Miss rather than
        /// NoEvaluate. For example, with length 1.0, held 0.9 s at Performance 1, the difference is
        /// 0.1, which is under 0.132 and gives Excellent for a Long note. Any gesture other than
        /// Long gives NoEvaluate.
        /// </summary>
        private RhythmEvaluate GetEvaluate(float audioTime, RhythmEntity rhythm, UserGestureType GestureType, float Performance, int skilllevel, bool Skill, bool UniqueSkill, float longTime, bool isSkillLaunched, CharacterType characterType)
        {
            if (GestureType == UserGestureType.Long && lastrhy.lenth != 0)
            {
                float rhythmDif = Math.Abs(lastrhy.lenth-longTime);
                float adjustTime = lvLength * Performance;


                if (getExcellentTime(Performance) > rhythmDif && rhythm.type == GestureType)
                {
                    return RhythmEvaluate.Excellent;
                }

                if (getCoolTime(Performance) > rhythmDif && rhythm.type == GestureType)
                {
                    return RhythmEvaluate.Cool;
                }

                if (getGoodTime(Performance) > rhythmDif)
                {
                    return RhythmEvaluate.Good;
                }

                if (getBadTime(Performance) > rhythmDif)
                {
                    return RhythmEvaluate.Bad;
                }

                return RhythmEvaluate.Miss;
            }
            return RhythmEvaluate.NoEvaluate;
        }

        /// <summary>
        /// Returns Performance / 100, and the skill flags do not change it.
        /// </summary>
        private float GetPerformanceTime(float Performance,bool Skill,bool UniqueSkill) {
            return Performance / 100;
        }
	}
