// Jobs 8-12: moving, weapons, auto-targeting, health and death, checkpoints.
using System;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds the on-foot player from scratch and drives it with simulated sticks, buttons,
/// touches and trigger messages. It then checks positions, saved values and the active scene.
/// Values saved through saveManager are the state shared by the code under test and the assertions.
/// </summary>
public class PlayerTests : GameTest
{
	/// <summary>
	/// player is the root carrying the controller, health, weapons, controls and scanner. prefabs
	/// is the inactive root that holds the bullet, bomb and effect templates.
	/// </summary>
	GameObject player, prefabs;
	playerControls controls;
	playerHealth health;
	playerWeapons weapons;
	uiManager ui;
	Camera cam;

	public PlayerTests()
	{
		// The options and player flags set below are static, so every test sets them again instead
		// of inheriting what an earlier test left. Only the targeting test changes targetValue.
		SignIn();
		optionsManager.aimXValue = optionsManager.aimYValue = 1f;
		optionsManager.targetValue = 0;
		optionsManager.moveValue = 0f;
		playerControls.canMove = true;
		playerControls.inWater = playerControls.inTunnel = false;
		playerHealth.invincible = false;
	}

	/// <summary>
	/// With a null parent the object stays at the scene root. SetParent with false keeps the local
	/// values, so a fresh child starts at its parent's origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] types)
	{
		var go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// Each component gets its own named child object, so two components of one type never share a
	/// GameObject. The optional setup runs before the component is returned.
	/// </summary>
	static T Add<T>(GameObject parent, string name, Action<T> setup = null) where T : Component
	{
		T c = Child(parent, name).AddComponent<T>();
		setup?.Invoke(c);
		return c;
	}

	/// A gun model under the gun parent, with the ammo counter on it.
	static playerWeapons.weapon Gun(GameObject gunParent, string name, string pref, string ammo, int limit, GameObject bullet)
	{
		GameObject gun = Child(gunParent, name, typeof(Animator));
		var counter = Child(gun, "Quantity", typeof(TextMesh));
		// The counter is told the ammo key, and Ammo later reads its text, for example "5" after
		// laserQuantity is saved as 5.
		gun.AddComponent<gunQuantity>().quantityText = counter.GetComponent<TextMesh>();
		gun.GetComponent<gunQuantity>().playerPref = ammo;
		// Every gun model starts hidden. BuildPlayer shows only the laser.
		gun.SetActive(false);
		// The stat keys are built from the display name, so the laser's capacity key is
		// "LaserCapacity", while its unlock and ammo keys are the lower-case ones passed in.
		// refillLimit is 0 for every gun made here.
		return new playerWeapons.weapon { name = name, buttonImage = new Sprite { name = name }, playerPref = pref, quantityPref = ammo, quantityLimit = limit, bullet = bullet, gun = gun,
			fireRatePref = name + "FireRate", capacityPref = name + "Capacity", damagePref = name + "Damage", radiusPref = name + "Radius", accuracyPref = name + "Accuracy", refillLimit = 0 };
	}

	/// The on-foot scene's player as it is laid out: body with camera, gun models and scanner, the HUD with its
	/// health bar, the managers the player calls, and ground under its feet.
	void BuildPlayer(Vector3 at)
	{
		using (EngineHost.Hold())
		{
			prefabs = Child(null, "Prefabs");
			// Templates live under an inactive root so they never act in the scene themselves.
			// Count also never sees them, because it looks only at active objects.
			prefabs.SetActive(false);
			GameObject laserShot = Child(prefabs, "LaserShot");
			laserShot.AddComponent<bulletManager>().targetSize = Vector3.one;
			laserShot.GetComponent<bulletManager>().useParticle = false;
			GameObject bomb = Child(prefabs, "Bomb", typeof(Rigidbody), typeof(SphereCollider));
			bomb.AddComponent<bombProjectile>().changeColors = false;
			// The explosion template sits under the same inactive root, so only spawned copies are
			// counted as "Explosion(Clone)".
			bomb.GetComponent<bombProjectile>().explosionParticle = Child(prefabs, "Explosion");

			var ground = Child(null, "Ground", typeof(BoxCollider));
			// The 200 by 1 box sits 1.5 below the start, so its top face is 1 below the player's
			// origin. The tests measure heights against where the player settles, not against this
			// number.
			ground.transform.position = at + Vector3.down * 1.5f;
			ground.GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);
			ground.tag = "Ground";

			// The scene-wide managers the player code looks up are created at the scene root
			// before the player exists.
			Add<sideMissionUI>(null, "SideMissionUI");
			Add<npcDialogue>(null, "Dialogue", d => { d.gameObject.AddComponent<RectTransform>(); d.arrow = Add<Image>(d.gameObject, "Arrow"); });
			Add<musicManager>(null, "Music", m => m.gameObject.AddComponent<AudioSource>());
			Add<sfxManager>(null, "Sfx", m => m.gameObject.AddComponent<AudioSource>());
			Add<ControllerVibrationHelper>(null, "Vibration");

			player = Child(null, "Player", typeof(CharacterController), typeof(AudioSource));
			player.tag = "Player";
			player.transform.position = at;
			cam = Add<Camera>(player, "Camera");
			// The camera rests half a unit above the body. The hurt test expects it to move off
			// (0, 0.5, 0) after a hit.
			cam.transform.localPosition = Vector3.up * 0.5f;
			cam.gameObject.AddComponent<cameraManager>().affectCameraColor = false;
			GameObject gunParent = Child(cam.gameObject, "Guns");
			var arms = Add<Animator>(gunParent, "Arms");
			// The charge gun is built first so its beam parts can be wired. In the weapons array
			// it comes last, at index 2.
			var chargeGun = Gun(gunParent, "Charge Beam", "chargeWeapon", "chargeQuantity", 10, null);
			var beam = chargeGun.gun.AddComponent<beamWeapon>();
			chargeGun.gun.AddComponent<AudioSource>();
			beam.beamSphere = Child(chargeGun.gun, "Sphere").transform;
			beam.beam = Child(chargeGun.gun, "Beam", typeof(BoxCollider));
			beam.beam.AddComponent<chargeBeam>().enemyParticle = Child(prefabs, "Sparks");
			// The beam starts inactive. The charge test expects it to become active after a held
			// shot is released.
			beam.beam.SetActive(false);
			beam.qText = Add<MeshRenderer>(chargeGun.gun, "Q");
			beam.beamParticle = Add<ParticleSystem>(chargeGun.gun, "Charge");

			var hud = Child(player, "HUD", typeof(RectTransform), typeof(Canvas));
			ui = hud.AddComponent<uiManager>();
			// The hurt test reads this bar's x scale, expecting 0.7 at 7 health.
			ui.healthBar = Add<Image>(hud, "HealthBar", i => i.gameObject.AddComponent<RectTransform>());
			ui.player = player;
			var fader = Add<Image>(hud, "Fader", i => i.gameObject.AddComponent<RectTransform>()).gameObject.AddComponent<faderManager>();
			fader.makeStatic = true;
			// The fader starts fully transparent. After death, the fade is expected to pass 0.9
			// alpha within 1.5 seconds.
			fader.GetComponent<Image>().color = new Color(0, 0, 0, 0);
			fader.fadeSpeed = 1f;
			Add<notificationManager>(hud, "Notification", n => { n.gameObject.AddComponent<RectTransform>(); n.notification = n.gameObject.AddComponent<Text>(); });
			var sw = Add<gunSwitch>(hud, "GunSwitch", g => g.gameObject.AddComponent<Image>());

			weapons = player.AddComponent<playerWeapons>();
			// The array order fixes the indices the tests rely on: 0 laser with limit 10, 1 bomb
			// with limit 3, 2 charge beam with limit 10.
			weapons.weapons = new[] {
				Gun(gunParent, "Laser", "laserWeapon", "laserQuantity", 10, laserShot),
				Gun(gunParent, "Bomb", "bombWeapon", "bombQuantity", 3, bomb),
				chargeGun };
			weapons.weapons[0].gun.SetActive(true);
			weapons.shotPos = cam.transform;
			weapons.animator = arms;
			weapons.cam = cam.transform;
			weapons.layerMask = LayerMask.GetMask("Default", "Enemy");
			weapons.switchScript = sw;
			weapons.gunParent = gunParent.transform;
			// The beam and the switch both hold back-references to the weapons component, so they
			// have to be set after it exists.
			beam.pWeapons = weapons;
			sw.pWeapons = weapons;

			health = player.AddComponent<playerHealth>();
			controls = player.AddComponent<playerControls>();
			controls.cam = cam.transform;
			controls.music = FindObj<musicManager>();
			controls.bubbles = Add<ParticleSystem>(player, "Bubbles", b => b.gameObject.AddComponent<AudioSource>());
			controls.splashParticle = Add<ParticleSystem>(player, "Splash");
			controls.underwater = Add<Image>(hud, "Underwater");
			controls.map = Child(hud, "Map");
			controls.glideSrc = Add<AudioSource>(player, "Glide");
			controls.startJoy = Add<Image>(hud, "JoyStart", i => i.gameObject.AddComponent<RectTransform>()).rectTransform;
			controls.endJoy = Add<Image>(hud, "JoyEnd", i => i.gameObject.AddComponent<RectTransform>()).rectTransform;
			controls.freezeModel = Child(player, "Ice").transform;
			controls.playerModel = Child(player, "Model");
			controls.iceBreakParticle = Child(player, "IceBreak");
			controls.morphiteBall = Child(player, "Ball");
			controls.layerMask = LayerMask.GetMask("Default");

			var scanner = player.AddComponent<playerScanner>();
			scanner.scanObj = Child(cam.gameObject, "ScanBeam");
			scanner.scanMat = scanner.scanObj.AddComponent<MeshRenderer>();
			scanner.scanMat.sharedMaterial = new Material(Shader.Find("Scan"));
			scanner.scanText = Add<Text>(hud, "ScanText");
			scanner.tipText = Add<Text>(hud, "TipText");
			scanner.textBar = Add<Image>(hud, "ScanBar", i => i.gameObject.AddComponent<RectTransform>());
			// The four progress bar fields all point at one image.
			scanner.progBar1 = scanner.progBar2 = scanner.progBar3 = scanner.progBar4 = Add<Image>(hud, "ScanProgress");
			scanner.lockSprite = Add<SpriteRenderer>(hud, "Lock");

			var aim = player.AddComponent<autoTargeting>();
			aim.reticule = Add<Image>(hud, "Reticule", i => i.gameObject.AddComponent<RectTransform>()).rectTransform;
			aim.targetRetImage = Add<Image>(hud, "TargetReticule", i => { i.gameObject.AddComponent<RectTransform>(); i.gameObject.AddComponent<Animator>(); });
			aim.targetReticule = aim.targetRetImage.rectTransform;
			aim.targetImages = new[] { aim.targetRetImage };
			aim.Cam = cam;
			aim.gunParent = gunParent.transform;
			aim.pWeapons = weapons;

			// The node is created at the scene root as a layer-2 kinematic trigger. Tests send it
			// OnTriggerStay directly and reach it again through targetNode.node.
			Add<targetingTrigger>(player, "TargetingTrigger", t =>
			{
				t.targetingScript = aim; t.pWeapons = weapons; t.cam = cam; t.targetTags = new[] { "Enemy" };
				t.node = Add<targetNode>(null, "TargetNode", n =>
				{
					n.gameObject.layer = 2;
					n.gameObject.AddComponent<BoxCollider>().isTrigger = true;
					n.gameObject.AddComponent<Rigidbody>().isKinematic = true;
					n.weapons = weapons; n.cam = cam.transform; n.tags = new[] { "Enemy", "GrapplePoint" };
				}).transform;
			});
		}
	}

	static int Count(string name)
	{
		int n = 0;
		// FindObjectsOfType without arguments returns only active objects, and names must match
		// exactly, so "LaserShot(Clone)" is counted but the "LaserShot" template is not.
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) if (t.gameObject.name == name) n++;
		return n;
	}

	/// <summary>
	/// The enemy has a 3-unit box and 20 health by default, with no loot. The fire test expects the
	/// laser to take 1, the bomb 5 and the beam 2: 20 to 19, then 14, then 12.
	/// </summary>
	static enemyHealth Enemy(Vector3 at, float hp = 20f)
	{
		return Make<enemyHealth>(e =>
		{
			e.tag = "Enemy";
			e.transform.position = at;
			e.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 3f;
			e.health = hp;
			e.loot = new enemyHealth.lootDrop[0];
			e.deathParticle = new GameObject("Death");
		}, name: "Enemy");
	}

	/// Any stick pushed past half way hands the input to the controller, as a player picking up a pad does.
	static void UseController()
	{
		ReInput.HostSetAxis("LookVertical", 0.6f);
		Frames(1);
		// Setting the axis back to zero leaves no look input to turn the camera in the steps that
		// follow.
		ReInput.HostSetAxis("LookVertical", 0f);
		Frames(1);
	}

	/// <summary>
	/// Passing true includes inactive children, so the counter of a hidden gun can still be read.
	/// </summary>
	string Ammo(int gun) { return weapons.weapons[gun].gun.GetComponentInChildren<TextMesh>(true).text; }

	/// <summary>
	/// Level fills these, with index i holding checkpoint i + 1.
	/// </summary>
	checkpointTrigger[] checkpoints;
	GameObject gate;

	/// A story level: the player at its spawn, the story and the drop pod, three checkpoints in a row (the third
	/// only in order), the second opening a gate when the level restarts there.
	void Level(string scene)
	{
		// The builder is called with each loaded scene's name and builds nothing for any scene but
		// chapter1, so every load of chapter1 gets a fresh player and fresh checkpoints.
		if (scene != "chapter1") return;
		BuildPlayer(Vector3.zero);
		using (EngineHost.Hold())
		{
			Add<storyManager>(null, "Story", s => s.staticPlanets = new storyManager.staticPlanet[0]);
			Add<podManager>(null, "Pod", p =>
			{
				p.gameObject.AddComponent<Animator>();
				p.bottomBar = Child(null, "BottomBar");
				p.damageTrigger = Child(p.gameObject, "PodDamage", typeof(BoxCollider));
				p.damageTrigger.AddComponent<podDamage>();
				p.airlockParticle = Add<ParticleSystem>(p.gameObject, "Airlock");
			});
			gate = Child(null, "Gate");
			gate.SetActive(false);
			checkpoints = new checkpointTrigger[3];
			for (int i = 0; i < 3; i++)
			{
				int id = i + 1;
				checkpoints[i] = Add<checkpointTrigger>(null, "Checkpoint" + id, c =>
				{
					// All three use story 2, which the checkpoint test saves as storyId. Only the
					// third requires the earlier ones first.
					c.storyId = 2; c.checkpointId = id; c.requireSpecificOrder = id == 3;
					// The checkpoints stand 20 units apart at z 20, 40 and 60, so a restart at
					// checkpoint 2 puts the player at (0, 0, 40).
					c.transform.position = new Vector3(0, 0, 20 * id);
					c.playerRotation = new Vector3(0, 90, 0);
					c.gameObject.AddComponent<BoxCollider>().isTrigger = true;
					c.activatePuzzle = c.disable = c.previousCheckpoints = new GameObject[0];
					// Only checkpoint 2 lists the gate to enable. The test expects the gate to be
					// active after a restart from that checkpoint.
					c.enable = id == 2 ? new[] { gate } : new GameObject[0];
					c.elevators = new checkpointTrigger.elevatorStates[0];
				});
			}
		}
	}

	/// The death scene: the respawn choice buttons and its sounds.
	static deathSceneManager death;
	static void DeathScene(string scene)
	{
		if (scene != "death") return;
		death = Make<deathSceneManager>(d => { d.starmapButton = Child(d.gameObject, "Starmap"); d.checkpointButton = Child(d.gameObject, "Checkpoint"); });
		// Both buttons start hidden. The tests expect them to appear by about 3.5 seconds.
		death.starmapButton.SetActive(false);
		death.checkpointButton.SetActive(false);
		// The sound manager carries a clip named uiConfirm.
		Make<sfxManager>(m => { m.gameObject.AddComponent<AudioSource>(); m.sounds = new[] { new AudioClip { name = "uiConfirm" } }; });
	}

	/// <summary>
	/// Returns the first object of the type that is found, or null if there is none.
	/// </summary>
	static T FindObj<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// The player as the scene's start leaves it: woken, then released by the drop pod or a start position.
	void Ready(Vector3 at = default)
	{
		BuildPlayer(at);
		Frames(2);
		controls.playerCanMove(true);
		weapons.unholsterWeapon();
		// The half second lets the unholster finish before a test presses anything.
		Seconds(0.5f);
	}

	[Fact]
	public void SticksMoveAndTurnJumpHoversAndAFallIsRecovered()
	{
		Ready();
		Vector3 start = player.transform.position;
		ReInput.HostSetAxis("MoveVertical", 1f);
		Seconds(0.5f);
		// One second half at full stick is expected to cover more than 3 units while staying
		// within 0.2 of the starting height.
		Assert.True(player.transform.position.z > start.z + 3f, "moved " + player.transform.position);
		Assert.InRange(player.transform.position.y, start.y - 0.2f, start.y + 0.2f);
		ReInput.HostSetAxis("MoveVertical", 0f);
		ReInput.HostSetAxis("LookHorizontal", 1f);
		Seconds(0.25f);
		Assert.True(player.transform.eulerAngles.y > 5f, "turned " + player.transform.eulerAngles);
		ReInput.HostSetAxis("LookHorizontal", 0f);

		// Hover is unlocked only through this save key, and only after the plain move and turn
		// checks.
		saveManager.SetInt("playerHover", 1);
		float ground = player.transform.position.y;
		Press("Jump");
		Seconds(0.3f);
		Assert.True(player.transform.position.y > ground + 1f, "jumped " + player.transform.position);
		// Holding Jump in the air starts the glide sound and keeps the player rising. Releasing it
		// lets the player settle back within 0.2 of the ground height.
		ReInput.HostPress("Jump");
		Seconds(0.2f);
		Assert.True(controls.glideSrc.isPlaying);
		float hover = player.transform.position.y;
		Seconds(1f);
		Assert.True(player.transform.position.y > hover);
		ReInput.HostRelease("Jump");
		Seconds(2f);
		Assert.False(controls.glideSrc.isPlaying);
		Assert.InRange(player.transform.position.y, ground - 0.2f, ground + 0.2f);

		// A 60-degree slab at x 50. A jump pressed on it is expected to leave the height
		// unchanged.
		Make<BoxCollider>(b => { b.size = new Vector3(10, 1, 10); b.transform.position = new Vector3(50, 0, 0); b.transform.eulerAngles = new Vector3(60, 0, 0); });
		player.transform.position = new Vector3(50, 3, 0);
		Seconds(1f);
		float slope = player.transform.position.y;
		Press("Jump");
		Seconds(0.3f);
		Assert.InRange(player.transform.position.y, slope - 0.2f, slope + 0.2f);

		Vector3 before = player.transform.position;
		// A finger that lands at (300, 300) and drags 120 pixels up works as the on-screen stick.
		// The end knob shows while the finger is down and hides once no touches remain.
		Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(300, 300), phase = TouchPhase.Began });
		Frames(1);
		Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(300, 420), phase = TouchPhase.Moved });
		Seconds(0.3f);
		Assert.True(controls.endJoy.GetComponent<Image>().enabled);
		Assert.True(Vector3.Distance(before, player.transform.position) > 1f, "walked " + player.transform.position);
		Input.SetTouches();
		Frames(1);
		Assert.False(controls.endJoy.GetComponent<Image>().enabled);
		float yaw = player.transform.eulerAngles.y;
		// A touch at x 1500 moving 20 pixels to the right is treated as look input and turns the
		// body by more than 5 degrees.
		Input.SetTouches(new Touch { fingerId = 2, position = new Vector2(1500, 300), deltaPosition = new Vector2(20, 0), phase = TouchPhase.Moved });
		Seconds(0.25f);
		Input.SetTouches();
		Assert.True(player.transform.eulerAngles.y > yaw + 5f, "turned " + player.transform.eulerAngles);

		Make<staticRecoverPlayer>(r => r.transform.position = new Vector3(5, 0, 5));
		Frames(1);
		// At y -1200 the player is expected to be moved to the recovery object's position within
		// one frame.
		player.transform.position = new Vector3(0, -1200, 0);
		Frames(1);
		Assert.Equal(new Vector3(5, 0, 5), player.transform.position);
		NoExceptions();
	}

	[Fact]
	public void FireSwitchPickUpThrowAndChargeSpendTheSavedAmmo()
	{
		// The laser is unlocked with 5 shots and the charge beam with 4. The bomb stays locked
		// until the pickup below.
		saveManager.SetInt("laserWeapon", 1);
		saveManager.SetInt("laserQuantity", 5);
		saveManager.SetInt("chargeWeapon", 1);
		saveManager.SetInt("chargeQuantity", 4);
		Ready();
		Assert.Equal("5", Ammo(0));
		enemyHealth enemy = Enemy(new Vector3(0, 0.5f, 10));
		UseController();

		// The shot is expected to spawn at once and to spend one from both the saved value and the
		// counter text. Half a second later it is gone and the enemy has lost 1.
		Press("Shoot");
		Assert.Equal(1, Count("LaserShot(Clone)"));
		Assert.Equal(4, saveManager.GetInt("laserQuantity"));
		Assert.Equal("4", Ammo(0));
		Seconds(0.5f);
		Assert.Equal(0, Count("LaserShot(Clone)"));
		Assert.Equal(19f, enemy.health);

		var pickup = Make<weaponPickup>(p => { p.playerPref = "bombWeapon"; p.gameObject.AddComponent<SphereCollider>().isTrigger = true; });
		// The pickup is expected to destroy itself, unlock the bomb with 3 rounds, equip it and
		// show its sprite on the switch.
		pickup.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Seconds(1.5f);
		Assert.False(pickup);
		Assert.Equal(1, saveManager.GetInt("bombWeapon"));
		Assert.Equal(3, saveManager.GetInt("bombQuantity"));
		Assert.True(weapons.weaponIsActive(1));
		Assert.True(weapons.weapons[1].gun.activeSelf);
		Assert.Equal("Bomb", weapons.switchScript.GetComponent<Image>().sprite.name);

		Press("Shoot");
		Seconds(0.5f);
		bombProjectile bomb = FindObj<bombProjectile>();
		Assert.NotNull(bomb);
		Assert.Equal(2, saveManager.GetInt("bombQuantity"));
		// A direct trigger hit takes 5, from 19 to 14. Within three frames the bomb is gone and
		// one explosion copy exists.
		bomb.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		Assert.Equal(14f, enemy.health);
		Frames(3);
		Assert.False(bomb);
		Assert.Equal(1, Count("Explosion(Clone)"));

		Seconds(1f);
		weapons.switchScript.switchWeapon();
		Seconds(1.2f);
		Assert.True(weapons.weaponIsActive(2));
		Assert.Equal(4, saveManager.GetInt("chargeQuantity"));
		// A 2.5-second hold is expected to fire the beam on release and spend exactly one charge,
		// from 4 to 3.
		ReInput.HostPress("Shoot");
		Seconds(2.5f);
		ReInput.HostRelease("Shoot");
		Frames(2);
		GameObject beam = weapons.weapons[2].gun.GetComponent<beamWeapon>().beam;
		Assert.True(beam.activeSelf);
		Assert.Equal(3, saveManager.GetInt("chargeQuantity"));
		beam.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		Assert.Equal(12f, enemy.health);

		// One wheel step up from index 2 wraps to the laser at 0, and one step down goes back to
		// 2.
		Wheel(1f);
		Assert.True(weapons.weaponIsActive(0));
		Wheel(-1f);
		Assert.True(weapons.weaponIsActive(2));
		NoExceptions();
	}

	/// The mouse wheel turned for one frame, then the switch's time.
	void Wheel(float y)
	{
		// The scroll delta lasts a single frame, so it counts as one wheel step, not a continuous
		// turn.
		Input.mouseScrollDelta = new Vector2(0, y);
		Frames(1);
		Input.mouseScrollDelta = Vector2.zero;
		Seconds(1.2f);
	}

	[Fact]
	public void AnEmptyGunFiresNothingAndPugglesJoinsThePlayer()
	{
		// The laser is unlocked but no ammo is saved, so the count reads 0 and pressing Shoot
		// spawns no shot.
		saveManager.SetInt("laserWeapon", 1);
		Ready();
		UseController();
		Press("Shoot");
		Assert.Equal(0, Count("LaserShot(Clone)"));
		Assert.Equal("0", Ammo(0));

		var pug = new GameObject("Puggles");
		// The puggles template is parked under the inactive prefabs root, so only the spawned copy
		// is active.
		pug.transform.SetParent(prefabs.transform);
		Make<pugglesUnlock>(p => { p.pugglesPrefab = pug; p.transform.position = new Vector3(2, 0, 2); });
		Frames(1);
		// One frame after the unlock object appears, turretDog is expected to be saved as 1 and a
		// copy placed at the unlock's position.
		Assert.Equal(1, saveManager.GetInt("turretDog"));
		Assert.Equal("Puggles(Clone)", playerWeapons.activePuggles.name);
		Assert.Equal(new Vector3(2, 0, 2), playerWeapons.activePuggles.transform.position);
		NoExceptions();
	}

	[Fact]
	public void TargetButtonLocksTheEnemyAheadAndAutoFireKillsIt()
	{
		saveManager.SetInt("laserWeapon", 1);
		saveManager.SetInt("laserQuantity", 10);
		// Target mode 1 is what lets the lock fire on its own in this test.
		optionsManager.targetValue = 1;
		Ready();
		enemyHealth enemy = Enemy(new Vector3(1, 1.5f, 12), 2f);
		Animator lockOn = FindObj<autoTargeting>().targetReticule.GetComponent<Animator>();
		UseController();
		Press("Target");
		targetNode node = targetNode.node;
		// After Target is pressed, the node is expected to face within 10 degrees of the enemy.
		Assert.True(Vector3.Angle(node.transform.forward, enemy.transform.position - node.transform.position) < 10f, "node faces " + node.transform.forward);
		node.SendMessage("OnTriggerStay", enemy.GetComponent<Collider>());
		Frames(2);
		Assert.Equal(enemy.transform, FindObj<autoTargeting>().isTargeting());
		Assert.True(lockOn.GetBool("targeting"));
		Seconds(1.5f);
		Assert.True(enemy.health <= 0f);
		Assert.Null(FindObj<autoTargeting>().isTargeting());
		Frames(1);
		Assert.False(lockOn.GetBool("targeting"));
		// The 2-health enemy is expected to die from two 1-point shots within 1.5 seconds, leaving
		// 8 of the 10 saved shots.
		Assert.Equal(8, saveManager.GetInt("laserQuantity"));
		NoExceptions();
	}

	[Fact]
	public void HurtShowsOnTheBarHealthComesBackAndDeathOffersTheCheckpoint()
	{
		// With a checkpoint scene saved, the death scene is expected to offer the checkpoint
		// button.
		saveManager.SetString("checkpointScene", "chapter1");
		EngineHost.sceneBuilder = DeathScene;
		Ready();
		Collider body = player.GetComponent<Collider>();
		var hazard = Make<hazardDamage>(h => h.damagePerSecond = 3f);
		hazard.SendMessage("OnTriggerStay", body);
		// One stay message is expected to take the full 3 at once, leaving 7.
		Assert.Equal(7f, health.health);
		Frames(3);
		Assert.NotEqual(new Vector3(0, 0.5f, 0), cam.transform.localPosition);
		Frames(30);
		Assert.Equal(0.7f, ui.healthBar.rectTransform.localScale.x, 2);
		Seconds(12f);
		// Twelve seconds of regeneration is expected to bring 7 back to somewhere between 7.5 and
		// 9.
		Assert.InRange(health.health, 7.5f, 9f);

		hazard.damagePerSecond = 20f;
		hazard.SendMessage("OnTriggerStay", body);
		// At 20 damage the health is expected to clamp at 0, not go below it, and movement is
		// locked.
		Assert.Equal(0f, health.health);
		Assert.False(playerControls.canMove);
		Seconds(1.5f);
		Assert.True(faderManager.fader.GetComponent<Image>().color.a > 0.9f);
		Seconds(1f);
		// The death scene is expected to load about 2.5 seconds after dying.
		Assert.Equal("death", SceneManager.GetActiveScene().name);
		Assert.True(player.activeInHierarchy);
		Assert.False(death.checkpointButton.activeSelf);
		Seconds(3.5f);
		Assert.True(death.checkpointButton.activeSelf && death.starmapButton.activeSelf);
		// Choosing the checkpoint hides the button at once and loads the saved scene about 2.5
		// seconds later.
		death.choseCheckpoint();
		Assert.False(death.checkpointButton.activeSelf);
		Seconds(2.5f);
		Assert.Equal("chapter1", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	[Fact]
	public void WithoutACheckpointAButtonAfterDeathGoesToTheStarmap()
	{
		EngineHost.sceneBuilder = DeathScene;
		SceneManager.LoadScene("death");
		Seconds(3.5f);
		// With no saved checkpoint scene the starmap button stays hidden. A Jump press is expected
		// to load the starmap directly.
		Assert.False(death.starmapButton.activeSelf);
		Press("Jump");
		Frames(1);
		Assert.Equal("starmap", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void EnteringACheckpointSavesItAndTheNextStartBeginsThere()
	{
		saveManager.SetInt("storyId", 2);
		saveManager.SetInt("laserWeapon", 1);
		saveManager.SetInt("laserQuantity", 7);
		EngineHost.sceneBuilder = Level;
		SceneManager.LoadScene("chapter1");
		Frames(2);
		controls.playerCanMove(true);
		Collider body = player.GetComponent<Collider>();
		// Entering within the first 2.1 seconds after a start is expected to save nothing.
		checkpoints[1].SendMessage("OnTriggerEnter", body);
		Assert.Equal(0, saveManager.GetInt("checkpointId"));
		Seconds(2.1f);
		// Checkpoint 3 requires order, so entering it before checkpoint 2 is saved is expected to
		// be ignored.
		checkpoints[2].SendMessage("OnTriggerEnter", body);
		Assert.Equal(0, saveManager.GetInt("checkpointId"));
		checkpoints[1].SendMessage("OnTriggerEnter", body);
		Assert.Equal(2, saveManager.GetInt("checkpointId"));
		Assert.Equal("chapter1", saveManager.GetString("checkpointScene"));
		// Saving a checkpoint is expected to copy the current laser ammo to
		// laserQuantityCheckpoint.
		Assert.Equal(7, saveManager.GetInt("laserQuantityCheckpoint"));
		Assert.Equal("Saved checkpoint.", notificationManager.notify.notification.text);

		// Ammo is dropped to 1 before the restart so the test can see it restored to the
		// checkpoint's 7.
		saveManager.SetInt("laserQuantity", 1);
		SceneManager.LoadScene("chapter1");
		Frames(2);
		Assert.Equal(new Vector3(0, 0, 40), player.transform.position);
		// The restart is expected to take checkpoint 2's position and its 90-degree yaw.
		Assert.Equal(90f, player.transform.eulerAngles.y, 1);
		Assert.Equal(7, saveManager.GetInt("laserQuantity"));
		Assert.True(gate.activeSelf);
		Assert.True(playerControls.canMove);
		Seconds(2.1f);
		body = player.GetComponent<Collider>();
		// Entering an earlier checkpoint is expected to leave the saved id at 2. The ordered
		// checkpoint 3 is now accepted.
		checkpoints[0].SendMessage("OnTriggerEnter", body);
		Assert.Equal(2, saveManager.GetInt("checkpointId"));
		checkpoints[2].SendMessage("OnTriggerEnter", body);
		Assert.Equal(3, saveManager.GetInt("checkpointId"));
		NoExceptions();
	}

	[Fact]
	public void DamageIsCutBlockedOrForcedByTheRulesAndReachesEveryReceiver()
	{
		// With these saves every accepted hit of 4 is expected to cost 3.
		saveManager.SetInt("damageReduction", 1);
		saveManager.SetInt("trinketBracelet", 2);
		Ready();
		health.gotHit(4f);
		Assert.Equal(7f, health.health);
		// A second hit straight after the first is expected to be ignored.
		health.gotHit(4f);
		Assert.Equal(7f, health.health);
		Seconds(0.6f);
		controls.playerCanMove(false);
		// While movement is locked, gotHit is expected to do nothing, but forceHit still takes 3,
		// from 7 to 4, and turns on invincibility.
		health.gotHit(4f);
		Assert.Equal(7f, health.health);
		health.forceHit(4f);
		Assert.Equal(4f, health.health);
		Assert.True(playerHealth.invincible);
		controls.playerCanMove(true);
		Seconds(0.6f);
		// In ball form a hit is expected to be ignored.
		controls.setToMorphiteBall();
		health.gotHit(4f);
		Assert.Equal(4f, health.health);
		controls.ForceMorphiteModeOff();
		// Healing 20 from 4 is expected to stop at 13, the cap this save leads to.
		health.gotHealth(20f);
		Assert.Equal(13f, health.health);

		var bomb = UnityEngine.Object.Instantiate(prefabs.transform.Find("Bomb").gameObject);
		bomb.GetComponent<bombProjectile>().hurtsPlayer = true;
		bomb.GetComponent<bombProjectile>().playerDamage = 4f;
		// A bomb marked to hurt the player is expected to apply the same reduction, 4 becoming 3,
		// from 13 to 10, and to leave one explosion.
		bomb.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.Equal(10f, health.health);
		Assert.Equal(1, Count("Explosion(Clone)"));

		enemyHealth enemy = Enemy(new Vector3(0, 0, 30), 5f);
		var podHit = Make<podDamage>(d => d.gameObject.AddComponent<BoxCollider>().isTrigger = true);
		// The pod trigger is expected to kill an enemy with 5 health and move it to layer 2.
		podHit.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
		Assert.True(enemy.health <= 0f);
		Assert.Equal(2, enemy.gameObject.layer);
		NoExceptions();
	}

	[Fact]
	public void LockedWeaponsAreSkippedTheLastBombMovesOnAndAmmoKeepsToItsCapacity()
	{
		saveManager.SetInt("laserWeapon", 1);
		// With capacity 2 the saved 50 laser shots are expected to be cut to 30, and a refill is
		// expected to cost 4.
		saveManager.SetInt("LaserCapacity", 2);
		saveManager.SetInt("laserQuantity", 50);
		saveManager.SetInt("chargeWeapon", 1);
		saveManager.SetInt("chargeQuantity", 4);
		saveManager.SetInt("bombQuantity", 1);
		Ready();
		// Half a charge per shot.
		weapons.weapons[2].ammoCost = 0.5f;
		UseController();
		// The bomb is still locked, so D-pad right from the laser is expected to skip to index 2,
		// and D-pad down to return to 0.
		Press("DpadRight");
		Seconds(1.2f);
		Assert.True(weapons.weaponIsActive(2));
		Press("DpadDown");
		Seconds(1.2f);
		Assert.True(weapons.weaponIsActive(0));
		Assert.Equal(30, saveManager.GetInt("laserQuantity"));
		Assert.True(weapons.isAmmoFull("laserQuantity"));
		Assert.Equal(4, weapons.getRefillCost());
		// The 2 key is expected to do nothing while the bomb is locked.
		PressKey(KeyCode.Alpha2);
		Seconds(1.2f);
		Assert.True(weapons.weaponIsActive(0));

		saveManager.SetInt("bombWeapon", 1);
		PressKey(KeyCode.Alpha2);
		Seconds(1.2f);
		Assert.True(weapons.weaponIsActive(1));
		// Firing the only bomb is expected to leave 0 saved and switch to the charge beam at index
		// 2.
		Press("Shoot");
		Seconds(1.2f);
		Assert.Equal(1, Count("Bomb(Clone)"));
		Assert.Equal(0, saveManager.GetInt("bombQuantity"));
		Assert.True(weapons.weaponIsActive(2));
		PressKey(KeyCode.Alpha2);
		Seconds(1.2f);
		Press("Shoot");
		Seconds(1.2f);
		// With no bombs left, another Shoot is expected to spawn nothing and to leave the beam
		// equipped. By then the first bomb has exploded once.
		Assert.Equal(0, Count("Bomb(Clone)"));
		Assert.Equal(1, Count("Explosion(Clone)"));
		Assert.True(weapons.weaponIsActive(2));
		NoExceptions();
	}

	void LockOn(enemyHealth enemy)
	{
		Press("Target");
		// The stay message is sent straight to the node, so the lock does not depend on its
		// collider reaching the enemy.
		targetNode.node.SendMessage("OnTriggerStay", enemy.GetComponent<Collider>());
		Seconds(0.2f);
	}

	[Fact]
	public void ATargetIsDroppedOffScreenOrOnASecondPressAndKeptOutOfRangeWithoutLock()
	{
		Ready();
		autoTargeting aim = FindObj<autoTargeting>();
		Animator lockOn = aim.targetReticule.GetComponent<Animator>();
		enemyHealth enemy = Enemy(new Vector3(1, 1.5f, 12));
		UseController();
		LockOn(enemy);
		Assert.True(lockOn.GetBool("targeting"));
		// Moving the enemy 10 units to the side is expected to drop the lock within two frames.
		enemy.transform.position = new Vector3(11, 1.5f, 12);
		Frames(2);
		Assert.Null(aim.isTargeting());
		Assert.False(lockOn.GetBool("targeting"));

		enemy.transform.position = new Vector3(1, 1.5f, 12);
		LockOn(enemy);
		Assert.Equal(enemy.transform, aim.isTargeting());
		// A second Target press while locked is expected to release the target.
		Press("Target");
		Frames(1);
		Assert.Null(aim.isTargeting());

		// At z 90 the target is expected to stay held, but the lock-on animation stays off.
		enemy.transform.position = new Vector3(1, 1.5f, 90);
		LockOn(enemy);
		Assert.Equal(enemy.transform, aim.isTargeting());
		Assert.False(lockOn.GetBool("targeting"));
		NoExceptions();
	}

	[Fact]
	public void LockedControlsHoldStillWaterRefusesHoverAndAFallWithoutARecoveryPointEndsAtThePod()
	{
		saveManager.SetInt("playerHover", 1);
		Ready();
		// With movement locked, stick and Jump input are expected to leave the position exactly
		// unchanged.
		controls.playerCanMove(false);
		Vector3 start = player.transform.position;
		ReInput.HostSetAxis("MoveVertical", 1f);
		Seconds(0.3f);
		Press("Jump");
		Seconds(0.3f);
		Assert.Equal(start, player.transform.position);
		ReInput.HostSetAxis("MoveVertical", 0f);

		controls.playerCanMove(true);
		controls.doFreeze();
		PressKey(KeyCode.Z);                    // the freeze key breaks the ice early, and the player stays free
		Seconds(5.5f);
		Assert.True(playerControls.canMove);
		// In water the underwater image shows and the map hides. A second Jump press there is
		// expected to start no glide, with the height staying between 1 and 10 above the start.
		controls.enteredWater();
		Assert.True(controls.underwater.enabled);
		Assert.False(controls.map.activeSelf);
		ReInput.HostPress("Jump");
		Frames(1);
		ReInput.HostRelease("Jump");
		Frames(1);
		ReInput.HostPress("Jump");
		Seconds(1f);
		Assert.False(controls.glideSrc.isPlaying);
		Assert.InRange(player.transform.position.y, start.y + 1f, start.y + 10f);
		ReInput.HostRelease("Jump");
		controls.exitedWater(true);
		Assert.True(controls.map.activeSelf);

		// The pod is disabled so it only marks a place. With no recovery object in the scene, a
		// fall to y -1100 is expected to put the player at the pod's position.
		var pod = Make<podManager>(p => { p.bottomBar = new GameObject("BottomBar"); p.enabled = false; p.transform.position = new Vector3(0, 3, -8); });
		player.transform.position = new Vector3(0, -1100, 0);
		Frames(1);
		Assert.Equal(pod.transform.position, player.transform.position);
		NoExceptions();
	}
}
