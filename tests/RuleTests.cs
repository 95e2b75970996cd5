/*
 * Checks the rules the job tests rest on, mostly by calling AdController and other singletons
 * directly rather than tapping through menus. The areas covered are interstitial gating, banner
 * choice, pro version, EU detection, an early-closed video, level paging, shop goals, consent and
 * analytics thresholds. Counting printed lines proves how often each event happened.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches the jobs rest on.</summary>
public class RuleTests : GameTest {
	const string interstitial = "interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown";
	static AdController Ads => AdController.adControllerInstance;

	/// <summary>
	/// Logs the given game overs, asks for an interstitial, then lets 0.1 s pass so a shown ad is
	/// printed before counting.
	/// </summary>
	void ShowInterstitialAfterGameOvers(int gameOvers) {
		for (int i = 0; i < gameOvers; i++) Ads.IncreaseGameOverCount();
		Ads.ShowInterstitial();
		Run("wait 0.1");
	}

	[Fact]
	public void InterstitialNeedsRoundTimeGameOversOrThirtySecondsAndEachShowResetsThem() {
		Launch();
		// Two game overs give nothing; the third shows one, and that show resets the count so two
		// more give nothing.
		ShowInterstitialAfterGameOvers(2);
		Assert.Equal(0, Printed(interstitial));
		ShowInterstitialAfterGameOvers(1);
		Assert.Equal(1, Printed(interstitial));
		ShowInterstitialAfterGameOvers(2);
		Assert.Equal(1, Printed(interstitial));
		// About 21 s of round time alone is expected to be enough.
		Ads.SetStartRoundTime();
		Run("wait 21");
		Ads.StopCountingRoundTime();
		ShowInterstitialAfterGameOvers(0);
		Assert.Equal(2, Printed(interstitial));
		// 29.5 s after the last show gives nothing; at 30 s one is shown.
		Run("wait 29.5");
		ShowInterstitialAfterGameOvers(0);
		Assert.Equal(2, Printed(interstitial));
		Run("wait 0.5");
		ShowInterstitialAfterGameOvers(0);
		Assert.Equal(3, Printed(interstitial));
	}

	[Fact]
	public void BannerUnitFollowsTheScreenDiagonal() {
		Scene.Build();
		Assert.InRange(AdController.DeviceDiagonalSizeInInches(), 5.2f, 5.3f);
		// Dpi 160 makes the same pixels a larger screen before the banner is made, picking the
		// tablet unit.
		Screen.dpi = 160f;
		Run("wait 1.1");
		Assert.Equal("YOUR_TABLET_BANNER_AD_UNIT_ID", MoPubAndroid.bannerShown);
		Ads.DestroyBanner();
		Assert.Null(MoPubAndroid.bannerShown);
	}

	[Fact]
	public void ProVersionStopsBannersAndInterstitials() {
		PlayerPrefs.SetInt("IsProVersion", 1);
		Launch();
		ShowInterstitialAfterGameOvers(3);
		Assert.Null(MoPubAndroid.bannerShown);
		PlayerPrefs.SetInt("IsProVersion", 0);
		Launch();
		Assert.NotNull(MoPubAndroid.bannerShown);
		// Turning pro at runtime removes the shown banner and blocks interstitials; the zero count
		// spans both launches.
		Ads.ProVersionEnabled();
		ShowInterstitialAfterGameOvers(3);
		Assert.Null(MoPubAndroid.bannerShown);
		Assert.Equal(0, Printed(interstitial));
	}

	[Fact]
	public void PlayerIsInTheEuByRegion() {
		Launch(consent: false);
		CultureInfo culture = CultureInfo.CurrentCulture;
		try {
			foreach (var (name, eu) in new[] { ("de-DE", true), ("en-GB", true), ("en-US", false) }) {
				CultureInfo.CurrentCulture = new CultureInfo(name);
				// Cached culture data is cleared so the region is read anew; the finally block
				// restores it for later tests.
				CultureInfo.CurrentCulture.ClearCachedData();
				Assert.Equal(eu, Ads.IsPlayerEU());
			}
		} finally {
			CultureInfo.CurrentCulture = culture;
			culture.ClearCachedData();
		}
	}

	[Fact]
	public void ClosingTheVideoBeforeItsRewardResumesTimeWithoutRevive() {
		Launch();
		Run("tap Play");
		Crash();
		MoPubAndroid.watchToEnd = false;
		Run("tap Revive", "wait 3");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Game.gameOver);
		Assert.False(Game.playerBall.activeSelf);
		Assert.False(Game.reviveCountDownLabel.gameObject.activeSelf);
	}

	[Fact]
	public void LevelPagesHoldTwentyWithArrowsAndTheLastPageUnlocksTheRemainder() {
		PlayerPrefs.SetInt("MaxLevelReached", 27);
		PlayerPrefs.SetInt("CurrentLevel", 25);
		Launch();
		Run("tap Levels", "wait 0.5");
		// Level 25 sits on the page 21 to 40, where only 21 to 27 are reached: seven numbers, left
		// arrow only.
		Assert.Equal(7, Array.FindAll(Menu.levelSelectionButtonNumbers, n => n.gameObject.activeSelf).Length);
		Assert.Equal("21", Menu.levelSelectionButtonNumbers[0].text);
		Assert.True(Menu.leftSelector.activeSelf);
		Assert.False(Menu.rightSelector.activeSelf);
		// Level8 there is 28, locked and ignored; Level2 is 22.
		Run("tap Level8", "tap Level2");
		Assert.Equal(22, Game.currentLevel);
		Run("tap PageLeft");
		Assert.Equal(20, Array.FindAll(Menu.levelSelectionButtonNumbers, n => n.gameObject.activeSelf).Length);
		Assert.False(Menu.leftSelector.activeSelf);
		Assert.True(Menu.rightSelector.activeSelf);
		Run("tap Level5", "tap LevelsBack", "tap Levels", "wait 0.5");
		Assert.Equal(5, Game.currentLevel);
		Assert.Equal("1", Menu.levelSelectionButtonNumbers[0].text);
	}

	[Fact]
	public void EachShopGoalUnlocksItsBallAsNew() {
		// Score, rounds and level rise together, so each case checks which of the first nine balls
		// a combined set unlocks; 3 marks a new ball, 2 the equipped one.
		var cases = new[] {
			(best: 49, rounds: 49, level: 2, statuses: new[] { 2, 0, 0, 0, 0, 0, 0, 0, 0 }),
			(best: 50, rounds: 50, level: 3, statuses: new[] { 2, 3, 3, 3, 0, 0, 0, 0, 0 }),
			(best: 1000, rounds: 200, level: 20, statuses: new[] { 2, 3, 3, 3, 3, 3, 3, 0, 0 }),
			(best: 7500, rounds: 200, level: 50, statuses: new[] { 2, 3, 3, 3, 3, 3, 3, 3, 3 }),
		};
		foreach (var c in cases) {
			// Wiped so each case starts without saved statuses.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("BestScore", c.best);
			PlayerPrefs.SetInt("RoundsPlayed", c.rounds);
			PlayerPrefs.SetInt("MaxLevelReached", c.level);
			Launch(consent: false);
			Assert.Equal(c.statuses, CryptoPlayerPrefsX.GetIntArray("ItemStatus", 0, 100)[..9]);
			Assert.Equal(c.best >= 50, BallShop.ballShopInstance.NewItemAvailable());
			Assert.Equal(c.best >= 50, Menu.shopExclamation.activeSelf);
		}
	}

	[Fact]
	public void AcceptClosesOnlyWithFullConsentAndTheGdprFlagRecordsADecline() {
		Launch(consent: false);
		// Accept with adverts off opens page 3; turning them back on lets Accept close with GDPR
		// 0.
		Run("tap Manage", "tap Adverts", "tap Accept");
		Assert.True(GDPR.gdprInstance.pages[3].activeSelf);
		Run("tap Back", "tap Adverts", "tap Accept");
		Assert.False(Menu.gdprPopup.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("GDPR"));
		Assert.True(MoPubAndroid.CanCollectPersonalInfo);
		Assert.False(Menu.gdprExclamation.activeSelf);
		// Declining adverts from settings and closing sets GDPR 1, stops personal info and brings
		// the badge back.
		Run("tap Settings", "wait 0.3", "tap Gdpr", "tap Adverts", "tap Accept", "tap Close");
		Assert.Equal(1, PlayerPrefs.GetInt("GDPR"));
		Assert.False(MoPubAndroid.CanCollectPersonalInfo);
		Assert.True(Menu.gdprExclamation.activeSelf);
	}

	[Fact]
	public void PlayTimeMilestonesAreSentOnceEach() {
		PlayerPrefs.SetFloat("TotalPlayTime", 295f);
		Launch(consent: false);
		// Though 300 s are passed, nothing is sent by 7.5 s; by 27.5 s it is sent, once.
		Run("wait 7.5");
		Assert.Equal(0, Printed("Played5Minutes"));
		Run("wait 20");
		Assert.Equal(1, Printed("AppsFlyer: Played5Minutes true"));
		Assert.Equal(1, Printed("Facebook: Played5Minutes"));
		// 5 s short of 180 minutes, the relaunch sends the four milestones, Played5Minutes still
		// once in total.
		PlayerPrefs.SetFloat("TotalPlayTime", 10795f);
		Launch(consent: false);
		Run("wait 30");
		foreach (string milestone in new[] { "Played5Minutes", "Played30Minutes", "Played60Minutes", "Played180Minutes" }) {
			Assert.Equal(1, Printed("AppsFlyer: " + milestone));
		}
	}

	[Fact]
	public void RetentionNeedsTwentyFourSeventyTwoAndHundredSixtyEightHoursAndAServer() {
		Launch(consent: false);
		// The base class's NTP address gets no answer, so no first-play time is stored.
		Assert.Equal(0, CryptoPlayerPrefs.GetLong("FirstPlayTime"));
		using (var ntp = new NtpResponder()) {
			Launch(consent: false);
			double start = ntp.seconds;
			Assert.Equal(start * 1000d, CryptoPlayerPrefs.GetLong("FirstPlayTime"));
			// Counts are cumulative: 23.9 h sends nothing, 24 h D1, 72 h D3, 168 h D7, while
			// FirstPlayTime keeps its first value.
			foreach (var (hours, d1, d3, d7) in new[] { (23.9, 0, 0, 0), (24.0, 1, 0, 0), (72.0, 1, 1, 0), (168.0, 1, 1, 1) }) {
				ntp.seconds = start + hours * 3600d;
				Launch(consent: false);
				Assert.Equal(d1, Printed("AppsFlyer: D1RetentionEvent"));
				Assert.Equal(d3, Printed("AppsFlyer: D3RetentionEvent"));
				Assert.Equal(d7, Printed("AppsFlyer: D7RetentionEvent"));
			}
			Assert.Equal(start * 1000d, CryptoPlayerPrefs.GetLong("FirstPlayTime"));
		}
	}
}
