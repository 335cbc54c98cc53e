// Stands in for the Boomlagoon JSON asset (namespace Boomlagoon.JSON): JSONObject, JSONValue,
// JSONArray and JSONValueType as the scripts use them. Parsing is handed on to LitJson
// (JsonMapper.ToObject); the result is turned into these types, keys in document order.
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Boomlagoon.JSON
{
	public enum JSONValueType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}

	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }
		public bool Boolean { get; private set; }

		internal static JSONValue From(JsonData data)
		{
			JSONValue v = new JSONValue();
			if (data == null)
			{
				v.Type = JSONValueType.Null;
				return v;
			}
			switch (data.GetJsonType())
			{
			case JsonType.Object:
				v.Type = JSONValueType.Object;
				v.Obj = JSONObject.From(data);
				break;
			case JsonType.Array:
				v.Type = JSONValueType.Array;
				v.Array = JSONArray.From(data);
				break;
			case JsonType.String:
				v.Type = JSONValueType.String;
				v.Str = (string)data;
				break;
			case JsonType.Int:
				v.Type = JSONValueType.Number;
				v.Number = (int)data;
				break;
			case JsonType.Long:
				v.Type = JSONValueType.Number;
				v.Number = (long)data;
				break;
			case JsonType.Double:
				v.Type = JSONValueType.Number;
				v.Number = (double)data;
				break;
			case JsonType.Boolean:
				v.Type = JSONValueType.Boolean;
				v.Boolean = (bool)data;
				break;
			default:
				v.Type = JSONValueType.Null;
				break;
			}
			return v;
		}
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		readonly List<JSONValue> values = new List<JSONValue>();

		internal static JSONArray From(JsonData data)
		{
			JSONArray a = new JSONArray();
			for (int i = 0; i < data.Count; i++)
				a.values.Add(JSONValue.From(data[i]));
			return a;
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		readonly List<KeyValuePair<string, JSONValue>> pairs = new List<KeyValuePair<string, JSONValue>>();

		internal static JSONObject From(JsonData data)
		{
			JSONObject o = new JSONObject();
			foreach (string key in data.Keys)
				o.pairs.Add(new KeyValuePair<string, JSONValue>(key, JSONValue.From(data[key])));
			return o;
		}

		/// <summary>The object the text holds, or null (with an error logged) when the text is not
		/// a JSON object.</summary>
		public static JSONObject Parse(string jsonString)
		{
			JsonData data;
			try
			{
				data = JsonMapper.ToObject(jsonString);
			}
			catch (Exception e)
			{
				Debug.LogError("JSONObject.Parse: " + e.Message);
				return null;
			}
			if (data == null || !data.IsObject)
			{
				Debug.LogError("JSONObject.Parse: the text is not a JSON object");
				return null;
			}
			return From(data);
		}

		/// <summary>The array under the key, or null when the key is missing or holds no array.</summary>
		public JSONArray GetArray(string key)
		{
			foreach (KeyValuePair<string, JSONValue> pair in pairs)
				if (pair.Key == key)
					return pair.Value.Array;
			return null;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			return pairs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
