// Jobs 27-32: ground enemies and other creatures, the robot pug, planet conditions and weather, the inventory screens,
// weapon upgrades and suit upgrades; then the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class CreaturesTests : GameTest, IDisposable
{
	public CreaturesTests()
	{
		// Game statics a fresh start has clear, which earlier tests' scenes may have left set.
		npcDialogue.dialogueActive = false;
		playerControls.inWater = playerControls.inTunnel = playerControls.m_bInsideVehicle = false;
		controllerTypeManager.usingController = false;
	}

	// The planet's conditions are statics: put back the mild planet the other tests expect.
	void IDisposable.Dispose()
	{
		atmosphereManager.planetTemperature = 72f; atmosphereManager.atmosphereDensity = 85f; atmosphereManager.windSpeed = 10f;
		atmosphereManager.livability = 100; atmosphereManager.timeOfDay = 1;
		Dispose();
	}

	static GameObject Child(GameObject parent, string name, params Type[] types)
	{
		var go = new GameObject(name, types);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T UI<T>(GameObject parent, string name) where T : Component { return Child(parent, name, typeof(RectTransform)).AddComponent<T>(); }
	static void Have(string key, int value) { saveManager.SetInt(key, value); }
	static int Saved(string key) { return saveManager.GetInt(key); }
	static void Tab(string button, int times = 1) { for (int i = 0; i < times; i++) { Press(button); Frames(1); } }

	/// Gives each unset engine component or object field of c an object of its own, as the scene wires them (arrays: two).
	static void Fill(Component c)
	{
		foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
		{
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (t.Assembly != typeof(GameObject).Assembly || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))) continue;
			Func<int, object> make = i => {
				var go = Child(c.gameObject, f.Name + i, typeof(RectTransform));
				if (t == typeof(Button)) go.AddComponent<Image>();
				return t == typeof(GameObject) ? go : t == typeof(RectTransform) ? go.transform : go.AddComponent(t);
			};
			if (!f.FieldType.IsArray) { if (f.GetValue(c) as Object == null) f.SetValue(c, make(0)); }
			else if (f.GetValue(c) is not Array a || a.Length == 0)
			{
				var arr = Array.CreateInstance(t, 2);
				for (int i = 0; i < 2; i++) arr.SetValue(make(i), i);
				f.SetValue(c, arr);
			}
		}
	}

	/// The player (controls, health, weapons: pistol, scanner, laser), the managers its scripts call, and the HUD.
	static playerControls Player(bool hud = true)
	{
		Make<sfxManager>(s => s.gameObject.AddComponent<AudioSource>());
		Make<musicManager>(s => s.gameObject.AddComponent<AudioSource>());
		Make<ControllerVibrationHelper>();
		Make<npcDialogue>(d => { d.gameObject.AddComponent<RectTransform>(); Fill(d); });
		playerControls player = Make<playerControls>(p => {
			GameObject go = p.gameObject;
			go.tag = "Player";
			go.AddComponent<CharacterController>(); go.AddComponent<AudioSource>(); go.AddComponent<playerHealth>();
			p.cam = Child(go, "cam", typeof(Camera)).transform;
			p.music = musicManager.manager;
			Fill(p);
			p.bubbles.gameObject.AddComponent<AudioSource>(); p.startJoy.gameObject.AddComponent<Image>(); p.endJoy.gameObject.AddComponent<Image>();
			var w = go.AddComponent<playerWeapons>();
			w.cam = p.cam;
			Fill(w);
			w.switchScript = UI<gunSwitch>(go, "gunSwitch");
			w.weapons = new[] { ("Pistol", "pistolWeapon", 0, ""), ("Scanner", "playerScanner", 0, ""), ("Laser", "laserWeapon", 10, "laser") }.Select(g => new playerWeapons.weapon {
				name = g.Item1, gun = Child(go, g.Item1), playerPref = g.Item2, quantityLimit = g.Item3, quantityPref = g.Item4 == "" ? "" : g.Item4 + "Quantity",
				capacityPref = g.Item4 + "Capacity", fireRatePref = g.Item4 + "FireRate", damagePref = g.Item4 + "Damage", accuracyPref = g.Item4 + "Accuracy" }).ToArray();
			w.weapons[1].gun.SetActive(false); w.weapons[2].gun.SetActive(false);
		}, name: "Player");
		if (hud) Hud(player);
		return player;
	}

	static uiManager Hud(playerControls player)
	{
		return Make<uiManager>(u => { u.gameObject.AddComponent<Canvas>(); u.player = player.gameObject; u.healthBar = UI<Image>(u.gameObject, "health"); });
	}

	GameObject prefabs;
	/// An object under an inactive root, as an asset the scripts instantiate.
	GameObject Prefab(string name, params Type[] types)
	{
		if (prefabs == null) { prefabs = new GameObject("prefabs"); prefabs.SetActive(false); }
		return Child(prefabs, name, types);
	}

	static void Ground()
	{
		var ground = new GameObject("ground") { tag = "Ground" };
		ground.transform.position = new Vector3(0, -1.5f, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
	}

	/// A trigger sphere on the Ignore Raycast layer, as the scenes keep triggers out of shots and sight lines.
	static GameObject Trigger(GameObject go, float radius)
	{
		var sphere = go.AddComponent<SphereCollider>();
		sphere.isTrigger = true; sphere.radius = radius;
		go.layer = 2;
		return go;
	}

	static enemyAnimator Animated(GameObject go)
	{
		go.AddComponent<AudioSource>();
		var anim = go.AddComponent<enemyAnimator>();
		anim.animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
		anim.headHinge = Child(go, "head").transform;
		anim.walkSpeedRange = new enemyAnimator.floatRange { min = 0.1f, max = 4 };
		anim.runSpeedRange = new enemyAnimator.floatRange { min = 4, max = 100 };
		return anim;
	}

	/// A ground creature: controller, body, animator, health 3 with sure loot, an aggro trigger and a bite.
	basicGroundEnemy Enemy(Vector3 at, aggressionType type, Action<basicGroundEnemy> setup = null)
	{
		return Make<basicGroundEnemy>(e => {
			GameObject go = e.gameObject;
			go.tag = "Enemy";
			go.transform.position = at;
			go.AddComponent<CharacterController>();
			Animated(go);
			e.behaviorType = type;
			e.attackDistance = 4;
			e.yChild = Child(go, "body", typeof(MeshRenderer)).transform;
			var health = go.AddComponent<enemyHealth>();
			health.health = 3;
			health.deathParticle = Prefab("smoke");
			health.loot = new[] { new enemyHealth.lootDrop { lootObject = Prefab("ammo", typeof(Rigidbody)), dropChance = 100 } };
			Trigger(Child(go, "aggro"), 15).AddComponent<aggroTrigger>();
			Trigger(Child(go, "bite"), 1).AddComponent<enemyBite>();
			setup?.Invoke(e);
		}, name: "alien");
	}

	static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	// Job 27: a ground enemy takes the player as target, chases and bites, is hurt and killed by hits, and drops its loot.
	[Fact]
	public void GroundEnemyAggroesBitesDiesAndDropsLoot()
	{
		SignIn();
		Ground();
		playerControls player = Player();
		Collider body = player.GetComponent<Collider>();
		basicGroundEnemy enemy = Enemy(new Vector3(0, 0, 8), aggressionType.aggressive);
		Frames(2);
		player.playerCanMove(true);

		Seconds(0.2f);
		enemy.GetComponentInChildren<aggroTrigger>().SendMessage("OnTriggerStay", body);
		Assert.Equal(player.transform, enemy.getAggroObject());
		Seconds(1.5f);
		Assert.True(enemy.transform.position.z < 7f); // it runs at the player
		enemy.GetComponentInChildren<enemyBite>().SendMessage("OnTriggerStay", body);
		Assert.Equal(8f, player.GetComponent<playerHealth>().health);

		enemy.SendMessage("gotHit", 1f);
		enemy.SendMessage("gotHit", 1f); // the same blow landing twice counts once
		Assert.Equal(2f, enemy.GetComponent<enemyHealth>().health);
		Seconds(0.2f);
		enemy.SendMessage("gotHit", 5f);
		Assert.True(enemy.GetComponent<Animator>().GetBool("dead"));
		Assert.Equal("Untagged", enemy.tag);
		Seconds(1.1f);
		Assert.Equal(1, Count("ammo(Clone)"));
		Seconds(2f);
		Assert.False(enemy.gameObject.activeSelf);
		NoExceptions();
	}

	// Job 27: a spider monkey throws at the player until hit, then drops and becomes a ground enemy; a turret fires a burst
	// until shot apart; a loot crate breaks into loot and springs its ambush.
	[Fact]
	public void SpiderMonkeyTurretAndLootCrateFightAndBreak()
	{
		SignIn();
		Ground();
		playerControls player = Player();
		GameObject nut = Prefab("nut", typeof(Rigidbody));
		Trigger(nut, 0.3f).AddComponent<enemyProjectile>().hitPlayerParticle = Prefab("splat");
		spiderMonkey monkey = Make<spiderMonkey>(m => {
			m.transform.position = new Vector3(0, 5, 12);
			m.gameObject.AddComponent<CharacterController>();
			m.animator = m.gameObject.AddComponent<Animator>();
			m.yChild = Child(m.gameObject, "body", typeof(MeshRenderer)).transform;
			m.projectilePos = Child(m.gameObject, "hand").transform;
			m.projectile = nut;
			m.bEnemy = m.gameObject.AddComponent<basicGroundEnemy>(); m.bEnemy.enabled = false; m.bEnemy.yChild = m.yChild;
			m.eHealth = m.gameObject.AddComponent<enemyHealth>(); m.eHealth.enabled = false;
			m.eAnimator = Animated(m.gameObject); m.eAnimator.enabled = false;
		});
		enemyTurret turret = Make<enemyTurret>(t => {
			t.transform.position = new Vector3(12, 0, 0);
			t.turretRotate = Child(t.gameObject, "head").transform;
			t.bulletPos = Child(t.turretRotate.gameObject, "barrel").transform;
			t.bullet = Prefab("turretShot", typeof(Rigidbody));
			t.explosionParticle = Prefab("boom");
			t.bulletsPerAttack = 3;
		});
		basicGroundEnemy ambusher = Enemy(new Vector3(-6, 0, 0), aggressionType.aggressive, e => e.puzzleTriggerAggro = true);
		lootCrate crate = Make<lootCrate>(c => {
			c.gameObject.AddComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Standard")) };
			c.health = 2;
			c.loot = new[] { Prefab("chunk"), Prefab("chunk") };
			c.breakParticle = Prefab("debris");
			c.callEvent = ambusher.gameObject;
		});
		Frames(2);
		player.playerCanMove(true);

		Seconds(3.8f);
		enemyProjectile thrown = Object.FindObjectOfType<enemyProjectile>();
		Assert.NotEqual(Vector3.zero, thrown.GetComponent<Rigidbody>().velocity);
		thrown.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.Equal(9f, player.GetComponent<playerHealth>().health);
		Frames(1);
		Assert.True(thrown == null);
		Assert.Equal(3, Count("turretShot(Clone)")); // one burst after 3 s in sight

		monkey.SendMessage("gotHit", 1f);
		Assert.True(monkey.animator.GetBool("falling"));
		Seconds(3.6f);
		Assert.True(monkey.bEnemy.enabled && monkey.eHealth.enabled && monkey.transform.position.y < 5f);

		turret.SendMessage("gotHit", 20f);
		Frames(1);
		Assert.True(turret.turretRotate == null && turret == null);
		Assert.Equal(1, Count("boom(Clone)"));

		crate.SendMessage("gotHit", 1f);
		crate.SendMessage("gotHit", 1f);
		Seconds(1.1f);
		Assert.False(crate.gameObject.activeSelf);
		Assert.InRange(Count("chunk(Clone)"), 1, 3);
		Assert.Equal(1, Count("debris(Clone)"));
		Assert.Equal(player.transform, ambusher.getAggroObject());
		NoExceptions();
	}

	// Job 27: an aggressive fish chases a swimmer and lets go on land; an insect settles on a free perch; a flyer keeps its height.
	[Fact]
	public void FishChasesASwimmerInsectLandsOnAPerchFlyerKeepsItsHeight()
	{
		SignIn();
		Ground();
		playerControls player = Player();
		fishBehaviour fish = Make<fishBehaviour>(f => {
			f.transform.position = new Vector3(8, 1, 0);
			f.gameObject.AddComponent<CharacterController>().radius = 0.3f;
			f.animator = f.gameObject.AddComponent<Animator>();
			f.aggressive = true;
		});
		flyingInsect insect = Make<flyingInsect>(b => {
			b.transform.position = new Vector3(-10, 2, 0);
			b.gameObject.AddComponent<CharacterController>().radius = 0.2f;
			b.animator = b.gameObject.AddComponent<Animator>();
			Trigger(Child(b.gameObject, "feet"), 1).AddComponent<specialLandTrigger>();
		});
		GameObject perch = Trigger(new GameObject("insectLand", typeof(animalLand)), 0.5f);
		perch.transform.position = new Vector3(-12, 0.5f, 2);
		flyingEnemy flyer = Make<flyingEnemy>(f => {
			f.transform.position = new Vector3(0, 20, 20);
			f.gameObject.AddComponent<CharacterController>();
			Animated(f.gameObject);
			f.yChild = Child(f.gameObject, "body").transform;
		});
		Frames(2);

		player.enteredWater();
		Seconds(1f);
		Assert.True(fish.animator.GetBool("attacking"));
		Assert.True(fish.transform.position.x < 8f);
		player.exitedWater(false);
		Frames(1);
		Assert.False(fish.animator.GetBool("attacking"));

		insect.GetComponentInChildren<specialLandTrigger>().SendMessage("OnTriggerEnter", perch.GetComponent<Collider>());
		Assert.True(perch.GetComponent<animalLand>().getOccupied());
		Seconds(6f);
		Assert.True(Vector3.Distance(insect.transform.position, perch.transform.position) < 1f);
		Assert.False(insect.animator.GetBool("flying"));

		flyer.SendMessage("setAggroTarget", player.transform);
		Assert.InRange(flyer.transform.position.y, 4.5f, 5.5f); // 6 above the ground
		NoExceptions();
	}

	// Job 28: the summoned robot pug shoots a projectile enemy in its range dead, then sits and goes when its time is up.
	[Fact]
	public void RobotPugShootsAnEnemyInRangeAndLeavesWhenItsTimeIsUp()
	{
		SignIn();
		Ground();
		playerControls player = Player();
		bulletManager bullet = Prefab("pugBullet").AddComponent<bulletManager>();
		bullet.pugglesBullet = true; bullet.enemyParticle = Prefab("spark"); bullet.impactParticle = Prefab("dust");
		GameObject pugPrefab = Prefab("puggles", typeof(CharacterController), typeof(AudioSource), typeof(Animator));
		robotPug pug = pugPrefab.AddComponent<robotPug>();
		pug.animator = pugPrefab.GetComponent<Animator>();
		pug.yChild = Child(pugPrefab, "body").transform;
		pug.gun = Child(pugPrefab, "gun").transform;
		pug.bulletPos = Child(pug.gun.gameObject, "muzzle").transform;
		pug.bullet = bullet.gameObject;
		pug.layerMask = Physics.DefaultRaycastLayers;
		pug.timeAlive = 4;
		Trigger(Child(pugPrefab, "range"), 18).AddComponent<pugAggroTrigger>().pug = pug;
		player.GetComponent<playerWeapons>().pugglesPrefab = pugPrefab;
		basicGroundEnemy enemy = Enemy(new Vector3(8, 0, 0), aggressionType.projectile, e => e.GetComponent<enemyHealth>().health = 1);
		Frames(2);

		player.GetComponent<playerWeapons>().spawnPuggles(); // the Summon button
		Frames(2);
		GameObject live = robotPug.pug;
		Assert.True(live != null);
		live.GetComponentInChildren<pugAggroTrigger>().SendMessage("OnTriggerStay", enemy.GetComponent<Collider>());
		Seconds(3f);
		Assert.Equal("Untagged", enemy.tag); // dead
		Assert.True(Count("spark(Clone)") > 0);
		Seconds(1.5f);
		Assert.True(live.GetComponent<Animator>().GetBool("sitting"));
		Seconds(2.6f);
		Assert.True(robotPug.pug == null);
		NoExceptions();
	}

	// Job 29: a planet's conditions come from its seed, the landed planet keeps those its map showed; harsh heat hurts; the
	// weather follows the seed, tunnels and story planets; the wind follows the atmosphere.
	[Fact]
	public void PlanetConditionsComeFromTheSeedAndDriveHeatWeatherAndWind()
	{
		SignIn();
		atmosphereManager atmosphere = Make<atmosphereManager>();
		Func<int, (float, float, float, int, int)> planet = seed => {
			atmosphere.seedSetupAtmosphere(seed);
			return (atmosphereManager.planetTemperature, atmosphereManager.atmosphereDensity, atmosphereManager.windSpeed, atmosphereManager.livability, atmosphereManager.timeOfDay);
		};
		var first = planet(4242);
		Assert.NotEqual(first, planet(99));
		Assert.Equal(first, planet(4242));

		Have("currentPlanetSeed", 778);
		saveManager.SetFloat("currentPlanetTemp", 1200f); saveManager.SetFloat("currentPlanetDensity", 50f);
		saveManager.SetFloat("currentPlanetWindspeed", 20f); Have("currentPlanetLivability", 30);
		atmosphere.seedSetupAtmosphere(0); // the starmap's travel to the chosen planet
		Assert.Equal((1200f, 50f, 20f, 30), (atmosphereManager.planetTemperature, atmosphereManager.atmosphereDensity, atmosphereManager.windSpeed, atmosphereManager.livability));
		Assert.Equal(RenderSettings.fogColor, colorManager.fogColor);

		playerControls player = Player();
		player.gameObject.AddComponent<conditionManager>();
		windParticle wind = Make<windParticle>(w => w.system = w.gameObject.AddComponent<ParticleSystem>());
		Assert.Equal(2f, wind.system.startSpeed);
		Assert.Equal(200f, wind.system.emission.rate.constantMax);
		weatherManager weather = Make<weatherManager>(w => w.weathers = new[] { "rain", "snow" }.Select(n => new GameObject(n, typeof(AudioSource))).ToArray());
		Frames(2);
		player.playerCanMove(true); // the landing lets the player go
		Seconds(1.2f); // a hit at once, then one every 1.1 s
		Assert.Equal(8f, player.GetComponent<playerHealth>().health);
		Assert.Equal("meow.2", npcDialogue.dialogue.name.text);

		GameObject tunnel = new GameObject("tunnel");
		tunnelTrigger entrance = Make<tunnelTrigger>(t => t.tunnelTriggerType = tunnelTrigger.tTriggerType.entrance, tunnel);
		tunnelTrigger exit = Make<tunnelTrigger>(t => t.tunnelTriggerType = tunnelTrigger.tTriggerType.exit, tunnel);
		exit.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.Equal(new[] { true, false }, weather.weathers.Select(w => w.activeSelf)); // seed 778: the first slot after "none"
		Frames(1);
		Assert.True(weather.weathers[0].GetComponent<AudioSource>().isPlaying);
		entrance.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.False(weather.weathers[0].activeSelf);

		Make<staticWeather>(w => w.specificWeather = "snow");
		Seconds(0.3f);
		Assert.True(weather.weathers[1].activeSelf);
		NoExceptions();
	}

	static catalogPage.scanInfo Scan(string name, string dataType, bool rare)
	{
		return new catalogPage.scanInfo { name = name, species = "Animal", dataType = dataType, use = "Upgrade Armor", value = 100, rare = rare };
	}

	/// The inventory's catalog and resources pages (closed), the object that activates them and the save system; the
	/// catalog holds the scans a former session saved.
	static (catalogPage, resourcesPage) Pages(params catalogPage.scanInfo[] scans)
	{
		Make<saveSystem>();
		catalogPage.savedScans = scans;
		saveSystem.saveSys.SaveScans();
		Make<notificationManager>(n => { n.gameObject.AddComponent<RectTransform>(); Fill(n); });
		catalogPage catalog = Make<catalogPage>(c => {
			c.gameObject.SetActive(false);
			c.icons = new catalogPage.scanIcon[0];
			c.scanCards = Enumerable.Range(0, 8).Select(i => { var card = Child(c.gameObject, "card" + i).AddComponent<scanCard>(); Fill(card); return card; }).ToArray();
			Fill(c);
		});
		resourcesPage resources = Make<resourcesPage>(r => {
			r.gameObject.SetActive(false);
			r.resourceUI = new[] { "Xenite", "Crylogen", "Ferrogen" }.Select(n => new resourcesPage.resources { name = n, playerPref = n.ToLower() + "Quantity",
				titleText = UI<Text>(r.gameObject, n), quantityText = UI<Text>(r.gameObject, n + "x") }).ToArray();
			Fill(r);
		});
		Make<forceActivateCatalog>(f => { f.catalog = catalog; f.resources = resources; });
		return (catalog, resources);
	}

	/// The inventory canvas (closed) with its eight pages: suit, weapons, items, catalog, resources, map, messages, ship;
	/// then the HUD, which comes after it in the scene.
	static (inventoryManager, suitManager, weaponsPage, itemManager, resourcesPage) Inventory(playerControls player)
	{
		var (catalog, resources) = Pages();
		inventoryManager inventory = Make<inventoryManager>(m => {
			m.catalogPage = catalog.gameObject;
			m.pages = new[] { "PLAYER", "WEAPONS", "ITEMS", "CATALOG", "RESOURCES", "MAP", "MESSAGES", "SHIP" }.Select(n => new inventoryManager.inventoryPage {
				pageName = n, tab = UI<Image>(m.gameObject, n + "tab"), tabText = UI<Text>(m.gameObject, n + "text"), page = Child(m.gameObject, n) }).ToArray();
			m.pages[3].page = catalog.gameObject; m.pages[4].page = resources.gameObject;
			foreach (var pg in m.pages) pg.page.SetActive(false);
		}, new GameObject("inventoryCanvas", typeof(Canvas)));
		suitManager suit = Make<suitManager>(m => {
			m.gameObject.AddComponent<AudioSource>();
			m.categories = new[] { "Visor", "Armor", "Boots" }.Select(n => new suitManager.suitCategory { model = Child(m.gameObject, n), suitTitle = n,
				upgrades = new[] { ("Run Speed", "runSpeed"), ("Lifeform Detection", "lifeformDetection") }.Select(u => new suitManager.suitUpgrades { upgradeName = u.Item1, upgradePref = u.Item2 }).ToArray() }).ToArray();
			Fill(m);
		}, inventory.pages[0].page);
		weaponsPage weapons = Make<weaponsPage>(m => {
			m.gameObject.AddComponent<AudioSource>();
			m.pWeapons = player.GetComponent<playerWeapons>();
			m.weapons = new[] { ("Pistol", 0, "", 0), ("Laser", 2, "laserWeapon", 10), ("Bomb", 3, "bombWeapon", 3) }.Select(w => new weaponsPage.weapon {
				weaponName = w.Item1, weaponId = w.Item2, unlockPref = w.Item3, quantityPref = w.Item1.ToLower() + "Quantity", quantityLimit = w.Item4, description = w.Item1 + " text",
				weaponTitle = UI<Text>(m.gameObject, w.Item1), quantityText = UI<Text>(m.gameObject, w.Item1 + "ammo"),
				upgrades = new[] { new weaponsPage.upgrade { upgradeName = "Capacity", upgradePref = w.Item1.ToLower() + "Capacity", upgradeLimit = 5 } } }).ToArray();
			Fill(m);
		}, inventory.pages[1].page);
		itemManager items = Make<itemManager>(m => {
			m.items = new[] { ("Ancient Key", "ancientKey"), ("Star Chart", "starChart") }.Select(it => new itemManager.item { name = it.Item1, shortName = it.Item1.Split(' ')[1],
				description = it.Item1 + " text", model = Child(m.gameObject, it.Item1), categoryId = "quest", itemId = it.Item2, states = new[] { "Broken", "Repaired" } }).ToArray();
			m.boxes = Enumerable.Range(0, 2).Select(b => new itemManager.box { title = UI<Text>(m.gameObject, "box"), lines = new[] { UI<Image>(m.gameObject, "line") },
				boxObject = Child(m.gameObject, "box"), button = UI<Button>(m.gameObject, "boxButton") }).ToArray();
			m.categories = new[] { new itemManager.category { name = "QUEST ITEMS", categoryId = "quest", boxLimit = 2 } };
			Fill(m);
		}, inventory.pages[2].page);
		Hud(player).inventory = inventory.gameObject;
		return (inventory, suit, weapons, items, resources);
	}

	// Job 30: the Inventory button (not over a dialogue) opens the suit page; tabs lead through weapons, items and resources;
	// Action equips.
	[Fact]
	public void InventoryOpensOnTheSuitAndTabsThroughWeaponsItemsAndResources()
	{
		SignIn();
		Have("laserWeapon", 1); Have("laserCapacity", 2); Have("runSpeed", 1); Have("ancientKey", 2); Have("xeniteQuantity", 12);
		playerControls player = Player(hud: false);
		var (inventory, suit, weapons, items, resources) = Inventory(player);
		Canvas hud = Object.FindObjectOfType<uiManager>().GetComponent<Canvas>();
		Frames(2);
		player.GetComponent<playerWeapons>().unholsterWeapon(); // as the landing does once the player is placed
		npcDialogue.dialogue.showDialogue(null, "meow.2", "Hello", 0.5f, null);
		Tab("Inventory");
		Assert.False(inventory.gameObject.activeSelf); // not over a dialogue
		Seconds(1f);
		npcDialogue.dialogue.closeDialogue();
		Frames(5);

		Tab("Inventory");
		Assert.True(inventory.gameObject.activeSelf && !hud.enabled && suit.gameObject.activeInHierarchy);
		Assert.Equal("Visor", suit.itemTitle.text);
		Assert.Equal(Color.white, suit.upgradeText[0].color); // run speed owned
		Assert.Equal(0.25f, suit.upgradeText[1].color.a);

		Tab("TabRight");
		Assert.True(weapons.gameObject.activeInHierarchy && !suit.gameObject.activeInHierarchy);
		Assert.Equal("Infinite", weapons.weapons[0].quantityText.text);
		Assert.Equal("???", weapons.weapons[2].weaponTitle.text);
		weapons.updateButton(1);
		Assert.Equal("Ammo: 30/30", weapons.weapons[1].quantityText.text);
		Assert.Equal("Capacity II", weapons.upgrades[0].text);

		Tab("TabRight");
		Assert.Equal(new[] { "Key", "" }, items.boxes.Select(b => b.title.text)); // the star chart is not collected
		Assert.EndsWith("Repaired", items.panelDescription.text);

		Tab("TabRight", 2);
		Assert.Equal(("x12", "Xenite"), (resources.resourceUI[0].quantityText.text, resources.title.text));

		Tab("TabLeft", 3);
		weapons.updateButton(1);
		Press("Action");
		Assert.True(hud.enabled && !inventory.gameObject.activeSelf);
		Seconds(1f);
		Assert.Equal(new[] { false, false, true }, player.GetComponent<playerWeapons>().weapons.Select(w => w.gun.activeSelf));
		NoExceptions();
	}

	static upgradeWeapon.upgrade Up(string pref, int limit, upgradeWeapon.priceTier tier, int cost)
	{
		return new upgradeWeapon.upgrade { upgradeName = pref, upgradeDescription = "", upgradePref = pref, upgradeLimit = limit, tier = tier, chunkCost = cost,
			resource1Name = "Xenite", resource1Quantity = 2, resource2Name = "Crylogen", resource2Quantity = 2, ammoPref = "" };
	}

	/// The shop's upgrade menu (closed): the pistol with the given upgrades, a locked rifle and the laser.
	static upgradeWeapon WeaponMenu(params upgradeWeapon.upgrade[] pistol)
	{
		return Make<upgradeWeapon>(u => {
			u.gameObject.SetActive(false);
			u.upgradeSlots = new[] { new upgradeWeapon.slot { upgradeSlot = UI<Image>(u.gameObject, "slot") }, new upgradeWeapon.slot { upgradeSlot = UI<Image>(u.gameObject, "slot") } };
			u.weaponUpgrades = new[] { ("Pistol", "", pistol), ("Rifle", "rifleWeapon", new upgradeWeapon.upgrade[0]), ("Laser", "laserWeapon", new[] { Up("laserCapacity", 1, upgradeWeapon.priceTier.none, 10) }) }
				.Select(w => new upgradeWeapon.weaponUpgrade { weaponName = w.Item1, unlockPref = w.Item2, upgrades = w.Item3 }).ToArray();
			Fill(u);
		});
	}

	// Job 31: walking into the weapon shop opens its menu; an upgrade spends chunks and both resources and raises its key;
	// one the chunks do not cover is refused; Back leaves the shop.
	[Fact]
	public void WeaponShopUpgradeSpendsChunksAndResourcesAndRaisesTheKey()
	{
		SignIn();
		playerControls player = Player();
		Have("chunks", 100); Have("xeniteQuantity", 20); Have("crylogenQuantity", 20);
		Make<chunksManager>();
		upgradeWeapon menu = WeaponMenu(Up("pistolDamage", 5, upgradeWeapon.priceTier.tier1, 0), Up("pistolScope", 1, upgradeWeapon.priceTier.none, 500));
		Make<WeaponShopUI>(w => w.upgradeMenus = new[] { menu });
		weaponShopManager shop = Make<weaponShopManager>(s => { s.lookTarget = new GameObject("keeper").transform; s.gameObject.AddComponent<BoxCollider>().isTrigger = true; });

		shop.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Seconds(1.1f);
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal("Pistol", menu.weaponTitle.text);

		menu.selectedUpgrade(0);
		Assert.Equal("Cost: 20 chunks", menu.costText.text);
		menu.confirmUpgrade();
		Frames(2);
		Assert.Equal((80, 15, 15, 1), (Saved("chunks"), Saved("xeniteQuantity"), Saved("crylogenQuantity"), Saved("pistolDamage")));
		Assert.Equal("7 Xenite", menu.requiredResources[0].text); // the next level asks more

		menu.selectedUpgrade(1);
		Assert.Equal("Not enough chunks!", menu.notEnough.text);
		menu.confirmUpgrade();
		Frames(2);
		Assert.Equal((80, 0), (Saved("chunks"), Saved("pistolScope")));

		menu.backButton.onClick.Invoke();
		Frames(2);
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(playerControls.canMove);
		NoExceptions();
	}

	/// The chamber's screen (closed): the choose page and the upgrade page with armour upgrades for cold, heat and extreme cold.
	static chamberUI Chamber()
	{
		chamberUpgrade upgrade = Make<chamberUpgrade>(u => {
			u.gameObject.SetActive(false);
			u.upgradeIcons = new[] { new chamberUpgrade.attributeIcon { iconImage = UI<Image>(u.gameObject, "icon") }, new chamberUpgrade.attributeIcon { iconImage = UI<Image>(u.gameObject, "icon") } };
			u.attributeIcons = new chamberUpgrade.chamberIcon[0];
			u.visorUpgrades = u.bootsUpgrades = new chamberUpgrade.suitUpgrades[0];
			u.armorUpgrades = new[] { ("Cold Resistance", "Xenite", "coldResistance", ""), ("Heat Resistance", "Ferrogen", "heatResistance", ""), ("Extreme Cold Resistance", "Xenite", "extremeColdResistance", "coldResistance") }
				.Select(a => new chamberUpgrade.suitUpgrades { upgradeName = a.Item1, attributeType = a.Item1, resource1Name = a.Item2, playerPref = a.Item3, requiredUpgrade = a.Item4 }).ToArray();
			Fill(u);
		});
		return Make<chamberUI>(c => { c.gameObject.AddComponent<AudioSource>(); c.upgrade = upgrade; c.upgradePage = upgrade.gameObject; Fill(c); upgrade.cUI = c; });
	}

	// Job 32: the conversion chamber turns a rare scan and two resources into a suit upgrade; one the resources do not cover
	// is refused; the chamber plays its upgrade and lets the player go.
	[Fact]
	public void ConversionChamberSpendsTheRareScanAndResourcesAndSetsTheUpgrade()
	{
		SignIn();
		playerControls player = Player();
		Have("xeniteQuantity", 12); Have("crylogenQuantity", 10); Have("ferrogenQuantity", 3);
		Pages(Scan("Frost Mite", "Cold Resistance", true), Scan("Ember Toad", "Heat Resistance", true), Scan("Frost Mite", "Cold Resistance", false));
		chamberUI ui = Chamber();
		chamberUpgrade upgrade = ui.upgrade;
		conversionChamber chamber = Make<conversionChamber>(c => c.animator = c.gameObject.AddComponent<Animator>());
		Frames(2);

		chamber.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.True(ui.choosePage.activeSelf);
		Assert.False(playerControls.canMove);
		ui.selectedType(1);
		Assert.True(upgrade.gameObject.activeSelf);
		Assert.Equal("Attributes Available", upgrade.available.text);

		upgrade.clickedAttribute(1); // heat resistance: 3 of 10 ferrogen
		Assert.True(!upgrade.activateButton.activeSelf && upgrade.haveEnough.enabled);
		upgrade.clickedAttribute(0);
		Assert.True(upgrade.activateButton.activeSelf);
		upgrade.clickedUpgrade();
		Assert.Equal((1, 2, 0), (Saved("coldResistance"), Saved("xeniteQuantity"), Saved("crylogenQuantity")));
		Assert.Equal(new[] { "Ember Toad", "Frost Mite" }, catalogPage.savedScans.Select(x => x.name)); // the rare one is spent
		Assert.False(catalogPage.savedScans[1].rare);
		Assert.True(chamber.animator.GetBool("upgrade"));
		Seconds(6.2f);
		Assert.True(playerControls.canMove);
		Assert.False(chamber.animator.GetBool("upgrade"));
		NoExceptions();
	}

	// Rules: aggro triggers skip tame creatures and check at most every 0.1 s; a bite waits for its delay, bites only its
	// owner's target, and an acid bite spares a toxin-resistant suit.
	[Fact]
	public void AggroAndBiteRules()
	{
		SignIn();
		Ground();
		Have("toxinResistance", 1);
		playerControls player = Player();
		Collider body = player.GetComponent<Collider>();
		basicGroundEnemy hunter = Enemy(new Vector3(0, 0, 6), aggressionType.aggressive, e => e.GetComponentInChildren<enemyBite>().canUseDelay = 0.5f);
		basicGroundEnemy grazer = Enemy(new Vector3(3, 0, 6), aggressionType.tame, e => e.tag = "Creature");
		basicGroundEnemy spitter = Enemy(new Vector3(-3, 0, 6), aggressionType.projectile, e => {
			e.GetComponentInChildren<enemyBite>().gameObject.name = "acidBite";
			e.GetComponentInChildren<enemyBite>().canUseDelay = 0;
		});
		Frames(2);
		player.playerCanMove(true);
		aggroTrigger aggro = hunter.GetComponentInChildren<aggroTrigger>();
		enemyBite bite = hunter.GetComponentInChildren<enemyBite>();
		playerHealth health = player.GetComponent<playerHealth>();

		bite.SendMessage("OnTriggerStay", body);
		Assert.Equal(10f, health.health); // not ready yet
		Seconds(0.2f);
		aggro.SendMessage("OnTriggerStay", grazer.GetComponent<Collider>());
		aggro.SendMessage("OnTriggerStay", body); // the tame contact closed the window
		Assert.Null(hunter.getAggroObject());
		Seconds(0.2f);
		aggro.SendMessage("OnTriggerStay", body);
		Assert.Equal(player.transform, hunter.getAggroObject());
		Seconds(0.5f);
		bite.SendMessage("OnTriggerStay", grazer.GetComponent<Collider>());
		Assert.Equal(10f, health.health);
		bite.SendMessage("OnTriggerStay", body);
		Assert.Equal(8f, health.health);

		spitter.SendMessage("forceSetAggroTarget", player.transform);
		Seconds(0.6f);
		spitter.GetComponentInChildren<enemyBite>().SendMessage("OnTriggerStay", body);
		Assert.Equal(8f, health.health); // acid, and the suit resists toxins

		NoExceptions();
	}

	// Rules: the temperature bands against the suit's resistances; the weather's clear slot, station (negative) seeds, a sound
	// turned off before its delay, and an unknown weather name.
	[Fact]
	public void TemperatureBandsResistancesAndWeatherSlots()
	{
		SignIn();
		Ground();
		Have("coldResistance", 1);
		playerControls player = Player();
		conditionManager conditions = player.gameObject.AddComponent<conditionManager>();
		playerHealth health = player.GetComponent<playerHealth>();
		Frames(2);
		player.playerCanMove(true);
		Func<float, float> hurt = temp => {
			conditions.enabled = false;
			atmosphereManager.planetTemperature = temp;
			conditions.enabled = true;
			float before = health.health;
			Seconds(0.6f);
			return before - health.health;
		};
		Assert.Equal(new[] { 0f, 1f, 0f, 1f, 1f }, new[] { -200f, -300f, 399f, 400f, 1599f }.Select(hurt)); // cold is resisted

		weatherManager weather = Make<weatherManager>(w => {
			w.audioDelay = 1f;
			w.weathers = new[] { "rain", "snow" }.Select(n => new GameObject(n, typeof(AudioSource))).ToArray();
		});
		Have("currentPlanetSeed", 9);
		weather.turnOnWeather();
		Assert.DoesNotContain(weather.weathers, w => w.activeSelf); // 9 falls on the clear slot
		weather.SendMessage("OnLevelWasLoaded", 3); // the next planet's scene
		Have("currentPlanetSeed", -7);
		weather.turnOnWeather();
		Assert.True(weather.weathers[1].activeSelf);
		Seconds(0.5f);
		weather.turnOffWeather();
		Seconds(1f);
		Assert.False(weather.weathers[1].GetComponent<AudioSource>().isPlaying);
		weather.setSpecificWeather("hail");
		Assert.DoesNotContain(weather.weathers, w => w.activeSelf);
		NoExceptions();
	}

	// Rules: multi-level upgrades price by tier and level, a resource shortage blocks and shows how far along it is, a maxed
	// upgrade leaves the list, the arrows skip locked weapons; a suit upgrade needing another waits for it.
	[Fact]
	public void UpgradeTiersShortagesLimitsLockedWeaponsAndPrerequisites()
	{
		SignIn();
		playerControls player = Player();
		Have("chunks", 500); Have("xeniteQuantity", 40); Have("crylogenQuantity", 10); Have("pistolDamage", 4); Have("laserWeapon", 1);
		Make<chunksManager>();
		upgradeWeapon menu = WeaponMenu(Up("pistolDamage", 5, upgradeWeapon.priceTier.tier2, 0));
		menu.gameObject.SetActive(true);
		menu.selectedUpgrade(0);
		Assert.Equal("Cost: 75 chunks", menu.costText.text); // tier 2, fifth level
		Assert.Equal("20 Crylogen", menu.requiredResources[1].text);
		Assert.Equal("Not enough resources!", menu.notEnough.text);
		menu.confirmUpgrade();
		Assert.Equal(4, Saved("pistolDamage"));
		Seconds(1f);
		Assert.Equal(17f, menu.resource2Bar.sizeDelta.x, 0); // half the crylogen: half the bar's 34

		Have("crylogenQuantity", 20);
		menu.selectedUpgrade(0);
		Assert.StartsWith("pistolDamage V - ", menu.available.text);
		menu.confirmUpgrade();
		Assert.Equal((5, 0, 425), (Saved("pistolDamage"), Saved("crylogenQuantity"), chunksManager.chunks));
		Assert.Equal(Color.clear, menu.upgradeSlots[0].upgradeSlot.color); // nothing left to buy on the pistol
		menu.doRightArrow();
		Assert.Equal("Laser", menu.weaponTitle.text); // past the locked rifle
		Assert.False(menu.rightWeaponArrow.activeSelf);
		menu.doLeftArrow();
		Assert.Equal("Pistol", menu.weaponTitle.text);

		Pages(Scan("Ice Wyrm", "Extreme Cold Resistance", true));
		chamberUI ui = Chamber();
		Frames(2);
		ui.activateChamber(Make<conversionChamber>().gameObject);
		ui.selectedType(1);
		Assert.Equal("No Attributes Available!", ui.upgrade.available.text); // needs cold resistance first
		ui.upgrade.clickedAttribute(0);
		Assert.False(ui.upgrade.activateButton.activeSelf);
		Have("coldResistance", 1);
		ui.openChoosePage();
		ui.selectedType(1);
		Assert.Equal("Attributes Available", ui.upgrade.available.text);
		NoExceptions();
	}
}
