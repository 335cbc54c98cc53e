/*
 * Base for per-hero play data. The base constructor sets Performance from the subclass's
 * InitPerformance, before the subclass constructor body runs.
 */
using UnityEngine;

    public abstract class HeroDatas
    {
        public bool startUniqueSkill = false;
        public bool startSkill = false;
        public float Performance;
        protected abstract int InitPerformance();
        public HeroDatas() {
            Performance = InitPerformance();
        }
        /// <summary>
        /// Each subclass gets its own key from its runtime type name.
        /// </summary>
        protected string GetPerformanceKey() {
            return GetType().ToString() + "_Performance";
        }
    }
