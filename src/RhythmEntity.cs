/*
 * Holds one note read from JSON. The static loaders parse a document's "rhythms" array, build one
 * entity per object element and skip any other element type.
 */
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;

public class RhythmEntity : AbstractJsonEntity
{

    public UserGestureType type;

    public UserGestureType preType;

    public bool hide;

    /// <summary>
    /// Sentinel kept when the JSON has no time key.
    /// </summary>
    public float time = -1000;

    public float lenth;

    public RhythmEvaluate evaluate;

    public AbstractRhythm parent;

    public RhythmEntity(JSONValue jsonValue) {
        this.load(jsonValue);
    }

    public static List<RhythmEntity> LoadRhythmEntitys(string jsonString)
    {
        JSONObject jsonObject = JSONObject.Parse(jsonString);
        JSONArray rhythms = jsonObject.GetArray("rhythms");
        return LoadRhythmEntitys(rhythms);
    }

    public static List<RhythmEntity> LoadRhythmEntitys(JSONArray jsonArry) {
        List<RhythmEntity> rhythmEntitys = new List<RhythmEntity>();
        foreach (JSONValue jsonValue in jsonArry)
        {
            // Elements that are not objects are skipped, so the list can be shorter than the
            // array.
            if (jsonValue.Type == JSONValueType.Object)
            {
                RhythmEntity entity = new RhythmEntity(jsonValue);
                rhythmEntitys.Add(entity);
            }
        }
        return rhythmEntitys;
    }

    public void load(JSONValue jsonValue){
        // Keys are compared in lower case, so "Time" also matches; unknown keys are ignored, and a
        // repeated key keeps its last value.
        foreach (KeyValuePair<string, JSONValue> pair in jsonValue.Obj) {
            if (pair.Key.ToLower() == "time")
            {
                this.time = (float)pair.Value.Number;
                
            }
            else if (pair.Key.ToLower() == "type")
            {
                // The number goes to int and then to the enum, so 2 becomes value 2; preType
                // starts as a copy, and LongRhythm branches on preType.
                this.type = (UserGestureType)(int)pair.Value.Number;
                this.preType = this.type;
            }
            else if (pair.Key.ToLower() == "hide")
            {
                this.hide = pair.Value.Boolean;
            }
            else if (pair.Key.ToLower() == "lenth"){
                this.lenth = (float)pair.Value.Number;
            }
        }
    }

}
