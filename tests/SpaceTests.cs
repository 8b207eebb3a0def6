// Jobs 40-45: starmap, solar system and landing, encounters, space combat, asteroid field, ship state and shops.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Tests of the space side of the game on hand-built scenes. Each test builds the components a
/// scene needs and drives them through public methods, key presses and simulated time. It then
/// checks saved prefs, static state and the name of the active scene.
/// </summary>
public class SpaceTests : GameTest
{
	/// <summary>
	/// Holder for prefab objects, created inactive on first use and shared by every Prefab call
	/// within one test instance.
	/// </summary>
	GameObject prefabs;

	public SpaceTests()
	{
		// These flags are static, so a value left by an earlier test would still be set here;
		// clearing them lets the dialogue and trader calls in each test run from a known state.
		npcDialogue.dialogueActive = false;
		traderUI.usingMenu = false;
		// A fixed seed makes the random rolls in every test repeat from run to run; tests that
		// depend on a particular roll reseed just before it.
		UnityEngine.Random.InitState(2026);
		SignIn();
	}

	static GameObject Go(string name = "go", GameObject parent = null, params Type[] types)
	{
		// The GameObject constructor adds the listed components at creation; a null parent leaves
		// the object at the scene root, and SetParent with false keeps its local position,
		// rotation and scale.
		var go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}
	/// <summary>
	/// Builds a UI element by adding a RectTransform together with the requested component, and
	/// returns that component.
	/// </summary>
	static T Ui<T>(string name = "ui", GameObject parent = null) where T : Component { return Go(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>(); }
	static Text Txt(string name = "text") { return Ui<Text>(name); }
	/// <summary>
	/// Uses the built-in Standard shader, so renderers that read or tint their material get a real
	/// one.
	/// </summary>
	static Material Mat() { return new Material(Shader.Find("Standard")); }
	/// An object kept out of the scene, for Instantiate.
	GameObject Prefab(string name, params Type[] types)
	{
		// Because the holder is inactive, its children never run Awake or Update; their own active
		// flag stays on, so copies made by Instantiate come out live.
		if (!prefabs) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
		return Go(name, prefabs, types);
	}

	/// <summary>
	/// The sound effects manager needs the AudioSource it plays through; both Hud and the shop test
	/// call this.
	/// </summary>
	static void Sfx() { Make<sfxManager>(s => s.gameObject.AddComponent<AudioSource>()); }
	static void Hud()
	{
		Sfx();
		// Fills every text, image and audio field the dialogue box writes to, so the dialogue
		// lines the tests read have somewhere to land.
		Make<npcDialogue>(d => {
			d.gameObject.AddComponent<RectTransform>(); d.gameObject.AddComponent<AudioSource>();
			d.avatar = Ui<RawImage>(); d.name = Txt(); d.text = Txt(); d.checkText = Txt(); d.arrow = Ui<Image>();
		});
		Make<notificationManager>(n => { n.gameObject.AddComponent<RectTransform>(); n.notification = Txt(); });
		Fader();
	}
	/// <summary>
	/// A static fader at speed 1, used by the HUD, the asteroid ship and the upgrade UI.
	/// </summary>
	static faderManager Fader() { return Make<faderManager>(f => { f.gameObject.AddComponent<Image>(); f.makeStatic = true; f.fadeSpeed = 1f; }); }
	/// <summary>
	/// The dialogue singleton's check text holds the line last spoken, which the tests compare word
	/// for word.
	/// </summary>
	static string Said() { return npcDialogue.dialogue.checkText.text; }

	/// The combat scene: the turret room (camera, one laser) in the player's ship, and the spawner of one fighter.
	artilleryRoom Combat(float enemyHealth)
	{
		Make<ControllerVibrationHelper>();
		Make<shipManager>(); Make<chunksManager>(); Hud();
		// One inactive object serves as the particle for impacts, enemy hits and the fighter's
		// explosion.
		GameObject spark = Prefab("spark"), bullet = Prefab("bullet");
		var b = bullet.AddComponent<bulletManager>(); b.impactParticle = spark; b.enemyParticle = spark;
		GameObject fighter = Prefab("Fighter", typeof(CharacterController), typeof(MeshRenderer), typeof(AudioSource));
		// The Enemy tag is copied to spawned fighters, so any lookup of enemies by tag finds them.
		fighter.tag = "Enemy";
		var es = fighter.AddComponent<enemyShip>();
		es.bulletPos = Go("muzzle", fighter).transform; es.bullet = bullet; es.renderer = fighter.GetComponent<MeshRenderer>();
		var eh = fighter.AddComponent<enemyShipHealth>();
		// The fighter starts with the caller's health, and its smoke starts off; the combat test
		// expects the smoke to be on once health has dropped.
		eh.health = enemyHealth; eh.smokeParticle = Go("smoke", fighter); eh.smokeParticle.SetActive(false); eh.explosionParticle = spark;
		// Every room and spawner field is set inside the Hold scope; returning from inside the
		// using block still disposes the scope before the caller gets the room.
		using (EngineHost.Hold())
		{
			// The turret room sits under a PlayerShip parent and carries the collider, audio
			// source and animator its code reads.
			var r = Go("Room", Go("PlayerShip"), typeof(BoxCollider), typeof(AudioSource), typeof(Animator)).AddComponent<artilleryRoom>();
			r.tag = "Player";
			GameObject pivot = Go("pivot", r.gameObject);
			r.roomPivot = pivot.transform; r.turning = r.GetComponent<AudioSource>();
			r.cam = Go("cam", pivot, typeof(Camera), typeof(cameraManager), typeof(combatCamera)).GetComponent<Camera>();
			r.arrowPivot = Go("arrow", null, typeof(RectTransform), typeof(arrowPoint)).GetComponent<RectTransform>();
			r.arrowPivot.gameObject.SetActive(false);
			// There is one muzzle and one Laser weapon; the four pref names are the save keys for
			// that weapon's fire rate, damage, accuracy and cooldown.
			r.bulletPos = new[] { Go("muzzle", pivot).transform };
			r.weaponParent = Go("weapons", pivot).transform;
			r.weapons = new[] { new artilleryRoom.weapon { name = "Laser", gunPivot = Go("laser"), guns = new[] { Go("gun").transform }, bullet = bullet,
				fireRate = 0.2f, damage = 1f, accuracy = 100f, fireratePref = "lRate", damagePref = "lDamage", accuracyPref = "lAccuracy", cooldownPref = "lCool" } };
			r.heatIcon = Go("heat", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			r.shieldBar = Ui<Image>(); r.hullBar = Ui<Image>(); r.reticule = Ui<Image>().rectTransform; r.gunButton = Ui<Image>(); r.dodgeButton = Ui<Image>();
			r.cameraAnimator = Go("camAnim", null, typeof(Animator)).GetComponent<Animator>();
			r.deathParticle = Go(); r.abortButtons = new[] { Go() }; r.m_DodgeTooltip = Go(); r.m_ChangeWeaponTooltip = Go();
			// The spawner points back at the room both as its target and as its room, so spawned
			// fighters aim at the turret room.
			shipSpawner s = r.shipSpawn = Go("Spawner", null, typeof(AudioSource)).AddComponent<shipSpawner>();
			s.enemyTarget = r.transform; s.room = r;
			s.spawnPoints = new[] { Go("spawn").transform };
			// The spawn point is 90 units ahead on z; the combat test expects the fighter to lie
			// between 55 and 120 on z three seconds in.
			s.spawnPoints[0].position = new Vector3(0f, 0f, 90f);
			// The spawner has only this one ship, and its only reward resource is Chunks, which
			// the kill pays out.
			s.ships = new[] { new shipSpawner.ship { shipName = "Fighter", shipObject = fighter } };
			s.rewards = new[] { new shipSpawner.resourceRewards { resourceName = "Chunks" } };
			return r;
		}
	}

	/// The asteroid field's ship, with its shield bar, dodge button and touch stick.
	asteroidShip AsteroidShip()
	{
		// The fader is made first so the ship's fader field can point at it.
		faderManager fader = Fader();
		return Make<asteroidShip>(s => {
			s.tag = "Player";
			s.gameObject.AddComponent<CharacterController>();
			s.yChild = Go("yChild", s.gameObject).transform; s.model = Go("model", s.gameObject).transform;
			s.shieldRect = Ui<Image>().rectTransform; s.dodgeButton = Ui<Image>(); s.m_DodgeTooltip = Go();
			s.startJoy = Ui<Image>().rectTransform; s.endJoy = Ui<Image>().rectTransform;
			s.fader = fader; s.explosionParticle = Prefab("boom");
		});
	}

	/// Loads the starmap scene as the game does, with the drop pod carried over from the planets (inactive there).
	starmapManager LoadStarmap()
	{
		// The pod is static and survives scene loads, so only the first call in a test creates it;
		// later calls reuse it.
		if (podManager.pod == null)
		{
			podManager pod = Make<podManager>(p => p.bottomBar = Go("bottomBar", p.gameObject));
			// DontDestroyOnLoad keeps the pod across the scene loads the tests trigger, which is
			// why later calls find it already set.
			Object.DontDestroyOnLoad(pod);
			pod.gameObject.SetActive(false);
		}
		// Only a load named starmap builds objects; other scene names get nothing from this
		// builder.
		EngineHost.sceneBuilder = name => { if (name == "starmap") Starmap(); };
		SceneManager.LoadScene("starmap");
		// Two frames pass after the load before the static manager is read and returned.
		Frames(2);
		return starmapManager.manager;
	}

	/// The starmap scene: the map with its star grid and solar system, the flight view, the encounters and the trader.
	void Starmap()
	{
		Hud();
		// An empty list of static planets means no story planet replaces a generated one until
		// Story fills the list.
		Make<storyManager>(s => { s.staticPlanets = new storyManager.staticPlanet[0]; s.wallColor = Mat(); s.groundColor = Mat(); });
		Make<saveSystem>(); Make<chunksManager>(); Make<shipManager>(); Make<scenePropsManager>(); Make<propSaveSystem>(); Make<iapShop>();
		var atmos = Make<atmosphereManager>();
		Make<cameraManager>(c => c.gameObject.AddComponent<Camera>());
		Make<chunksSidebar>(c => { c.gameObject.AddComponent<RectTransform>(); c.chunksText = Txt(); });
		Make<starmapController>(c => { c.button = Ui<Button>(); c.arrows = new Image[0]; });
		// This prefab is the icon for each star on the grid; its starmapStar component is wired to
		// its own Button.
		GameObject star = Prefab("star", typeof(RectTransform), typeof(Image), typeof(Button));
		star.AddComponent<starmapStar>().button = star.GetComponent<Button>();
		GameObject button = Prefab("planetButton", typeof(RectTransform), typeof(Button));
		button.AddComponent<planetButton>();
		Go("icon", button, typeof(RectTransform));
		// The ring prefab holds a planet and a station, each with a material and its own button
		// prefab. Rings finds the solar system's planets as clones of it under the solar system
		// object.
		GameObject ring = Prefab("ring");
		var rp = ring.AddComponent<planetManager>();
		rp.planet = Go("planet", ring, typeof(MeshRenderer), typeof(SphereCollider)); rp.planet.GetComponent<MeshRenderer>().sharedMaterial = Mat();
		rp.station = Go("station", ring, typeof(MeshRenderer)); rp.station.GetComponent<MeshRenderer>().sharedMaterial = Mat();
		rp.planetButton = button;
		using (EngineHost.Hold())
		{
			// The starmap root also carries the name generator and screen scaler components that
			// the map and the solar system read.
			var m = Go("Starmap", null, typeof(RectTransform), typeof(AudioSource), typeof(nameGenerator), typeof(CanvasScaler), typeof(ipadStarmapScaler)).AddComponent<starmapManager>();
			GameObject g = m.gameObject;
			m.starMap = Go("starMap", g); m.solarSystem = Go("solarSystem", g); m.cameraPos = Go("cameraPos", g); m.cam = Go("cam", g, typeof(Camera)).GetComponent<Camera>();
			m.starIcon = star; m.switchButtonText = Txt(); m.switchButton = Go(); m.flightButton = Go(); m.menuButton = Go();
			m.shipInfoButton = Go(); m.dashboardButton = Go(); m.messagesButton = Go(); m.topUI = Go(); m.dashboardUI = Go();
			m.upArrow = Go(); m.downArrow = Go(); m.leftArrow = Go(); m.rightArrow = Go();
			m.sun = Go("sun", g, typeof(MeshRenderer)).AddComponent<sunManager>(); m.sun.GetComponent<MeshRenderer>().sharedMaterial = Mat();
			GameObject grid = Go("grid", m.starMap, typeof(RectTransform));
			m.starParent = Go("stars", grid, typeof(RectTransform)).transform;
			m.m_PlayerPosition = Go("you", grid, typeof(RectTransform), typeof(Image)).AddComponent<starmapStar>();
			m.selected = Ui<Image>("selected", grid).rectTransform;
			m.systemName = Txt(); m.fuelCost = Txt(); m.seedText = Txt(); m.lowFuelWarning = Txt();
			m.goButton = Go(); m.landGoButton = Go(); m.ludStars = Go(); m.warpStars = Go("warp", g, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			// The sun's colour is taken from these three.
			m.sunColors = new[] { Color.red, Color.green, Color.white };
			m.waypointLine = Ui<Image>("line", grid);
			// The map draws two quest lines and one location line on the grid.
			m.questLines = new[] { Ui<Image>("q", grid), Ui<Image>("q", grid) };
			m.locationLines = new[] { Ui<Image>("l", grid) };
			m.checkpointYesButton = Go(); m.checkpointNoButton = Go(); m.lowFuelHint = Go();
			flightPlanetsManager f = m.flightPlanet = Go("flight", g).AddComponent<flightPlanetsManager>();
			// The flight view has three slots each for planets, stations and labels; the loop
			// fills each slot with an orbit that holds a planet trigger and a station trigger.
			f.planets = new flightPlanetTrigger[3]; f.stations = new flightPlanetTrigger[3]; f.planetLabels = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject orbit = Go("orbit", f.gameObject);
				f.planets[i] = Go("planet", orbit).AddComponent<flightPlanetTrigger>(); f.stations[i] = Go("station", orbit).AddComponent<flightPlanetTrigger>(); f.planetLabels[i] = Txt();
			}
			solarsystemManager so = m.solarS = Go("solar", m.solarSystem, typeof(AudioSource)).AddComponent<solarsystemManager>();
			// The solar system shares the map's camera, name generator, atmosphere manager and
			// flight view, and it draws its planets from the ring prefab.
			so.ring = ring; so.sun = Go("solarSun"); so.cam = m.cam; so.starM = m; so.nameGen = g.GetComponent<nameGenerator>(); so.atmos = atmos; so.flightPlanet = f;
			so.landGoButton = m.landGoButton; so.okUnlockButton = Go();
			so.planetNameText = Txt(); so.tempText = Txt(); so.atmosphereText = Txt(); so.seedText = Txt(); so.conditionText = Txt();

			GameObject e = Go("Encounters");
			var em = e.AddComponent<encounterManager>();
			var hm = e.AddComponent<hostileManager>();
			em.starmap = m; hm.starmap = m; em.yesButton = Go(); em.noButton = Go();
			// There are three warp encounters, in index order Cache, Arms and Tanker; the warp
			// test picks them by debugWarp. The Tanker's choice type rewards No with fuel and
			// punishes Yes by draining it.
			em.warpEncounters = new[] {
				new encounterManager.encounter { name = "Cache", encounterText = "A chunk cache.", positiveText = "Got it.", positiveReward = encounterManager.reward.addChunks },
				new encounterManager.encounter { name = "Arms", encounterText = "An arms drone.", positiveText = "Loaded.", positiveReward = encounterManager.reward.refillAllAmmo },
				new encounterManager.encounter { name = "Tanker", encounterText = "A tanker. Accept?", positiveText = "Filled.", negativeText = "Drained!",
					choiceType = encounterManager.choice.yesNegativeNoPositive, positiveReward = encounterManager.reward.addFuel, negativeReward = encounterManager.punish.loseFuel } };
			em.planetEncounters = new encounterManager.encounter[0];
			em.resources = new[] { new encounterManager.resource { resourceName = "Xenite" } };
			em.visualManager = Go("visuals").AddComponent<encounterVisuals>();
			em.visualManager.encounterParent = Go().transform; em.visualManager.visualObjects = new[] { Go() };
			// The only bargain resource is Xenite, counted by the xeniteQuantity pref that the
			// hostile tests set beforehand.
			hm.resources = new[] { new hostileManager.bargainResource { resourceName = "Xenite", quantityPref = "xeniteQuantity" } };
			hm.retreatButton = Go(); hm.bargainButton = Go(); hm.attackButton = Go(); hm.bargainYesButton = Go(); hm.bargainNoButton = Go(); hm.tradeYesButton = Go(); hm.tradeNoButton = Go();
			hm.abandonNo = Txt(); hm.abandonYes = Txt(); hm.bargainNoText = Txt();
			hm.explosionPos = Go().transform; hm.explosionParticle = Prefab("explosion"); hm.tradeShip = Go().transform;
			hm.enemyShips = Go("enemyShips").AddComponent<starmapEnemyShips>();
			// There are three enemy ship objects; the saved encounterType picks which one is
			// shown.
			hm.enemyShips.ships = new[] { Go(), Go(), Go() };
			traderUI t = hm.trade = Go("Trader").AddComponent<traderUI>();
			t.refuelCostText = Txt(); t.repairCostText = Txt(); t.bg = Go(); t.choosePage = Go(); t.title = Go(); t.close = Go(); t.sell = Go(); t.buy = Go();
			t.starmapObjects = new[] { Go() }; t.hManager = hm;
			// The repair and refuel component writes its costs into the same texts the trader
			// shows.
			t.rr = t.gameObject.AddComponent<repairRefuel>(); t.rr.refuelCostText = t.refuelCostText; t.rr.repairCostText = t.repairCostText;
		}
	}

	/// The starmap opened on the dashboard, which shows the ship's solar system.
	starmapManager SolarSystem()
	{
		// Waits 1.5 s on each side of the switch, so the map has started before the dashboard
		// opens and the solar system is drawn before it is returned.
		starmapManager m = LoadStarmap();
		Seconds(1.5f);
		m.doDashboardView();
		Seconds(1.5f);
		return m;
	}
	/// <summary>
	/// Finds the planets as the planetManager clones of the ring prefab under the solar system.
	/// </summary>
	static planetManager[] Rings(starmapManager m) { return m.solarS.GetComponentsInChildren<planetManager>(); }
	/// <summary>
	/// Button objects are looked up by name; First throws if no such button exists.
	/// </summary>
	static void Click(string button) { Object.FindObjectsOfType<planetButton>().First(b => b.gameObject.name == button).GetComponent<Button>().onClick.Invoke(); }
	/// Makes the story's planets of the given generated planets, then draws the system again.
	static planetManager[] Story(starmapManager m, params (int ring, int step, float temp, string name)[] planets)
	{
		planetManager[] rings = Rings(m);
		storyManager.story.staticPlanets = planets.Select(p => new storyManager.staticPlanet { storyId = p.step, seedReplacement = rings[p.ring].getPlanetSeed(),
			planetName = p.name, sceneName = "chapter1", planetTemp = p.temp, systemLocation = new starmapManager.IntVector2 { x = 4999, y = 4999 } }).ToArray();
		storyManager.story.applySavedStoryId();
		// Switching away and back, with frames in between, redraws the system with the new static
		// planets; the rings are fetched again because the old ones may have been replaced.
		m.toggleDashboardView();
		Frames(2);
		m.toggleDashboardView();
		Frames(3);
		return Rings(m);
	}
	/// <summary>
	/// Finds a drawn star by its map position; First throws if no star there is shown.
	/// </summary>
	static starmapStar Star(starmapManager m, int x, int y) { return m.starParent.GetComponentsInChildren<starmapStar>().First(s => s.getMapPos().x == x && s.getMapPos().y == y); }

	// ---- Job 40: starmap ----

	[Fact]
	public void StarmapBrowsesTravelsForFuelAndSavesThePositionAndRoute()
	{
		// With a max fuel level of 4 and 200 fuel, a one-star hop is affordable.
		saveManager.SetInt("shipMaxFuel", 4);
		saveManager.SetFloat("shipFuel", 200f);
		starmapManager m = SolarSystem();
		Assert.True(m.solarSystem.activeSelf);
		m.toggleDashboardView();
		Frames(2);
		Assert.True(m.starMap.activeSelf);
		// The grid is expected to draw 40 stars, and the cost text reads "You are here." for the
		// ship's own star.
		Assert.Equal(40, m.starParent.childCount);
		Assert.Equal("You are here.", m.fuelCost.text);

		// Half a second of D scrolls the grid so that its rightmost star sits at x 5003.
		PressKey(KeyCode.D);
		Seconds(0.5f);
		Assert.Equal(5003, m.starParent.GetComponentsInChildren<starmapStar>().Max(s => s.getMapPos().x));
		// The first click only selects the star, showing the Go button and the fuel cost.
		Star(m, 5000, 4999).clickedOnStar();
		Frames(2);
		Assert.True(m.goButton.activeSelf);
		// Strips "Fuel cost: " and the trailing % to leave the number.
		float percent = float.Parse(m.fuelCost.text.Replace("Fuel cost: ", "").TrimEnd('%'));
		// A second click on the selected star makes the trip.
		Star(m, 5000, 4999).clickedOnStar();
		Frames(2);
		// Fuel is expected to fall by twice the shown percentage, within 1.5; a shown 10% would
		// leave about 180.
		Assert.Equal(200.0 - percent * 2.0, shipManager.fuel, 1.5);
		Assert.Equal(5000, saveManager.GetInt("mapPosX"));
		Assert.Equal(4999, saveManager.GetInt("mapPosY"));

		// After reloading the scene, the ship's position and the route just flown come back. The
		// first waypoint runs from (4999, 4999) to (5000, 4999), and its line is drawn.
		SceneManager.LoadScene("starmap");
		Frames(2);
		Assert.Equal(5000, starmapManager.shipPos.x);
		starmapManager.waypoint route = starmapManager.oldPath[0];
		Assert.Equal((4999, 4999, 5000, 4999), (route.start.x, route.start.y, route.end.x, route.end.y));
		Assert.NotNull(route.line);
		NoExceptions();
	}

	// ---- Job 41: solar system and landing ----

	[Fact]
	public void SolarSystemShowsPlanetInfoGatesTheStoryUntilUnlockedAndLands()
	{
		// Story step 3 is the current one, so a story planet with id 3 is the mission planet.
		saveManager.SetInt("storyId", 3);
		starmapManager m = SolarSystem();
		planetManager[] rings = Rings(m);
		// The system is expected to have between one and three planets.
		Assert.InRange(rings.Length, 1, 3);
		Frames(3);
		// A planet's button object is named after the planet with "Button" appended.
		Click(rings[0].getPlanetName() + "Button");
		Assert.Equal(rings[0].getPlanetName(), m.solarS.planetNameText.text);
		// The atmosphere text rounds the density to a whole number.
		Assert.Equal("Atmosphere: " + rings[0].getPlanetDensity().ToString("0") + "%", m.solarS.atmosphereText.text);
		Assert.True(m.landGoButton.activeSelf);

		// Ring 0 becomes "Aven" at 500 degrees; with no heat resistance that is "Too hot!". The
		// later test gets "Safe to land" at 700 with resistance 1.
		Story(m, (0, 3, 500f, "Aven"));
		Click("AvenButton");
		Assert.Equal("Aven", m.solarS.planetNameText.text);
		Assert.Equal("Temperature: 500°", m.solarS.tempText.text);
		Assert.Equal("Too hot!", m.solarS.conditionText.text);
		Assert.Equal("Mission Location", m.solarS.seedText.text);
		Frames(1);
		// A second click on the story planet, a frame after the first, brings up the unlock prompt
		// in the dialogue instead of landing.
		Click("AvenButton");
		Assert.Contains("unlock the full story", Said());
		Seconds(1.1f);
		// Pressing OK on the prompt logs a shop offer; nothing is unlocked and no current planet
		// is saved.
		m.solarS.pressedOk();
		Seconds(1f);
		Assert.True(Logged("iapShop: offer"));
		Assert.Equal(0, saveManager.GetInt("aStoryUnlocked"));
		Assert.False(saveManager.HasKey("currentPlanetName"));

		// With the unlock pref set, loadPlanet saves the planet's name and temperature and the
		// story scene, and after the waits the flight reaches planetApproach.
		saveManager.SetInt("aStoryUnlocked", 1);
		m.solarS.loadPlanet();
		Assert.Equal("Aven", saveManager.GetString("currentPlanetName"));
		Assert.Equal(500f, saveManager.GetFloat("currentPlanetTemp"));
		Assert.Equal("chapter1", storyManager.planetScene);
		Seconds(6f);
		UnityEngine.Random.InitState(1); // the dice of the random encounter on the way down: none
		Seconds(3f);
		Assert.Equal("planetApproach", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	// ---- Job 42: encounters ----

	[Fact]
	public void HostileTraderAsteroidAndDerelictEncountersLeadToTheirScenes()
	{
		// Thirty Xenite gives the hostile ship something to ask for.
		saveManager.SetInt("xeniteQuantity", 30);
		LoadStarmap();
		hostileManager h = hostileManager.manager;
		h.doHostileSetup();
		// The saved encounterType picks which of the three ship objects is shown.
		Assert.True(h.enemyShips.ships[saveManager.GetInt("encounterType")].activeSelf);
		Assert.Equal("Found a hostile ship incoming. What do you want to do?", Said());
		Seconds(1.1f);
		Assert.True(h.bargainButton.activeSelf);
		h.choseBargain();
		Seconds(1.6f);
		// The third word of "They want N Xenite..." is the amount; "They want 12 Xenite" would
		// leave 18 of the 30.
		int asked = int.Parse(Said().Split(' ')[2]);
		Assert.Equal("They want " + asked + " Xenite. Trade for your safety?", Said());
		h.choseYesBargain();
		Assert.Equal(30 - asked, saveManager.GetInt("xeniteQuantity"));
		Assert.Equal("-" + asked + " Xenite", notificationManager.notify.notification.text);
		Seconds(3.5f);
		Assert.Equal("planetApproach", SceneManager.GetActiveScene().name);

		LoadStarmap();
		hostileManager.manager.doHostileSetup();
		Seconds(1.1f);
		// Choosing to fight leads to the combat scene.
		hostileManager.manager.choseFight();
		Seconds(1.5f);
		Assert.Equal("combat", SceneManager.GetActiveScene().name);

		LoadStarmap();
		h = hostileManager.manager;
		// Accepting the trade opens the trading menu, which shows a refuel cost; closing it
		// continues to planetApproach.
		h.doTradeSetup();
		Assert.Equal("A trading ship approaches. Would you like to trade?", Said());
		Seconds(1.1f);
		h.choseTradeYes();
		Seconds(2.1f);
		Assert.True(traderUI.usingMenu && h.trade.choosePage.activeSelf);
		Assert.StartsWith("Cost: ", h.trade.refuelCostText.text);
		h.trade.closeTradingMenu(true);
		Seconds(2f);
		Assert.Equal("planetApproach", SceneManager.GetActiveScene().name);

		LoadStarmap();
		hostileManager.manager.doAsteroidFieldSetup();
		Seconds(4f);
		Assert.Equal("asteroidField", SceneManager.GetActiveScene().name);

		LoadStarmap();
		h = hostileManager.manager;
		// The derelict encounter reuses choseTradeYes as its yes choice, and that leads to
		// genSpace.
		h.doAbandonedSetup();
		Seconds(1.1f);
		Assert.Equal("Let's go!", h.abandonYes.text);
		h.choseTradeYes();
		Seconds(2.5f);
		Assert.Equal("genSpace", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	[Fact]
	public void WarpEncountersGiveChunksAmmoAndFuelOrTakeTheFuel()
	{
		// Starting with 40 fuel makes the Tanker's fill to the maximum visible.
		saveManager.SetFloat("shipFuel", 40f);
		starmapManager m = LoadStarmap();
		encounterManager e = encounterManager.manager;
		// debugWarp indexes warpEncounters, so 0 picks the chunk cache.
		e.debugWarp = 0;
		e.doRandomWarpEncounter();
		Seconds(5f);
		// The cache pays between 10 and 80 chunks, and the notification shows the exact amount.
		Assert.InRange(chunksManager.chunks, 10, 80);
		Assert.Equal("+" + chunksManager.chunks + " Chunks", notificationManager.notify.notification.text);
		// Once the encounter is over, the solar system view is showing again.
		Seconds(7f);
		Assert.True(m.solarSystem.activeSelf);

		e.debugWarp = 1;
		e.doRandomWarpEncounter();
		Seconds(5f);
		// The arms drone sets both laser and missile ammo to 1000.
		Assert.Equal(1000, saveManager.GetInt("laserQuantity"));
		Assert.Equal(1000, saveManager.GetInt("missileQuantity"));

		e.debugWarp = 2;
		e.doRandomWarpEncounter();
		Seconds(4.1f);
		Assert.True(e.noButton.activeSelf);
		// On the Tanker, No is the rewarding choice, so fuel fills to the maximum.
		e.choseNo();
		Seconds(1f);
		Assert.Equal(shipManager.fuelMax, shipManager.fuel);
		Seconds(6f);
		// debugWarp is still 2, so the Tanker comes again; this time Yes drains the fuel below 1.
		e.doRandomWarpEncounter();
		Seconds(4.1f);
		e.choseYes();
		Seconds(1f);
		Assert.Equal("Lost all fuel.", notificationManager.notify.notification.text);
		Assert.True(shipManager.fuel < 1f);
		NoExceptions();
	}

	// ---- Job 43: space combat ----

	[Fact]
	public void CombatFiresAtTheFighterAndItsDeathPaysAndFliesOnToThePlanet()
	{
		// The fighter starts with 10 health against the laser's 1 damage every 0.2 s.
		artilleryRoom room = Combat(10f);
		Seconds(3f);
		enemyShip fighter = Object.FindObjectOfType<enemyShip>();
		Assert.InRange(fighter.transform.position.z, 55f, 120f);
		Assert.Contains("Hostile Fighter approaching!", npcDialogue.dialogue.text.text);

		// Holding fire for 1.5 s is expected to leave the fighter at 3 health, so seven shots hit,
		// and its smoke is on.
		room.OnShootDown();
		Seconds(1.5f);
		room.OnShootUp();
		Seconds(1.5f);
		var health = fighter.GetComponent<enemyShipHealth>();
		Assert.Equal(3f, health.health);
		Assert.True(health.smokeParticle.activeSelf);

		UnityEngine.Random.InitState(4); // the dice of the reward: 14 x 5 chunks
		// Five more damage destroys it; a destroyed Unity object compares false.
		fighter.SendMessage("gotHit", 5f);
		Frames(1);
		Assert.False(fighter);
		Assert.Equal(70, chunksManager.chunks);
		Seconds(6f);
		// The kill raises combatDifficulty to 1, and the flight goes on to planetApproach.
		Assert.Equal(1, saveManager.GetInt("combatDifficulty"));
		Assert.Equal("planetApproach", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	// ---- Job 44: asteroid field ----

	[Fact]
	public void AsteroidFieldSpawnsRocksThatHurtRingsThatHealAndEndsOnTheStarmap()
	{
		// Hull 6 is below the full 10, so the ring's hull gain can be seen.
		saveManager.SetFloat("hullHealth", 6f);
		Make<shipManager>();
		asteroidShip ship = AsteroidShip();
		GameObject rock = Prefab("rock", typeof(SphereCollider), typeof(Rigidbody), typeof(MeshRenderer));
		rock.GetComponent<MeshRenderer>().sharedMaterial = Mat();
		rock.AddComponent<asteroid>().explodeParticle = Prefab("dust");
		GameObject ring = Prefab("ring", typeof(SphereCollider), typeof(Rigidbody));
		ring.AddComponent<asteroidHealthRing>();
		// The field sits 200 units ahead, spawns every 6 s and rolls a 40% chance of a health
		// ring.
		var field = Make<asteroidSpawner>(a => {
			a.transform.position = new Vector3(0f, 0f, 200f);
			a.asteroids = new[] { rock }; a.asteroidParent = Go("rocks").transform; a.healthRing = ring; a.healthRingChance = 40f; a.spawnTime = 6f; a.playerShip = ship;
		});
		Seconds(3f);
		asteroid[] rocks = field.asteroidParent.GetComponentsInChildren<asteroid>();
		asteroidHealthRing[] rings = Object.FindObjectsOfType<asteroidHealthRing>();
		// The parent holds 100 children. Component lookups skip inactive objects, so at most six
		// rocks and rings are active three seconds in.
		Assert.Equal(100, field.asteroidParent.childCount);
		Assert.True(rocks.Length > 0 && rings.Length > 0 && rocks.Length + rings.Length <= 6);
		Assert.NotEqual(Vector3.zero, rings[0].GetComponent<Rigidbody>().velocity);

		// A rock striking the ship turns itself off and takes the shield from 10 to 4.
		rocks[0].SendMessage("OnCollisionEnter", new Collision(ship.GetComponent<Collider>()));
		Assert.False(rocks[0].gameObject.activeSelf);
		Assert.Equal(4f, shipManager.shieldHealth);
		// The ring is destroyed on contact, refills the shield to 10 and raises the hull from 6 to
		// 7.
		rings[0].SendMessage("OnTriggerEnter", ship.GetComponent<Collider>());
		Frames(1);
		Assert.False(rings[0]);
		Assert.Equal(10f, shipManager.shieldHealth);
		Assert.Equal(7f, shipManager.hullHealth);
		// After eight more seconds the field ends and the starmap loads.
		Seconds(8f);
		Assert.Equal("starmap", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	// ---- Job 45: ship state, shops and repairs ----

	[Fact]
	public void ShipStateIsLoadedSavedRepairedRefuelledAndUpgradedForChunks()
	{
		// A max fuel level of 2 gives a fuel maximum of 150, so 50 fuel is 100 short.
		saveManager.SetInt("shipMaxFuel", 2);
		saveManager.SetFloat("shipFuel", 50f);
		saveManager.SetFloat("hullHealth", 4f);
		saveManager.SetInt("chunks", 100);
		saveManager.SetInt("xeniteQuantity", 4);
		Sfx();
		Make<chunksManager>();
		Make<shipManager>();
		Assert.Equal(150f, shipManager.fuelMax);
		var rr = Make<repairRefuel>(r => { r.refuelCostText = Txt(); r.repairCostText = Txt(); });
		// Refuelling the missing 100 costs 50 chunks; repairing hull 4 is expected to cost more
		// than the 100 chunks on hand.
		rr.calculateCosts();
		Assert.Equal("Cost: 50 chunks", rr.refuelCostText.text);
		Assert.Equal("Not enough chunks!", rr.repairCostText.text);
		// The repair is refused and leaves hull at 4; the refuel saves 150 fuel and leaves 50
		// chunks.
		rr.doHullRepair();
		Assert.Equal(4f, shipManager.hullHealth);
		rr.doRefuel();
		Frames(2);
		Assert.Equal(150f, saveManager.GetFloat("shipFuel"));
		Assert.Equal(50, saveManager.GetInt("chunks"));

		var sell = Make<sellResources>(s => {
			s.leftArrow = Go(); s.rightArrow = Go(); s.resourceDescription = Txt(); s.valueText = Txt();
			s.resources = new[] { new sellResources.resource { name = "Iron", baseValue = 3, model = Go() }, new sellResources.resource { name = "Xenite", baseValue = 100, model = Go() } };
		});
		// The sell page opens on Xenite, showing 1 of the 4 held.
		Assert.Equal("Xenite - 1/4", sell.resourceDescription.text);
		// All four Xenite are sold. After that the repair goes through, saving hull 10 and leaving
		// 150 chunks after the sale and the repair.
		sell.maximizeSellCount();
		sell.completeTransaction();
		Assert.Equal(0, saveManager.GetInt("xeniteQuantity"));
		rr.doHullRepair();
		Frames(2);
		Assert.Equal(10f, saveManager.GetFloat("hullHealth"));
		Assert.Equal(150, saveManager.GetInt("chunks"));

		var shop = Make<upgradeShip>(u => {
			u.shipPartTitle = Txt(); u.leftArrow = Go(); u.rightArrow = Go(); u.available = Txt(); u.upgradeNameText = Txt(); u.requiredTitle = Txt(); u.costText = Txt();
			u.upgradeButton = Go(); u.backButton = Ui<Button>(); u.leftArrowButton = Ui<Button>(); u.rightArrowButton = Ui<Button>();
			u.upgradeSlots = new[] { new upgradeShip.slot { upgradeSlot = Ui<Image>() }, new upgradeShip.slot { upgradeSlot = Ui<Image>() } };
			u.shipUpgrades = new[] { new upgradeShip.shipUpgrade { shipPartName = "Hull", unlockPref = "", upgrades = new[] {
				new upgradeShip.upgrade { upgradeName = "Hull Health", upgradePref = "hullMaxHealth", upgradeLimit = 1, chunkCost = 100 },
				new upgradeShip.upgrade { upgradeName = "Hull Defense", upgradePref = "hullDefense", upgradeLimit = 5, chunkCost = 150 } } } };
		});
		Assert.Equal("Hull", shop.shipPartTitle.text);
		// Hull Health costs 100; buying it saves level 1, leaves 50 chunks and raises the saved
		// hull to 12.
		shop.selectedUpgrade(0);
		Assert.Equal("Cost: 100 chunks", shop.costText.text);
		shop.confirmUpgrade();
		Frames(2);
		Assert.Equal(1, saveManager.GetInt("hullMaxHealth"));
		Assert.Equal(50, saveManager.GetInt("chunks"));
		Assert.Equal(12f, saveManager.GetFloat("hullHealth"));
		// With Hull Health at its limit of 1, slot 0 now shows a 150 cost, and the button is
		// hidden because 50 chunks cannot pay it.
		shop.selectedUpgrade(0);
		Assert.Equal("Cost: 150 chunks", shop.costText.text);
		Assert.False(shop.upgradeButton.activeSelf);
		NoExceptions();
	}

	// ---- The rules these jobs rest on ----

	[Fact]
	public void StarmapRefusesATripBeyondTheFuelShowsTheHintOnceAndStartsAtTheSavedStar()
	{
		// The ship starts at (4990, 5003) with only 30 fuel.
		saveManager.SetFloat("shipFuel", 30f);
		saveManager.SetInt("mapPosX", 4990);
		saveManager.SetInt("mapPosY", 5003);
		starmapManager m = SolarSystem();
		m.toggleDashboardView();
		Frames(2);
		Assert.Equal(4990, starmapManager.shipPos.x);
		// The saved star takes the current-star colour, and a star two rows down and four columns
		// left cannot be clicked.
		Assert.Equal(m.currentStarColor, Star(m, 4990, 5003).GetComponent<Image>().color);
		Assert.False(Star(m, 4986, 5001).button.interactable);
		// One click selects (4992, 5003) and the next tries the trip.
		Star(m, 4992, 5003).clickedOnStar();
		Frames(2);
		Star(m, 4992, 5003).clickedOnStar();
		Frames(2);
		// The trip is refused: the Go button stays hidden, the hint shows, lowFuelHint is saved as
		// 1, and both position and fuel stay as they were.
		Assert.Equal("Not enough fuel!", m.fuelCost.text);
		Assert.False(m.goButton.activeSelf);
		Assert.True(m.lowFuelHint.activeSelf);
		Assert.Equal(1, saveManager.GetInt("lowFuelHint"));
		Assert.Equal(4990, saveManager.GetInt("mapPosX"));
		Assert.InRange(shipManager.fuel, 30f, 31f);
		// With the hint hidden by hand, another low-fuel click leaves it hidden, so it is expected
		// to show only once.
		m.lowFuelHint.SetActive(false);
		Star(m, 4990, 5001).clickedOnStar();
		Frames(2);
		Assert.False(m.lowFuelHint.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void LandingAdviceFollowsTemperatureAndResistanceLaterStoryPlanetsHaveNoDataAndStationsLand()
	{
		// A heat resistance of 1 changes the landing advice for hot planets.
		saveManager.SetInt("storyId", 3);
		saveManager.SetInt("heatResistance", 1);
		starmapManager m = SolarSystem();
		// Aven, story step 3 at 700 degrees, is safe with the resistance; Kepler, step 5, lies
		// beyond the current step 3.
		Story(m, (0, 3, 700f, "Aven"), (1, 5, -300f, "Kepler"));
		Click("AvenButton");
		Assert.Equal("Safe to land", m.solarS.conditionText.text);
		// The frames between clicks let the first selection settle before the next planet is
		// picked.
		Frames(15);
		Click("KeplerButton");
		Assert.Equal("No Landing Data", m.solarS.conditionText.text);
		Assert.False(m.landGoButton.activeSelf);
		// loadPlanet on a planet with no landing data saves nothing.
		m.solarS.loadPlanet();
		Assert.False(saveManager.HasKey("currentPlanetName"));
		m.solarS.pressedOk();
		Seconds(1f);

		// A station's name ends in " Station" and it can be landed on; landing saves temperature
		// 72 and a negative seed, and the flight reaches stationApproach.
		Click("StationButton");
		Assert.EndsWith(" Station", m.solarS.planetNameText.text);
		Assert.True(m.landGoButton.activeSelf);
		m.solarS.loadPlanet();
		Assert.Equal(72f, saveManager.GetFloat("currentPlanetTemp"));
		Assert.True(saveManager.GetInt("currentPlanetSeed") < 0);
		Seconds(8f);
		Assert.Equal("stationApproach", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	[Fact]
	public void BargainNeedsTheResourceAndFleeingCostsHullLessTheDefenseOrTheShip()
	{
		// Two Xenite is too few to pay, and a hull defense of 4 cuts flee damage.
		saveManager.SetInt("xeniteQuantity", 2);
		saveManager.SetInt("hullDefense", 4);
		LoadStarmap();
		hostileManager h = hostileManager.manager;
		h.doHostileSetup();
		Seconds(1.1f);
		h.choseBargain();
		Seconds(1.6f);
		// Without enough to pay, the yes button stays hidden and the no choice reads "Okay.";
		// after it the retreat option appears and the Xenite is kept.
		Assert.EndsWith("You don't have enough to bargain.", Said());
		Assert.False(h.bargainYesButton.activeSelf);
		Assert.Equal("Okay.", h.bargainNoText.text);
		h.choseNoBargain();
		Seconds(2f);
		Assert.True(h.retreatButton.activeSelf);
		Assert.Equal(2, saveManager.GetInt("xeniteQuantity"));

		UnityEngine.Random.InitState(3); // the dice: 3.15 damage, not unharmed
		h.choseFlee();
		Seconds(2.1f);
		// Defense 4 scales damage by 0.7: 10 - 3.154 × 0.7 ≈ 7.79 hull.
		Assert.Equal(10f - 3.154f * 0.7f, shipManager.hullHealth, 2);
		Seconds(4.5f);
		Assert.Equal("planetApproach", SceneManager.GetActiveScene().name);

		// With hull 2 and the same roll, the damage empties the hull, the saved hull becomes 0 and
		// the game goes to the death scene.
		saveManager.SetFloat("hullHealth", 2f);
		LoadStarmap();
		hostileManager.manager.doHostileSetup();
		Seconds(1.1f);
		UnityEngine.Random.InitState(3);
		hostileManager.manager.choseFlee();
		Seconds(6.5f);
		Assert.Equal(0f, saveManager.GetFloat("hullHealth"));
		Assert.Equal("death", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	[Fact]
	public void CombatHitsEmptyTheShieldFirstDodgesAreSparedAndAnEmptyHullDies()
	{
		// Defense 2 and an enemy with 4 health; the hull numbers below use defense 2.
		saveManager.SetInt("hullDefense", 2);
		artilleryRoom room = Combat(4f);
		GameObject shot = Prefab("shot");
		shot.AddComponent<bulletManager>().impactParticle = Prefab("flash");
		// The turret sits 30 units ahead and opens fire after 0.5 s with accuracy 0; within 1.5 s
		// the shield is expected to drop below 10.
		gunGimbal turret = Make<gunGimbal>(g => {
			g.gameObject.AddComponent<MeshRenderer>(); g.gameObject.AddComponent<AudioSource>();
			g.transform.position = new Vector3(0f, 0f, 30f); g.bullet = shot; g.startCounter = 0.5f; g.health = 3f; g.idleTime = 0f; g.accuracy = 0f;
		});
		Seconds(1.5f);
		Assert.True(shipManager.shieldHealth < 10f);
		// A hit of 3, equal to the turret's health, destroys it.
		turret.SendMessage("gotHit", 3f);
		Frames(1);
		Assert.False(turret);

		// A hit of 20 empties the full 10 shield without passing the excess on to the hull.
		room.SendMessage("gotHit", 20f);
		Assert.Equal((0f, 10f), (shipManager.shieldHealth, shipManager.hullHealth));
		// Defense 2 scales damage by 0.85: 5 × 0.85 = 4.25, leaving 5.75.
		room.SendMessage("gotHit", 5f);
		Assert.Equal(10f - 5f * 0.85f, shipManager.hullHealth, 3);
		// A hit taken during a dodge does no damage.
		room.doDodge();
		room.SendMessage("gotHit", 5f);
		Assert.Equal(10f - 5f * 0.85f, shipManager.hullHealth, 3);
		// After 2.5 s the dodge has ended, so a hit of 20 empties the hull and the death scene
		// follows.
		Seconds(2.5f);
		room.SendMessage("gotHit", 20f);
		Assert.Equal(0f, shipManager.hullHealth);
		Seconds(1.5f);
		Assert.Equal("death", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	[Fact]
	public void AsteroidRollDodgesHitsAndAnEmptyHullEndsTheStoryRunInDeath()
	{
		saveManager.SetFloat("hullHealth", 2f);
		Make<shipManager>();
		asteroidShip ship = AsteroidShip();
		// storyScene makes a death here save the asteroidFieldStory checkpoint.
		ship.storyScene = true;
		Frames(2);
		// Rolling disables the dodge button, and a hit of 1 during the roll leaves the shield at
		// 10.
		ship.doRoll();
		Assert.False(ship.dodgeButton.enabled);
		ship.asteroidHit(1f);
		Assert.Equal(10f, shipManager.shieldHealth);
		Seconds(3f);
		// Three seconds later the roll is over, and an asteroid hit of 2 empties the shield from
		// 10 to 0.
		ship.asteroidHit(2f);
		Assert.Equal(0f, shipManager.shieldHealth);
		// With the shield empty, gotHit takes from the hull: 2 goes to 1, then 0 saves the
		// checkpoint and leads to the death scene.
		ship.gotHit(1f);
		Assert.Equal(1f, shipManager.hullHealth);
		ship.gotHit(1f);
		Seconds(3f);
		Assert.Equal("asteroidFieldStory", saveManager.GetString("checkpointScene"));
		Assert.Equal("death", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	[Fact]
	public void ShipStatsStartFullOnceShopsRefuseWhatChunksCannotPayAndTheStationShopLeads()
	{
		// With no saved prefs the hull starts full at 10.
		Make<shipManager>();
		Assert.Equal(10f, shipManager.hullHealth);
		// Marking the menu as loaded and choosing the morphite ship, then refreshing the stats,
		// gives hull 2.5 and saves 200 fuel.
		saveManager.SetInt("menuFirstLoaded", 1);
		saveManager.SetInt("morphiteShip", 1);
		shipManager.manager.updateUpgradeStats();
		Assert.Equal(2.5f, shipManager.hullHealth);
		Assert.Equal(200f, saveManager.GetFloat("shipFuel"));

		Sfx();
		Make<chunksManager>();
		chunksManager.chunks = 20;
		var buy = Make<sellResources>(s => {
			s.useForBuying = true; s.leftArrow = Go(); s.rightArrow = Go(); s.resourceDescription = Txt(); s.valueText = Txt();
			s.resources = new[] { new sellResources.resource { name = "Iron", baseValue = 3, model = Go() } };
		});
		// The expected numbers fit a count of four after three increases at 6 chunks each. Four
		// cost 24, more than the 20 held, so nothing is bought; after one decrease, three cost 18
		// and leave 2.
		buy.increaseSellCount(); buy.increaseSellCount(); buy.increaseSellCount();
		Assert.Equal("Not enough chunks!", buy.valueText.text);
		buy.completeTransaction();
		Assert.Equal(0, saveManager.GetInt("ironQuantity"));
		buy.decreaseSellCount();
		buy.completeTransaction();
		Assert.Equal((3, 2), (saveManager.GetInt("ironQuantity"), chunksManager.chunks));

		// With shieldMaxHealth at 2 the first slot reads "Shield Health II", an unset hullDefense
		// shows its plain name, and the third slot has no upgrade left to show.
		saveManager.SetInt("shieldMaxHealth", 2);
		var panel = Make<shipUIManager>(u => {
			u.panelTitle = Txt(); u.description = Txt(); u.upgradeSlots = new[] { Txt(), Txt(), Txt() };
			u.categories = new[] { new shipUIManager.category { name = "Defense", button = Ui<Image>().rectTransform, line = Go(), panelModel = Go(), upgrades = new[] {
				new shipUIManager.upgrade { upgradeName = "Shield Health", upgradePref = "shieldMaxHealth" }, new shipUIManager.upgrade { upgradeName = "Hull Defense", upgradePref = "hullDefense" } } } };
		});
		Assert.Equal(new[] { "Shield Health II", "Hull Defense", "" }, panel.upgradeSlots.Select(t => t.text));

		Make<chunksSidebar>(c => { c.gameObject.AddComponent<RectTransform>(); c.chunksText = Txt(); });
		// The background is hidden on the first frame and the choose page shows after 1.1 s; with
		// 2 chunks the repair of the 2.5 hull cannot be paid.
		var ui = Make<shipUpgradeUI>(u => {
			u.choosePage = Go(); u.upgradePage = Go(); u.sellPage = Go(); u.bg = Go(); u.closeTab = Go(); u.titleTab = Go(); u.fader = Fader().gameObject;
			u.hullBar = Go(); u.fuelBar = Go(); u.scaler = Go(); u.repairCost = Txt(); u.refuelCost = Txt(); u.shopTitle = Txt();
			u.rr = u.gameObject.AddComponent<repairRefuel>(); u.rr.repairCostText = u.repairCost; u.rr.refuelCostText = u.refuelCost;
		});
		Frames(1);
		Assert.False(ui.bg.activeSelf);
		Seconds(1.1f);
		Assert.True(ui.choosePage.activeSelf);
		Assert.Equal("Not enough chunks!", ui.repairCost.text);
		ui.openSellPage();
		// The sell page sets the shop title to "SELL SCANS".
		Assert.Equal("SELL SCANS", ui.shopTitle.text);
		// Closing the shop loads the starmap.
		ui.closeScene();
		Seconds(1.2f);
		Assert.Equal("starmap", SceneManager.GetActiveScene().name);
		NoExceptions();
	}
}
