// Stand-in for the EasyMobile plug-in (store review, sharing, local notifications, game services):
// no store, no device, no sign-in service. Each call a player would notice prints a line.
// Only the members MenuController calls; not EasyMobile's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile {
	public static class StoreReview {
		public static void RequestRating() { Console.WriteLine("StoreReview: rating requested"); }
	}

	public static class Sharing {
		/// <summary>A blank texture the size of the screen.</summary>
		public static Texture2D CaptureScreenshot() { return new Texture2D(Screen.width, Screen.height); }

		public static void ShareTexture2D(Texture2D texture, string filename, string message, string subject = "") {
			Console.WriteLine("Sharing: " + filename + " " + texture.width + "x" + texture.height + ": " + message);
		}
	}

	public enum NotificationRepeat { None, EveryHour, EveryDay }

	public class NotificationContent {
		public string title, subtitle, body, categoryId;
	}

	public static class Notifications {
		/// <summary>The scheduled notifications that have not been cancelled.</summary>
		public static readonly List<NotificationContent> pending = new List<NotificationContent>();

		static Notifications() { Engine.cleared += () => pending.Clear(); }

		public static bool IsInitialized() { return true; }
		public static void CancelAllPendingLocalNotifications() { pending.Clear(); }

		public static void ScheduleLocalNotification(TimeSpan delay, NotificationContent content, NotificationRepeat repeat) {
			pending.Add(content);
			Console.WriteLine("Notifications: \"" + content.title + "\" in " + delay + ", repeat " + repeat);
		}
	}

	public static class GameServices {
		static bool signedIn;
		/// <summary>The best score reported to each leaderboard.</summary>
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		static GameServices() {
			Engine.cleared += () => {
				signedIn = false;
				scores.Clear();
			};
		}

		public static bool IsInitialized() { return signedIn; }

		public static void Init() {
			signedIn = true;
			Console.WriteLine("GameServices: signed in");
		}

		/// <summary>Kept only once signed in, and only when better than the leaderboard's best.</summary>
		public static void ReportScore(long score, string leaderboardName) {
			if (!signedIn) return;
			if (!scores.TryGetValue(leaderboardName, out long best) || score > best) scores[leaderboardName] = score;
			Console.WriteLine("GameServices: reported " + score + " to " + leaderboardName);
		}

		public static void ShowLeaderboardUI() {
			Console.WriteLine("GameServices: leaderboards" + (scores.Count == 0 ? " (no scores yet)" : ""));
			foreach (var pair in scores) Console.WriteLine("  " + pair.Key + ": " + pair.Value);
		}
	}
}
