/*
 * Drives the menu and overlay screens of a ball game: the start menu, level picker, ball shop,
 * settings stack, finish and game-over screens, with LeanTween animations and a camera that slides
 * left or right between them. It reads and writes game state through the static GameController and
 * AdController instances, and stores its flags in CryptoPlayerPrefs so each analytics event is
 * sent only once across sessions. Awake loads those flags before Start uses them. Start then
 * schedules a daily local notification, restores the haptics setting, checks days since first play
 * and starts a play-time counter that raises AppsFlyer and Facebook events at 5, 30, 60 and 180
 * minutes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EasyMobile;
using TMPro;
using UnityEngine.UI;
using Facebook.Unity;
using ZKWCryptoPlayerPrefs; 

public class MenuController : MonoBehaviour {

	/// <summary>
	/// Static access point assigned in Awake; if more than one instance awakens, the last one wins.
	/// </summary>
	public static MenuController menuCInstance;
	Camera mainCam;
    public Camera uiCam;

	public GameObject startMenu;
	public TextMeshPro scoreLabel;
	public TextMeshPro bestScoreLabel;
	/// <summary>
	/// Settings stack: index 0 is the anchor the others fan out from, and index 3 is the GDPR
	/// button, so the array needs at least four entries.
	/// </summary>
	public Transform[] menuBtns;
	public Transform[] menuBtnsAll;

	bool showingSettings;

    public GameObject finishScreen;
    public TextMeshPro finish_levelXLabel;
    public TextMeshPro finish_completeLabel;
    bool showingCompleteScreen;

    public Color gameOverBGColor;
    public GameObject gameOver_screen;
    public GameObject gameOver_secondChance;
    public SpriteRenderer gameOver_secondChanceBG;
    public GameObject gameOver_newGame;
    public TextMeshPro gameOver_countDownLabel;
    int gameOver_countDownTimer;

    bool didSendNotificationsEvent;

    public string iTunesLink;

    RaycastHit hit;
    Ray ray;

    public GameObject levelSelectionGO;
    public GameObject levelSelection;
    public GameObject leftSelector;
    public GameObject rightSelector;
    public TextMeshPro levelSelectionLabel;
    public SpriteRenderer[] levelSelectionButtonBGs;
    public GameObject[] levelSelectionButtonLocks;
    public TextMeshPro[] levelSelectionButtonNumbers;
    /// <summary>
    /// Index 0 colours unlocked level buttons and is overwritten with the active obstacle colour;
    /// index 1 colours locked buttons.
    /// </summary>
    public Color[] levelSelectionButtonColors;

    /// <summary>
    /// Zero-based page of 20 levels; -1 means "not chosen yet", which makes the next setup jump to
    /// the page holding the current level.
    /// </summary>
    int currentLevelSelectionPage = -1;

    bool loopTapText;
    public TextMeshPro tapToPlayText;
    /// <summary>
    /// Id of the running tap-text fade tween, kept so the fade loop can be cancelled.
    /// </summary>
    int fadeID;

    public bool tapticEnabled = true;
    public SpriteRenderer vibrateSpriteR;
    public Sprite[] vibrateSprites;

    public Transform ballShopButton;
    public TextMeshPro comingSoonText;

    public Transform ballShopGO;
    public GameObject shopExclamation;
    public GameObject startGameCollider;

    public GameObject gdprPopup;
    public GameObject gdprExclamation;
    
    public TextMeshPro gemCountLabel;

    int timeCounterForEvents = 0;
    double firstLoginTimeStamp;
    bool didSendD1RetentionEvent;
    bool didSendD3RetentionEvent;
    bool didSendD7RetentionEvent;
    float totalPlayTime;
    bool didSend5MinPlayTime;
    bool didSend30MinPlayTime;
    bool didSend60MinPlayTime;
    bool didSend180MinPlayTime;

    /// <summary>
    /// Loads the sent-event flags here so they are set before Start calls CheckInternetTime and the
    /// notification code.
    /// </summary>
    void Awake() {
		menuCInstance = this;
		mainCam = Camera.main;

        if (CryptoPlayerPrefs.GetInt("NotificationsEnabledEventSent", 0) == 1) {
            didSendNotificationsEvent = true;
        }

        if (CryptoPlayerPrefs.GetInt("DidSendD1RetentionEvent", 0) == 1) {
            didSendD1RetentionEvent = true;
        }

        if (CryptoPlayerPrefs.GetInt("DidSendD3RetentionEvent", 0) == 1) {
            didSendD3RetentionEvent = true;
        }

        if (CryptoPlayerPrefs.GetInt("DidSendD7RetentionEvent", 0) == 1) {
            didSendD7RetentionEvent = true;
        }
    }

	/// <summary>
	/// If the saved setting is 0, tapticEnabled (true by default) is flipped once to false, which
	/// also shows the "off" sprite and rewrites 0 to the prefs.
	/// </summary>
	void Start () {
        StartCoroutine(WaitAndScheduleNotification());

        if (CryptoPlayerPrefs.GetInt("TapticEnabled", 1) == 0) {
            ToggleTapticEnabled();
        }

        CheckInternetTime();
        StartCoroutine(CountPlayTime());
    }

    /// <summary>
    /// Clicks on tagged UI buttons are handled here only while the game is over, by a raycast from
    /// the UI camera up to 100 units.
    /// </summary>
    void LateUpdate() {
        if (Input.GetMouseButtonDown(0)) {
            if (GameController.gameCInstance.gameOver) {
                ray = uiCam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100)) {
                    if (hit.transform.tag == "Button") {
                        hit.transform.GetComponent<CustomButton>().Action();
                    }
                }
            }
        }
    }

	/// <summary>
	/// Showing restores the start menu, pops the score label up to scale 2 at y 1.7, grows the
	/// best-score label after 0.2 s and restarts the tap-text fade loop; hiding reverses that,
	/// switches off every menu button and collapses the settings stack if it is open.
	/// </summary>
	public void ToggleMainMenu(bool doShow) {
		if (doShow) {
            startGameCollider.SetActive(true);

            CheckGDPRExclamation();

            // The shop object is activated only for the NewItemAvailable query and deactivated
            // again, so the exclamation mark matches the shop's answer.
            ballShopGO.gameObject.SetActive(true);
            if (BallShop.ballShopInstance.NewItemAvailable()) {
                shopExclamation.SetActive(true);
            }
            else {
                shopExclamation.SetActive(false);
            }
            ballShopGO.gameObject.SetActive(false);

            startMenu.SetActive(true);

			LeanTween.cancel(scoreLabel.gameObject);	
            LeanTween.scale(scoreLabel.gameObject, new Vector3(2f, 2f, 2f), 0.25f).setEase(LeanTweenType.easeInOutQuad);
            LeanTween.moveLocalY(scoreLabel.gameObject, 1.7f, 0.25f).setEase(LeanTweenType.easeInOutQuad);

			bestScoreLabel.text = "BEST: " + GameController.gameCInstance.bestScore.ToString();
			bestScoreLabel.transform.localScale = Vector3.zero;
			LeanTween.scale(bestScoreLabel.gameObject, Vector3.one, 0.4f).setDelay(0.2f).setEase(LeanTweenType.easeInOutQuad);
			
			FadeTapToPlayText();
            levelSelection.SetActive(true);
            SetUpLevelSelection();
            
            for (int i = 0; i < menuBtnsAll.Length; i++) {
                menuBtnsAll[i].gameObject.SetActive(true);
            }
		}
		else {
            startGameCollider.SetActive(false);

            if (gdprExclamation.activeInHierarchy) {
                gdprExclamation.SetActive(false);
            }

            LeanTween.cancel(scoreLabel.gameObject);
			LeanTween.scale(scoreLabel.gameObject, Vector3.one, 0.2f);
			LeanTween.moveLocalY(scoreLabel.gameObject, 5.7f, 0.2f);

			bestScoreLabel.transform.localScale = Vector3.zero;
			// The label tween takes 0.2 s and the disable waits 0.25 s, so the menu goes off after
			// the label has moved away.
			StartCoroutine(DelayedDisableMainMenu(0.25f));

			// Clearing the loop flag stops FadeTapTextIn/Out from starting another fade when the
			// current one completes.
			loopTapText = false;
			LeanTween.cancel(fadeID);
			LeanTween.value(gameObject, tapToPlayText.color, new Color(tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 0f), 0.1f).setOnUpdate( (Color val) => {
				tapToPlayText.color = val;
			});

            levelSelection.SetActive(false);
            
            for (int i = 0; i < menuBtnsAll.Length; i++) {
                menuBtnsAll[i].gameObject.SetActive(false);
            }

            if (showingSettings) {
                ToggleSettings();
            }
        }
	}

	/// <summary>
	/// Turns off the start menu and snaps the score label to y 5.7, so it rests at the hidden
	/// position even if its tween was cut short.
	/// </summary>
	IEnumerator DelayedDisableMainMenu(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		startMenu.SetActive(false);

		scoreLabel.transform.localPosition = new Vector3(scoreLabel.transform.localPosition.x, 5.7f, scoreLabel.transform.localPosition.z);
	}

    /// <summary>
    /// Both labels start at scale zero and pop in elastically, the level label after 1 s and the
    /// "complete" label after 1.5 s.
    /// </summary>
    public void ToggleFinishScreen(bool doShow) {
        if (doShow) {
            finishScreen.SetActive(true);

            finish_levelXLabel.text = "LEVEL " + GameController.gameCInstance.currentLevel;
            finish_levelXLabel.transform.localScale = Vector3.zero;
            LeanTween.scale(finish_levelXLabel.gameObject, Vector3.one, 0.75f).setDelay(1f).setEase(LeanTweenType.easeOutElastic);

            finish_completeLabel.transform.localScale = Vector3.zero;
            LeanTween.scale(finish_completeLabel.gameObject, Vector3.one, 0.75f).setDelay(1.5f).setEase(LeanTweenType.easeOutElastic);

            showingCompleteScreen = true;
        }
        else {
            showingCompleteScreen = false;

            finishScreen.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the offer and sets Time.timeScale to 0 while the rewarded ad plays;
    /// RewardedVideoForReviveSuccess is the success path that starts GameController's revive
    /// countdown.
    /// </summary>
    public void ReviveButtonPressed() {
        gameOver_secondChance.SetActive(false);
        AdController.adControllerInstance.ShowRewardedForRevive();
        Time.timeScale = 0f;
    }

    public void RewardedVideoForReviveSuccess() {
        StartCoroutine(GameController.gameCInstance.ReviveCountDown());
    }

    /// <summary>
    /// Showing slides the camera to x -25 and the panel to x 0; the second-chance offer appears at
    /// most once per run (didShowSecondChance) and only when a rewarded ad is available.
    /// </summary>
    public void ToggleGameOverScreen(bool doShow) {
        if (doShow) {
            LeanTween.moveLocalX(mainCam.gameObject, -25f, 0.75f).setEase(LeanTweenType.easeOutSine);

            gameOver_screen.SetActive(true);

            LeanTween.moveLocalX(gameOver_screen, 0f, 0.75f).setEase(LeanTweenType.easeInOutQuad);

            if (!GameController.gameCInstance.didShowSecondChance && AdController.adControllerInstance.CheckIncentivizedAvailable()) {
                GameController.gameCInstance.didShowSecondChance = true;

                gameOver_secondChance.SetActive(true);
                // Color.black has alpha 1, so RGB becomes 90% of the shadow colour and alpha
                // becomes 0.9a + 0.1; an opaque shadow stays opaque.
                gameOver_secondChanceBG.color = 0.9f * GameController.gameCInstance.activeColorPackage.floorShadowColor + Color.black * 0.1f;
                gameOver_secondChance.transform.localScale = new Vector3(2f, 1.8f, 1f);
                // The countdown runs 3, 2, 1, 0 through the AnimateSecondChance pair, and the
                // offer hides when it reaches 0.
                gameOver_countDownTimer = 3;
                gameOver_countDownLabel.text = gameOver_countDownTimer.ToString();
                AnimateSecondChance();
                LeanTween.moveLocalY(gameOver_newGame, -2.8f, 1f).setEase(LeanTweenType.easeInOutQuad).setDelay(2f * Time.timeScale);
            }
            else {
                LeanTween.moveLocalY(gameOver_newGame, -2.8f, 1f).setEase(LeanTweenType.easeInOutQuad).setDelay(1f);
            }

            // Places the "new game" button off-screen at y -15, from where the tween above raises
            // it to -2.8 after its delay.
            gameOver_newGame.transform.localPosition = new Vector3(0f, -15f, 0f);  
        }
        else {
            LeanTween.moveLocalX(gameOver_screen, -20f, 0.75f).setEase(LeanTweenType.easeInOutQuad);

            gameOver_secondChance.SetActive(false);
        }
    }

    /// <summary>
    /// Opening hides the main menu, rebuilds the page, slides the panel to x 0 and the camera to x
    /// 25; closing resets the page to -1 and snaps the panel back to x 25 before disabling it.
    /// </summary>
    public void ToggleLevelSelection() {
        if (!levelSelectionGO.gameObject.activeInHierarchy) {
            ToggleMainMenu(false);
            SetupLevelSelectionScreen();
            levelSelectionGO.gameObject.SetActive(true);
            LeanTween.moveLocalX(levelSelectionGO.gameObject, 0f, 0.35f).setEase(LeanTweenType.easeOutSine);
            LeanTween.moveLocalX(mainCam.gameObject, 25f, 0.55f).setEase(LeanTweenType.easeOutSine);

        }
        else {
            currentLevelSelectionPage = -1;
            ToggleMainMenu(true);
            LeanTween.moveLocalX(mainCam.gameObject, 0f, 0.2f).setEase(LeanTweenType.easeOutSine);
            levelSelectionGO.transform.localPosition = new Vector3(25f, levelSelectionGO.transform.localPosition.y, levelSelectionGO.transform.localPosition.z);
            levelSelectionGO.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// First half of the countdown pulse: after a 1-unit delay it shrinks the offer to (1.8, 1.6)
    /// and then calls AnimateSecondChance2; it stops once the offer is inactive.
    /// </summary>
    void AnimateSecondChance() {
        if (gameOver_secondChance.activeInHierarchy) {
            LeanTween.scale(gameOver_secondChance, new Vector3(1.8f, 1.6f, 1f), 0.16f * Time.timeScale).setDelay(1f * Time.timeScale).setEase(LeanTweenType.easeInOutBack).setOnComplete(AnimateSecondChance2);
        }
    }

    /// <summary>
    /// Second half: counts down one step, hides the offer at 0, otherwise grows it back to (2, 1.8)
    /// and hands back to AnimateSecondChance.
    /// </summary>
    void AnimateSecondChance2() {
        gameOver_countDownTimer -= 1;
        gameOver_countDownLabel.text = gameOver_countDownTimer.ToString();

        if (gameOver_countDownTimer <= 0) {
            gameOver_secondChance.SetActive(false);
        }

        if (gameOver_secondChance.activeInHierarchy) {
            LeanTween.scale(gameOver_secondChance, new Vector3(2f, 1.8f, 1f), 0.16f * Time.timeScale).setEase(LeanTweenType.easeInOutBack).setOnComplete(AnimateSecondChance);
        }
    }

    /// <summary>
    /// The rating request is made on every call; the analytics event is sent only when didPress is
    /// true.
    /// </summary>
    public void RateBtnPressed(bool didPress) {
        StoreReview.RequestRating();

        if (didPress) {
            AppsFlyer.trackEvent("RateButtonPressed", "true");
        }
    }

    public void ShareBtnPressed() {
        StartCoroutine(CaptureScreenShot());
        AppsFlyer.trackEvent("ShareButtonPressed", "true");
    }

    /// <summary>
    /// Waits for the end of the frame so the screenshot is taken after rendering, then shares it
    /// with the best score and iTunesLink in the text.
    /// </summary>
    IEnumerator CaptureScreenShot() {
        yield return new WaitForEndOfFrame();

        Sharing.ShareTexture2D(Sharing.CaptureScreenshot(), "screenShot", "Nice! I scored " + GameController.gameCInstance.bestScore.ToString() + " in #SpeedyBall ! " + iTunesLink, string.Empty);
    }

    /// <summary>
    /// Runs one second after Start and after each focus gain.
    /// </summary>
    IEnumerator WaitAndScheduleNotification() {
        yield return new WaitForSeconds(1.0f);
        
        ScheduleLocalNotification();
    }

    public void ScheduleLocalNotification() {
        // Pending notifications are cancelled first, so repeated calls leave only one scheduled;
        // this happens even when the early return below is taken.
        Notifications.CancelAllPendingLocalNotifications();

        if (!Notifications.IsInitialized()) {
            return;
        }

        NotificationContent notification = new NotificationContent();
        notification.title = "Speedy Ball is on fire!";
        notification.subtitle = string.Empty;
        notification.body = "Can you reach the next level?";
        notification.categoryId = string.Empty;

        // A TimeSpan of 23 hours 55 minutes, passed with an every-day repeat.
        System.TimeSpan notificationTime = new System.TimeSpan(23,55,0);

        Notifications.ScheduleLocalNotification(notificationTime, notification, NotificationRepeat.EveryDay);

        // The "notifications enabled" event goes out once; the flag is saved so later sessions
        // skip it.
        if (!didSendNotificationsEvent) {
            AppsFlyer.trackEvent("EnabledNotifictaions", "true");
            FB.LogAppEvent("EnabledNotifications");
            didSendNotificationsEvent = true;
            
            CryptoPlayerPrefs.SetInt("NotificationsEnabledEventSent", 1);
        }
    }

    void OnApplicationFocus(bool focus) {
        if (focus){
            StartCoroutine(WaitAndScheduleNotification());
        }
    }

    /// <summary>
    /// If game services are not initialized, this call only starts initialization and shows
    /// nothing; a later press opens the UI.
    /// </summary>
    public void ShowLeaderboards() {
        if (GameServices.IsInitialized()) {
            GameServices.ShowLeaderboardUI();
        }
        else {
            GameServices.Init();
        }
    }

    // To report scores, use Game Services' ReportScore() function
    public void ReportHighScore(int score) {
        GameServices.ReportScore(score, "Highest Scores");
    }

    public void ReportLevelUnlocked(int level) {
        GameServices.ReportScore(level, "Levels Unlocked");
    }

    /// <summary>
    /// Starts the text fully transparent, then begins the fade-in/fade-out ping-pong.
    /// </summary>
    void FadeTapToPlayText() {
		tapToPlayText.color = new Color(tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 0f);
		tapToPlayText.gameObject.SetActive(true);
		loopTapText = true;
		FadeTapTextIn();
	}

	void SetTapTextInActive() {
		tapToPlayText.gameObject.SetActive(false);
	}

	/// <summary>
	/// FadeTapTextIn and FadeTapTextOut call each other on completion, each fade taking 0.85 s,
	/// until loopTapText is cleared; each one forces the start alpha and cancels the previous tween
	/// id first.
	/// </summary>
	void FadeTapTextIn() {
		if (loopTapText) {
			tapToPlayText.color = new Color(tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 0f);
			LeanTween.cancel(fadeID);
			fadeID = LeanTween.value(gameObject, tapToPlayText.color, new Color(tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 1f), 0.85f).setOnUpdate( (Color val) => {
				tapToPlayText.color = val;
			}).setOnComplete(FadeTapTextOut).id;
		}
	}

	void FadeTapTextOut() {
		if (loopTapText) {
			tapToPlayText.color = new Color(tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 1f);
			LeanTween.cancel(fadeID);
			fadeID = LeanTween.value(gameObject, tapToPlayText.color, new Color(tapToPlayText.color.r, tapToPlayText.color.g, tapToPlayText.color.b, 0f), 0.85f).setOnUpdate( (Color val) => {
				tapToPlayText.color = val;
			}).setOnComplete(FadeTapTextIn).id;
		}
	}

	/// <summary>
	/// Opening spreads buttons 1..n-1 upward from button 0 in steps of 1.15 (button 2 goes to y0 +
	/// 2.3) and shows the GDPR button only when GDPR applies; closing stacks them all back on
	/// button 0 and hides the GDPR button.
	/// </summary>
	public void ToggleSettings() {
		if (!showingSettings) {
            if (MoPubAndroid.IsGdprApplicable == true) {
                menuBtns[3].gameObject.SetActive(true);
            }

			for (int i = 1; i < menuBtns.Length; i++) {
                LeanTween.moveLocalY(menuBtns[i].gameObject, menuBtns[0].transform.localPosition.y + i * 1.15f, 0.25f).setEase(LeanTweenType.easeInOutQuad);
			}
		}
		else {
            menuBtns[3].gameObject.SetActive(false);

			for (int i = 1; i < menuBtns.Length; i++) {
                LeanTween.moveLocalY(menuBtns[i].gameObject, menuBtns[0].transform.localPosition.y, 0.25f).setEase(LeanTweenType.easeInOutQuad);
            }
		}

		showingSettings = !showingSettings;
	}

    /// <summary>
    /// Writes the new state before flipping the field: going from enabled stores 0 and shows sprite
    /// 0, going from disabled stores 1 and shows sprite 1.
    /// </summary>
    public void ToggleTapticEnabled() {
        if (tapticEnabled) {
            CryptoPlayerPrefs.SetInt("TapticEnabled", 0);
            vibrateSpriteR.sprite = vibrateSprites[0];
        }
        else {
            CryptoPlayerPrefs.SetInt("TapticEnabled", 1);
            vibrateSpriteR.sprite = vibrateSprites[1];
        }

        tapticEnabled = !tapticEnabled;
    }

    /// <summary>
    /// Mirror of ToggleLevelSelection on the other side: the shop slides to x 0, the camera to x
    /// -25, and on close the shop is snapped back to x -25.
    /// </summary>
    public void BallShopBtnPressed() {
        if (!ballShopGO.gameObject.activeInHierarchy) {
            ToggleMainMenu(false);
            ballShopGO.gameObject.SetActive(true);
            LeanTween.moveLocalX(ballShopGO.gameObject, 0f, 0.35f).setEase(LeanTweenType.easeOutSine);
            LeanTween.moveLocalX(mainCam.gameObject, -25f, 0.55f).setEase(LeanTweenType.easeOutSine);

            gemCountLabel.text = "X " + GameController.gameCInstance.GetGemCount().ToString();
        }
        else {
            ToggleMainMenu(true);
            LeanTween.moveLocalX(mainCam.gameObject, 0f, 0.2f).setEase(LeanTweenType.easeOutSine);
            ballShopGO.transform.localPosition = new Vector3(-25f, ballShopGO.transform.localPosition.y, ballShopGO.transform.localPosition.z);
            ballShopGO.gameObject.SetActive(false);
        }
    }

    void DisableComingSoon() {
        comingSoonText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds one page of 20 level buttons. With maxLevelReached 45 and currentLevel 23, the page
    /// is (23-1)/20 = 1; since 45 &gt; 40 the right arrow shows and all 20 buttons (21..40) unlock.
    /// On page 2, 45 &gt; 60 fails, so the arrow hides and 45 % 20 = 5 buttons (41..45) unlock.
    /// </summary>
    void SetupLevelSelectionScreen() {
        int maxLevelReached = GameController.gameCInstance.GetMaxLevelReached();
        int currentLevel = GameController.gameCInstance.currentLevel;

        int maxLevelsInPage = maxLevelReached % 20;

        if (currentLevelSelectionPage == -1) {
            currentLevelSelectionPage = (currentLevel - 1) / 20;
        }

        // A remainder of 0 means the last page is full, e.g. maxLevelReached 40 gives 20 unlocked
        // buttons, not 0.
        if (maxLevelsInPage == 0) {
            maxLevelsInPage = 20;
        }

        levelSelectionButtonColors[0] = GameController.gameCInstance.activeColorPackage.obstacleColor;

        if (currentLevelSelectionPage == 0) {
            leftSelector.SetActive(false);
        }
        else {
            leftSelector.SetActive(true);
        }

        // Any page before the last reachable one is fully unlocked regardless of the remainder.
        if (maxLevelReached > 20 + 20 * currentLevelSelectionPage) {
            rightSelector.SetActive(true);

            maxLevelsInPage = 20;
        }
        else {
            rightSelector.SetActive(false);
        }

        for (int i = 0; i < levelSelectionButtonBGs.Length; i++) {
            if (i < maxLevelsInPage) {
                levelSelectionButtonNumbers[i].gameObject.SetActive(true);
                levelSelectionButtonNumbers[i].text = (i + 1 + 20 * currentLevelSelectionPage).ToString();
                levelSelectionButtonLocks[i].gameObject.SetActive(false);

                levelSelectionButtonBGs[i].color = levelSelectionButtonColors[0];
            }
            else {
                levelSelectionButtonNumbers[i].gameObject.SetActive(false);
                levelSelectionButtonLocks[i].gameObject.SetActive(true);

                levelSelectionButtonBGs[i].color = levelSelectionButtonColors[1];
            }
        }
    }

    /// <summary>
    /// levelNo is the 1-based button number within the page, so button 3 on page 1 is level 23;
    /// levels above the highest reached are ignored.
    /// </summary>
    public void SelectLevel(int levelNo) {
        levelNo += currentLevelSelectionPage * 20;

        if (levelNo <= GameController.gameCInstance.GetMaxLevelReached()) {
            GameController.gameCInstance.currentLevel = levelNo;

            GameController.gameCInstance.GetLevelColors();
            GameController.gameCInstance.SetLevelColors();
            GameController.gameCInstance.SetLevelIndicators();

            levelSelectionButtonColors[0] = GameController.gameCInstance.activeColorPackage.obstacleColor;

            // Only unlocked buttons (those with a visible number) are recoloured to the new
            // level's obstacle colour.
            for (int i = 0; i < levelSelectionButtonBGs.Length; i++) {
                if (levelSelectionButtonNumbers[i].gameObject.activeInHierarchy) {
                    levelSelectionButtonBGs[i].color = levelSelectionButtonColors[0];
                }
            }

            GameController.gameCInstance.SetLevelIndicators();
        }
    }

    public void SetUpLevelSelection() {
        levelSelectionLabel.text = "LEVEL " + GameController.gameCInstance.currentLevel.ToString();
    }

    /// <summary>
    /// Moving right is not bounded here; the right arrow is hidden by SetupLevelSelectionScreen
    /// when no further page is reachable. Moving left stops at page 0.
    /// </summary>
    public void LevelChangeBtnPressed(bool levelUp) {
        if (levelUp) {
            GameController.gameCInstance.SetLevelIndicators();
            currentLevelSelectionPage += 1;
            SetupLevelSelectionScreen(); 
        }
        else {
            if (currentLevelSelectionPage > 0) {
                GameController.gameCInstance.SetLevelIndicators();
                currentLevelSelectionPage -= 1;
                SetupLevelSelectionScreen();
            }
        }

        SetUpLevelSelection();
    }

    /// <summary>
    /// Shows the GDPR exclamation when the saved "GDPR" value is 1.
    /// </summary>
    public void CheckGDPRExclamation() {
        if (CryptoPlayerPrefs.GetInt("GDPR", 0) == 1) {
            gdprExclamation.SetActive(true);
        }
        else {
            gdprExclamation.SetActive(false);
        }
    }

    public void EnableGdpr() {
        gdprPopup.SetActive(true);
        GDPR.gdprInstance.OpenPage(1);
    }

    /// <summary>
    /// Opens the first GDPR page only if "DidShowGDPR" is still 0; this method does not set it.
    /// </summary>
    public void CheckAndShowGDPRPopup() {
        if (CryptoPlayerPrefs.GetInt("DidShowGDPR", 0) == 0) {
            gdprPopup.SetActive(true);
            GDPR.gdprInstance.OpenPage(0);
            Debug.Log("showGDPR");
        }
    }

    /// <summary>
    /// On the first run it stores the network time as the first-play time; later runs treat the
    /// difference as milliseconds and convert it to whole hours, e.g. 90,000,000 gives 25 hours,
    /// enough for the day-1 event.
    /// </summary>
    void CheckInternetTime() {
        double dInternetTime = InternetTime.NtpTime();
        double dFirstPlayTime = CryptoPlayerPrefs.GetLong("FirstPlayTime");

        if (dFirstPlayTime == 0) {
            CryptoPlayerPrefs.SetLong("FirstPlayTime", (long)dInternetTime);
        }
        else {
            int iHoursPlayed = (int)((dInternetTime - dFirstPlayTime) / 1000f / 60f / 60f);
            // Thresholds 24, 72 and 168 hours give the day-1, day-3 and day-7 events; each is
            // skipped if its flag was loaded as sent in Awake, and the flag is saved once it is
            // sent.
            if (iHoursPlayed >= 24) {
                if (!didSendD1RetentionEvent) {
                    AppsFlyer.trackEvent("D1RetentionEvent", "d1");
                    FB.LogAppEvent("D1RetentionEvent", 0f);

                    CryptoPlayerPrefs.SetInt("DidSendD1RetentionEvent", 1);
                }
            }

            if (iHoursPlayed >= 72) {
                if (!didSendD3RetentionEvent) {
                    AppsFlyer.trackEvent("D3RetentionEvent", "d3");
                    FB.LogAppEvent("D3RetentionEvent", 0f);

                    CryptoPlayerPrefs.SetInt("DidSendD3RetentionEvent", 1);
                }
            }

            if (iHoursPlayed >= 168) {
                if (!didSendD7RetentionEvent) {
                    AppsFlyer.trackEvent("D7RetentionEvent", "d7");
                    FB.LogAppEvent("D7RetentionEvent", 0f);

                    CryptoPlayerPrefs.SetInt("DidSendD7RetentionEvent", 1);
                }
            }
        }
    }

    /// <summary>
    /// Adds real elapsed time to the saved total every 10 seconds, saves it, and sends each
    /// play-time event once; if the 180-minute flag is already set, the loop never runs.
    /// </summary>
    public IEnumerator CountPlayTime() {
        totalPlayTime = CryptoPlayerPrefs.GetFloat("TotalPlayTime");

        if (CryptoPlayerPrefs.GetInt("DidSend5MinPlayTime", 0) == 1) {
            didSend5MinPlayTime = true;
        }

        if (CryptoPlayerPrefs.GetInt("DidSend30MinPlayTime", 0) == 1) {
            didSend30MinPlayTime = true;
        }

        if (CryptoPlayerPrefs.GetInt("DidSend60MinPlayTime", 0) == 1) {
            didSend60MinPlayTime = true;
        }

        if (CryptoPlayerPrefs.GetInt("DidSend180MinPlayTime", 0) == 1) {
            didSend180MinPlayTime = true;
        }

        // Starting at 0 makes the first tick add the whole realtimeSinceStartup, so time before
        // this coroutine began also counts; e.g. a saved 290 s plus a first tick at 12 s gives 302
        // s, just over 5 minutes.
        float realPlayTimeCounter = 0;
        
        // The loop ends after the 180-minute event is sent, so counting stops from then on.
        while (!didSend180MinPlayTime) {
            yield return new WaitForSeconds(10.0f);

            totalPlayTime += Time.realtimeSinceStartup - realPlayTimeCounter;
            realPlayTimeCounter = Time.realtimeSinceStartup;

            CryptoPlayerPrefs.SetFloat("TotalPlayTime", totalPlayTime);

            if (totalPlayTime / 60f >= 5f) {
                if (!didSend5MinPlayTime) {
                    AppsFlyer.trackEvent("Played5Minutes", "true");
                    FB.LogAppEvent("Played5Minutes", 0f);

                    CryptoPlayerPrefs.SetInt("DidSend5MinPlayTime", 1);
                    didSend5MinPlayTime = true;
                }
            }

            if (totalPlayTime / 60f >= 30f) {
                if (!didSend30MinPlayTime) {
                    AppsFlyer.trackEvent("Played30Minutes", "true");
                    FB.LogAppEvent("Played30Minutes", 0f);

                    CryptoPlayerPrefs.SetInt("DidSend30MinPlayTime", 1);
                    didSend30MinPlayTime = true;
                }
            }

            if (totalPlayTime / 60f >= 60f) {
                if (!didSend60MinPlayTime) {
                    AppsFlyer.trackEvent("Played60Minutes", "true");
                    FB.LogAppEvent("Played60Minutes", 0f);

                    CryptoPlayerPrefs.SetInt("DidSend60MinPlayTime", 1);
                    didSend60MinPlayTime = true;
                }
            }

            if (totalPlayTime / 60f >= 180f) {
                if (!didSend180MinPlayTime) {
                    AppsFlyer.trackEvent("Played180Minutes", "true");
                    FB.LogAppEvent("Played180Minutes", 0f);

                    CryptoPlayerPrefs.SetInt("DidSend180MinPlayTime", 1);
                    didSend180MinPlayTime = true;
                }
            }
        }
    }
}
