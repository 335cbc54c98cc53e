/*
 * Pairs Light's data object with the Light strategy set.
 */
using UnityEngine;

public class Hero_Light : AbstractHero
{
    public Hero_Light() : base()
    {
        this.heroDatas = new HeroDatas_Light();
        this.heroStrategy = new HeroStrategys_Light();
    }
}
