/*
 * Pairs Baosheng's performance data with its own strategy set.
 */
using UnityEngine;

public class Hero_Baosheng : AbstractHero
{
    public Hero_Baosheng() : base()
    {
        this.heroDatas = new HeroDatas_Baosheng();
        this.heroStrategy = new HeroStrategys_Baosheng();
    }
}
