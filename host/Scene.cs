// The example scene: what Unity's scene file would hold, built on the engine stand-in with blank
// placeholder art (plain objects, materials and sprites with colours). Every public field of the
// scripts is wired here, as Unity's inspector would; then the scene is activated, which runs Awake.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds no state but ui. Each Build first empties the engine and then sets ui again, so a later
/// Build starts from nothing rather than adding to the earlier scene.
/// </summary>
public static class Scene {
	/// <summary>Where UI objects sit; the UI camera looks at it from 10 units in front.</summary>
	public static Transform ui { get; private set; }

	/// <summary>
	/// The position is local, so x, y and z are relative to parent, or world coordinates when
	/// parent is null. The active flag is the object's own; a child made with active false stays
	/// hidden even after its parent is shown.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f, bool active = true) {
		var go = new GameObject(name);
		go.SetActive(active);
		if (parent != null) go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Text defaults to empty, and Program's show command lists only labels whose text is not
	/// empty.
	/// </summary>
	static TextMeshPro Label(string name, Transform parent, float x, float y, string text = "", bool active = true) {
		var label = Make(name, parent, x, y, 0f, active).AddComponent<TextMeshPro>();
		label.text = text;
		return label;
	}

	static SpriteRenderer Sprite(GameObject go, Color color) {
		var sprite = go.AddComponent<SpriteRenderer>();
		sprite.color = color;
		return sprite;
	}

	/// <summary>
	/// The box is sized in the object's local units; d is its depth along z, the axis the UI camera
	/// looks down.
	/// </summary>
	static BoxCollider Box(GameObject go, float w, float h, float d) {
		var box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, d);
		return box;
	}

	/// <summary>A button: tag Button, a box the UI camera's ray can hit, and a CustomButton that calls action.</summary>
	static GameObject Button(string name, Transform parent, float x, float y, float w, float h, UnityAction action, bool active = true, float z = 0f) {
		// The tag Button is what Program's tap NAME and show commands look for. The box is what
		// their raycast from the UI camera must hit first. With a depth of 0.1, whichever button
		// has the lower z sits nearer the camera and takes a tap where boxes overlap.
		GameObject go = Make(name, parent, x, y, z, active);
		go.tag = "Button";
		Box(go, w, h, 0.1f);
		Sprite(go, Color.white);
		var button = go.AddComponent<CustomButton>();
		// Each button gets its own UnityEvent, so one button's listener never fires from another.
		button.myUnityEvent = new UnityEvent();
		button.myUnityEvent.AddListener(action);
		return go;
	}

	/// <summary>
	/// A depth of 0 gives no collider, as for Floor. The renderer uses the given material as
	/// sharedMaterial, so every renderer given the same material shows any change to it; obstacles,
	/// for example, all share obstacleMat.
	/// </summary>
	static GameObject Prefab(string name, Transform prefabs, string tag, Material material, float w, float h, float d) {
		GameObject go = Make(name, prefabs);
		go.tag = tag;
		if (d > 0f) Box(go, w, h, d);
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		return go;
	}

	static GameObject Particles(string name, Transform prefabs) {
		GameObject go = Make(name, prefabs);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	/// <summary>
	/// Only the particle prefabs made this way get a WaitAndDestroy; CrashParticles and CrashDebris
	/// are made through Particles alone.
	/// </summary>
	static GameObject Waiting(string name, Transform prefabs, float waitTime) {
		GameObject go = Particles(name, prefabs);
		go.AddComponent<WaitAndDestroy>().waitTime = waitTime;
		return go;
	}

	/// <summary>A ball: tag Player, a box, and Player with its body, shadow, seven power-level particles and Rotate.</summary>
	static GameObject Ball(string name, Transform parent, float z, Color color) {
		// The same structure serves the starting ball and each shop ball, so a swap leaves
		// Player's references filled in the same way.
		GameObject go = Make(name, parent, 0f, 0f, z);
		go.tag = "Player";
		Box(go, 1f, 1f, 1f);
		var player = go.AddComponent<Player>();
		player.playerGO = go;
		player.playerGOChild = Make("Body", go.transform);
		player.playerGOChild.AddComponent<MeshRenderer>().sharedMaterial = new Material { color = color };
		player.rotateScript = player.playerGOChild.AddComponent<Rotate>();
		player.rotateScript.rotationV3 = new Vector3(360f, 0f, 0f);
		// The box is 1 unit tall, so at y -0.5 the shadow sits at the bottom of the ball.
		player.playerGOShadow = Make("Shadow", go.transform, 0f, -0.5f);
		// There are seven particle objects, the same count as powerLevelColors, and all start
		// inactive.
		player.particles = new GameObject[7];
		for (int i = 0; i < 7; i++) {
			player.particles[i] = Particles("Power" + i, go.transform);
			player.particles[i].SetActive(false);
		}
		return go;
	}

	static Color Shade(float r, float g, float b) { return new Color(r, g, b); }

	/// <summary>Empties the engine, builds the scene and activates it (Awake, OnEnable); Start runs on the first frame.
	/// With clearPlayerPrefs the first object holds ClearPlayerPrefs, which wipes the saved data before the game loads it.</summary>
	public static void Build(bool clearPlayerPrefs = false) {
		Engine.Clear();
		// Everything is built under this inactive root, so no script's Awake runs until the final
		// SetActive, by which point every field is already set.
		GameObject scene = Make("Scene", null, active: false);
		Transform root = scene.transform;
		if (clearPlayerPrefs) Make("ClearPlayerPrefs", root).AddComponent<ClearPlayerPrefs>();

		GameObject mainCam = Make("Main Camera", root, 0f, 13f, -24.2f);
		mainCam.tag = "MainCamera";
		mainCam.AddComponent<Camera>();
		// The UI camera sits 1000 units above the track and 10 units in front of ui.
		GameObject uiCamGO = Make("UI Camera", root, 0f, 1000f, -10f);
		uiCamGO.tag = "UICam";
		var uiCam = uiCamGO.AddComponent<Camera>();
		uiCam.orthographic = true;
		// With an orthographic size of 10, the view spans y -10 to 10 around ui. HUD labels at 8.8
		// sit near the top edge and back buttons at -8.5 near the bottom.
		uiCam.orthographicSize = 10f;
		ui = Make("UI", root, 0f, 1000f).transform;

		// The game and menu references are kept so that the code below can fill in their fields.
		var game = Make("GameController", root).AddComponent<GameController>();
		var menu = Make("MenuController", root).AddComponent<MenuController>();
		Make("AdController", root).AddComponent<AdController>();
		Make("MoPubManager", root).AddComponent<MoPubManager>();

		// Materials, colours and colour packages
		game.floorMat = new Material();
		game.floorShadowMat = new Material();
		game.obstacleMat = new Material();
		game.skyBoxMat = new Material();
		// There are seven entries, one for each of the ball's seven power particles.
		game.powerLevelColors = new[] { Color.white, Shade(1f, 0.9f, 0.3f), Shade(1f, 0.7f, 0.2f), Shade(1f, 0.5f, 0.1f), Shade(1f, 0.3f, 0.1f), Shade(0.9f, 0.1f, 0.3f), Shade(0.6f, 0.1f, 0.9f) };
		Transform packages = Make("ColorPackages", root).transform;
		var packageColors = new[] { Shade(0.2f, 0.6f, 0.9f), Shade(0.9f, 0.4f, 0.3f), Shade(0.3f, 0.8f, 0.4f), Shade(0.7f, 0.4f, 0.9f) };
		game.colorPackages = new ColorPackage[packageColors.Length];
		// Each package is derived from one base colour. For c = (0.2, 0.6, 0.9), the floor shadow
		// is c × 0.7, the obstacle c × 0.5, and camColor mixes 30% c with 70% white, giving rgb
		// (0.76, 0.88, 0.97).
		for (int i = 0; i < packageColors.Length; i++) {
			var package = Make("ColorPackage" + i, packages).AddComponent<ColorPackage>();
			Color c = packageColors[i];
			package.floorColor = c;
			package.floorShadowColor = c * 0.7f;
			package.obstacleColor = c * 0.5f;
			package.camColor = c * 0.3f + Color.white * 0.7f;
			package.camColor_Top = Color.white;
			game.colorPackages[i] = package;
		}

		// Track settings
		game.distanceToTravel = 8000f;
		game.startObstacleDistance = 225f;
		game.floorSpawnPosY = -1.75f;
		game.obstacleSpeed = 2.5f;
		game.distanceForOnePoint = 25f;
		// It is parented to the main camera, so it travels with that camera, 10 units along the
		// camera's local z.
		game.speedParticles = Make("SpeedParticles", mainCam.transform, 0f, 0f, 10f).AddComponent<ParticleSystem>();

		// Prefabs live under an inactive root
		Transform prefabs = Make("Prefabs", root, active: false).transform;
		// The floor has no collider. Its x scale of 12 makes it 12 wide, and Program's Lane reads
		// each floor's x as the middle of the track.
		game.floorPrefab = Prefab("Floor", prefabs, "Untagged", game.floorMat, 0f, 0f, 0f).transform;
		game.floorPrefab.localScale = new Vector3(12f, 1f, 1f);
		// Both obstacle prefabs carry the tag Obstacle and a 2 × 2 cross-section. They differ only
		// in depth, 10 against 60.
		game.obstaclePrefab = Prefab("Obstacle", prefabs, "Obstacle", game.obstacleMat, 2f, 2f, 10f).transform;
		game.obstaclePrefabLong = Prefab("LongObstacle", prefabs, "Obstacle", game.obstacleMat, 2f, 2f, 60f).transform;
		game.gemGO = Prefab("Gem", prefabs, "Gem", new Material(), 1.5f, 1.5f, 6f);
		game.gemGO.AddComponent<Rotate>().rotationV3 = new Vector3(0f, 90f, 0f);
		// At 14 units, the finish is wider than the floor's 12.
		game.finishGO = Prefab("Finish", prefabs, "Finish", new Material(), 14f, 4f, 10f);
		game.collectiblePrefab = Prefab("Collectible", prefabs, "Collectible", new Material(), 1.5f, 1.5f, 6f);
		game.landingParticles = Waiting("LandingParticles", prefabs, 1f);
		game.finishPlayerParticles = Waiting("FinishParticles", prefabs, 2f);
		game.gemCollectParticles = Waiting("GemParticles", prefabs, 1f);
		// CrashParticles has no WaitAndDestroy, unlike the three particle prefabs above.
		game.gameOverParticles = Particles("CrashParticles", prefabs);
		game.gameOverParticles.AddComponent<CrashParticles>();
		game.gameOverParticles2 = Particles("CrashDebris", prefabs);
		game.gameOverParticles2.AddComponent<Move>().movementSpeed = -0.5f;
		// The text component sits on the same object as PlusOne, and that component is the one
		// PlusOne's textL points to.
		game.plusOneGO = Make("PlusOne", prefabs);
		game.plusOneGO.AddComponent<PlusOne>().textL = game.plusOneGO.AddComponent<TextMeshPro>();

		// The starting ball; BallShop swaps it for the equipped one
		GameObject ball = Ball("Ball", root, 0f, Color.white);
		game.playerBall = ball;
		// This is the very array Ball filled, not a copy, so GameController and Player refer to
		// the same seven objects.
		game.powerLevelParticles = ball.GetComponent<Player>().particles;

		// HUD
		game.scoreLabel = menu.scoreLabel = Label("Score", ui, 0f, 5.7f, "0");
		game.trackPercentageBar = Make("ProgressBar", ui, 0f, 8.8f).transform;
		// An x scale of 0 gives the bar no width until something scales it.
		game.trackPercentageBar.localScale = new Vector3(0f, 1f, 1f);
		game.leftLevelLabel = Label("LevelLeft", ui, -4.8f, 8.8f);
		game.rightLevelLabel = Label("LevelRight", ui, 4.8f, 8.8f);
		game.floorShadowColorSprites = new[] { Sprite(game.trackPercentageBar.gameObject, Color.white) };
		game.reviveCountDownLabel = Label("ReviveCountDown", ui, 0f, 0f, "", false);

		// Main menu
		menu.uiCam = uiCam;
		menu.iTunesLink = "https://example.com/app";
		menu.startMenu = Make("StartMenu", ui, active: false);
		menu.bestScoreLabel = Label("Best", menu.startMenu.transform, 0f, 0.5f);
		menu.tapToPlayText = Label("TapToPlay", menu.startMenu.transform, 0f, -4f, "TAP TO PLAY");
		// The 11 × 9 box spans y -6 to 3 around ui. At z 1 it lies behind every other UI button,
		// so any nearer box covering the same point takes the tap first, such as the GDPR popup's
		// box at -3.
		menu.startGameCollider = Button("Play", ui, 0f, -1.5f, 11f, 9f, game.StartNewGame, false, 1f);
		menu.levelSelection = Button("Levels", ui, 0f, 4.5f, 4f, 1.2f, menu.ToggleLevelSelection, false);
		menu.levelSelectionLabel = Label("LevelLabel", menu.levelSelection.transform, 0f, 0f);
		// The level selection background sprite is the Levels button's own sprite.
		game.levelSelectionButtonBG = menu.levelSelection.GetComponent<SpriteRenderer>();
		menu.comingSoonText = Label("ComingSoon", ui, 0f, -6f, "COMING SOON", false);

		Transform settingsGroup = Make("SettingsGroup", ui, -4.5f, 4.5f).transform;
		// All four settings buttons start stacked at the group's origin. Settings, at z -0.5, is
		// nearest the camera, so while they share that spot a tap there reaches Settings alone.
		GameObject settings = Button("Settings", settingsGroup, 0f, 0f, 1f, 1f, menu.ToggleSettings, z: -0.5f);
		menu.gdprExclamation = Label("GdprExclamation", settings.transform, 0.4f, 0.4f, "!", false).gameObject;
		GameObject vibrate = Button("Vibrate", settingsGroup, 0f, 0f, 1f, 1f, menu.ToggleTapticEnabled);
		menu.vibrateSpriteR = vibrate.GetComponent<SpriteRenderer>();
		// Index 0 is the sprite named VibrateOff and index 1 the one named VibrateOn.
		menu.vibrateSprites = new[] { new Sprite { name = "VibrateOff" }, new Sprite { name = "VibrateOn" } };
		GameObject rate = Button("Rate", settingsGroup, 0f, 0f, 1f, 1f, () => menu.RateBtnPressed(true));
		GameObject gdpr = Button("Gdpr", settingsGroup, 0f, 0f, 1f, 1f, menu.EnableGdpr, false);
		// The order is settings, vibrate, rate, gdpr.
		menu.menuBtns = new[] { settings.transform, vibrate.transform, rate.transform, gdpr.transform };
		GameObject shop = Button("Shop", ui, -3f, -8f, 2f, 1.5f, menu.BallShopBtnPressed);
		menu.ballShopButton = shop.transform;
		menu.shopExclamation = Label("ShopExclamation", shop.transform, 0.8f, 0.6f, "!", false).gameObject;
		GameObject leaderboard = Button("Leaderboard", ui, 0f, -8f, 2f, 1.5f, menu.ShowLeaderboards);
		GameObject share = Button("Share", ui, 3f, -8f, 2f, 1.5f, menu.ShareBtnPressed);
		// This list holds the settings group as a single entry, not its four buttons.
		menu.menuBtnsAll = new[] { settingsGroup, shop.transform, leaderboard.transform, share.transform };
		var menuSprites = new List<SpriteRenderer>();
		// This gathers the sprites of seven buttons; the level, play and screen buttons are left
		// out.
		foreach (GameObject b in new[] { settings, vibrate, rate, gdpr, shop, leaderboard, share }) menuSprites.Add(b.GetComponent<SpriteRenderer>());
		game.menuBtnSprites = menuSprites.ToArray();

		// Finish and game-over screens
		menu.finishScreen = Make("FinishScreen", ui, active: false);
		menu.finish_levelXLabel = Label("FinishLevel", menu.finishScreen.transform, 0f, 2f);
		menu.finish_completeLabel = Label("FinishComplete", menu.finishScreen.transform, 0f, 0f, "COMPLETE!");
		menu.gameOverBGColor = Shade(0.1f, 0.1f, 0.1f);
		// The half-width of the view is orthographicSize × aspect, which is 10 × aspect. At x -20
		// the screen lies beyond the left edge for any aspect under 2.
		menu.gameOver_screen = Make("GameOverScreen", ui, -20f, 0f, -1f, false);
		Label("GameOverTitle", menu.gameOver_screen.transform, 0f, 5f, "GAME OVER");
		menu.gameOver_secondChance = Button("Revive", menu.gameOver_screen.transform, 0f, 1f, 4f, 2f, menu.ReviveButtonPressed, false);
		menu.gameOver_secondChanceBG = Sprite(Make("ReviveBG", menu.gameOver_secondChance.transform), Color.white);
		menu.gameOver_countDownLabel = Label("ReviveTimer", menu.gameOver_secondChance.transform, 1.5f, 0f);
		// At y -15 the button starts five units below the bottom edge of the view.
		menu.gameOver_newGame = Button("NewGame", menu.gameOver_screen.transform, 0f, -15f, 4f, 1.5f, game.GameOver);

		// Level selection: four columns of five
		menu.levelSelectionGO = Make("LevelSelection", ui, 25f, 0f, -0.5f, false);
		Transform levels = menu.levelSelectionGO.transform;
		menu.levelSelectionButtonBGs = new SpriteRenderer[20];
		menu.levelSelectionButtonLocks = new GameObject[20];
		menu.levelSelectionButtonNumbers = new TextMeshPro[20];
		menu.levelSelectionButtonColors = new[] { Color.white, Shade(0.6f, 0.6f, 0.6f) };
		// Each lambda needs its own copy, levelNo, because the loop variable i is shared by every
		// pass. The grid places level i at x = -3.3 + (i % 4) × 2.2 and y = 5 - (i / 4) × 2.2. For
		// i = 5 that is column 1, row 1, at (-1.1, 2.8), and it is level 6.
		for (int i = 0; i < 20; i++) {
			int levelNo = i + 1;
			GameObject level = Button("Level" + levelNo, levels, -3.3f + i % 4 * 2.2f, 5f - i / 4 * 2.2f, 2f, 2f, () => menu.SelectLevel(levelNo));
			menu.levelSelectionButtonBGs[i] = level.GetComponent<SpriteRenderer>();
			menu.levelSelectionButtonLocks[i] = Make("Lock", level.transform);
			menu.levelSelectionButtonNumbers[i] = Label("Number", level.transform, 0f, 0f, levelNo.ToString());
		}
		menu.leftSelector = Button("PageLeft", levels, -4f, -7f, 1.5f, 1.5f, () => menu.LevelChangeBtnPressed(false));
		menu.rightSelector = Button("PageRight", levels, 4f, -7f, 1.5f, 1.5f, () => menu.LevelChangeBtnPressed(true));
		Button("LevelsBack", levels, 0f, -8.5f, 3f, 1.2f, menu.ToggleLevelSelection);

		// Ball shop: three columns of three
		GameObject shopPanel = Make("BallShop", ui, -25f, 0f, -0.5f, false);
		menu.ballShopGO = shopPanel.transform;
		var ballShop = shopPanel.AddComponent<BallShop>();
		menu.gemCountLabel = Label("GemCount", shopPanel.transform, 0f, 8.5f);
		// There are nine entries, one for each ball index below.
		ballShop.requirementStrings = new[] { "", "SCORE 50", "PLAY 50 ROUNDS", "REACH LEVEL 3", "SCORE 1000", "PLAY 200 ROUNDS", "REACH LEVEL 20", "SCORE 7500", "REACH LEVEL 50" };
		ballShop.ballPrefabs = new GameObject[9];
		ballShop.percentageContainers = new Transform[9];
		ballShop.percentageArray = new Transform[9];
		ballShop.unlockableArray = new GameObject[9];
		ballShop.questionMarkArray = new GameObject[9];
		// itemNo is copied for each pass for the same reason as levelNo. The grid places item i at
		// x = -3.3 + (i % 3) × 3.3 and y = 5 - (i / 3) × 3.3, so i = 4 lands at (0, 1.7).
		for (int i = 0; i < 9; i++) {
			int itemNo = i;
			// The colour cycles through the four package colours and darkens by 5% per index. For
			// i = 5 that is (0.9, 0.4, 0.3) × 0.75 = (0.675, 0.3, 0.225). These balls are built
			// under the inactive prefab root.
			ballShop.ballPrefabs[i] = Ball("Ball" + i, prefabs, 0f, packageColors[i % packageColors.Length] * (1f - i * 0.05f));
			GameObject item = Button("Item" + i, shopPanel.transform, -3.3f + i % 3 * 3.3f, 5f - i / 3 * 3.3f, 3f, 3f, () => ballShop.ShopItemPressed(itemNo));
			ballShop.percentageContainers[i] = Make("Progress", item.transform).transform;
			ballShop.percentageArray[i] = Make("Bar", ballShop.percentageContainers[i], 0f, -1f).transform;
			// The ball marker starts hidden and the question mark shown.
			ballShop.unlockableArray[i] = Make("Ball", item.transform, 0f, 0f, 0f, false);
			ballShop.questionMarkArray[i] = Make("QuestionMark", item.transform);
		}
		ballShop.equipBG = Make("EquipBG", shopPanel.transform).transform;
		// At local z -1, the popup's 3 × 3 box sits in front of the shop items and blocks taps on
		// the items behind it.
		GameObject popup = Make("RequirementPopup", shopPanel.transform, 0f, 0f, -1f, false);
		Box(popup, 3f, 3f, 0.1f);
		ballShop.requirementPopup = popup.transform;
		ballShop.requirementPopupLabel = Label("Requirement", popup.transform, 0f, 1f);
		ballShop.requirementPopupLabel2 = Label("RequirementProgress", popup.transform, 0f, 0f);
		ballShop.requirementBar = Make("RequirementBar", popup.transform, 0f, -0.5f).transform;
		// At z -0.1 the close button sits in front of the popup's own box; without that offset,
		// the box would take the tap.
		Button("PopupClose", popup.transform, 0f, -2f, 2f, 1f, ballShop.HideRequirementPopup, z: -0.1f);
		Button("ShopBack", shopPanel.transform, 0f, -8.5f, 3f, 1.2f, menu.BallShopBtnPressed);

		// GDPR consent popup, pages 0 to 3, in front of everything
		GameObject gdprPopup = Make("GDPR", ui, 0f, 0f, -3f, false);
		// The height of 20 is the view's full height, twice the orthographic size of 10. The width
		// of 11.25 is that height × 9/16.
		Box(gdprPopup, 11.25f, 20f, 0.1f);
		var consent = gdprPopup.AddComponent<GDPR>();
		game.gdprPopup = menu.gdprPopup = gdprPopup;
		consent.pages = new GameObject[4];
		// Pages sit at local z -0.1, in front of the popup's box, so their buttons can be reached.
		// All four start hidden.
		for (int i = 0; i < 4; i++) consent.pages[i] = Make("Page" + i, gdprPopup.transform, 0f, 0f, -0.1f, false);
		Transform[] pages = Array.ConvertAll(consent.pages, p => p.transform);
		Label("Text", pages[0], 0f, 4f, "We use your data for ads and analytics.");
		Button("Awesome", pages[0], 0f, -2f, 5f, 1.5f, consent.AwesomeButtonPressed);
		Button("Manage", pages[0], 0f, -4f, 5f, 1.2f, () => consent.OpenPage(1));
		GameObject analytics = Button("Analytics", pages[1], 2f, 3f, 2f, 1f, consent.ToggleAnalyticsConsent);
		GameObject adverts = Button("Adverts", pages[1], 2f, 1f, 2f, 1f, consent.ToggleAdvertsConsent);
		// Both consent lists run in the same order, analytics first, then adverts.
		consent.consentSwitches = new[] { Make("Knob", analytics.transform, 0.32f, 0f, -0.01f).transform, Make("Knob", adverts.transform, 0.32f, 0f, -0.01f).transform };
		consent.consentSwitchBGs = new[] { analytics.GetComponent<SpriteRenderer>(), adverts.GetComponent<SpriteRenderer>() };
		consent.consentSwitchBGColors = new[] { Shade(0.6f, 0.6f, 0.6f), Shade(0.3f, 0.8f, 0.4f) };
		Button("Accept", pages[1], 0f, -2f, 5f, 1.5f, consent.AcceptBtnPressed);
		Button("Partners", pages[1], 0f, -4f, 5f, 1.2f, () => consent.OpenPage(2));
		// link is copied for each pass, so each privacy button passes its own index from 0 to 4.
		for (int i = 0; i < 5; i++) {
			int link = i;
			Button("Privacy" + i, pages[2], 0f, 5f - i * 1.6f, 6f, 1.2f, () => consent.ClickedPrivacyLink(link));
		}
		Button("Back", pages[2], 0f, -5f, 4f, 1.2f, () => consent.OpenPage(1));
		Label("Text", pages[3], 0f, 4f, "Without consent the ads are not personalised.");
		Button("Close", pages[3], 0f, -2f, 5f, 1.5f, consent.CloseGDPR);
		Button("Back", pages[3], 0f, -4f, 4f, 1.2f, () => consent.OpenPage(1));

		// Activating the root runs Awake and OnEnable on everything built above, now that every
		// field is set.
		scene.SetActive(true);
	}
}
