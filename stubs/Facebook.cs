// Stand-in for the Facebook SDK's app events (Facebook.Unity.FB): no network. Events are printed
// and kept in order. Not Facebook's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public static class FB {
		/// <summary>The logged event names, oldest first.</summary>
		public static readonly List<string> events = new List<string>();

		static FB() { Engine.cleared += () => events.Clear(); }

		public static void Init() { }

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) {
			events.Add(logEvent);
			Console.WriteLine("Facebook: " + logEvent + (parameters == null ? "" : " " + string.Join(",", parameters)));
		}
	}
}
