/*
 * Pairs a character type and appearance time with a score that starts at 0.
 */
using UnityEngine;

public class ModelScore
{
    public CharacterType id;

    public float appearanceTime;
    public float score;

    public ModelScore(CharacterType id, float time) {
        this.id = id;
        this.appearanceTime = time;
    }
}
