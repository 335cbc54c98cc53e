/*
 * Joins Hairen's performance data with Hairen's strategy set.
 */
using UnityEngine;

public class Hero_Hairen : AbstractHero
{
    public Hero_Hairen() : base()
    {
        this.heroDatas = new HeroDatas_Hairen();
        this.heroStrategy = new HeroStrategys_Hairen();
    }
}
