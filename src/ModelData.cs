/*
 * Holds a character type and its appearance time, which stays 0 until SetAppearanceTime is called.
 */
using UnityEngine;

public class ModelData
{
    float appearanceTime;
    public CharacterType modelId;
    public ModelData(CharacterType modelId)
    {
        this.modelId = modelId;
    }

    public float GetAppearanceTime() {
        return appearanceTime;
    }

    public void SetAppearanceTime(float time) {
        appearanceTime = time;
    }
}
