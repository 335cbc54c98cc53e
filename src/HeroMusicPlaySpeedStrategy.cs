    /// <summary>
    /// Reports playback speed, which is always 1 whatever the time or skill flags.
    /// </summary>
    public class HeroMusicPlaySpeedStrategy
    {
        public HeroMusicPlaySpeedStrategy()
        {
        }

        public float GetSpeed(float audioTime, bool Skill, bool UniqueSkill) {
            return 1;
        }
    }
