/*
 * Keeps one skill JSON text in a lazily created singleton, filled from a bundled Resources text
 * asset, from text passed in, or by a coroutine that downloads each registered file. Skill lookups
 * re-parse that text on every call, so it must be filled before they run, since the constructor
 * leaves it empty.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class JsonController
{
    private static JsonController _instance = null;

    protected WWW _www;

    private Dictionary<string, int> jsonArray;

    public bool[] loadedArray;

    public int downloaded;

    public int downloadedJsonCount;

    private string skillText;

    public static JsonController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new JsonController();
            }
            return _instance;
        }
    }

    private JsonController()
    {
        loadedArray = new bool[1] { false };
        jsonArray = new Dictionary<string, int>
        {
            {"skill.json",0}
        };
        skillText = string.Empty;
        // Holds the number of registered files, one here, which is the value downloaded reaches
        // after Load has visited every entry.
        downloadedJsonCount = jsonArray.Count;
    }

    public void LoadSkillFromResources()
    {
        TextAsset t = Resources.Load("skill", typeof(TextAsset)) as TextAsset;
        skillText = t.text;
    }

    public string GetSkillText()
    {
        return skillText;
    }

    public bool containsFile(string name)
    {
        return jsonArray.ContainsKey(name);
    }

    public float GetSkillScore(CharacterType type)
    {
        JsonData jsonData = JsonMapper.ToObject(skillText);
        if (type == CharacterType.Chara_yunyin)
        {
            // The enum's integer value indexes the top-level JSON array, and that element's
            // "parameter" must parse as a float; every other character type scores 1.
            return float.Parse(jsonData[(int)type]["parameter"].ToString());
        }
        if (type == CharacterType.Chara_baosheng)
        {
            return float.Parse(jsonData[(int)type]["parameter"].ToString());
        }
        return 1;
    }

    public string GetSkillParam(CharacterType type)
    {
        JsonData jsonData = JsonMapper.ToObject(skillText);
        if (type == CharacterType.Chara_yunyin ||
            type == CharacterType.Chara_baosheng ||
            type == CharacterType.Chara_guanggui)
        {
            // Only these three types get their raw parameter string; any other type gets an empty
            // string.
            return jsonData[(int)type]["parameter"].ToString();
        }
        return string.Empty;
    }

    public void convertTextToJson(string text, string name)
    {
        int indexPos = 0;
        // If the name is not registered, TryGetValue leaves indexPos at 0, so slot 0 is marked
        // loaded anyway.
        jsonArray.TryGetValue(name, out indexPos);
        skillText = text;
        loadedArray[indexPos] = true;
    }

    public IEnumerator Load(Action<string> LoadBack)
    {
        foreach (KeyValuePair<string, int> keyValue in jsonArray)
        {
            // The file name comes from the slot index, and GetJsonName returns "skill.json" for
            // any index.
            string postfix = GetJsonName(keyValue.Value);
            _www = new WWW("https://cdn.example/files/" + postfix);
            yield return _www;
            Debug.Log(postfix);
            if (string.IsNullOrEmpty(_www.error))
            {
                // skillText is replaced before the callback runs, so it sees the new text.
                skillText = _www.text;
                LoadBack(string.Empty);
                _www.Dispose();
            }
            else
            {
                LoadBack(_www.error);
                _www.Dispose();
            }
            // Counts the file on success and on failure alike.
            downloaded++;
        }
    }

    public string GetJsonName(int i)
    {
        switch (i)
        {
            default:
                return "skill.json";
        }
    }
}
