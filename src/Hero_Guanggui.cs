/*
 * Gives Guanggui its data object and matching strategy set.
 */
using UnityEngine;

public class Hero_Guanggui : AbstractHero
{
    public Hero_Guanggui() : base()
    {
        this.heroDatas = new HeroDatas_Guanggui();
        this.heroStrategy = new HeroStrategys_Guanggui();
    }
}
