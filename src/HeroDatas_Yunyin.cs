/*
 * Looks up this hero's performance in PlayerPrefs by its key, and uses 10 when it is missing.
 */
using UnityEngine;

public class HeroDatas_Yunyin : HeroDatas
{
    /// <summary>
    /// 表现力(KV)
    /// </summary>
    /// <returns>The performance.</returns>
    protected override int InitPerformance()
    {
        return PlayerPrefs.GetInt(GetPerformanceKey(), 10);
    }
}
