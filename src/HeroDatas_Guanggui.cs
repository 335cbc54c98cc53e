using UnityEngine;

public class HeroDatas_Guanggui : HeroDatas
{
    /// <summary>
    /// 表现力(KV)
    /// </summary>
    /// <returns>The performance.</returns>
    protected override int InitPerformance()
    {
        // 10 is used when no saved performance value exists for this key.
        int initValue = 10;
        string key = GetPerformanceKey();
        int result = PlayerPrefs.GetInt(key, initValue);
        return result;
    }
}
