/*
 * Gives Yunyin its performance data and matching strategy set.
 */
using UnityEngine;

public class Hero_Yunyin : AbstractHero
{
    public Hero_Yunyin() : base()
    {
        this.heroDatas = new HeroDatas_Yunyin();
        this.heroStrategy = new HeroStrategys_Yunyin();
    }
}
