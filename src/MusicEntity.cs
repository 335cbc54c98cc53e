/*
 * Fills properties by reflection from a JSON object whose keys must exactly match property names.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;

public class MusicEntity : AbstractJsonEntity
{
    public string musicName { get; set; }
    public MusicEntity(String JsonString) 
	{
        JSONObject jsonObject = JSONObject.Parse(JsonString);
        foreach(KeyValuePair<string,JSONValue> pair in jsonObject)
        {
            if (pair.Value.Type == JSONValueType.Number)
            {
                // A key with no matching property makes GetProperty return null, so SetValue
                // throws.
                this.GetType().GetProperty(pair.Key).SetValue(this, pair.Value.Number, null);
            } 
            else if (pair.Value.Type != JSONValueType.Object)
            {
                this.GetType().GetProperty(pair.Key).SetValue(this, pair.Value.Str, null);
            }
        }
	}
}
