// Stand-in for the AppsFlyer analytics SDK: no network. Events are printed and kept in order;
// stopTracking(true) stops recording until stopTracking(false), across starts: the state is kept in
// PlayerPrefs, as the SDK keeps it on a device. Not AppsFlyer's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer {
	/// <summary>The recorded event names, oldest first.</summary>
	public static readonly List<string> events = new List<string>();
	const string stoppedKey = "AppsFlyerTrackingStopped";

	static AppsFlyer() {
		Engine.cleared += () => events.Clear();
	}

	public static void setAppsFlyerKey(string key) { }
	public static void setAppID(string appId) { }
	public static void init(string key, string callbackObject) { }
	public static void stopTracking(bool isTrackingStopped) { PlayerPrefs.SetInt(stoppedKey, isTrackingStopped ? 1 : 0); }

	public static void trackEvent(string eventName, string eventValue) {
		if (PlayerPrefs.GetInt(stoppedKey) == 1) return;
		events.Add(eventName);
		Console.WriteLine("AppsFlyer: " + eventName + " " + eventValue);
	}
}
