// Jobs 33-39: the boss fights. Each starts as its level starts it, takes damage shown on the boss bar,
// dies, and opens the way on (doors given callEvent, objects switched on).
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BossesTests : GameTest
{
	/// <summary>
	/// player is the object the bosses find through its Player tag and the static
	/// playerControls.player. bar is the boss-bar prefab each boss is given as bossBarPrefab; it
	/// sits under the inactive prefabs root, so Bar() only ever finds a spawned copy.
	/// </summary>
	readonly GameObject player, prefabs, bar;
	readonly musicManager music;

	/// The level around a fight: save data, music, the shaking camera, the player and the prefabs the boss spawns.
	public BossesTests()
	{
		SignIn();
		// bossSong is a clip object of its own, so BossMusic can tell it apart by reference from
		// whatever else the manager plays.
		music = Make<musicManager>(m => { m.gameObject.AddComponent<AudioSource>(); m.bossSong = new AudioClip(); });
		Make<cameraManager>(c => c.gameObject.AddComponent<Camera>());
		Make<ControllerVibrationHelper>();
		Make<sfxManager>(s => s.gameObject.AddComponent<AudioSource>());
		// The collider added next is what tests pass to OnTriggerEnter and OnTriggerExit by
		// SendMessage, so no physics overlap is needed to set off a trigger.
		player = new GameObject("Player") { tag = "Player" };
		player.AddComponent<BoxCollider>();
		playerControls.player = player;
		prefabs = new GameObject("prefabs");
		// An inactive root keeps every prefab's scripts from running and keeps the originals out
		// of FindObjectOfType and FindObjectsOfType, so Bar and Count see only spawned copies.
		prefabs.SetActive(false);
		bar = Prefab("bossBar");
		var b = bar.AddComponent<bossHealthbar>();
		var fill = new GameObject("fill");
		// Shown reads this RectTransform's sizeDelta.x as the filled width.
		b.bar = fill.AddComponent<RectTransform>();
		b.barImage = fill.AddComponent<Image>();
		fill.transform.SetParent(bar.transform, false);
		// Each boss writes its name into this Text, and the tests check it once a fight has
		// started.
		b.bossTitle = Child(bar, "title").AddComponent<Text>();
		b.barColor = Color.green;
		b.hurtColor = Color.red;
	}

	/// <summary>
	/// Parenting the object under the inactive root makes it an asset for the bosses to
	/// instantiate. Passing Rigidbody among the components lets Count find its clones.
	/// </summary>
	GameObject Prefab(string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.SetParent(prefabs.transform, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// worldPositionStays false keeps local coordinates. Passing active as false makes a part that
	/// a boss switches on later, such as a beam, a laser or the xenite drop.
	/// </summary>
	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	static Transform Point(float x, float y, float z) { var t = new GameObject("point").transform; t.position = new Vector3(x, y, z); return t; }
	/// <summary>
	/// Starts switched off, so a test can use activeSelf to see that a boss turned it on at death
	/// or after a stage.
	/// </summary>
	static GameObject Inactive(string name) { var go = new GameObject(name); go.SetActive(false); return go; }

	/// A door that opens on callEvent, as the exits of the boss arenas do.
	static doorManager Door()
	{
		return Make<doorManager>(d => { d.gameObject.AddComponent<Animator>(); d.gameObject.AddComponent<AudioSource>(); d.gameObject.AddComponent<BoxCollider>(); });
	}
	/// <summary>
	/// A door counts as open only when both the animator flag and the trigger collider are set.
	/// </summary>
	static bool Open(doorManager door) { return door.GetComponent<Animator>().GetBool("open") && door.GetComponent<BoxCollider>().isTrigger; }

	/// <summary>
	/// FindObjectOfType skips inactive objects, so this is null once the spawned bar is gone. The
	/// tests use that to detect a finished fight.
	/// </summary>
	static bossHealthbar Bar() { return Object.FindObjectOfType<bossHealthbar>(); }
	/// The filled width of the bar once it has eased: 180 at full health.
	static float Shown() { Seconds(1); return Bar().bar.sizeDelta.x; }
	/// <summary>
	/// Matches exact names among Rigidbody owners. Spawned copies get the "(Clone)" suffix, and the
	/// inactive originals are never found.
	/// </summary>
	static int Count(string name) { return Array.FindAll(Object.FindObjectsOfType<Rigidbody>(), r => r.gameObject.name == name).Length; }
	bool BossMusic() { return music.GetComponent<AudioSource>().clip == music.bossSong; }

	/// <summary>
	/// Two hit messages sent with no pause count as one blow, as
	/// OneBlastTouchingTheSharkSeveralTimesCountsOnce shows. The 0.2 s wait lets consecutive Hit
	/// calls land as separate blows.
	/// </summary>
	static void Hit(Component target, float amount, string message = "gotHit")
	{
		target.SendMessage(message, amount);
		Seconds(0.2f);
	}

	/// The cutscene trigger the worm, pterosaur and junk beast levels start their fight with.
	void Cutscene(GameObject boss)
	{
		// With cutsceneDelay set to 4, the fights started here are checked after waits of 4.2 to
		// 4.5 s.
		var cut = Make<wormBossCutscene>(c => { c.boss = boss; c.cutsceneManager = new GameObject("cutscenes"); c.cutsceneDelay = 4; });
		cut.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
	}

	// ---- Job 33: Cryoshark ----

	sharkBoss Shark(GameObject dialogue, float reach, params GameObject[] onDeath)
	{
		return Make<sharkBoss>(s =>
		{
			s.gameObject.AddComponent<CharacterController>();
			s.gameObject.AddComponent<AudioSource>();
			s.animator = s.gameObject.AddComponent<Animator>();
			s.yChild = Child(s.gameObject, "model").transform;
			s.yChild.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
			s.yChild.gameObject.AddComponent<enemyFlash>();
			s.waypoints = new[] { Point(0, 0, 60), Point(60, 0, 0) };
			s.requiredDistance = reach;
			// The shark leaps to the first landpoint: the chase test finds it at x 30 after the
			// player leaves the water.
			s.landpoints = new[] { Point(30, 5, 0), Point(-80, 5, 0) };
			s.beamPos = s.yChild;
			s.beam = Child(s.gameObject, "beam");
			s.jetParticle = Child(s.gameObject, "jet").AddComponent<ParticleSystem>();
			s.splashParticle = Prefab("splash", typeof(Rigidbody));
			s.bossBarPrefab = bar;
			s.activateDialogue = dialogue;
			s.activateOnDeath = onDeath;
		});
	}

	[Fact]
	public void CryosharkShowsItsBarTakesHitsAndOpensTheDoorsWhenItDies()
	{
		doorManager[] doors = { Door(), Door() };
		GameObject dialogue = Inactive("dialogue");
		sharkBoss shark = Shark(dialogue, 1, doors[0].gameObject, doors[1].gameObject);
		// The shark needs this wait before its bar and the boss music appear.
		Seconds(3.5f);
		Assert.Equal("Cryoshark", Bar().bossTitle.text);
		Assert.True(BossMusic());

		Hit(shark, 12);
		// The shark has 30 health. A hit of 12 leaves 18, so the bar shows 180 * 18 / 30 = 108.
		Assert.Equal(180 * 18 / 30f, Shown(), 1);
		// 40 is more than the 18 left, so this hit kills.
		Hit(shark, 40);
		Seconds(3.4f);
		Assert.Null(Bar());
		Assert.True(dialogue.activeSelf);
		Assert.True(Array.TrueForAll(doors, Open));
		Assert.False(shark.yChild.GetComponent<MeshRenderer>().enabled);
		Assert.False(BossMusic());
		// Unity's overloaded == reports a destroyed object as null, so this checks that the shark
		// has been removed.
		Seconds(0.8f);
		Assert.True(shark == null);
		NoExceptions();
	}

	[Fact]
	public void OneBlastTouchingTheSharkSeveralTimesCountsOnce()
	{
		sharkBoss shark = Shark(Inactive("dialogue"), 1);
		Seconds(3.5f);
		shark.SendMessage("explosionHit", 3f);
		shark.SendMessage("explosionHit", 3f);
		// The two blasts with no pause between them remove 3 only once: 27 of 30 gives 162.
		Assert.Equal(180 * 27 / 30f, Shown(), 1);
		shark.SendMessage("explosionHit", 3f);
		// Shown's one-second wait separates this blast, so it counts: 24 of 30 gives 144.
		Assert.Equal(180 * 24 / 30f, Shown(), 1);
	}

	// ---- Job 34: quarry worm ----

	wormBoss Worm(doorManager door, params GameObject[] exits)
	{
		return Make<wormBoss>(w =>
		{
			w.gameObject.AddComponent<AudioSource>();
			w.targetAnimator = w.gameObject.AddComponent<Animator>();
			w.rockParticle = Child(w.gameObject, "rocks");
			w.rockParticle.AddComponent<ParticleSystem>();
			w.projectilePos = w.transform;
			w.spitProjectile = Prefab("spit", typeof(Rigidbody));
			w.bombProjectile = Prefab("bomb", typeof(Rigidbody));
			w.pistolAmmo = Prefab("ammo", typeof(Rigidbody));
			w.xeniteDrop = Child(w.gameObject, "xenite", false);
			w.bottomPositions = new[] { new wormBoss.wormPosition { start = Point(0, -20, 0), end = Point(0, 0, 0) } };
			w.topPositions = new wormBoss.wormPosition[3];
			// The three top positions start at x 0, 20 and 40. The first check after the cutscene
			// finds the worm at the third start, (40, 10, 30).
			for (int i = 0; i < 3; i++) w.topPositions[i] = new wormBoss.wormPosition { start = Point(i * 20, 10, 30), end = Point(i * 20, 20, 20) };
			w.bossBarPrefab = bar;
			w.activateOnDeath = exits;
			w.doorTrigger = door.gameObject;
		}, null, "worm");
	}

	[Fact]
	public void TheQuarryWormCutsceneStartsTheFightAndTheWormsDeathDropsXeniteAndOpensTheWay()
	{
		doorManager door = Door();
		GameObject[] exits = { Inactive("exit"), Inactive("bridge") };
		wormBoss worm = Worm(door, exits);
		GameObject xenite = worm.xeniteDrop;
		Cutscene(worm.gameObject);
		Seconds(2.1f);
		Assert.True(BossMusic());
		Assert.Equal(new Vector3(40, 10, 30), worm.transform.position);
		Seconds(2.5f);
		Assert.Equal("Xenite Quarry Worm", Bar().bossTitle.text);

		Hit(worm, 5);
		// The worm has 20 health: 5 damage leaves 15, shown as 135.
		Assert.Equal(180 * 15 / 20f, Shown(), 1);
		// A blast takes 3 here, not the 50 sent: 15 drops to 12, shown as 108.
		worm.SendMessage("explosionHit", 50f);
		Assert.Equal(180 * 12 / 20f, Shown(), 1);
		Hit(worm, 12);
		Seconds(2);
		Assert.True(xenite.activeInHierarchy);
		Assert.Null(Bar());
		Seconds(3.5f);
		Assert.True(exits[0].activeSelf && exits[1].activeSelf);
		Assert.True(Open(door));
		Assert.True(worm == null);
		// The xenite was created as a child of the worm, yet it is still alive after the worm is
		// destroyed.
		Assert.False(xenite == null);
		NoExceptions();
	}

	// ---- Job 35: pterosaur ----

	[Fact]
	public void ThePterosaurFliesFromTheCutsceneTakesHitsAndOpensTheWayWhenItFalls()
	{
		doorManager door = Door();
		var ptero = Make<pterosaurBoss>(p =>
		{
			p.gameObject.AddComponent<CharacterController>();
			p.gameObject.AddComponent<AudioSource>();
			p.targetAnimator = p.gameObject.AddComponent<Animator>();
			p.leftTargets = new[] { Point(-40, 20, 0), Point(-40, 20, 20) };
			p.rightTargets = new[] { Point(40, 20, 0) };
			p.groundParticle = Child(p.gameObject, "dust").AddComponent<ParticleSystem>();
			p.poundCol = Child(p.gameObject, "pound").AddComponent<pterosaurPound>();
			p.poundCol.gameObject.AddComponent<SphereCollider>();
			p.bossBarPrefab = bar;
			p.activateOnDeath = door.gameObject;
			// The pterosaur starts midway between the left and right targets. After the cutscene,
			// x < -5 shows it has flown toward the left ones.
			p.transform.position = new Vector3(0, 20, 0);
		});
		Cutscene(ptero.gameObject);
		Seconds(4.2f);
		Assert.Equal("Nargul", Bar().bossTitle.text);
		Assert.True(ptero.transform.position.x < -5);

		Hit(ptero, 10);
		// It has 40 health: 10 damage leaves 30, shown as 135.
		Assert.Equal(180 * 30 / 40f, Shown(), 1);
		Hit(ptero, 30);
		Seconds(1.2f);
		Assert.Null(Bar());
		// The door stays shut for the first 1.2 s after death and opens within the next 3.5 s.
		Assert.False(Open(door));
		Seconds(3.5f);
		Assert.True(Open(door));
		Assert.True(ptero == null);
		NoExceptions();
	}

	// ---- Job 36: mega squid ----

	squidBoss Squid(GameObject after, Animator arenaDoor, float z)
	{
		return Make<squidBoss>(q =>
		{
			q.gameObject.AddComponent<CharacterController>();
			q.gameObject.AddComponent<AudioSource>();
			q.animator = q.gameObject.AddComponent<Animator>();
			q.squidLegs = new squidBoss.squidLeg[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject leg = Child(q.gameObject, "leg" + i);
				leg.AddComponent<BoxCollider>();
				var part = leg.AddComponent<squidLeg>();
				part.legNumber = i;
				part.bossScript = q;
				GameObject cone = Child(leg, "cone", false);
				cone.AddComponent<squidCone>();
				// Only legs 0 and 1 are swipe legs. Each cone starts inactive, and each squidLeg
				// reports to the boss under its legNumber.
				q.squidLegs[i] = new squidBoss.squidLeg { legParent = leg, aoeCone = cone, swipeLeg = i < 2 };
			}
			q.bossBarPrefab = bar;
			q.postCutscene = after;
			q.hintDialogue = Inactive("hint");
			q.doors = new[] { arenaDoor };
			// The player is at the origin, so z sets the distance. At 15 the squid wakes within
			// half a second.
			q.transform.position = new Vector3(0, 0, z);
		}, null, "squid");
	}

	[Fact]
	public void TheMegaSquidWakesWhenThePlayerNearsAndDiesWhenEveryLegIsBroken()
	{
		GameObject after = Inactive("postCutscene");
		Animator arenaDoor = new GameObject("arenaDoor").AddComponent<Animator>();
		// The arena door starts Active. The waking squid clears the flag and its death sets it
		// again.
		arenaDoor.SetBool("Active", true);
		squidBoss squid = Squid(after, arenaDoor, 15);
		Seconds(0.5f);
		Assert.Equal("Mega Squid", Bar().bossTitle.text);
		Assert.False(arenaDoor.GetBool("Active"));
		Seconds(8);

		squidLeg[] legs = squid.GetComponentsInChildren<squidLeg>();
		Hit(legs[0], 4);
		// It has 40 health: 4 on one leg leaves 36, shown as 162.
		Assert.Equal(180 * 36 / 40f, Shown(), 1);
		// 10 on each of the four legs plus the earlier 4 makes 44, more than the 40 the squid has.
		foreach (squidLeg leg in legs) Hit(leg, 10);
		Assert.False(legs[0].GetComponent<BoxCollider>().enabled);
		Assert.Null(Bar());
		Assert.True(arenaDoor.GetBool("Active"));
		Seconds(2);
		Assert.True(after.activeSelf);
		NoExceptions();
		// Checks that no exception warning was logged from the squid's update during the fight.
		Assert.False(Logged("Exception in squidBoss update", LogType.Warning));
	}

	// ---- Job 37: cyber snail ----

	snailBoss Snail(params GameObject[] onDeath)
	{
		return Make<snailBoss>(b =>
		{
			GameObject go = b.gameObject;
			go.AddComponent<AudioSource>();
			b.animator = go.AddComponent<Animator>();
			b.missileShell = Child(go, "shell").transform;
			b.sideTurrets = new[] { Child(go, "turret").transform };
			b.lasers = new[] { Child(go, "laser", false) };
			b.hidingSpots = new[] { Child(go, "cover").AddComponent<snailPlayerTrigger>() };
			b.snailSpawnPos = new[] { Point(5, 0, 0), Point(-5, 0, 0), Point(0, 0, 5) };
			// Each snail spawn point gets its own vent, so the three spawn points give three
			// vents.
			b.vents = Array.ConvertAll(b.snailSpawnPos, p => p.gameObject.AddComponent<ParticleSystem>());
			b.headVents = new ParticleSystem[0];
			b.snailBombEnemy = Prefab("bomber");
			b.grenadeSpawnPos = new[] { Point(1, 3, 0), Point(-1, 3, 0) };
			b.grenadeParticle = Array.ConvertAll(b.grenadeSpawnPos, p => p.gameObject.AddComponent<ParticleSystem>());
			b.grenade = Prefab("grenade", typeof(Rigidbody));
			b.jeylinModel = Child(go, "jeylin", false);
			b.bossBarPrefab = bar;
			b.activateOnDeath = onDeath;
			GameObject armour = Child(go, "armour");
			armour.AddComponent<BoxCollider>();
			// Hits on this armour reach the snail, as the armour hits in the snail fight show.
			armour.AddComponent<meshHitCollider>().noEnemyHealth = true;
			go.transform.position = new Vector3(0, 0, 20);
		}, null, "snail");
	}

	[Fact]
	public void TheCyberSnailStartsFromItsTriggerFiresAndOpensTheWayWhenItDies()
	{
		doorManager door = Door();
		GameObject lift = Inactive("lift");
		snailBoss snail = Snail(door.gameObject, lift);
		// With no required activations, entering the trigger activates the snail at once.
		var trigger = Make<puzzleTrigger>(t => { t.gameObject.AddComponent<BoxCollider>().isTrigger = true; t.targetActivate = new[] { snail.gameObject }; t.requiredActivations = new GameObject[0]; });
		trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Seconds(1);
		Assert.True(snail.jeylinModel.activeSelf);
		Assert.Equal("Cyber Snail", Bar().bossTitle.text);
		Seconds(6);
		Assert.True(snail.lasers[0].activeSelf);

		// The player's shots land on the shell's hit colliders, which pass them to the snail.
		Transform armour = snail.transform.Find("armour");
		Hit(armour, 10);
		// It has 30 health: 10 damage leaves 20, shown as 120.
		Assert.Equal(180 * 20 / 30f, Shown(), 1);
		Hit(armour, 20);
		// The killing blow turns the lasers and the model off straight away, before the bar
		// leaves.
		Assert.False(snail.lasers[0].activeSelf);
		Assert.False(snail.jeylinModel.activeSelf);
		Seconds(3);
		Assert.Null(Bar());
		Assert.True(Open(door));
		Assert.True(lift.activeSelf);
		Seconds(1.5f);
		Assert.True(snail == null);
		NoExceptions();
	}

	// ---- Job 38: junk beast ----

	bigMonsterBoss Beast(doorManager door)
	{
		return Make<bigMonsterBoss>(m =>
		{
			GameObject go = m.gameObject;
			go.AddComponent<CharacterController>();
			go.AddComponent<AudioSource>();
			m.targetAnimator = go.AddComponent<Animator>();
			Child(go, "head").AddComponent<bigMonsterHead>().bossMonster = m;
			m.stunParticle = Child(go, "stun", false);
			m.windParticle = Child(go, "wind").AddComponent<ParticleSystem>();
			m.junkParticle = Child(go, "junk").AddComponent<ParticleSystem>();
			m.windSound = go.AddComponent<AudioSource>();
			m.velocityTrigger = Child(go, "pull");
			m.velocityTrigger.AddComponent<BoxCollider>().isTrigger = true;
			// dir is given the beast's own transform.
			m.velocityTrigger.AddComponent<velocityTrigger>().dir = m.transform;
			m.bossBarPrefab = bar;
			m.doorTrigger = door.gameObject;
			go.transform.position = new Vector3(0, 0, 20);
		}, null, "junkBeast");
	}

	[Fact]
	public void TheJunkBeastTakesHeadHitsAfterItsCutsceneAndOpensTheDoorWhenItDies()
	{
		doorManager door = Door();
		bigMonsterBoss beast = Beast(door);
		Cutscene(beast.gameObject);
		Seconds(4.5f);
		Assert.Equal("Junk Beast", Bar().bossTitle.text);
		Assert.True(BossMusic());

		bigMonsterHead head = beast.GetComponentInChildren<bigMonsterHead>();
		Hit(head, 5);
		// The beast has 20 health, and head hits count in full: 5 leaves 15, shown as 135.
		Assert.Equal(180 * 15 / 20f, Shown(), 1);
		Hit(head, 15);
		Seconds(1.2f);
		Assert.Null(Bar());
		Seconds(3.5f);
		Assert.True(Open(door));
		Assert.True(beast == null);
		NoExceptions();
	}

	// ---- Job 39: klone spider ----

	kloneSpiderBoss Spider(GameObject canister, GameObject morphiteCutscene, GameObject timeLordCutscene, params GameObject[] exits)
	{
		return Make<kloneSpiderBoss>(k =>
		{
			GameObject go = k.gameObject;
			go.AddComponent<CharacterController>();
			go.AddComponent<AudioSource>();
			k.animator = go.AddComponent<Animator>();
			k.walkAudio = go.AddComponent<AudioSource>();
			k.yChild = Child(go, "body").transform;
			k.tank = Child(go, "tank");
			k.tank.AddComponent<kloneSpiderTank>().bossScript = k;
			// The cracked mesh goes with 2 tank points and the broken mesh with 1. After the first
			// blast of three, only the cracked mesh is shown.
			k.tankStates = new[] { new kloneSpiderBoss.tankState { tankMesh = Child(k.tank, "cracked").AddComponent<MeshRenderer>(), healthPoint = 2 },
				new kloneSpiderBoss.tankState { tankMesh = Child(k.tank, "broken").AddComponent<MeshRenderer>(), healthPoint = 1 } };
			k.bullet = Prefab("bullet", typeof(Rigidbody));
			Transform gun = Child(go, "turret").transform;
			// One turret plus three legs gives the four limb targets that stage two exposes.
			k.turrets = new[] { new kloneSpiderBoss.turret { turretTransform = gun, bulletPos = gun, enemyTarget = Limb(gun.gameObject, k, kloneSpiderLimb.limbTypes.turret, 0) } };
			k.breakableLimbs = new kloneSpiderBoss.breakableLimb[3];
			for (int i = 0; i < 3; i++)
				k.breakableLimbs[i] = new kloneSpiderBoss.breakableLimb { limb = Child(go, "leg" + i), enemyTarget = Limb(go, k, kloneSpiderLimb.limbTypes.leg, i) };
			k.walkPoints = new[] { Point(20, 0, 0), Point(-20, 0, 0) };
			k.hoverPoints = new[] { Point(20, 8, 20), Point(-20, 8, 20) };
			k.centerHoverPoint = Point(0, 10, 0);
			k.normalBeams = new[] { Child(go, "beam", false) };
			k.fanBeam = Child(go, "fan", false);
			k.chargeParticle = Child(go, "charge").AddComponent<ParticleSystem>();
			k.canisters = new[] { canister.AddComponent<drKloneCanister>(), Child(go, "canister2").AddComponent<drKloneCanister>() };
			foreach (drKloneCanister c in k.canisters) c.bossScript = k;
			k.morphiteCutsceneTrigger = morphiteCutscene;
			k.timeLordCutsceneTrigger = timeLordCutscene;
			k.bossBarPrefab = bar;
			k.activateOnDeath = exits;
		}, null, "kloneSpider");
	}

	/// The hit box of a leg or turret, switched on in stage two.
	static GameObject Limb(GameObject parent, kloneSpiderBoss boss, kloneSpiderLimb.limbTypes type, int num)
	{
		// The target starts inactive, so GetComponentsInChildren skips it until the boss switches
		// it on.
		GameObject target = Child(parent, "target", false);
		var limb = target.AddComponent<kloneSpiderLimb>();
		limb.bossScript = boss; limb.limbType = type; limb.limbNum = num;
		return target;
	}

	[Fact]
	public void TheKloneSpiderLosesItsTankThenItsLimbsThenItsCanistersAndOpensTheWay()
	{
		GameObject[] exits = { Inactive("exit"), Inactive("escapePod") };
		GameObject morphiteCutscene = Inactive("morphiteCutscene"), timeLordCutscene = Inactive("timeLordCutscene");
		kloneSpiderBoss spider = Spider(new GameObject("canister"), morphiteCutscene, timeLordCutscene, exits);
		drKloneCanister canister = spider.canisters[0];
		Seconds(0.5f);
		Assert.Equal("Klone Spider", Bar().bossTitle.text);

		// Stage one: the glass tank, one blast each half second; the canisters cannot be hurt yet.
		kloneSpiderTank tank = spider.tank.GetComponent<kloneSpiderTank>();
		Hit(canister, 10);
		// The canister's health stays at 10, so it cannot be hurt during the tank stage.
		Assert.Equal(10, canister.health);
		Hit(tank, 10, "explosionHit");
		// The tank has 3 points and each blast removes one: 2 of 3 gives 120.
		Assert.Equal(120, Shown(), 1);
		Assert.True(spider.tankStates[0].tankMesh.enabled);
		Assert.False(spider.tankStates[1].tankMesh.enabled);
		Hit(tank, 10, "explosionHit");
		// Hit's 0.2 s plus this 0.4 s passes the half second that separates blasts, so the third
		// blast counts.
		Seconds(0.4f);
		Hit(tank, 10, "explosionHit");
		Assert.Equal(1, saveManager.GetInt("morphiteBall"));
		Assert.True(morphiteCutscene.activeSelf);

		// The morphite cutscene hides the boss and shows it again: stage two starts two seconds later.
		spider.gameObject.SetActive(false);
		spider.gameObject.SetActive(true);
		Assert.False(spider.tank.activeSelf);
		Seconds(2.2f);
		kloneSpiderLimb[] limbs = spider.GetComponentsInChildren<kloneSpiderLimb>();
		// The count is 4 only once the limb targets are active.
		Assert.Equal(4, limbs.Length);
		Hit(limbs[0], 8);
		// Stage two has 64 health: 8 leaves 56, shown as 157.5.
		Assert.Equal(180 * 56 / 64f, Shown(), 1);
		foreach (kloneSpiderLimb limb in limbs) Hit(limb, 16);
		Assert.True(timeLordCutscene.activeSelf);

		// Stage three: the canisters.
		Seconds(0.5f);
		Hit(canister, 4);
		// The two canisters of 10 make 20 in all: 4 damage leaves 16, shown as 144.
		Assert.Equal(180 * 16 / 20f, Shown(), 1);
		foreach (drKloneCanister c in spider.canisters) Hit(c, 10);
		Assert.True(exits[0].activeSelf && exits[1].activeSelf);
		Seconds(2);
		Assert.Null(Bar());
		NoExceptions();
	}

	// ---- Rules the fights rest on ----

	[Fact]
	public void TheSharkChasesASwimmingPlayerAndLeapsAtOneOnLandJettingBackUntilTheWaterTakesIt()
	{
		// Every frame reaches a waypoint, so the count of waypoints before an attack runs out at once.
		sharkBoss shark = Shark(Inactive("dialogue"), 1000);
		var water = Make<sharkWaterTrigger>(w => w.boss = shark);
		water.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		// While the player swims, the shark attacks inside the water, and there is no splash yet.
		Frames(30);
		Assert.True(shark.animator.GetBool("attacking"));
		Assert.Equal(0, Count("splash(Clone)"));

		water.SendMessage("OnTriggerExit", player.GetComponent<Collider>());
		Frames(10);
		// The player leaving the water makes the shark leap out, which gives one splash.
		Assert.Equal(1, Count("splash(Clone)"));
		Seconds(2.6f);
		Assert.Equal(30, shark.transform.position.x, 0);
		Seconds(2);
		Assert.True(shark.jetParticle.isPlaying);
		// Sending the shark's own collider makes the water take it back. This stops the jet and
		// makes a second splash.
		water.SendMessage("OnTriggerEnter", shark.GetComponent<Collider>());
		Assert.False(shark.jetParticle.isPlaying);
		Assert.Equal(2, Count("splash(Clone)"));
		NoExceptions();
	}

	[Fact]
	public void OnlyLaterWormEmergencesAttackAndTheyDropAmmoWhileTheLaserAmmoIsLowAndNoDropLiesAround()
	{
		// 5 laser ammo counts as low, so the worm's emergences may drop ammo.
		saveManager.SetInt("laserQuantity", 5);
		wormBoss worm = Worm(Door());
		Cutscene(worm.gameObject);
		// The first 12 s bring no attack and no drop. The next 8 s bring one attack and one ammo
		// drop. The 11 s after that bring a second attack but no second ammo, because one drop is
		// still lying around.
		Seconds(12);
		Assert.Equal(0, Count("ammo(Clone)") + Count("spit(Clone)") + Count("bomb(Clone)"));
		Seconds(8);
		Assert.Equal(1, Count("ammo(Clone)"));
		Assert.Equal(1, Count("spit(Clone)") + Count("bomb(Clone)"));
		Seconds(11);
		Assert.Equal(2, Count("spit(Clone)") + Count("bomb(Clone)"));
		Assert.Equal(1, Count("ammo(Clone)"));
		NoExceptions();
	}

	[Fact]
	public void ACoveredPlayerMakesTheSnailHideItsShellWhereHitsFailAndItsDeathClearsItsGrenades()
	{
		snailBoss snail = Snail();
		// callEvent starts the fight directly, with no puzzle trigger.
		snail.SendMessage("callEvent");
		Frames(1);
		snail.hidingSpots[0].SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Seconds(6.5f);
		Assert.Equal(2, Count("grenade(Clone)"));
		Hit(snail, 10);
		// While the player is in cover the shell is hidden, so a hit of 10 leaves the bar full at
		// 180.
		Assert.Equal(180, Shown(), 1);

		snail.hidingSpots[0].SendMessage("OnTriggerExit", player.GetComponent<Collider>());
		Seconds(4);
		// After the player leaves cover, the grenade count goes from 2 to 5.
		Assert.Equal(5, Count("grenade(Clone)"));
		Hit(snail, 30);
		// The snail's death removes every grenade it threw.
		Assert.Equal(0, Count("grenade(Clone)"));
		NoExceptions();
	}

	[Fact]
	public void ABlastStunsTheSpinningJunkBeastAndHurtsItFullyOnlyWhileStunnedThenItStartsToPull()
	{
		bigMonsterBoss beast = Beast(Door());
		Cutscene(beast.gameObject);
		Seconds(4.5f);
		Hit(beast, 4, "explosionHit");
		// The beast is not stunned yet, so a blast of 4 takes only 2: 18 of 20 gives 162.
		Assert.Equal(180 * 18 / 20f, Shown(), 1);
		Assert.False(beast.stunParticle.activeSelf);

		Seconds(2);
		Hit(beast, 4, "explosionHit");
		Assert.True(beast.stunParticle.activeSelf);
		Hit(beast, 4, "explosionHit");
		// Across this blast and the stunning one, health falls from 18 to 12, shown as 108.
		Assert.Equal(180 * 12 / 20f, Shown(), 1);
		Seconds(4);
		Assert.False(beast.stunParticle.activeSelf);
		Assert.True(beast.windParticle.isPlaying);
		Assert.Equal(Vector3.one, beast.velocityTrigger.GetComponent<BoxCollider>().size);
		NoExceptions();
	}

	[Fact]
	public void TheSquidTakesOneHitAtATimeAndHintsOnlyToAPlayerWhoHasNotHitIt()
	{
		squidBoss squid = Squid(Inactive("after"), new GameObject("door").AddComponent<Animator>(), 15);
		// Twenty-five seconds without a hit bring up the hint.
		Seconds(25);
		Assert.True(squid.hintDialogue.activeSelf);
		squidLeg leg = squid.GetComponentInChildren<squidLeg>();
		// This message and the Hit that follows it come with no pause, so 3 is taken only once: 37
		// of 40 gives 166.5.
		leg.SendMessage("gotHit", 3f);
		Hit(leg, 3);
		Assert.Equal(180 * 37 / 40f, Shown(), 1);

		squid = Squid(Inactive("after"), new GameObject("door").AddComponent<Animator>(), -15);
		Seconds(7);
		Hit(squid.GetComponentInChildren<squidLeg>(), 1);
		Seconds(13);
		// This squid was hit at 7 s, so 20 s in, no hint has appeared.
		Assert.False(squid.hintDialogue.activeSelf);
		NoExceptions();
	}
}
