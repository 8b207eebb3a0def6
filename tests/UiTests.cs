// Jobs 4-7: options, pause, achievements and notifications, with the rules they rest on.
using System.Reflection;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.ConsoleManagers.User;
using Rewired;
using TOZ.ImageEffects;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its own objects through the GameTest helpers and then checks saves, UI object
/// states and logs. The controller flags are static, so they are reset both before and after every
/// test; otherwise a device recorded by one test would carry into the next.
/// </summary>
public class UiTests : GameTest, System.IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so this reset runs before every test body.
	/// </summary>
	public UiTests() { FreshInput(); }

	/// <summary>
	/// The explicit interface method is the one xUnit calls after each test. It clears the input
	/// state first and then runs the inherited Dispose.
	/// </summary>
	void System.IDisposable.Dispose() { FreshInput(); Dispose(); }

	/// As at a game start, and for the tests after these: no input device seen yet, no controller map open.
	static void FreshInput()
	{
		controllerTypeManager.controllerType = controllerTypeManager.controllerTypes.none;
		controllerTypeManager.usingController = controllerTypeManager.usingKeyboard = false;
		controllerMapUI.mapOpen = false;
	}

	/// <summary>
	/// Passing false to SetParent keeps the child's local values, so the new RectTransform sits at
	/// its parent's origin rather than keeping a world position.
	/// </summary>
	static GameObject Ui(GameObject parent, string name)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// The game's persistent HUD as a scene holds it: sounds, fader, loading screen, UI manager,
	/// pause menu and options menu (each option saved under its field's name without "Pref").
	sealed class Hud { public pauseManager pause; public optionsManager options; }

	/// <summary>
	/// The scene defaults to training. The pause tests pass "menu", which is the one name listed in
	/// inactiveScenes further down.
	/// </summary>
	static Hud BuildHud(string scene = "training")
	{
		// The scene is loaded before any HUD object exists. The second pause test calls this
		// twice, rebuilding the whole HUD after switching from menu to training.
		SceneManager.LoadScene(scene);
		var hud = new Hud();
		using (EngineHost.Hold())
		{
			// In the pause test this is the only mouseManager created, and that test reads its
			// showingMouse flag through mouseManager.manager.
			var canvas = new GameObject("Hud", typeof(RectTransform), typeof(Canvas), typeof(AudioSource), typeof(sfxManager), typeof(mouseManager));
			GameObject fade = Ui(canvas, "Fader");
			// Color.clear has zero alpha, so the fader covers nothing until a fade starts.
			fade.AddComponent<Image>().color = Color.clear;
			var fader = fade.AddComponent<faderManager>();
			fader.makeStatic = true;
			fader.fadeSpeed = 2f;
			var loading = Ui(canvas, "Loading").AddComponent<loadingScreen>();
			loading.loadingContent = Ui(loading.gameObject, "Content");
			var ui = canvas.AddComponent<uiManager>();
			ui.healthBar = Ui(canvas, "Health").AddComponent<Image>();
			ui.bottomBar = Ui(canvas, "BottomBar");
			ui.bottomBarVehicle = Ui(canvas, "BottomBarVehicle");

			hud.pause = Ui(canvas, "Pause").AddComponent<pauseManager>();
			hud.pause.pauseMenu = Ui(hud.pause.gameObject, "PauseMenu");
			hud.pause.pauseButton = Ui(canvas, "PauseButton");
			hud.pause.bg = Ui(canvas, "PauseBg");
			// The pause menu starts hidden. The first pause test expects the button shown and the
			// menu hidden one frame after the build.
			hud.pause.pauseMenu.SetActive(false);
			// Pause is refused in any scene named here. The menu-scene test expects no pause
			// button and no menu after pressing Pause.
			hud.pause.inactiveScenes = new[] { "menu" };

			optionsManager o = hud.options = Ui(canvas, "Options").AddComponent<optionsManager>();
			o.bg = Ui(o.gameObject, "OptionsBg");
			o.optionsMenu = Ui(o.gameObject, "OptionsMenu");
			GameObject page = Ui(o.optionsMenu, "Page");
			// GetFields with no binding flags returns only public fields, so any private field of
			// optionsManager is left as it was.
			foreach (FieldInfo f in typeof(optionsManager).GetFields())
			{
				// Replace removes every "Pref" in the name, not only the trailing one. Checkbox
				// fields each get an Image child on the page, and slider fields get their Bar and
				// Diamond children.
				if (f.FieldType == typeof(string) && f.Name.EndsWith("Pref")) f.SetValue(o, f.Name.Replace("Pref", ""));
				else if (f.FieldType == typeof(checkboxManager)) { GameObject c = Ui(page, f.Name); c.AddComponent<Image>(); f.SetValue(o, c.AddComponent<checkboxManager>()); }
				else if (f.FieldType == typeof(sliderManager))
				{
					var s = Ui(page, f.Name).AddComponent<sliderManager>();
					// This cast cannot fail, because Ui always creates the object with a
					// RectTransform.
					s.bar = (RectTransform)Ui(s.gameObject, "Bar").transform;
					s.diamond = (RectTransform)Ui(s.gameObject, "Diamond").transform;
					f.SetValue(o, s);
				}
			}
			// The bloom checkbox sits 50 units below the slider. The controller test reaches it by
			// pushing UIVertical down once from the aim slider.
			o.bloomCheckbox.transform.localPosition = new Vector3(0, -50, 0);
			// The single tab lists its controls in order, slider first and checkbox second. Each
			// control gets empty, non-null text and image arrays.
			o.tabs = new[] { new optionsManager.tab {
				rect = (RectTransform)Ui(o.gameObject, "Tab").transform, image = Ui(o.gameObject, "TabImage").AddComponent<Image>(), page = page,
				optionControls = new[] {
					new optionsManager.optionControl { slider = o.aimSlider, texts = new Text[0], images = new Image[0] },
					new optionsManager.optionControl { checkbox = o.bloomCheckbox, texts = new Text[0], images = new Image[0] } } } };
		}
		return hud;
	}

	// ---- Job 4: options ----

	[Fact]
	public void OptionsSaveFirstRunDefaultsAndAChangedValueIsSavedAndApplied()
	{
		SignIn();
		Hud hud = BuildHud();
		// The camera carries all five effect components that the options switch. The asserts read
		// the vignette, vintage and Prism components.
		var camera = Make<Camera>(c => { c.gameObject.AddComponent<PP_Vignette>(); c.gameObject.AddComponent<PP_Vintage>(); c.gameObject.AddComponent<PrismEffects>(); c.gameObject.AddComponent<cinematicSetting>(); c.gameObject.AddComponent<bloomSetting>(); });
		// Two frames after a first run, the defaults are saved: firstTimeSettings 1, music 1, aim
		// 0.5 and bloom 0. The vignette is on and the Prism effects are off.
		Frames(2);
		Assert.Equal(1, saveManager.GetInt("firstTimeSettings"));
		Assert.Equal(1f, saveManager.GetFloat("music"));
		Assert.Equal(0.5f, saveManager.GetFloat("aim"));
		Assert.Equal(0, saveManager.GetInt("bloom"));
		Assert.True(camera.GetComponent<PP_Vignette>().enabled);
		Assert.False(camera.GetComponent<PrismEffects>().enabled);

		optionsManager o = hud.options;
		// Toggling moves bloom from its saved 0 to 1 and cinematic to 0. The asserts below show
		// bloom turns Prism on, and cinematic off turns off both the vignette and the vintage
		// effect.
		o.turnOnOptions();
		o.bloomCheckbox.changeState();
		o.cinematicCheckbox.changeState();
		// The slider's button is held while the mouse sits at x 45 for two seconds, then released.
		// After one more frame both the live aimXValue and the saved aim read 0.75 to two places.
		o.aimSlider.buttonState(true);
		Input.mousePosition = new Vector3(45, 0, 0);
		Seconds(2);
		o.aimSlider.buttonState(false);
		Frames(1);
		Assert.Equal(1, saveManager.GetInt("bloom"));
		Assert.Equal(0, saveManager.GetInt("cinematic"));
		Assert.True(camera.GetComponent<PrismEffects>().enabled);
		Assert.False(camera.GetComponent<PP_Vignette>().enabled || camera.GetComponent<PP_Vintage>().enabled);
		Assert.Equal(0.75f, optionsManager.aimXValue, 2);
		Assert.Equal(0.75f, saveManager.GetFloat("aim"), 2);
		NoExceptions();
	}

	[Fact]
	public void SavedOptionsAreLoadedAndAControllerTriplesTheAimAboveItsFloor()
	{
		SignIn();
		// Seeding firstTimeSettings as 1 skips the first-run defaults, so the options load these
		// saved values instead.
		saveManager.SetInt("firstTimeSettings", 1);
		saveManager.SetInt("bloom", 1);
		saveManager.SetFloat("aim", 0.5f);
		saveManager.SetFloat("aimY", 0f);
		Hud hud = BuildHud();
		Frames(1);
		Assert.Equal(1, optionsManager.bloomValue);
		Assert.True(hud.options.bloomCheckbox.isChecked);
		Assert.Equal(0.5f, optionsManager.aimXValue);
		// A saved aimY of 0 loads as 0.1. This is the floor named in the test title.
		Assert.Equal(0.1f, optionsManager.aimYValue);

		// The controller type manager is created only after the options have loaded, so the load
		// saw no device.
		Make<controllerTypeManager>();
		// Pressing Jump on a newly connected joystick marks a controller as in use. Two frames
		// later aimXValue is 1.5, the saved 0.5 times three, while the slider still shows 0.5 and
		// endUpdatingValue saves 0.5. The tripling therefore stays out of the save.
		ReInput.HostPress("Jump", ReInput.HostConnectJoystick());
		Frames(2);
		Assert.Equal(1.5f, optionsManager.aimXValue, 3);
		Assert.Equal(0.5f, hud.options.aimSlider.value, 3);
		hud.options.endUpdatingValue();
		Assert.Equal(0.5f, saveManager.GetFloat("aim"), 3);

		// A key press switches back to the keyboard, and the live value drops back to the saved
		// 0.5.
		PressKey(KeyCode.Space);
		Frames(1);
		Assert.Equal(0.5f, optionsManager.aimXValue, 3);
		hud.options.endUpdatingValue();
		Assert.Equal(0.5f, saveManager.GetFloat("aim"), 3);
	}

	[Fact]
	public void TheOptionsMenuIsDrivenByTheController()
	{
		SignIn();
		Hud hud = BuildHud();
		Frames(1);
		hud.options.turnOnOptions();
		// While UIHorizontal is held for 30 frames, the saved aim stays 0.5. Only when the axis
		// returns to 0 does the new value, 0.83 to two places, reach the save.
		ReInput.HostSetAxis("UIHorizontal", 1f);
		Frames(30);
		Assert.Equal(0.5f, saveManager.GetFloat("aim"));
		ReInput.HostSetAxis("UIHorizontal", 0f);
		Frames(1);
		Assert.Equal(0.83f, saveManager.GetFloat("aim"), 2);

		// One step down selects the bloom checkbox, and submit flips bloom from 0 to 1 while the
		// saved aim stays unchanged.
		ReInput.HostSetAxis("UIVertical", -1f);
		Frames(2);
		ReInput.HostSetAxis("UIVertical", 0f);
		Press("UISubmit");
		Assert.Equal(1, saveManager.GetInt("bloom"));
		Assert.Equal(0.83f, saveManager.GetFloat("aim"), 2);

		Press("UICancel");
		Assert.False(hud.options.optionsMenu.activeSelf);
		NoExceptions();
	}

	// ---- Job 5: pause ----

	[Fact]
	public void PauseShowsTheMenuWhichResumesOpensOptionsAndGoesBackToTheMainMenu()
	{
		SignIn();
		Hud hud = BuildHud();
		pauseManager p = hud.pause;
		Frames(1);
		Assert.True(p.pauseButton.activeSelf);
		Assert.False(p.pauseMenu.activeSelf);

		// Pausing shows both the menu and its backdrop.
		Press("Pause");
		Assert.True(p.pauseMenu.activeSelf && p.bg.activeSelf);
		// Time.time is recorded here so the next three frames can prove that time stands still
		// while paused.
		float paused = Time.time;
		Frames(3);
		Assert.True(pauseManager.IsPaused && Time.time == paused);
		// Mouse movement while paused makes the cursor visible.
		Input.SetAxis("Mouse X", 1f);
		Frames(1);
		Assert.True(mouseManager.manager.showingMouse && Cursor.visible);
		// Opening options from pause hides the pause menu, and closing options brings it back.
		p.doOptions();
		Assert.True(hud.options.optionsMenu.activeSelf);
		Assert.False(p.pauseMenu.activeSelf);
		hud.options.turnOffOptions();
		Assert.True(p.pauseMenu.activeSelf);
		// Resume hides the menu and the backdrop, and one frame later Time.time has moved past its
		// paused value.
		p.doResume();
		Assert.False(p.pauseMenu.activeSelf || p.bg.activeSelf);
		Frames(1);
		Assert.True(Time.time > paused);

		Press("Pause");
		// Going to the main menu from pause makes "menu" the active scene one frame later.
		p.doMenu();
		Frames(1);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	[Fact]
	public void PauseIsRefusedInTheMenuAndWhileFadingAndCancelClosesIt()
	{
		SignIn();
		Hud hud = BuildHud("menu");
		Frames(1);
		Assert.False(hud.pause.pauseButton.activeSelf);
		Press("Pause");
		Assert.False(hud.pause.pauseMenu.activeSelf);

		hud = BuildHud();
		Frames(1);
		// A press during the fade-out is ignored. After the two-second wait the same press opens
		// the menu, and Cancel closes it.
		faderManager.fader.doFadeOut();
		Press("Pause");
		Assert.False(hud.pause.pauseMenu.activeSelf);
		Seconds(2);
		Press("Pause");
		Assert.True(hud.pause.pauseMenu.activeSelf);
		Press("Cancel");
		Assert.False(hud.pause.pauseMenu.activeSelf);
		NoExceptions();
	}

	// ---- Job 6: achievements ----

	static AchievementsManager Achievements { get { return AchievementsManager.Instance; } }

	[Fact]
	public void AchievementTriggersAndCountedAchievementsReachTheSignedInUser()
	{
		IConsoleUser user = SignIn();
		// The onEnter trigger needs a collider marked as a trigger. The onEnable trigger on the
		// next line has no collider, so only being enabled can unlock its achievement.
		var trigger = Make<achievementTrigger>(t => { t.triggerType = achievementTrigger.triggerTypes.onEnter; t.id = achievements.AchievementID.GOOD_TRAINEE; t.gameObject.AddComponent<BoxCollider>().isTrigger = true; });
		Make<achievementTrigger>(t => { t.triggerType = achievementTrigger.triggerTypes.onEnable; t.id = achievements.AchievementID.TRINKET_SCOUT; });
		var player = Make<BoxCollider>(c => c.tag = "Player");
		Assert.False(Achievements.IsUnlocked(user, (int)achievements.AchievementID.GOOD_TRAINEE));
		// SendMessage calls OnTriggerEnter directly with the Player-tagged collider, so no physics
		// step is involved.
		trigger.SendMessage("OnTriggerEnter", player);
		Assert.True(Achievements.IsUnlocked(user, (int)achievements.AchievementID.GOOD_TRAINEE));
		Assert.True(Achievements.IsUnlocked(user, (int)achievements.AchievementID.TRINKET_SCOUT));

		// Each counted achievement pairs a name with an id and a save key. Two Botanist updates
		// give plantsScanned 2 and progress 2, and one Geologist update gives progress 1. Progress
		// alone does not unlock Botanist.
		Make<checkAchievements>(c => c.allAchievements = new[] {
			new checkAchievements.achievement { name = "Botanist", id = achievements.AchievementID.BOTANIST, pref = "plantsScanned" },
			new checkAchievements.achievement { name = "Geologist", id = achievements.AchievementID.GEOLOGIST, pref = "mineralsScanned" } });
		checkAchievements.manager.updateAchievement("Botanist", "plantsScanned");
		checkAchievements.manager.updateAchievement("Botanist", "plantsScanned");
		checkAchievements.manager.updateAchievement("Geologist", "mineralsScanned");
		Assert.Equal(2, saveManager.GetInt("plantsScanned"));
		Assert.Equal(2, Achievements.GetProgress(user, (int)achievements.AchievementID.BOTANIST));
		Assert.Equal(1, Achievements.GetProgress(user, (int)achievements.AchievementID.GEOLOGIST));
		Assert.False(Achievements.IsUnlocked(user, (int)achievements.AchievementID.BOTANIST));

		// A name missing from allAchievements logs an error and throws nothing.
		checkAchievements.manager.updateAchievement("Astronomer", "starsScanned");
		Assert.True(Logged("There is no achievement with the name Astronomer.", LogType.Error));
		NoExceptions();
	}

	[Fact]
	public void OnlyTheLastSuitUpgradeBoughtReportsTheFullSuit()
	{
		IConsoleUser user = SignIn();
		// Armor plating is already owned, and the boots list is empty, so only the two visor
		// upgrades remain. The first purchase leaves FULL_SUIT locked, and the second unlocks it.
		saveManager.SetInt("armorPlating", 1);
		Make<sfxManager>(s => s.gameObject.AddComponent<AudioSource>());
		Make<saveSystem>();
		var catalog = Make<catalogPage>(c =>
		{
			c.gameObject.SetActive(false);
			// One shared Text object fills every text field of the catalog page.
			c.scanTitle = c.scanSpecies = c.scanRarity = c.scanType = c.scanValue = c.suggestedUse = c.pageText = Ui(c.gameObject, "Text").AddComponent<Text>();
			c.scanImage = Ui(c.gameObject, "Image").AddComponent<RawImage>();
			c.leftArrow = Ui(c.gameObject, "Left");
			c.rightArrow = Ui(c.gameObject, "Right");
			c.icons = new catalogPage.scanIcon[0];
			c.scanCards = new scanCard[8];
			for (int i = 0; i < 8; i++)
			{
				scanCard card = c.scanCards[i] = Ui(c.gameObject, "Card" + i).AddComponent<scanCard>();
				card.scanTitle = card.dataType = card.suggestedUse = card.gameObject.AddComponent<Text>();
				card.typeIcon = card.gameObject.AddComponent<Image>();
				card.button = card.gameObject.AddComponent<Button>();
				card.outline = new Image[0];
			}
		});
		GameObject chamber = Make<conversionChamber>().gameObject;
		chamberUI ui = Make<chamberUI>(c =>
		{
			c.gameObject.AddComponent<AudioSource>();
			c.choosePage = Ui(c.gameObject, "Choose"); c.title = Ui(c.gameObject, "Title"); c.close = Ui(c.gameObject, "Close");
			c.upgradePage = Ui(c.gameObject, "Upgrade");
			c.upgradePage.SetActive(false);
			c.bg = c.gameObject.AddComponent<Image>();
			c.uiTitle = c.gameObject.AddComponent<Text>();
			c.playerUI = c.gameObject.AddComponent<Canvas>();
			chamberUpgrade u = c.upgrade = c.upgradePage.AddComponent<chamberUpgrade>();
			u.cUI = c;
			u.typeTitle = u.upgradeTitle = u.upgradeDesc = u.available = u.haveEnough = Ui(u.gameObject, "Text").AddComponent<Text>();
			u.requiredResources = new[] { u.typeTitle, u.typeTitle };
			u.upgradeIcons = new[] { new chamberUpgrade.attributeIcon { iconImage = Ui(u.gameObject, "Icon").AddComponent<Image>() } };
			u.attributeIcons = new chamberUpgrade.chamberIcon[0];
			u.activateButton = Ui(u.gameObject, "Activate");
			u.leftArrow = Ui(u.gameObject, "Left"); u.rightArrow = Ui(u.gameObject, "Right");
			u.resource1Bar = (RectTransform)Ui(u.gameObject, "Bar1").transform;
			u.resource2Bar = (RectTransform)Ui(u.gameObject, "Bar2").transform;
			// Both visor upgrades cost 0 of each resource and need no earlier upgrade.
			u.visorUpgrades = new[] {
				new chamberUpgrade.suitUpgrades { playerPref = "coldResistance", requiredUpgrade = "", resource1Quantity = 0, resource2Quantity = 0 },
				new chamberUpgrade.suitUpgrades { attributeType = "Heat Resistance", playerPref = "heatResistance", requiredUpgrade = "", resource1Quantity = 0, resource2Quantity = 0 } };
			u.armorUpgrades = new[] { new chamberUpgrade.suitUpgrades { playerPref = "armorPlating" } };
			u.bootsUpgrades = new chamberUpgrade.suitUpgrades[0];
		});
		Frames(1);
		catalog.activateCatalog();
		catalog.addScan(new catalogPage.scanInfo { name = "Frost Lily", species = "Flora", dataType = "Cold Resistance", rare = true });
		catalog.addScan(new catalogPage.scanInfo { name = "Ember Moss", species = "Flora", dataType = "Heat Resistance", rare = true });
		// Buy repeats the same steps: open the chamber, pick type 0 and attribute 0, then buy. The
		// asserts show the first call buys cold resistance and the second buys heat resistance.
		void Buy()
		{
			chamberUI.ui.activateChamber(chamber);
			ui.selectedType(0);
			ui.upgrade.clickedAttribute(0);
			ui.upgrade.clickedUpgrade();
		}

		Buy();
		Assert.Equal(1, saveManager.GetInt("coldResistance"));
		Assert.False(Achievements.IsUnlocked(user, (int)achievements.AchievementID.FULL_SUIT));
		Buy();
		Assert.Equal(1, saveManager.GetInt("heatResistance"));
		Assert.True(Achievements.IsUnlocked(user, (int)achievements.AchievementID.FULL_SUIT));
		NoExceptions();
	}

	[Fact]
	public void AnAchievementFiresOnceAndNeedsASignedInUser()
	{
		// No user is signed in yet, and this trigger reacts only on exit.
		var trigger = Make<achievementTrigger>(t => { t.triggerType = achievementTrigger.triggerTypes.onExit; t.id = achievements.AchievementID.EXPERT_DRIVER; });
		var other = Make<BoxCollider>();
		// Entering an exit-only trigger shows nothing.
		trigger.SendMessage("OnTriggerEnter", other);
		Assert.False(Logged("SHOWING ACHIEVEMENT ID"));
		// Exiting with no signed-in user logs an error instead of unlocking.
		trigger.SendMessage("OnTriggerExit", other);
		Assert.True(Logged("Primary user is null!", LogType.Error));

		IConsoleUser user = SignIn();
		// After sign-in, a second exit still leaves EXPERT_DRIVER locked, because the trigger has
		// already fired once.
		trigger.SendMessage("OnTriggerExit", other);
		Assert.False(Achievements.IsUnlocked(user, (int)achievements.AchievementID.EXPERT_DRIVER));
		NoExceptions();
	}

	// ---- Job 7: notifications ----

	[Fact]
	public void NotificationsSlideInOneAfterAnotherAndFadingOnesFadeInAndOut()
	{
		// The manager needs a RectTransform because the test reads its local y to follow the
		// slide.
		var n = Make<notificationManager>(m => { m.gameObject.AddComponent<RectTransform>(); m.notification = Ui(m.gameObject, "Text").AddComponent<Text>(); });
		Frames(1);
		// Four messages are queued, the first two identical, and the fourth passes true as its
		// last argument. Expected text and height at each point: "+5 Xenite" at y -200 after 0.9
		// s, "+2 Crylogen" at 1.6 s, "Mission Updated" at 3.1 s, y 200 at 3.9 s, and y 275 at 6.9
		// s with the same text.
		notificationManager.notify.showNotification("+5 Xenite", 1f);
		notificationManager.notify.showNotification("+5 Xenite", 1f);
		notificationManager.notify.showNotification("+2 Crylogen", 1f);
		notificationManager.notify.showNotification("Mission Updated", 1f, null, true);
		Seconds(0.9f);
		Assert.Equal("+5 Xenite", n.notification.text);
		Assert.Equal(-200f, n.transform.localPosition.y, 0);
		Seconds(0.7f);
		Assert.Equal("+2 Crylogen", n.notification.text);
		Seconds(1.5f);
		Assert.Equal("Mission Updated", n.notification.text);
		Seconds(0.8f);
		Assert.Equal(200f, n.transform.localPosition.y, 0);
		Seconds(3f);
		Assert.Equal("Mission Updated", n.notification.text);
		Assert.Equal(275f, n.transform.localPosition.y, 0);

		var f = Fading();
		Frames(1);
		// After 0.7 s the top text and the line are fully opaque. After another 1.6 s both texts
		// have faded to alpha 0.
		fadingNotification.notify.showNotification("Weapon Acquired", "Puggles", 1f, 0.5f, null);
		Seconds(0.7f);
		Assert.Equal("Puggles", f.bottomText.text);
		Assert.True(f.topText.color.a >= 1f && f.lineColor.color.a >= 1f);
		Seconds(1.6f);
		Assert.True(f.topText.color.a <= 0f && f.bottomText.color.a <= 0f);
		NoExceptions();
	}

	/// <summary>
	/// Builds the fading notification with top and bottom texts and a line whose Image supplies the
	/// line colour.
	/// </summary>
	static fadingNotification Fading()
	{
		return Make<fadingNotification>(m =>
		{
			m.topText = Ui(m.gameObject, "Top").AddComponent<Text>();
			m.bottomText = Ui(m.gameObject, "Bottom").AddComponent<Text>();
			m.line = (RectTransform)Ui(m.gameObject, "Line").transform;
			m.lineColor = m.line.gameObject.AddComponent<Image>();
		});
	}

	[Fact]
	public void AFadingNotificationIsHiddenWhenTimeStops()
	{
		var f = Fading();
		Frames(1);
		f.showNotification("Weapon Acquired", "Puggles", 5f, 0.1f, null);
		Seconds(0.5f);
		Assert.True(f.topText.color.a >= 1f);
		// With the time scale at 0, the notification is hidden within one frame. It stays hidden
		// after time resumes, even past its 5-second duration.
		Time.timeScale = 0f;
		Frames(1);
		Assert.Equal(0f, f.topText.color.a);
		Time.timeScale = 1f;
		Seconds(6f);
		Assert.Equal(0f, f.topText.color.a);
		NoExceptions();
	}
}
