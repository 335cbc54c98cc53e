/*
 * Base type that pairs a hero's strategy set with its data.
 */
using UnityEngine;

    public abstract class AbstractHero
    {
        public HeroStrategys heroStrategy;
        public HeroDatas heroDatas;
        protected AbstractHero()
        {
        }
    }
