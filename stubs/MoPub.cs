// Stand-in for the MoPub ad SDK: no network, no ads drawn. Requests always fill; every callback is
// queued and raised by MoPubManager.Update on a later frame, never inside the call. Each shown ad
// prints a line. Only the members AdController and MenuController call; not MoPub's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubBase {
	public enum AdPosition { BottomCenter }
}

#pragma warning disable CS0067 // events of the SDK that the stand-in never raises
public class MoPubManager : MonoBehaviour {
	public static event Action<string> OnSdkInitalizedEvent;
	public static event Action<string, float> OnAdLoadedEvent;
	public static event Action<string, string> OnAdFailedEvent;
	public static event Action<string> OnAdClickedEvent, OnAdExpandedEvent, OnAdCollapsedEvent;
	public static event Action<string> OnInterstitialLoadedEvent, OnInterstitialShownEvent, OnInterstitialClickedEvent, OnInterstitialDismissedEvent, OnInterstitialExpiredEvent;
	public static event Action<string, string> OnInterstitialFailedEvent;
	public static event Action<string> OnRewardedVideoLoadedEvent, OnRewardedVideoExpiredEvent, OnRewardedVideoShownEvent, OnRewardedVideoClickedEvent, OnRewardedVideoClosedEvent;
	public static event Action<string, string> OnRewardedVideoFailedEvent, OnRewardedVideoFailedToPlayEvent;
	public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;

	static readonly List<Action> queue = new List<Action>();

	static MoPubManager() {
		Engine.cleared += () => queue.Clear();
	}

	void Update() {
		Action[] due = queue.ToArray();
		queue.Clear();
		foreach (Action raise in due) raise();
	}

	internal static void Later(Action action) { queue.Add(action); }
	internal static void SdkInitialized(string id) { queue.Add(() => OnSdkInitalizedEvent?.Invoke(id)); }
	internal static void BannerLoaded(string id) { queue.Add(() => OnAdLoadedEvent?.Invoke(id, 50f)); }
	internal static void InterstitialLoaded(string id) { queue.Add(() => OnInterstitialLoadedEvent?.Invoke(id)); }

	/// <summary>
	/// The dismiss is queued right behind the shown event, so both fire on the same Update; the SDK
	/// waits for the player to close the ad.
	/// </summary>
	internal static void InterstitialShown(string id) {
		queue.Add(() => OnInterstitialShownEvent?.Invoke(id));
		queue.Add(() => OnInterstitialDismissedEvent?.Invoke(id));
	}

	internal static void RewardedVideoLoaded(string id) { queue.Add(() => OnRewardedVideoLoadedEvent?.Invoke(id)); }

	internal static void RewardedVideoShown(string id, bool rewarded) {
		queue.Add(() => OnRewardedVideoShownEvent?.Invoke(id));
		// The reward label and amount are fixed here; in the SDK they come with the ad.
		if (rewarded) queue.Add(() => OnRewardedVideoReceivedRewardEvent?.Invoke(id, "reward", 1f));
		queue.Add(() => OnRewardedVideoClosedEvent?.Invoke(id));
	}
}

public static class MoPubAndroid {
	static readonly HashSet<string> loadedInterstitials = new HashSet<string>(), loadedVideos = new HashSet<string>();

	/// <summary>True unless a test sets it.</summary>
	public static bool? IsGdprApplicable { get; set; } = true;
	/// <summary>The consent given through PartnerApi.</summary>
	public static bool CanCollectPersonalInfo { get; private set; }
	/// <summary>Whether the player watches a rewarded video to the end and earns its reward; a test may set it.</summary>
	public static bool watchToEnd = true;
	/// <summary>The ad unit of the banner on screen, or null.</summary>
	public static string bannerShown { get; private set; }

	static MoPubAndroid() {
		Engine.cleared += () => {
			loadedInterstitials.Clear();
			loadedVideos.Clear();
			IsGdprApplicable = true;
			watchToEnd = true;
			CanCollectPersonalInfo = false;
			bannerShown = null;
		};
	}

	public static class PartnerApi {
		public static void GrantConsent() { CanCollectPersonalInfo = true; }
		public static void RevokeConsent() { CanCollectPersonalInfo = false; }
	}

	public static void InitializeSdk(string adUnitId) { MoPubManager.SdkInitialized(adUnitId); }

	/// <summary>
	/// Empty here; the SDK loads the plugin for each ad unit.
	/// </summary>
	public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) { }
	public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) { }
	public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) { }

	/// <summary>
	/// Shows the banner at once and always reports it loaded, with a fixed height of 50. The SDK
	/// requests it over the network and may report a failure.
	/// </summary>
	public static void CreateBanner(string adUnitId, MoPubBase.AdPosition position) {
		bannerShown = adUnitId;
		Console.WriteLine("MoPub: banner " + adUnitId + " shown at " + position);
		MoPubManager.BannerLoaded(adUnitId);
	}

	public static void DestroyBanner(string adUnitId) {
		if (bannerShown != adUnitId) return;
		bannerShown = null;
		Console.WriteLine("MoPub: banner " + adUnitId + " removed");
	}

	/// <summary>
	/// Keywords are ignored, and the ad always loads on the next Update.
	/// </summary>
	public static void RequestInterstitialAd(string adUnitId, string keywords = "", string userDataKeywords = "") {
		MoPubManager.Later(() => loadedInterstitials.Add(adUnitId));
		MoPubManager.InterstitialLoaded(adUnitId);
	}

	public static void ShowInterstitialAd(string adUnitId) {
		if (!loadedInterstitials.Remove(adUnitId)) return;
		Console.WriteLine("MoPub: interstitial " + adUnitId + " shown");
		MoPubManager.InterstitialShown(adUnitId);
	}

	public static void RequestRewardedVideo(string adUnitId, object mediationSettings = null, string keywords = null, string userDataKeywords = null,
		double latitude = 99999d, double longitude = 99999d, string customerId = null) {
		MoPubManager.Later(() => loadedVideos.Add(adUnitId));
		MoPubManager.RewardedVideoLoaded(adUnitId);
	}

	/// <summary>True only while a requested video has loaded and not been shown.</summary>
	public static bool HasRewardedVideo(string adUnitId) { return loadedVideos.Contains(adUnitId); }

	public static void ShowRewardedVideo(string adUnitId, string customData = null) {
		if (!loadedVideos.Remove(adUnitId)) return;
		Console.WriteLine("MoPub: rewarded video " + adUnitId + " shown");
		MoPubManager.RewardedVideoShown(adUnitId, watchToEnd);
	}
}
