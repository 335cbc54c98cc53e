/*
 * Joins Zun's data object with Zun's own strategy set.
 */
using UnityEngine;

public class Hero_Zun : AbstractHero
{
    public Hero_Zun() : base()
    {
        this.heroDatas = new HeroDatas_Zun();
        this.heroStrategy = new HeroStrategys_Zun();
    }
}
