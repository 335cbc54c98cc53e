// Stands in for the Google Analytics for Unity plugin (GoogleAnalyticsV4, EventHitBuilder): no
// event leaves the machine; LogEvent prints the event it would send.
using System.Collections.Generic;
using UnityEngine;

public class EventHitBuilder
{
	string category;
	string action;
	readonly List<string> metrics = new List<string>();

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		action = eventAction;
		return this;
	}

	public EventHitBuilder SetCustomMetric(int metricIndex, string metricValue)
	{
		metrics.Add("metric" + metricIndex + "=" + metricValue);
		return this;
	}

	public override string ToString()
	{
		return "category=" + category + " action=" + action + (metrics.Count > 0 ? " " + string.Join(" ", metrics) : "");
	}
}

public class GoogleAnalyticsV4
{
	static GoogleAnalyticsV4 instance;

	public static GoogleAnalyticsV4 getInstance()
	{
		if (instance == null)
			instance = new GoogleAnalyticsV4();
		return instance;
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Debug.Log("GoogleAnalytics: event " + builder);
	}
}
