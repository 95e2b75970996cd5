using System;
using System.IO;
using EasyMobile;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>One test a job, driven through the host's scene and commands.</summary>
public class JobTests : GameTest {
	[Fact]
	public void LaunchLoadsProgressAndShowsTheMenuBannerAndConsent() {
		// Progress is saved before Scene.Build so start-up loads it: level 4 is expected as LEVEL
		// 4 with side labels 4 and 5.
		PlayerPrefs.SetInt("CurrentLevel", 4);
		PlayerPrefs.SetInt("MaxLevelReached", 4);
		PlayerPrefs.SetInt("BestScore", 120);
		// Item 3 gets status 2 and the player is expected as Ball3(Clone) below, so 2 marks the
		// equipped ball.
		SaveItems(1, 0, 0, 2);
		Scene.Build();
		Engine.Focus(true);
		Run("wait 0.9");
		// The banner is timed: none at 0.9 s, the phone unit by 1.1 s.
		Assert.Null(MoPubAndroid.bannerShown);
		float alpha = Menu.tapToPlayText.color.a;
		string shown = Run("wait 0.2", "show");
		Assert.Equal("YOUR_BANNER_AD_UNIT_ID", MoPubAndroid.bannerShown);
		Assert.NotEqual(alpha, Menu.tapToPlayText.color.a);
		Assert.Contains("Best \"BEST: 120\"", shown);
		Assert.Contains("LevelLabel \"LEVEL 4\"", shown);
		Assert.Contains("LevelLeft \"4\" LevelRight \"5\"", shown);
		Assert.Contains("Awesome", shown);
		Assert.Equal("Ball3(Clone)", GameObject.FindGameObjectWithTag("Player").name);
		// Right after start the track is expected to hold 20 - 3 obstacles; the crash test expects
		// the same count after NewGame rebuilds it.
		Assert.Equal(20 - 3, Game.obstacleList.Count);
		Run("wait 3");
		// With the consent popup unanswered, no interstitial may be requested even three seconds
		// on.
		Assert.DoesNotContain("request_interstitial", AppsFlyer.events);
	}

	[Fact]
	public void PlayingScoresDistanceAndLaneSwitchesAndDropsToALowerFloor() {
		PlayerPrefs.SetInt("CurrentLevel", 3);
		Launch();
		Run("tap Play");
		Assert.Equal(0.69f, Time.timeScale, 3);
		Run("wait 1");
		int score = Game.score;
		Assert.True(score > 0);
		float x = Ball.position.x;
		Run("tap");
		// A tap switches lanes and shows "+3"; the range leaves room for one distance point in the
		// same step.
		Assert.InRange(Game.score - score, 3, 4);
		Assert.Contains("PlusOne(Clone) \"+3\"", Run("wait 0.1", "show"));
		Run("wait 1.1");
		// 1.1 s later the ball sits at the mirrored x and the camera at 1.5 on the new side: from
		// x > 0 it goes to -1.5.
		Assert.Equal(-x, Ball.position.x, 1);
		Assert.Equal(x > 0 ? -1.5f : 1.5f, Camera.main.transform.position.x, 1);
		Assert.True(Game.trackPercentageBar.localScale.x > 0f);
		// Steer dodges until the ball drops below -14.9, a lower floor; the second power-level
		// effect is expected half a second later.
		Steer(() => Ball.position.y < -14.9f);
		Run("wait 0.5");
		Assert.True(Game.powerLevelParticles[1].activeSelf);
	}

	[Fact]
	public void CrashShowsGameOverWithReviveCountdownAndNewGameSavesAndRebuilds() {
		Launch();
		Run("tap Play");
		Crash();
		Assert.False(Game.playerBall.activeSelf);
		string shown = Run("show");
		Assert.Contains("GameOverTitle \"GAME OVER\" ReviveTimer \"3\"", shown);
		Assert.Contains("Revive", shown.Split('\n')[1]);
		// The revive countdown reads 2 after 1.5 s; three seconds more and the second-chance offer
		// is gone.
		Run("wait 1.5");
		Assert.Equal("2", Menu.gameOver_countDownLabel.text);
		Run("wait 3");
		Assert.False(Menu.gameOver_secondChance.activeSelf);
		int score = Game.score;
		// With fresh prefs the ended round's score becomes the best; the score is zeroed, the ball
		// restored and the track rebuilt.
		Run("tap NewGame");
		Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal(0, Game.score);
		Assert.True(Game.playerBall.activeSelf);
		Assert.Equal(20 - 3, Game.obstacleList.Count);
		Assert.Contains("Play", Run("wait 1", "show"));
	}

	[Fact]
	public void ReviveAfterTheVideoPushesTheTrackAheadOncePerGame() {
		Launch();
		Run("tap Play");
		Crash();
		// The first obstacle's z is noted so the push after revive can be measured.
		float obstacle = Game.obstacleList[0].position.z;
		Run("tap Revive");
		Assert.Equal(0f, Time.timeScale);
		Run("wait 0.1");
		Assert.Equal(1, Printed("rewarded video YOUR_REWARDED_VIDEO_AD_UNIT_ID shown"));
		Assert.Equal("3", Game.reviveCountDownLabel.text);
		Run("wait 2.5");
		Assert.True(Game.playerBall.activeSelf);
		Assert.False(Game.gameOver);
		// Revive is expected to move the track 950 to 1000 units ahead, and only once: a second
		// crash offers no second chance.
		Assert.InRange(Game.obstacleList[0].position.z, obstacle + 950f, obstacle + 1000f);
		int score = Game.score;
		Run("wait 1");
		Assert.True(Game.score > score);
		Crash();
		Assert.False(Menu.gameOver_secondChance.activeSelf);
	}

	[Fact]
	public void FinishingALevelSavesTheNextKeepsTheScoreAsksForRatingAndResets() {
		PlayerPrefs.SetInt("CurrentLevel", 2);
		PlayerPrefs.SetInt("MaxLevelReached", 2);
		// The hook runs after Scene.Build and before focus, so start-up uses the 700-unit track.
		Launch(() => Game.distanceToTravel = 700f);
		// Leaderboard is tapped first to sign in, so the level end can report to
		// GameServices.scores.
		Run("tap Leaderboard", "tap Play");
		Steer(() => Menu.finishScreen.activeSelf);
		Run("wait 2");
		Assert.Equal("LEVEL 2", Label("FinishLevel").text);
		Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(Game.score, PlayerPrefs.GetInt("SavedScore"));
		Assert.Equal(1, Printed("rating requested"));
		Assert.DoesNotContain("RateButtonPressed", AppsFlyer.events);
		Assert.Equal(3, GameServices.scores["Levels Unlocked"]);
		Assert.Equal(Game.score, GameServices.scores["Highest Scores"]);
		int score = Game.score;
		// Three seconds on, the finish screen closes and the game ends on the next level with the
		// score kept.
		Run("wait 3");
		Assert.False(Menu.finishScreen.activeSelf);
		Assert.True(Game.gameOver);
		Assert.Equal(score, Game.score);
		Assert.Equal("LEVEL 3", Menu.levelSelectionLabel.text);
	}

	[Fact]
	public void CollectiblePowersUpAndGemsAreCountedSavedAndShownInTheShop() {
		Launch();
		Run("tap Play");
		// The collectible is put 30 units ahead at the head of obstacleList so the game meets it
		// next; RunUntil waits for pickup to destroy it.
		GameObject collectible = UnityEngine.Object.Instantiate(Game.collectiblePrefab, Ball.position + new Vector3(0f, 0f, 30f), Quaternion.identity);
		Game.obstacleList.Insert(0, collectible.transform);
		RunUntil(() => collectible == null, 5f);
		Assert.True(Game.powerLevelParticles[1].activeSelf);
		Assert.DoesNotContain(collectible.transform, Game.obstacleList);
		Steer(() => Game.GetGemCount() == 1, toGems: true);
		Crash();
		// Four seconds let the revive offer run out before NewGame; the gem count is then expected
		// in prefs and on the shop label.
		Run("wait 4", "tap NewGame", "wait 1", "tap Shop");
		Assert.Equal(1, PlayerPrefs.GetInt("GemCount"));
		Assert.Equal("X 1", Label("GemCount").text);
	}

	[Fact]
	public void LevelSelectionSelectsAnUnlockedLevelAndIgnoresALockedOne() {
		PlayerPrefs.SetInt("MaxLevelReached", 3);
		Launch();
		Run("tap Levels", "wait 0.5");
		// With level 3 reached, three numbers show and index 3, level 4, is locked.
		Assert.Equal(3, Array.FindAll(Menu.levelSelectionButtonNumbers, n => n.gameObject.activeSelf).Length);
		Assert.True(Menu.levelSelectionButtonLocks[3].activeSelf);
		// Locked level 5 leaves the level at 1.
		Run("tap Level5");
		Assert.Equal(1, Game.currentLevel);
		Run("tap Level3");
		Assert.Equal(3, Game.currentLevel);
		Assert.Equal("3", Game.leftLevelLabel.text);
		Run("tap LevelsBack");
		Assert.Equal("LEVEL 3", Menu.levelSelectionLabel.text);
		Assert.False(Menu.levelSelectionGO.activeSelf);
	}

	[Fact]
	public void ShopShowsRequirementsEquipsUnlockedBallsAndMarksNewOnes() {
		PlayerPrefs.SetInt("BestScore", 25);
		PlayerPrefs.SetInt("RoundsPlayed", 60);
		SaveItems(2, 0, 0, 1);
		Launch();
		Assert.True(Menu.shopExclamation.activeSelf);
		Run("tap Shop", "wait 0.5", "tap Item1", "wait 0.6");
		// A best of 25 against a goal of 50 gives 25/50 and a bar scaled to 0.5.
		Assert.Equal("SCORE 50", Label("Requirement").text);
		Assert.Equal("25/50", Label("RequirementProgress").text);
		Assert.Equal(0.5f, BallShop.ballShopInstance.requirementBar.localScale.x, 3);
		Run("tap PopupClose", "tap Item3");
		Assert.Equal("Ball3(Clone)", GameObject.FindGameObjectWithTag("Player").name);
		Run("tap Item2", "wait 0.1");
		Assert.Equal("Ball2(Clone)", GameObject.FindGameObjectWithTag("Player").name);
		// Equipping moves status 2: after Item3 then Item2, items 0 and 3 fall back to 1 and item
		// 2 holds 2.
		Assert.Equal(new[] { 1, 0, 2, 1 }, CryptoPlayerPrefsX.GetIntArray("ItemStatus", 0, 100)[..4]);
		Run("tap ShopBack");
		Assert.False(Menu.shopExclamation.activeSelf);
	}

	[Fact]
	public void SettingsFanOutToggleVibrationAndReopenConsent() {
		PlayerPrefs.SetInt("GDPR", 1);
		PlayerPrefs.SetInt("DidShowGDPR", 1);
		Launch(consent: false);
		Assert.True(Menu.gdprExclamation.activeSelf);
		Run("tap Settings", "wait 0.3");
		// The settings buttons fan out 1.15 apart: button 1 at 1.15, button 3 at 3.45.
		Assert.Equal(1.15f, Menu.menuBtns[1].localPosition.y, 3);
		Assert.Equal(3.45f, Menu.menuBtns[3].localPosition.y, 3);
		Run("tap Vibrate");
		// The flag is read back as off after the rebuild at the end.
		Assert.Equal(0, PlayerPrefs.GetInt("TapticEnabled"));
		Assert.Equal("VibrateOff", Menu.vibrateSpriteR.sprite.name);
		Run("tap Gdpr");
		Assert.True(GDPR.gdprInstance.pages[1].activeSelf);
		// After full acceptance, the next Settings tap is expected to fold button 1 to 0, hide
		// button 3 and drop the badge.
		Run("tap Accept", "tap Settings", "wait 0.3");
		Assert.False(Menu.menuBtns[3].gameObject.activeSelf);
		Assert.Equal(0f, Menu.menuBtns[1].localPosition.y, 3);
		Assert.False(Menu.gdprExclamation.activeSelf);
		Scene.Build();
		Run("wait 0.1");
		Assert.False(Menu.tapticEnabled);
	}

	[Fact]
	public void ConsentChoicesApplyToAnalyticsAndAdsAndLinksOpen() {
		Launch(consent: false);
		Run("wait 3");
		Assert.DoesNotContain("request_interstitial", AppsFlyer.events);
		Run("tap Manage", "tap Analytics");
		Assert.Equal(-0.32f, GDPR.gdprInstance.consentSwitches[0].localPosition.x);
		// Accept without full consent is expected to open page 3 instead of closing.
		Run("tap Partners", "tap Privacy0", "tap Privacy3", "tap Back", "tap Accept");
		Assert.Equal(1, Printed("Open URL: https://policies.google.com/privacy"));
		Assert.Equal(1, Printed("Open URL: https://www.applovin.com/privacy"));
		Assert.True(GDPR.gdprInstance.pages[3].activeSelf);
		Run("tap Close", "wait 2");
		Assert.False(Menu.gdprPopup.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("DidShowGDPR"));
		// Adverts stayed on, so personal info may be collected and a video is fetched, but with
		// analytics off no request_rewarded event is sent.
		Assert.True(MoPubAndroid.CanCollectPersonalInfo);
		Assert.True(MoPubAndroid.HasRewardedVideo("YOUR_REWARDED_VIDEO_AD_UNIT_ID"));
		Assert.DoesNotContain("request_rewarded", AppsFlyer.events);
		// A relaunch with analytics declined is expected to record no AppsFlyer event.
		Launch(consent: false);
		Run("wait 3");
		Assert.Empty(AppsFlyer.events);
	}

	[Fact]
	public void InterstitialShowsAfterAGameOverAndRewardedVideoIsFetched() {
		Launch();
		Assert.True(MoPubAndroid.HasRewardedVideo("YOUR_REWARDED_VIDEO_AD_UNIT_ID"));
		// A controller made anew, as a scene reload makes it, takes the SDK's callbacks alone.
		GameObject ads = AdController.adControllerInstance.gameObject;
		UnityEngine.Object.Instantiate(ads, ads.transform.position, Quaternion.identity);
		UnityEngine.Object.Destroy(ads);
		// The 30 s wait meets the interstitial's time rule; one print and one event show that only
		// the new controller answered.
		Run("wait 30", "tap Play");
		Crash();
		Run("wait 4", "tap NewGame", "wait 0.1");
		Assert.Equal(1, Printed("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown"));
		Assert.Single(AppsFlyer.events.FindAll(e => e == "show_interstitial"));
	}

	[Fact]
	public void RetentionEventIsSentOnceFromNetworkTime() {
		using (var ntp = new NtpResponder()) {
			Launch(consent: false);
			long first = CryptoPlayerPrefs.GetLong("FirstPlayTime");
			// FirstPlayTime holds NTP time in milliseconds; 25 hours on sends D1, one more hour
			// nothing new, and 26 hours are short of D3.
			Assert.Equal(ntp.seconds * 1000d, first, 0);
			ntp.seconds += 25 * 3600;
			Launch(consent: false);
			ntp.seconds += 3600;
			Launch(consent: false);
			Assert.Equal(1, Printed("AppsFlyer: D1RetentionEvent d1"));
			Assert.Equal(1, Printed("Facebook: D1RetentionEvent"));
			Assert.Equal(0, Printed("D3RetentionEvent"));
		}
	}

	[Fact]
	public void DailyReminderIsRescheduledAfterStartAndFocusWithoutStacking() {
		Scene.Build();
		Engine.Focus(true);
		Run("wait 0.9");
		// The reminder is scheduled between 0.9 s and 1.1 s after start.
		Assert.Empty(Notifications.pending);
		Run("wait 0.2");
		Assert.Single(Notifications.pending);
		Engine.Focus(false);
		// Refocusing schedules again but replaces the pending reminder, giving three schedule
		// prints with one pending.
		Engine.Focus(true);
		Run("wait 1.1");
		Assert.Single(Notifications.pending);
		Assert.Equal(3, Printed("Notifications: \"Speedy Ball is on fire!\" in 23:55:00, repeat EveryDay"));
		// A second build is expected not to repeat the notifications-enabled event.
		Scene.Build();
		Run("wait 1.1");
		Assert.Equal(1, Printed("AppsFlyer: EnabledNotifictaions true"));
		Assert.Equal(1, Printed("Facebook: EnabledNotifications"));
	}

	[Fact]
	public void LeaderboardSignsInFirstThenShowsReportedScores() {
		Launch();
		Run("tap Leaderboard");
		// The first tap only signs in; the boards show on the tap after a round.
		Assert.True(GameServices.IsInitialized());
		Assert.Equal(0, Printed("GameServices: leaderboards"));
		Run("tap Play");
		Crash();
		int score = Game.score;
		Run("wait 4", "tap NewGame", "wait 1", "tap Leaderboard");
		Assert.Equal(1, Printed("GameServices: leaderboards"));
		Assert.Equal(1, Printed("  Highest Scores: " + score));
	}

	[Fact]
	public void RateAndShareFromTheMenu() {
		PlayerPrefs.SetInt("BestScore", 42);
		Launch();
		Run("tap Settings", "wait 0.3", "tap Rate", "tap Share");
		Assert.Equal(1, Printed("StoreReview: rating requested"));
		// Button events arrive in tap order; the share text carries the saved best of 42.
		Assert.Equal(new[] { "RateButtonPressed", "ShareButtonPressed" }, AppsFlyer.events.FindAll(e => e.EndsWith("ButtonPressed")));
		Assert.Equal(1, Printed("Sharing: screenShot 1080x1920: Nice! I scored 42 in #SpeedyBall ! "));
	}

	[Fact]
	public void StartWithClearPlayerPrefsWipesSavedDataBeforeTheGameLoadsIt() {
		PlayerPrefs.SetInt("CurrentLevel", 4);
		PlayerPrefs.SetInt("BestScore", 120);
		// The wipe runs before the game loads, so level, best and consent reset; the file is
		// checked for any stored 120.
		Scene.Build(clearPlayerPrefs: true);
		Engine.Focus(true);
		string shown = Run("wait 1.2", "show");
		Assert.Equal(1, Printed("PlayerPrefs Deleted!!!!"));
		Assert.Contains("Best \"BEST: 0\"", shown);
		Assert.Contains("LevelLabel \"LEVEL 1\"", shown);
		Assert.Contains("Awesome", shown);
		Assert.DoesNotContain("=120", File.ReadAllText(PlayerPrefs.filePath));
	}

	[Fact]
	public void EffectsRotateMoveAndRemoveThemselves() {
		Launch();
		Run("tap Play", "wait 0.5");
		Transform body = Game.playerBall.GetComponent<Player>().rotateScript.transform;
		float angle = body.rotation.eulerAngles.x;
		Run("tap");
		// The +3 label rises over 2.5 and fades below 0.2 alpha in 1.5 s, then removes itself.
		PlusOne plusOne = UnityEngine.Object.FindObjectsOfType<PlusOne>()[0];
		float y = plusOne.transform.localPosition.y;
		Run("wait 1.5");
		Assert.True(body.rotation.eulerAngles.x > angle + 100f);
		Assert.True(plusOne.transform.localPosition.y > y + 2.5f);
		Assert.True(plusOne.textL.color.a < 0.2f);
		Run("wait 1");
		Assert.True(plusOne == null);
		GameObject landing = UnityEngine.Object.Instantiate(Game.landingParticles, Ball.position, Quaternion.identity);
		Crash();
		Assert.True(landing == null);
		CrashParticles crash = UnityEngine.Object.FindObjectsOfType<CrashParticles>()[0];
		Move debris = UnityEngine.Object.FindObjectsOfType<Move>()[0];
		// Crash particles drift forward in z and debris backward; both remove themselves within
		// about 2 s.
		float crashZ = crash.transform.position.z, debrisZ = debris.transform.position.z;
		Run("wait 0.1");
		Assert.True(crash.transform.position.z > crashZ);
		Assert.True(debris.transform.position.z < debrisZ);
		Run("wait 2");
		Assert.True(crash == null && debris == null);
	}
}
