// Stand-in for the analytics plugin: each hit is printed instead of sent.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour {
	public void LogScreen(string title) => Console.WriteLine("GA screen: " + title);
	public void LogEvent(EventHitBuilder hit) => Console.WriteLine("GA event: " + hit.category + " / " + hit.action);
}

public class EventHitBuilder {
	public string category, action;

	public EventHitBuilder SetEventCategory(string category) {
		this.category = category;
		return this;
	}

	public EventHitBuilder SetEventAction(string action) {
		this.action = action;
		return this;
	}
}
