using Boomlagoon.JSON;
using System.Collections.Generic;

/// <summary>
/// A tempo mark of the chart: from its time on, one beat every 60 / bpm seconds. The chart may hold
/// them as "bpms":[{time,bpm}]; a chart without them has no beats.
/// </summary>
public class BPMEntity
{
	public float time;
	public float bpm;

	public static List<BPMEntity> LoadBPMEntitys(string jsonString)
	{
		List<BPMEntity> entitys = new List<BPMEntity>();
		JSONObject jsonObject = JSONObject.Parse(jsonString);
		JSONArray bpms = jsonObject == null ? null : jsonObject.GetArray("bpms");
		if (bpms == null) {
			return entitys;
		}
		foreach (JSONValue jsonValue in bpms) {
			if (jsonValue.Type != JSONValueType.Object) {
				continue;
			}
			BPMEntity entity = new BPMEntity();
			foreach (KeyValuePair<string, JSONValue> pair in jsonValue.Obj) {
				if (pair.Key.ToLower() == "time") {
					entity.time = (float)pair.Value.Number;
				} else if (pair.Key.ToLower() == "bpm") {
					entity.bpm = (float)pair.Value.Number;
				}
			}
			if (entity.bpm > 0) {
				entitys.Add(entity);
			}
		}
		entitys.Sort((a, b) => a.time.CompareTo(b.time));
		return entitys;
	}
}
