/*
 * Runs the game's ads through the ad SDK. Awake subscribes handlers to the SDK's static events,
 * starts the SDK, and turns ads off when a stored pro flag is set. Once the SDK reports
 * initialization, a coroutine waits out any pending GDPR prompt. It then loads the ad unit
 * plugins, requests an interstitial and a rewarded video, and shows a banner. Interstitials are
 * gated by shared counters (counted round time, a game-over count and the time of the last shown
 * interstitial), which game code feeds and the shown callback resets. A rewarded video revives the
 * player only when the reward callback comes before the close callback, and every close requests
 * the next video.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdController : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the latest instance, so other scripts reach the controller through this
	/// static field.
	/// </summary>
	public static AdController adControllerInstance;

	/// <summary>
	/// Seconds of play summed by StopCountingRoundTime; above 20 it lets ShowInterstitial run, and
	/// a shown interstitial resets it.
	/// </summary>
	private float timeCounter = 0f;
	/// <summary>
	/// Cleared by the stored pro flag or ProVersionEnabled; it gates both ShowInterstitial
	/// overloads and ShowBanner, but not fetching or the rewarded video.
	/// </summary>
	private bool canShowAds = true;
	/// <summary>
	/// Set when a reward arrives and consumed when the rewarded video closes.
	/// </summary>
	private bool doRevive = false;

	private float startRoundTime;
	private float gamePlayTime;
	/// <summary>
	/// Realtime of the last shown interstitial; because it starts at 0, the 30-second rule already
	/// passes once the app has run 30 seconds.
	/// </summary>
	private float timeSinceLastInterstitial = 0f;

	/// <summary>
	/// Counts game overs since the last shown interstitial; 3 or more lets one show.
	/// </summary>
	private int gameOverCount = 0;
	private bool? _isGdprApplicable = false;

	/// <summary>
	/// Index 0 serves phones, other platforms and SDK start-up; index 1 serves screens with a
	/// diagonal over 6.6 inches.
	/// </summary>
	private readonly string[] _bannerAdUnits =
	{
		"YOUR_BANNER_AD_UNIT_ID",
		"YOUR_TABLET_BANNER_AD_UNIT_ID"
	};

	private readonly string[] _interstitialAdUnits =
	{
		"YOUR_INTERSTITIAL_AD_UNIT_ID"
	};

	private readonly string[] _rewardedVideoAdUnits =
	{
		"YOUR_REWARDED_VIDEO_AD_UNIT_ID"
	};

	private readonly string[] _rewardedRichMediaAdUnits = { };

    void Update() {

    }

    /// <summary>
    /// Handlers are attached before InitializeSdk is called, so an initialization callback raised
    /// from then on finds its listener.
    /// </summary>
    void Awake() {
		adControllerInstance = this;

		MoPubManager.OnSdkInitalizedEvent += OnSdkInitializedEvent;
		MoPubManager.OnAdLoadedEvent += OnAdLoadedEvent;
		MoPubManager.OnAdFailedEvent += OnAdFailedEvent;
		MoPubManager.OnAdClickedEvent += OnAdClickedEvent;
		MoPubManager.OnAdExpandedEvent += OnAdExpandedEvent;
		MoPubManager.OnAdCollapsedEvent += OnAdCollapsedEvent;

		MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
		MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
		MoPubManager.OnInterstitialShownEvent += OnInterstitialShownEvent;
		MoPubManager.OnInterstitialClickedEvent += OnInterstitialClickedEvent;
		MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissedEvent;
		MoPubManager.OnInterstitialExpiredEvent += OnInterstitialExpiredEvent;

		MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
		MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
		MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpiredEvent;
		MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
		MoPubManager.OnRewardedVideoClickedEvent += OnRewardedVideoClickedEvent;
		MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
		MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
		MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;

		MoPubAndroid.InitializeSdk(_bannerAdUnits[0]);

		// A stored 1 under IsProVersion turns ads off; any other value, or none, leaves them on.
		if( CryptoPlayerPrefs.GetInt("IsProVersion", 0) == 1) {
			canShowAds = false;
		}
	}

	// The SDK's events are static and outlive this object, so a destroyed controller leaves them.
	void OnDestroy() {
		MoPubManager.OnSdkInitalizedEvent -= OnSdkInitializedEvent;
		MoPubManager.OnAdLoadedEvent -= OnAdLoadedEvent;
		MoPubManager.OnAdFailedEvent -= OnAdFailedEvent;
		MoPubManager.OnAdClickedEvent -= OnAdClickedEvent;
		MoPubManager.OnAdExpandedEvent -= OnAdExpandedEvent;
		MoPubManager.OnAdCollapsedEvent -= OnAdCollapsedEvent;

		MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
		MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
		MoPubManager.OnInterstitialShownEvent -= OnInterstitialShownEvent;
		MoPubManager.OnInterstitialClickedEvent -= OnInterstitialClickedEvent;
		MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissedEvent;
		MoPubManager.OnInterstitialExpiredEvent -= OnInterstitialExpiredEvent;

		MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
		MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
		MoPubManager.OnRewardedVideoExpiredEvent -= OnRewardedVideoExpiredEvent;
		MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
		MoPubManager.OnRewardedVideoClickedEvent -= OnRewardedVideoClickedEvent;
		MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
		MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
		MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
	}

	public void GDPRConsent(bool consent) {
		if (consent) {
			MoPubAndroid.PartnerApi.GrantConsent();
		} else {
			MoPubAndroid.PartnerApi.RevokeConsent();
		}
	}

	void Start() {
		
	}

	/// <summary>
	/// Shows only with ads enabled and when one of three rules holds: over 20 seconds of counted
	/// play, at least 3 game overs, or 30 real seconds since the last shown interstitial. E.g.
	/// rounds of 8 and 9 seconds (17 in total), 2 game overs and a show 25 seconds ago give no ad;
	/// a third round of 5 seconds makes 22 and one shows.
	/// </summary>
	public void ShowInterstitial() {
		if ((canShowAds && timeCounter > 20f) || (canShowAds && gameOverCount >= 3) || (canShowAds && (Time.realtimeSinceStartup - timeSinceLastInterstitial >= 30f))) {
			MoPubAndroid.ShowInterstitialAd(_interstitialAdUnits[0]);

			// A new interstitial is requested straight after showing, so one is loading for the
			// next call.
			FetchInterstitial();
		}
	}

	public void ShowInterstitial(float waitTime) {
		if (canShowAds) {
			StartCoroutine(DelayedInterstitial(waitTime));
		}
	}

	IEnumerator DelayedInterstitial(float waitTime) {
		// WaitForSeconds counts scaled time, so with Time.timeScale at 0 the delay does not
		// finish; ShowInterstitial checks canShowAds again when it does.
		yield return new WaitForSeconds(waitTime);
		ShowInterstitial();
	}

	public void ShowBanner() {
		if (canShowAds) {
			AppsFlyer.trackEvent("request_banner", "request_banner");

			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				// The diagonal comes from width and height in inches; over 6.6 picks the
				// large-screen unit.
				if (DeviceDiagonalSizeInInches() > 6.6f) {
					//IPAD 12.9, OnePlus 6.4
					MoPubAndroid.CreateBanner(_bannerAdUnits[1], MoPubBase.AdPosition.BottomCenter);
				} else {
					//IPHONE 5s, 6, 6s, 6+ - 728x90
					//Smart Phone - 728x90 - 4inch, 4.7inch, 5inch
					MoPubAndroid.CreateBanner(_bannerAdUnits[0], MoPubBase.AdPosition.BottomCenter);
				}
			} else {
				MoPubAndroid.CreateBanner(_bannerAdUnits[0], MoPubBase.AdPosition.BottomCenter);
			}
		}
	}

	/// <summary>
	/// Repeats ShowBanner's unit choice so it destroys the unit that was created; it ignores
	/// canShowAds, so ProVersionEnabled can still remove the banner.
	/// </summary>
	public void DestroyBanner() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (DeviceDiagonalSizeInInches() > 6.6f) {
				MoPubAndroid.DestroyBanner(_bannerAdUnits[1]);
			} else {
				MoPubAndroid.DestroyBanner(_bannerAdUnits[0]);
			}
		} else {
			MoPubAndroid.DestroyBanner(_bannerAdUnits[0]);
		}
	}

	public void FetchInterstitial() {
		AppsFlyer.trackEvent("request_interstitial", "request_interstitial");

		MoPubAndroid.RequestInterstitialAd(_interstitialAdUnits[0], string.Empty, string.Empty);
	}

	public void FetchRewarded() {
		AppsFlyer.trackEvent("request_rewarded", "request_rewarded");
		MoPubAndroid.RequestRewardedVideo(_rewardedVideoAdUnits[0], null, null, null, 99999d, 99999d, null);
	}

	/// <summary>
	/// A false result also starts a fetch, so repeated checks keep requesting until a video loads.
	/// </summary>
	public bool CheckIncentivizedAvailable() {
		if (MoPubAndroid.HasRewardedVideo(_rewardedVideoAdUnits[0])) {
			return true;
		} else {
			FetchRewarded();
			return false;
		}
	}

	/// <summary>
	/// Not gated by canShowAds; the revive itself is granted later in OnRewardedVideoClosedEvent.
	/// </summary>
	public void ShowRewardedForRevive() {
		MoPubAndroid.ShowRewardedVideo(_rewardedVideoAdUnits[0], null);
	}

	/// <summary>
	/// Removes the current banner and blocks later banners and interstitials for this session; it
	/// does not write the IsProVersion flag that Awake reads.
	/// </summary>
	public void ProVersionEnabled() {
		DestroyBanner();
		canShowAds = false;
	}

	/// <summary>
	/// Reads the current region's three-letter ISO code and matches it against a fixed list of 28;
	/// if reading fails, the code stays empty and the result is false.
	/// </summary>
	public bool IsPlayerEU() {
		string regionCode = string.Empty;

		try {
			regionCode = System.Globalization.RegionInfo.CurrentRegion.ThreeLetterISORegionName;
		} catch (System.Exception) {
			
		}

		Debug.Log(regionCode);

		if (regionCode == "AUT" ||
			regionCode == "BEL" ||
			regionCode == "BGR" ||
			regionCode == "HRV" ||
			regionCode == "CYP" ||
			regionCode == "CZE" ||
			regionCode == "DNK" ||
			regionCode == "EST" ||
			regionCode == "FIN" ||
			regionCode == "FRA" ||
			regionCode == "DEU" ||
			regionCode == "GRC" ||
			regionCode == "HUN" ||
			regionCode == "IRL" ||
			regionCode == "ITA" ||
			regionCode == "LVA" ||
			regionCode == "LTU" ||
			regionCode == "LUX" ||
			regionCode == "MLT" ||
			regionCode == "NLD" ||
			regionCode == "POL" ||
			regionCode == "PRT" ||
			regionCode == "ROU" ||
			regionCode == "SVK" ||
			regionCode == "SVN" ||
			regionCode == "ESP" ||
			regionCode == "SWE" ||
			regionCode == "GBR"
		) {
			return true;
		}

		return false;
	}

	// Event Callbacks
	private void OnSdkInitializedEvent(string adUnitId) {
		// The GDPR prompt is requested only when the SDK reports that GDPR applies; ad loading
		// then waits in WaitAndLoadAds.
		if (MoPubAndroid.IsGdprApplicable == true) {
			MenuController.menuCInstance.CheckAndShowGDPRPopup();
		}

		StartCoroutine(WaitAndLoadAds());
	}

	IEnumerator WaitAndLoadAds() {
		// Polls once a second while GDPR applies and DidShowGDPR is still 0, so no ad loads until
		// a nonzero value is stored under that key.
		while (MoPubAndroid.IsGdprApplicable == true && CryptoPlayerPrefs.GetInt("DidShowGDPR", 0) == 0) {
			yield return new WaitForSeconds(1f);
		}

		yield return new WaitForSeconds(0.1f);

		// Plugins for every unit list, the empty rich-media list included, load before any request
		// is made.
		MoPubAndroid.LoadBannerPluginsForAdUnits(_bannerAdUnits);
		MoPubAndroid.LoadInterstitialPluginsForAdUnits(_interstitialAdUnits);
		MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(_rewardedVideoAdUnits);
		MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(_rewardedRichMediaAdUnits);

		yield return new WaitForSeconds(0.1f);

		FetchInterstitial();
		FetchRewarded();

		ShowBanner();
	}

	private void OnAdLoadedEvent(string adUnitId, float height) {
	}

	private void OnAdFailedEvent(string adUnitId, string error) {
	}

	private void OnAdClickedEvent(string adUnitId) {
		AppsFlyer.trackEvent("click_banner", "click_banner");
	}

	private void OnAdExpandedEvent(string adUnitId) {
	}

	private void OnAdCollapsedEvent(string adUnitId) {
	}

	private void OnInterstitialLoadedEvent(string adUnitId) {
	}

	/// <summary>
	/// Each failure sends a new request at once.
	/// </summary>
	private void OnInterstitialFailedEvent(string adUnitId, string error) {
		FetchInterstitial();
	}

	/// <summary>
	/// Resets all three interstitial gates, so each rule counts again from this show.
	/// </summary>
	private void OnInterstitialShownEvent(string adUnitId) {
		timeCounter = 0f;
		gameOverCount = 0;
		timeSinceLastInterstitial = Time.realtimeSinceStartup;

		AppsFlyer.trackEvent("show_interstitial", "show_interstitial");
	}

	private void OnInterstitialClickedEvent(string adUnitId) {
		AppsFlyer.trackEvent("click_interstitial", "click_interstitial");
	}

	private void OnInterstitialDismissedEvent(string adUnitId) {
		FetchInterstitial();
	}

	private void OnInterstitialExpiredEvent(string adUnitId) {
	}

	private void OnRewardedVideoLoadedEvent(string adUnitId) {
	}

	private void OnRewardedVideoFailedEvent(string adUnitId, string error) {
	}

	private void OnRewardedVideoExpiredEvent(string adUnitId) {
	}

	private void OnRewardedVideoShownEvent(string adUnitId) {
		AppsFlyer.trackEvent("show_rewarded", "show_rewarded");
	}

	private void OnRewardedVideoClickedEvent(string adUnitId) {
		AppsFlyer.trackEvent("click_rewarded", "click_rewarded");
	}

	private void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error) {
	}

	private void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount) {
		// Only marks the reward; the revive runs when the video closes, so a video closed without
		// this event grants none.
		doRevive = true;
	}

	private void OnRewardedVideoClosedEvent(string adUnitId) {
		// Restores normal game speed whatever scale was set before the video.
		Time.timeScale = 1f;

		if (doRevive) {
			MenuController.menuCInstance.RewardedVideoForReviveSuccess();
			doRevive = false;
		}

		// A new video is requested after every close, rewarded or not.
		FetchRewarded();
	}

	private void OnRewardedVideoLeavingApplicationEvent(string adUnitId) {
	}

	/// <summary>
	/// Divides pixel size by dots per inch and applies Pythagoras. E.g. 1080×1920 at 440 dpi gives
	/// about 2.45 by 4.36 inches, a 5.0-inch diagonal, below 6.6, so the phone unit is used. A dpi
	/// of 0 yields infinity and the large-screen unit.
	/// </summary>
	public static float DeviceDiagonalSizeInInches() {
		float screenWidth = Screen.width / Screen.dpi;
		float screenHeight = Screen.height / Screen.dpi;
		return Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
	}

	/// <summary>
	/// Marks a round's start in real time; StopCountingRoundTime adds the time since this mark to
	/// timeCounter.
	/// </summary>
	public void SetStartRoundTime() {
		startRoundTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// E.g. a start at 100 s and a stop at 112.5 s add 12.5; a second such round makes 25, past the
	/// 20-second rule. Stopping twice without a new start adds the span again.
	/// </summary>
	public void StopCountingRoundTime() {
		timeCounter += Time.realtimeSinceStartup - startRoundTime;
	}

	/// <summary>
	/// Reaching 3 satisfies ShowInterstitial's game-over rule until a shown interstitial resets the
	/// count.
	/// </summary>
	public void IncreaseGameOverCount() {
		gameOverCount++;
	}
}
