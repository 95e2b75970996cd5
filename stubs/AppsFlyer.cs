// Stand-in for the AppsFlyer analytics SDK: no network. Events are printed and kept in order;
// stopTracking(true) stops recording until stopTracking(false). Not AppsFlyer's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer {
	/// <summary>The recorded event names, oldest first.</summary>
	public static readonly List<string> events = new List<string>();
	static bool stopped;

	static AppsFlyer() {
		Engine.cleared += () => {
			events.Clear();
			stopped = false;
		};
	}

	public static void setAppsFlyerKey(string key) { }
	public static void setAppID(string appId) { }
	public static void init(string key, string callbackObject) { }
	public static void stopTracking(bool isTrackingStopped) { stopped = isTrackingStopped; }

	public static void trackEvent(string eventName, string eventValue) {
		if (stopped) return;
		events.Add(eventName);
		Console.WriteLine("AppsFlyer: " + eventName + " " + eventValue);
	}
}
