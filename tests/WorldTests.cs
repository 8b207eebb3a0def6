// Jobs 18-22: vehicles and mine carts, the race, the drop pod, puzzles and scripted objects, dialogue and info panels.
using System;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// player and ui are filled by Player() for the tests that use it. The constructor signs in and
/// resets the static flags that tests change: movement, dialogue, invincibility and the controller
/// type.
/// </summary>
public class WorldTests : GameTest
{
	/// <summary>
	/// A shared empty array for lock, unlock and activation lists that must be non-null but contain
	/// nothing.
	/// </summary>
	static readonly GameObject[] None = new GameObject[0];
	playerControls player;
	uiManager ui;

	public WorldTests()
	{
		SignIn();
		playerControls.canMove = true;
		npcDialogue.dialogueActive = false;
		playerHealth.invincible = false;
		// Every test starts with the mouse as the controller type. The queued-dialogue test
		// switches to keyboard to get its keyboard lines.
		controllerTypeManager.controllerType = controllerTypeManager.controllerTypes.mouse;
		controllerTypeManager.usingKeyboard = controllerTypeManager.usingController = false;
	}

	/// <summary>
	/// The parent is optional. SetParent with false keeps local values, so a child sits at its
	/// parent's origin.
	/// </summary>
	static GameObject Go(string name, GameObject parent = null, params Type[] types)
	{
		var go = new GameObject(name, types);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T Part<T>(string name, GameObject parent = null) where T : Component { return Go(name, parent).AddComponent<T>(); }
	/// <summary>
	/// The cast is valid because RectTransform is in the component list and replaces the plain
	/// Transform.
	/// </summary>
	static RectTransform Rect(string name, GameObject parent) { return (RectTransform)Go(name, parent, typeof(RectTransform), typeof(Image)).transform; }

	/// <summary>
	/// A named, tagged BoxCollider, used as the other party in trigger messages.
	/// </summary>
	static Collider Body(string name, string tag, Vector3 at)
	{
		return Make<BoxCollider>(c => { c.tag = tag; c.transform.position = at; }, null, name);
	}

	/// <summary>
	/// These helpers call the trigger methods directly with the other object's Collider, so no
	/// physics contact is needed. Every object passed in carries a collider; a CharacterController
	/// counts as one.
	/// </summary>
	static void Enter(Component trigger, Component other) { trigger.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>()); }
	static void Exit(Component trigger, Component other) { trigger.gameObject.SendMessage("OnTriggerExit", other.GetComponent<Collider>()); }

	/// <summary>
	/// A door that needs activation is also set to open when it is activated.
	/// </summary>
	static doorManager Door(bool requiresActivation = false)
	{
		return Make<doorManager>(d =>
		{
			d.gameObject.AddComponent<Animator>(); d.gameObject.AddComponent<BoxCollider>(); d.gameObject.AddComponent<AudioSource>();
			d.requiresActivation = requiresActivation; d.openOnActivation = requiresActivation;
		});
	}

	/// <summary>
	/// A door counts as open when its animator's "open" bool is set and its collider has been
	/// turned into a trigger.
	/// </summary>
	static bool Open(doorManager d) { return d.GetComponent<Animator>().GetBool("open") && d.GetComponent<BoxCollider>().isTrigger; }

	/// The on-foot player as a planet scene holds it: body with camera and gun, the HUD, the music and the ground.
	void Player(Vector3 at)
	{
		using (EngineHost.Hold())
		{
			var ground = Go("Ground", null, typeof(BoxCollider));
			// The ground is 400 by 400, with its centre 1.5 below the player's start.
			ground.transform.position = at + Vector3.down * 1.5f;
			ground.GetComponent<BoxCollider>().size = new Vector3(400, 1, 400);
			var hud = Go("HUD", null, typeof(RectTransform), typeof(Canvas));
			ui = hud.AddComponent<uiManager>();
			ui.healthBar = Rect("Health", hud).GetComponent<Image>();
			ui.bottomBar = Go("BottomBar", hud); ui.bottomBarVehicle = Go("VehicleBar", hud);
			var music = Go("Music", null, typeof(AudioSource)).AddComponent<musicManager>();
			GameObject p = Go("Player", null, typeof(CharacterController), typeof(AudioSource));
			p.tag = "Player"; p.transform.position = at; ui.player = p;
			GameObject cam = Go("Main Camera", p, typeof(Camera)), gun = Go("Gun", cam, typeof(Animator));
			p.AddComponent<playerHealth>();
			var weapons = p.AddComponent<playerWeapons>();
			weapons.cam = cam.transform; weapons.animator = gun.GetComponent<Animator>();
			// The single laser weapon stores its ammo under laserQuantity with a limit of 25. The
			// pod test reads that key.
			weapons.weapons = new[] { new playerWeapons.weapon { name = "Laser", gun = gun, playerPref = "laserWeapon", quantityPref = "laserQuantity", quantityLimit = 25, refillLimit = 0,
				fireRatePref = "laserFireRate", capacityPref = "laserCapacity", damagePref = "laserDamage", accuracyPref = "laserAccuracy" } };
			player = p.AddComponent<playerControls>();
			player.cam = cam.transform; player.music = music;
			player.bubbles = Go("Bubbles", p, typeof(AudioSource)).AddComponent<ParticleSystem>();
			player.underwater = Part<Image>("Underwater", hud); player.map = Go("Map", hud);
			player.startJoy = Rect("JoyStart", hud); player.endJoy = Rect("JoyEnd", hud);
			player.freezeModel = Go("Ice", p).transform; player.glideSrc = Part<AudioSource>("Glide", p); player.morphiteBall = Go("Ball", p);
		}
	}

	static npcDialogue Dialogue()
	{
		return Make<npcDialogue>(d =>
		{
			d.gameObject.AddComponent<RectTransform>(); d.gameObject.AddComponent<AudioSource>();
			d.avatar = Part<RawImage>("Avatar", d.gameObject); d.name = Part<Text>("Name", d.gameObject); d.text = Part<Text>("Text", d.gameObject);
			d.checkText = Part<Text>("CheckText", d.gameObject); d.arrow = Part<Image>("Arrow", d.gameObject);
		});
	}

	static textPanelManager Panel()
	{
		// A mouseManager is made alongside the panel.
		Make<mouseManager>();
		return Make<textPanelManager>(p =>
		{
			p.titleText = Part<Text>("Title", p.gameObject); p.descriptionText = Part<Text>("Description", p.gameObject); p.checkText = Part<Text>("Check", p.gameObject);
			p.bg = Go("Background", p.gameObject); p.titleTab = Go("TitleTab", p.gameObject); p.closeTab = Go("CloseTab", p.gameObject);
		});
	}

	static basicVehicle Vehicle(string name, Vector3 at, Action<basicVehicle> setup = null)
	{
		return Make<basicVehicle>(v =>
		{
			GameObject go = v.gameObject;
			go.transform.position = at;
			go.AddComponent<CharacterController>().enabled = false;   // switched on when the engines run
			go.AddComponent<AudioSource>();
			v.engineAudioSource = go.AddComponent<AudioSource>();
			v.yChild = Go("Y", go).transform; v.gimbal = Go("Gimbal", go).transform; v.vehicleModel = Go("Model", v.gimbal.gameObject).transform;
			v.playerPosition = Go("Seat", go).transform; v.playerExitPosition = Go("Exit", go).transform;
			// The exit point is 3 units ahead on the vehicle's local z.
			v.playerExitPosition.localPosition = new Vector3(0, 0, 3);
			v.enterParticle = Go("EnterMarker", go); v.playerModel = Go("Rider", go);
			v.layerMask = LayerMask.GetMask("Default");
			// setup runs last, so it can override any field set above.
			setup?.Invoke(v);
		}, null, name);
	}

	// ---- Job 18: vehicles and mine carts ----

	[Fact]
	public void AVehicleSeatsThePlayerHoversDrivesFloatsOnWaterAndLetsGoOnCancel()
	{
		Player(new Vector3(0, 1, -20));
		basicVehicle bike = Vehicle("Bike", new Vector3(10, 3, 0));
		// The enter trigger and both water triggers live on the bike's own object.
		var enter = Make<vehicleEnterTrigger>(t => t.vehicle = bike, bike.gameObject);
		var water = Make<vehicleWaterTrigger>(null, bike.gameObject);
		var sink = Make<vehicleWaterTrigger>(t => t.interactionType = vehicleWaterTrigger.interactionTypes.destroy, bike.gameObject);
		// The lake is far below the bike. Water contact comes only from the Enter and Exit calls
		// below.
		Collider lake = Body("Lake", "Water", new Vector3(0, -50, 0));
		Frames(2);

		// Three seconds after entering, the player rides the bike, the vehicle bar replaces the
		// normal bar, and the bike hovers between 2.3 and 2.6 after starting at 3.
		Enter(enter, player);
		Seconds(3f);
		Assert.Equal(bike.transform, player.transform.parent);
		Assert.True(ui.bottomBarVehicle.activeSelf && !ui.bottomBar.activeSelf);
		Assert.InRange(bike.transform.position.y, 2.3f, 2.6f);

		// Two seconds of W carry the bike from x 10 to below x 7.
		Input.PressKey(KeyCode.W);
		Seconds(2f);
		Input.ReleaseKey(KeyCode.W);
		Assert.True(bike.transform.position.x < 7f, "drove to " + bike.transform.position);
		// Four seconds after touching water, the bike floats 0.4 to 0.6 below the height it had on
		// entry.
		Enter(water, lake);
		float surface = bike.transform.position.y;
		Seconds(4f);
		Assert.InRange(bike.transform.position.y, surface - 0.6f, surface - 0.4f);
		Exit(water, lake);

		// The six-second wait lets the bike slow down, since the slope test shows Cancel is
		// ignored while it is fast. After Cancel the player is off, the bars swap back and the
		// enter marker shows again.
		Seconds(6f);
		Press("Cancel");
		Seconds(2f);
		Assert.Null(player.transform.parent);
		Assert.True(ui.bottomBar.activeSelf && !ui.bottomBarVehicle.activeSelf);
		Assert.True(bike.enterParticle.activeSelf);

		Enter(sink, lake);
		Frames(1);
		// Unity's bool conversion is false for a destroyed object, so this passes once the
		// destroy-type water trigger is gone.
		Assert.False(sink);
		Enter(enter, player);
		Seconds(1.5f);
		Assert.Null(player.transform.parent);
		NoExceptions();
	}

	[Fact]
	public void ALeverSendsTheSwitchedTracksCartWithThePlayerThroughItsDoor()
	{
		Player(new Vector3(0, 1, -5));
		// Two tracks, each with four rails 10 apart along z, with track t at x t*20. Each cart
		// starts on its track's first rail.
		var tracks = Make<cartTrackManager>(m => m.tracks = new cartTrackManager.track[2]);
		mineCart[] carts = new mineCart[2];
		for (int t = 0; t < 2; t++)
		{
			var pieces = new Transform[4];
			for (int i = 0; i < 4; i++) { pieces[i] = Go("Rail" + t + i).transform; pieces[i].position = new Vector3(t * 20, 0, i * 10); }
			carts[t] = Make<mineCart>(c =>
			{
				c.manager = tracks; c.gameObject.AddComponent<AudioSource>();
				c.yChild = Go("Y", c.gameObject).transform; c.targetPos = Go("Seat", c.yChild.gameObject).transform; c.exitPos = Go("Exit").transform;
				c.exitPos.position = new Vector3(t * 20 + 3, 1, 30);
				c.transform.position = pieces[0].position;
			}, null, "Cart" + t);
			// Each track's stopPlayerTrack is its second rail.
			tracks.tracks[t] = new cartTrackManager.track { trackPieces = pieces, stopPlayerTrack = pieces[1], mineCart = carts[t].transform };
		}
		var enterCart = Make<cartEnterTrigger>(e => e.cartScript = carts[1], carts[1].gameObject);
		Collider doorKey = Body("DoorKey", "cartDoorTrigger", Vector3.zero);
		// The door key rides inside cart 1, so it is what the door sees when the cart arrives.
		doorKey.transform.SetParent(carts[1].transform, false);
		var door = Make<mineCartDoor>(d => { d.leftDoor = Go("Left", d.gameObject).transform; d.rightDoor = Go("Right", d.gameObject).transform; });
		var points = Make<trackSwitch>(s =>
		{
			s.manager = tracks; s.arrow = Go("Arrow", s.gameObject).transform;
			// Switch state 0 selects track 0, and state 1 selects track 1 with the arrow turned to
			// 90.
			s.switchStates = new[] { new trackSwitch.switchClass { setTrack = 0 }, new trackSwitch.switchClass { setTrack = 1, arrowAngle = 90 } };
		});
		var lever = Make<mineCartSwitch>(s => { s.manager = tracks; s.lever = Go("Lever", s.gameObject).transform; s.lockOnUse = s.unlockOnUse = None; });
		var firstTrackLever = Make<mineCartSwitch>(s => { s.manager = tracks; s.lever = Go("Lever0", s.gameObject).transform; s.lockOnUse = s.unlockOnUse = None; s.setSpecificTrack = true; });
		Frames(2);

		Enter(enterCart, player);   // the cart is not called yet: the player stays on foot
		Frames(1);
		Assert.Null(player.transform.parent);

		// Flipping the points to track 1 and then pulling the lever brings cart 1 to (20, 0.96, 0)
		// within a second, while cart 0 stays at the origin.
		points.doRaycastEvent(2f);
		lever.doRaycastEvent(2f);
		Seconds(1f);
		Assert.Equal(new Vector3(20, 0.96f, 0), carts[1].transform.position);
		Assert.Equal(Vector3.zero, carts[0].transform.position);
		// Entering the called cart seats the player on its yChild and stops on-foot movement.
		Enter(enterCart, player);
		Assert.Equal(carts[1].yChild, player.transform.parent);
		Assert.False(playerControls.canMove);
		// Three seconds after the key meets the door, the left door has slid to local z -5 and the
		// cart is on its last rail at z 30. The player is set down within 1 unit of the exit at
		// (23, 1, 30), free to move.
		Enter(door, doorKey);
		Seconds(3f);
		Assert.Equal(-5f, door.leftDoor.localPosition.z, 1);
		Assert.Equal(new Vector3(20, 0.96f, 30), carts[1].transform.position);
		Assert.Null(player.transform.parent);
		Assert.True(playerControls.canMove);
		Assert.True(Vector3.Distance(player.transform.position, carts[1].exitPos.position) < 1f, "left at " + player.transform.position);

		firstTrackLever.doRaycastEvent(2f);     // the other track's cart sets off from its first rail
		Seconds(1f);
		Assert.True(carts[0].transform.position.z > 0f);
		NoExceptions();
	}

	// ---- Job 19: race ----

	[Fact]
	public void ARaceCountsDownLosingOffersARetryAndWinningPlaysTheCutscene()
	{
		Player(new Vector3(0, 1, -10));
		Dialogue();
		// The trophy, finish camera and cutscene shot all start inactive. The trigger-only
		// cutscene turns on the trophy and the shot camera.
		GameObject trophy = Go("Trophy"), finishCam = Go("FinishCamera"), shot = Go("Shot", null, typeof(Camera));
		trophy.SetActive(false); finishCam.SetActive(false); shot.SetActive(false);
		var cutscene = Make<cutsceneManager>(c =>
		{
			c.triggerOnly = true; c.activateObjects = new[] { trophy };
			c.cameras = new[] { new cameraClass { camera = shot, screenTime = 20f, useFade = false } };
		});
		var race = Make<raceManager>(r =>
		{
			r.gameObject.AddComponent<AudioSource>();
			r.waypoints = new[] { new raceManager.raceWaypoint { waypoints = new[] { Go("Node0").transform } }, new raceManager.raceWaypoint { waypoints = new[] { Go("Node1").transform } } };
			r.checkpoints = new[] { Go("Corner").transform };
			// One lap with one corner checkpoint. A lap counts only once the corner has been
			// passed before the line.
			r.totalLaps = 1; r.cameraTime = 1f;
			r.redLight = Part<MeshRenderer>("Red"); r.greenLight = Part<MeshRenderer>("Green");
			// Both lights share one material.
			r.redLight.sharedMaterial = r.greenLight.sharedMaterial = new Material(Shader.Find("Lamp"));
			r.redActive = Color.red; r.greenActive = Color.green;
			r.placeText = Part<Text>("Place"); r.lapText = Part<Text>("Lap"); r.finishText = Part<Text>("Finish");
			r.cutsceneAtEnd = cutscene.gameObject; r.finishRaceCamera = finishCam;
		});
		// Only the player's vehicle starts the race on entry. The rival is AI-driven.
		basicVehicle mine = Vehicle("Racer", new Vector3(0, 2, 0), v => { v.startRaceOnEnter = true; v.targetRaceManager = race; });
		basicVehicle rival = Vehicle("Rival", new Vector3(10, 2, 0), v => { v.isAI = true; v.targetRaceManager = race; });
		race.raceVehicles = new[] { new raceManager.raceVehicle { vehicleScript = mine, startingPos = Go("Start0").transform }, new raceManager.raceVehicle { vehicleScript = rival, startingPos = Go("Start1").transform } };
		var enter = Make<vehicleEnterTrigger>(t => t.vehicle = mine, mine.gameObject);
		var corner = Make<raceCheckpoint>(c => c.manager = race);
		var line = Make<raceCheckpoint>(c => { c.manager = race; c.lapMarker = true; });
		Frames(2);

		// Three seconds in, the place text is still empty during the countdown. At 5.5 s it shows
		// "Position 2/2" and "Lap 1/1".
		Enter(enter, player);
		Seconds(3f);
		Assert.Equal("", race.placeText.text);   // still counting down
		Seconds(2.5f);
		Assert.Equal("Position 2/2", race.placeText.text);
		Assert.Equal("Lap 1/1", race.lapText.text);
		Enter(line, mine);                         // the lap marker before the corner does not count
		// The rival passes the corner and then the line, so it finishes first.
		Enter(corner, rival); Enter(line, rival);
		Frames(2);
		Enter(corner, mine);
		Frames(1);
		Assert.Equal("Position 2/2", race.placeText.text);
		// Four seconds after the player crosses the line in second place, "You lost." shows, the
		// player is set down, and the dialogue offers a retry.
		Enter(line, mine);
		Seconds(4f);
		Assert.Equal("You lost.", race.finishText.text);
		Assert.Null(player.transform.parent);
		Assert.Equal("Get in the vehicle to race again.", npcDialogue.dialogue.text.text.Trim());

		Seconds(2f);
		// Entering again restarts the countdown. Passing the corner and the line with no rival
		// crossing gives first place, which shows the trophy and the shot camera and hides the
		// player object.
		Enter(enter, player);
		Seconds(5.5f);
		Enter(corner, mine); Enter(line, mine);
		Seconds(3f);
		Assert.Equal("You finished in 1st place!", race.finishText.text);
		Assert.True(trophy.activeSelf && shot.activeSelf);
		Assert.False(player.gameObject.activeSelf);
		NoExceptions();
	}

	// ---- Job 20: drop pod ----

	[Fact]
	public void ThePodLandsDockingHealsAndResuppliesAndTwoTouchesTakeOffToPlanetLeave()
	{
		Player(new Vector3(0, 1, 0));
		Dialogue();
		Make<ControllerVibrationHelper>();
		Make<notificationManager>(n => { n.gameObject.AddComponent<RectTransform>(); n.notification = n.gameObject.AddComponent<Text>(); });
		Make<weatherManager>(w => w.weathers = new[] { Go("Rain") });
		var fader = Make<faderManager>(f => { f.gameObject.AddComponent<Image>(); f.fadeSpeed = 1f; });
		// The planet name appears in the departure prompt asserted below.
		nameGenerator.planetName = "Zorath";
		var screen = Make<screenManager>(s =>
		{
			s.departText = Go("Depart", s.gameObject, typeof(TextMesh));
			s.planetName = Part<TextMesh>("Name", s.gameObject); s.planetPressure = Part<TextMesh>("Pressure", s.gameObject);
			s.planetTemp = Part<TextMesh>("Temp", s.gameObject); s.sayingText = Part<TextMesh>("Saying", s.gameObject);
			// The saying's two lines are shown joined by a newline.
			s.sayings = new[] { new screenManager.saying { lines = new[] { "Clear skies,", "pilot." } } };
		});
		var pod = Make<podManager>(p =>
		{
			p.gameObject.AddComponent<Animator>(); p.gameObject.AddComponent<AudioSource>();
			// A floor collider 1.5 below the pod.
			Go("Floor", p.gameObject, typeof(BoxCollider)).transform.localPosition = new Vector3(0, -1.5f, 0);
			p.player = player.transform; p.screenM = screen; p.fader = fader; p.bottomBar = ui.bottomBar;
			p.staticLandingPoint = Go("LandingPoint").transform;
			p.staticLandingPoint.position = new Vector3(0, 0, 10);
			p.airlockParticle = Part<ParticleSystem>("Airlock", p.gameObject);
			p.jetParticles = p.exhaustParticles = new ParticleSystem[0];
			p.damageTrigger = Go("Crush", p.gameObject);
		});
		screen.podM = pod;
		// Five seconds in, the pod is still 100 to 300 high with the player aboard, and entering
		// it does nothing.
		Seconds(5f);
		Assert.InRange(pod.transform.position.y, 100f, 300f);
		Assert.Equal(pod.transform, player.transform.parent);
		Enter(pod, player);                  // not landed yet: nothing happens
		Assert.False(screen.departText.activeSelf);

		// Nine seconds later the pod rests at (0, 2, 10) over the landing point at (0, 0, 10). The
		// player is set down, the door animator is open and movement is allowed.
		Seconds(9f);
		Assert.Equal(new Vector3(0, 2, 10), pod.transform.position);
		Assert.Null(player.transform.parent);
		Assert.True(pod.GetComponent<Animator>().GetBool("open") && playerControls.canMove);
		Assert.Equal("Clear skies,\npilot.", screen.sayingText.text);

		// The player is hit for 5, laser ammo is set to 7 and the bomb is owned. Docking refills
		// laser to 20, so the notice reads "+13" (20 - 7), gives one bomb, and restores health to
		// 8 over the next 3.1 s.
		player.GetComponent<playerHealth>().gotHit(5f);
		saveManager.SetInt("laserQuantity", 7);
		saveManager.SetInt("bombWeapon", 1);
		Enter(pod, player);
		Assert.Equal("Tap here to depart\nfrom Zorath.", screen.departText.GetComponent<TextMesh>().text);
		Assert.Equal("+13 Pistol Ammo", notificationManager.notify.notification.text);
		Assert.Equal(20, saveManager.GetInt("laserQuantity"));
		Assert.Equal(1, saveManager.GetInt("bombQuantity"));
		Seconds(3.1f);
		Assert.Equal(8f, player.GetComponent<playerHealth>().health);

		// The first tap asks for confirmation and the second starts take-off. The pod climbs past
		// 10 within 3 s, and 3.5 s later the planetLeave scene is active.
		screen.doRaycastEvent(3f);
		Assert.Equal("Are you sure?\nTap again to take off.", screen.departText.GetComponent<TextMesh>().text);
		screen.doRaycastEvent(3f);
		Assert.Equal("Take off initiated.", screen.departText.GetComponent<TextMesh>().text);
		Seconds(3f);
		Assert.True(pod.transform.position.y > 10f);
		Seconds(3.5f);
		Assert.Equal("planetLeave", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	// ---- Job 21: puzzles and scripted objects ----

	[Fact]
	public void ATriggerChainsCallEventToItsTargetsAndTheGateWaitsForItsSwitches()
	{
		doorManager door = Door();
		GameObject bridge = Go("Bridge");
		// The bridge starts active, but the switch has turned it off two frames after creation.
		puzzleActive bridgeSwitch = Make<puzzleActive>(p => { p.target = bridge; p.targetActivate = p.requiredActivations = None; });
		moveObject mover = Make<moveObject>(m => { m.requiresActivation = true; m.endPosition = new Vector3(0, 5, 0); });
		var lamp = Make<puzzleMaterial>(p =>
		{
			p.targetRenderer = p.gameObject.AddComponent<MeshRenderer>();
			p.targetRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
			p.activeColor = Color.green; p.inactiveColor = Color.red; p.targetActivate = p.requiredActivations = None;
		});
		GameObject reward = Go("Reward");
		reward.SetActive(false);
		// The gate opens on a bullet hit, but only when both the lamp and the bridge switch are
		// active.
		var gate = Make<puzzleBasic>(p => { p.activateWithBullet = true; p.setActive = reward; p.targetActivate = None; p.requiredActivations = new[] { lamp.gameObject, bridgeSwitch.gameObject }; });
		// The one-time trigger passes its event to all four targets.
		var trigger = Make<puzzleTrigger>(p => { p.oneTimeUse = true; p.requiredActivations = None; p.targetActivate = new[] { door.gameObject, bridgeSwitch.gameObject, mover.gameObject, lamp.gameObject }; });
		Collider player = Body("Player", "Player", Vector3.zero);
		Frames(2);
		Assert.False(bridge.activeSelf);

		gate.gameObject.SendMessage("gotHit", 1f);  // the switches are still off: the gate stays shut
		Seconds(0.5f);
		Assert.False(reward.activeSelf);

		// 1.5 s after the player enters, the door is open, the bridge is shown, the mover has
		// reached (0, 5, 0) and the lamp is green.
		Enter(trigger, player);
		Seconds(1.5f);
		Assert.True(Open(door));
		Assert.True(bridge.activeSelf);
		Assert.Equal(new Vector3(0, 5, 0), mover.transform.position);
		Assert.Equal(Color.green, lamp.targetRenderer.material.GetColor("_Color"));

		// With both required parts now active, the same hit reveals the reward.
		gate.gameObject.SendMessage("gotHit", 1f);
		Seconds(0.5f);
		Assert.True(reward.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void MorphiteFollowsThePlayerToTheAltarWhichOpensItsDoorAndTheTimeCrystalIsSaved()
	{
		Make<ControllerVibrationHelper>();
		Make<cameraManager>(c => { c.gameObject.AddComponent<Camera>(); c.affectCameraColor = false; });
		Collider player = Body("Player", "Player", new Vector3(0, 0, 0));
		// The flash template sits under an inactive parent. Unity names an instantiated copy with
		// "(Clone)", and the test finds it by that name.
		GameObject prefabs = Go("Prefabs"), flash = Go("Flash", prefabs), weapon = Go("Weapon"), sceneTrigger = Go("SceneTrigger"), cTrigger = Go("CutsceneTrigger");
		prefabs.SetActive(false); weapon.SetActive(false); sceneTrigger.SetActive(false);
		morphitePickup Morphite(string name, Vector3 at) => Make<morphitePickup>(m =>
		{
			m.gameObject.AddComponent<SphereCollider>(); m.gameObject.AddComponent<AudioSource>();
			m.tag = "Morphite"; m.explosionParticle = flash; m.transform.position = at;
		}, null, name);
		// The orb starts beside the player, and the shard starts far away.
		morphitePickup orb = Morphite("Orb", new Vector3(0, 0, 3)), shard = Morphite("Shard", new Vector3(30, 0, 0));
		doorManager door = Door(true);
		// The altar's door needs activation, so only the altar's event can open it.
		var altar = Make<morphiteAltar>(a => { a.morphiteTargetPos = Go("Bowl", a.gameObject).transform; a.weapon = weapon; a.eventTargets = new[] { door.gameObject }; });
		altar.transform.position = new Vector3(0, 0, 20);
		var crystal = Make<timeCrystal>(c =>
		{
			c.gameObject.AddComponent<Animator>(); c.delay = 3f;
			c.morphiteTargetPos = Go("Socket", c.gameObject).transform; c.timeBlast = Go("Blast", c.gameObject).transform;
			c.sceneTrigger = sceneTrigger; c.cTrigger = cTrigger;
		});
		Frames(2);
		Assert.False(cTrigger.activeSelf);

		// After being picked up, the orb follows the player to z 10, passing z 4 within three
		// seconds.
		Enter(orb, player);
		player.transform.position = new Vector3(0, 0, 10);
		Seconds(3f);
		Assert.True(orb.transform.position.z > 4f, "follows: " + orb.transform.position);
		// Placed on the altar, the orb opens the door within 0.6 s and reveals the weapon by 1.6
		// s. The orb is then destroyed and a flash clone exists.
		Enter(altar, orb);
		Seconds(0.6f);
		Assert.True(Open(door));
		Seconds(1f);
		Assert.True(weapon.activeSelf);
		Assert.False(orb);
		Assert.NotNull(GameObject.Find("Flash(Clone)"));

		// The shard turns on the cutscene trigger at once and saves didTimeCrystal as 1. The scene
		// trigger follows after 2.1 s, and after 5 more seconds the animator runs at speed 1 and
		// the blast has grown past scale 2.
		Enter(crystal, shard);
		Assert.True(cTrigger.activeSelf);
		Assert.Equal(1, saveManager.GetInt("didTimeCrystal"));
		Seconds(2.1f);
		Assert.True(sceneTrigger.activeSelf);
		Seconds(5f);
		Assert.Equal(1f, crystal.GetComponent<Animator>().speed, 1);
		Assert.True(crystal.timeBlast.localScale.x > 2f);
		NoExceptions();
	}

	[Fact]
	public void AnUnlockedElevatorCarriesThePlayerAndTriggersActivateObjectsInTime()
	{
		Player(new Vector3(0, 1, 0));
		var fader = Make<faderManager>(f => { f.gameObject.AddComponent<Image>(); f.fadeSpeed = 4f; });
		GameObject rideCam = Go("RideCamera"), rideModel = Go("RideModel"), banner = Go("Banner"), lights = Go("Lights"), fog = Go("Fog");
		rideCam.SetActive(false); rideModel.SetActive(false); banner.SetActive(false); lights.SetActive(false);
		var lift = Make<elevatorPlatform>(e =>
		{
			e.gameObject.AddComponent<AudioSource>(); e.requiresUnlock = true;
			e.cam = rideCam; e.playerModel = rideModel; e.targetFader = fader; e.elevatorSpeed = 0.5f;
			// The lift travels from the origin to (0, 30, 0). The player exits at (0, 31, 2) onto
			// the Upper collider placed under that point.
			e.destinations = new[] { Go("Bottom").transform, Go("Top").transform };
			e.destinations[1].position = new Vector3(0, 30, 0);
			e.playerPos = Go("TopExit").transform;
			e.playerPos.position = new Vector3(0, 31, 2);
		});
		Go("Upper", null, typeof(BoxCollider)).transform.position = new Vector3(0, 29.5f, 2);
		// The banner appears after the 1 s start delay and goes after 2 s on screen, so it is on
		// at 1.5 s and off at 3.5 s.
		Make<delayActivate>(d => { d.activateObject = banner; d.startDelay = 1f; d.timeOnScreen = 2f; });
		// The activation list holds a null entry, and the test still expects no exceptions.
		var onEnter = Make<activateOnTrigger>(a => { a.activateWhenTriggered = new[] { lights, null }; a.deactivateWhenTriggered = new[] { fog }; });
		Seconds(1.5f);
		Assert.True(banner.activeSelf);
		Seconds(2f);
		Assert.False(banner.activeSelf);

		Enter(onEnter, player);
		Assert.True(lights.activeSelf && !fog.activeSelf);
		Enter(lift, player);               // still locked: nothing moves
		Seconds(0.5f);
		Assert.Equal(Vector3.zero, lift.transform.position);
		// callEvent unlocks the lift. The next entry hides the player and shows the ride camera
		// within a second. Two seconds later the lift is at the top, and the player is back near
		// the exit and free to move.
		lift.callEvent();
		Enter(lift, player);
		Seconds(1f);
		Assert.False(player.gameObject.activeSelf);
		Assert.True(rideCam.activeSelf);
		Seconds(2f);
		Assert.True(Vector3.Distance(new Vector3(0, 30, 0), lift.transform.position) < 0.01f);
		Assert.True(player.gameObject.activeSelf && !rideCam.activeSelf);
		Assert.True(Vector3.Distance(new Vector3(0, 31, 2), player.transform.position) < 0.2f, "at " + player.transform.position);
		Assert.True(playerControls.canMove);
		NoExceptions();
	}

	// ---- Job 22: dialogue and info panels ----

	[Fact]
	public void ATriggerPlaysItsLinesInTurnWithTheFaceCameraAndADelayedOneFollows()
	{
		npcDialogue box = Dialogue();
		GameObject faceCam = Go("FaceCam", null, typeof(Camera));
		// The face camera stays off until dialogue starts.
		Make<faceManager>(f => f.cameras = new[] { faceCam });
		var talk = Make<triggerDialogue>(t => t.dialogue = new[]
		{
			new triggerDialogue.dialogueClass { name = "Kitcat", text = "Welcome to the caves.", timeOnScreen = 2f },
			new triggerDialogue.dialogueClass { name = "Kitcat", text = "Mind the gap.", timeOnScreen = 2f },
		});
		// The delayed line starts 8 seconds after it is created.
		Make<delayDialogue>(d => { d.delayBeforeStart = 8f; d.dialogue = new[] { new delayDialogue.dialogueClass { name = "Pug", text = "Woof.", timeOnScreen = 1f } }; });
		Collider player = Body("Player", "Player", Vector3.zero);
		Frames(2);
		Assert.False(faceCam.activeSelf);

		// One second after entering, the first line shows with the face camera on. Two seconds
		// later the second line shows.
		Enter(talk, player);
		Seconds(1f);
		Assert.Equal("Kitcat", box.name.text);
		// Trim is used because only the words of the line are compared.
		Assert.Equal("Welcome to the caves.", box.text.text.Trim());
		Assert.True(faceCam.activeSelf && npcDialogue.dialogueActive);
		Seconds(2f);
		Assert.Equal("Mind the gap.", box.text.text.Trim());
		Enter(talk, player);                  // used once: the lines do not repeat
		// Action closes the dialogue. The delayed "Woof." line then shows once its 8 seconds have
		// run.
		Press("Action");
		Seconds(0.1f);
		Assert.False(box.isDialogueActive() || npcDialogue.dialogueActive);
		Seconds(5f);
		Assert.Equal("Pug", box.name.text);
		Assert.Equal("Woof.", box.text.text.Trim());
		NoExceptions();
	}

	[Fact]
	public void ASignsPanelOpensTheWayOnCloseAndAStoryStepPlaysItsDialogueOnce()
	{
		textPanelManager panel = Panel();
		GameObject passage = Go("Passage"), klone = Go("KloneDialogue"), later = Go("LaterDialogue");
		passage.SetActive(false); klone.SetActive(false); later.SetActive(false);
		// The sign fills the panel's title and text, and it activates the passage when the panel
		// closes.
		var sign = Make<panelTapTrigger>(t => { t.panelTitle = "Warning"; t.panelText = "Cave-ins ahead."; t.activateOnClose = passage; });
		// storyId 2 matches the metKlone step only. metMason needs 5.
		saveManager.SetInt("storyId", 2);
		Make<storyManager>();
		starmapDialogue Starmap() => Make<starmapDialogue>(d => d.storyDialogues = new[]
		{
			new starmapDialogue.sDialogue { name = "metKlone", storyId = 2, dialogueObject = klone },
			new starmapDialogue.sDialogue { name = "metMason", storyId = 5, dialogueObject = later },
		});
		Starmap();
		Frames(2);
		Assert.False(panel.bg.activeSelf);

		sign.doRaycastEvent(12f);              // out of reach: nothing opens
		Assert.False(panel.bg.activeSelf);
		sign.doRaycastEvent(3f);
		Seconds(0.5f);
		Assert.True(panel.bg.activeSelf);
		Assert.Equal("Warning", panel.titleText.text);
		Assert.Equal("Cave-ins ahead.", panel.descriptionText.text.Trim());
		// Cancel closes the panel, which shows the passage.
		Press("Cancel");
		Assert.False(panel.bg.activeSelf);
		Assert.True(passage.activeSelf);

		// Two seconds in, Klone's dialogue is on, Mason's is off, and metKlone is saved as 1.
		Seconds(2f);
		Assert.True(klone.activeSelf && !later.activeSelf);
		Assert.Equal(1, saveManager.GetInt("metKlone"));
		klone.SetActive(false);
		// A new starmap dialogue finds metKlone already saved and leaves Klone's dialogue off.
		Starmap();
		Seconds(2.5f);
		Assert.False(klone.activeSelf);
		NoExceptions();
	}

	// ---- Rules the jobs rest on ----

	[Fact]
	public void AVehicleTiltsOnSlopesAndIgnoresCancelWhileStartingOrFast()
	{
		Player(new Vector3(0, 1, 0));
		var slope = Go("Slope", null, typeof(BoxCollider));
		// A 20-degree slope lies under the bike, away from the flat test ground.
		slope.transform.position = new Vector3(300, 0, 0);
		slope.transform.rotation = Quaternion.Euler(20, 0, 0);
		slope.GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		basicVehicle bike = Vehicle("Bike", new Vector3(300, 3, 0));
		var enter = Make<vehicleEnterTrigger>(t => t.vehicle = bike, bike.gameObject);
		Frames(2);

		Enter(enter, player);
		Frames(10);
		Press("Cancel");                       // engines still starting: ignored
		Seconds(2.5f);
		Assert.Equal(bike.transform, player.transform.parent);
		// Once settled, the gimbal leans 5 to 20 degrees from vertical.
		Assert.InRange(Vector3.Angle(bike.gimbal.up, Vector3.up), 5f, 20f);

		Input.PressKey(KeyCode.W);
		Seconds(2f);
		Input.ReleaseKey(KeyCode.W);
		// Two seconds of W push the speed past 5, and Cancel is then ignored until the bike has
		// slowed for five seconds.
		Assert.True(bike.getMagnitude() > 5f);
		Press("Cancel");                       // too fast to get out
		Seconds(0.5f);
		Assert.Equal(bike.transform, player.transform.parent);
		Seconds(5f);
		Press("Cancel");
		Seconds(0.5f);
		Assert.Null(player.transform.parent);
		NoExceptions();
	}

	[Fact]
	public void LeversHonourLocksTimeLocksAndAutoResetAndAReusableTrackStartsOver()
	{
		var tracks = Make<cartTrackManager>(m => m.tracks = new cartTrackManager.track[1]);
		var pieces = new Transform[3];
		for (int i = 0; i < 3; i++) { pieces[i] = Go("Rail" + i).transform; pieces[i].position = new Vector3(0, 0, i * 10); }
		var cart = Make<mineCart>(c =>
		{
			c.manager = tracks; c.gameObject.AddComponent<AudioSource>();
			// The seat and the exit point are both the cart's yChild.
			c.yChild = Go("Y", c.gameObject).transform; c.targetPos = c.exitPos = c.yChild;
		});
		// oneTimeUse is false, so the track can run again after the cart arrives.
		tracks.tracks[0] = new cartTrackManager.track { trackPieces = pieces, mineCart = cart.transform, oneTimeUse = false };
		mineCartSwitch Lever(Action<mineCartSwitch> setup) => Make<mineCartSwitch>(s => { s.manager = tracks; s.lever = Go("Lever", s.gameObject).transform; s.lockOnUse = s.unlockOnUse = None; setup(s); });
		mineCartSwitch clock = Lever(s => s.requiresTimeUnlock = true);
		mineCartSwitch locked = Lever(s => s.locked = true);
		// The main lever resets 0.5 s after use. It unlocks the locked lever and locks the clock
		// lever.
		mineCartSwitch main = Lever(s => { s.autoReset = true; s.resetDelay = 0.5f; s.unlockOnUse = new[] { locked.gameObject }; s.lockOnUse = new[] { clock.gameObject }; });
		Frames(2);

		// The clock lever still needs its time unlock and the other lever is locked, so neither
		// moves the cart.
		clock.doRaycastEvent(1f);
		locked.doRaycastEvent(1f);
		main.doRaycastEvent(8f);                // out of reach
		Seconds(1f);
		Assert.Equal(Vector3.zero, cart.transform.position);

		// Within reach, the main lever runs the cart to its last rail at z 20 within 1.5 s.
		main.doRaycastEvent(1f);
		Seconds(1.5f);
		Assert.Equal(new Vector3(0, 0.96f, 20), cart.transform.position);
		clock.timeUnlock();
		clock.doRaycastEvent(1f);               // locked by the main lever's use
		Seconds(0.2f);
		Assert.Equal(new Vector3(0, 0.96f, 20), cart.transform.position);

		locked.doRaycastEvent(1f);              // unlocked by the main lever: the cart starts over
		Frames(1);
		Assert.True(cart.transform.position.z < 10f);
		Seconds(1.5f);
		Assert.Equal(new Vector3(0, 0.96f, 20), cart.transform.position);
		main.doRaycastEvent(1f);                // reset after its delay: it works again
		Frames(1);
		Assert.True(cart.transform.position.z < 10f);
		NoExceptions();
	}

	[Fact]
	public void PuzzlePartsKeepTheirFiltersLocksOneTimeUsesAndPulses()
	{
		GameObject beam = Go("Beam");
		// switchState with a 1 s delay turns the beam on and then off again: it is on at 0.5 s and
		// off at 1.5 s.
		var pulse = Make<puzzleActive>(p => { p.target = beam; p.switchState = true; p.switchDelay = 1f; p.targetActivate = p.requiredActivations = None; });
		var blast = Make<puzzleTrigger>(p => { p.triggerByExplosion = true; p.requiredActivations = None; p.targetActivate = new[] { pulse.gameObject }; });
		doorManager locked = Door(), once = Door();
		locked.requiresActivation = true;
		once.oneTimeUse = true;
		// The boulder is untagged and named "Boulder (3)". It still opens the door, so the match
		// is by name.
		var byName = Make<puzzleTrigger>(p => { p.checkByName = true; p.targetTag = "Boulder"; p.requiredActivations = None; p.targetActivate = new[] { once.gameObject }; });
		// This lever is one-time only. Its first event disables its collider, and a second event
		// leaves it active.
		var lever = Make<puzzleActive>(p => { p.gameObject.AddComponent<BoxCollider>(); p.oneTimeUse = true; p.updateOnStart = false; p.targetActivate = p.requiredActivations = None; });
		var slide = Make<moveObject>(m => m.endPosition = new Vector3(3, 0, 0));
		GameObject shelter = Go("Shelter");
		// This activator reacts on exit only, so entering changes nothing.
		var onLeave = Make<activateOnTrigger>(a => { a.triggerType = activateOnTrigger.tt.onExit; a.activateWhenTriggered = new[] { shelter }; a.deactivateWhenTriggered = None; });
		shelter.SetActive(false);
		Collider player = Body("Player", "Player", Vector3.zero), boulder = Body("Boulder (3)", "Untagged", Vector3.zero);
		Frames(2);
		Assert.False(beam.activeSelf);

		Enter(blast, player);                   // only explosions count
		blast.explosionHit(5f);
		blast.explosionHit(5f);                 // within the quarter second: ignored
		Seconds(0.5f);
		Assert.True(beam.activeSelf);
		Seconds(1f);
		Assert.False(beam.activeSelf);

		locked.gotHit(1f);                      // locked: shots do nothing
		Seconds(1f);
		Assert.False(Open(locked));
		// The event unlocks the door without opening it. The next hit opens it.
		locked.callEvent();
		Seconds(1f);
		Assert.False(Open(locked));
		locked.gotHit(1f);
		Seconds(1f);
		Assert.True(Open(locked));

		Enter(byName, boulder);
		Seconds(1f);
		Assert.True(Open(once));
		// The door is one-time only, so a further event leaves it open.
		once.callEvent();
		Seconds(1f);
		Assert.True(Open(once));

		lever.callEvent();
		Assert.False(lever.GetComponent<BoxCollider>().enabled);
		lever.callEvent();
		Frames(2);
		Assert.True(lever.isActive);
		var needed = Make<puzzleActive>(p => { p.updateOnStart = false; p.targetActivate = p.requiredActivations = None; });
		var gated = Make<puzzleActive>(p => { p.gameObject.AddComponent<BoxCollider>(); p.oneTimeUse = true; p.updateOnStart = false; p.targetActivate = None; p.requiredActivations = new[] { needed.gameObject }; });
		gated.callEvent();                      // its required part is still off: nothing, and it can be tried again
		Seconds(0.5f);
		Assert.False(gated.isActive);
		needed.callEvent();
		Frames(2);
		gated.callEvent();
		Seconds(0.5f);
		Assert.True(gated.isActive);
		Assert.False(gated.GetComponent<BoxCollider>().enabled);

		Seconds(1f);
		Assert.Equal(new Vector3(3, 0, 0), slide.transform.position);   // no activation needed: it moved at start
		Enter(onLeave, player);
		Assert.False(shelter.activeSelf);
		Exit(onLeave, player);
		Assert.True(shelter.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void DialogueQueuesLinesDropsExtraClosableOnesAndHoldsOffPanels()
	{
		npcDialogue box = Dialogue();
		textPanelManager panel = Panel();
		var keys = Make<triggerDialogue>(t =>
		{
			// With the keyboard in use, the keyboard line plays, and its stay follows the clip
			// length of 1.5 s.
			t.checkControllerType = true; t.delayBasedOnAudio = true;
			t.dialogue = new[] { new triggerDialogue.dialogueClass { name = "Kitcat", text = "Tap to jump." } };
			t.keyboardDialogue = new[] { new triggerDialogue.dialogueClass { name = "Kitcat", text = "Press space to jump.", dialogueSound = new AudioClip { length = 1.5f } } };
		});
		Frames(2);

		controllerTypeManager.controllerType = controllerTypeManager.controllerTypes.keyboard;
		keys.forceStartDialogue();
		// Pug's line is queued behind the keyboard line. The closable line is dropped, and the
		// panel is refused while dialogue runs.
		box.showDialogue(null, "Pug", "Woof woof.", 1f, null);
		box.showClosableDialogue(null, "Mason", "Dropped.", null, true);
		panel.showPanelText("Sign", "Not now.");
		Assert.False(panel.bg.activeSelf);
		Frames(3);
		box.tappedDialogue();                   // still typing: the rest appears at once
		Frames(3);
		Assert.Equal("Press space to jump.", box.text.text.Trim());
		Seconds(2f);
		// Pug's line follows the keyboard line, and by 3.2 s nothing is left playing: the dropped
		// closable line never shows.
		Assert.Equal("Pug", box.name.text);
		Seconds(1.2f);
		Assert.Equal("Woof woof.", box.text.text.Trim());
		Assert.False(box.isDialogueActive());
		Seconds(0.1f);

		panel.showPanelText("Sign", "Now.");
		Assert.True(panel.bg.activeSelf);
		Time.timeScale = 0f;                    // the failsafe closes a panel left open while paused
		Frames(1);
		Time.timeScale = 1f;
		Assert.False(panel.bg.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void FollowersCopyRotationAndVillagersTurnBackFromWalls()
	{
		GameObject leader = Go("Leader");
		leader.transform.position = new Vector3(1, 2, 3);
		leader.transform.rotation = Quaternion.Euler(0, 45, 0);
		// The follower copies rotation, keeps its own y of 0, and adds 1 on x, so the leader at
		// (1, 2, 3) places it at (2, 0, 3).
		var follower = Make<followTarget>(f => { f.target = leader; f.useRotation = true; f.useY = false; f.xOffset = 1; });
		Frames(1);
		Assert.Equal(new Vector3(2, 0, 3), follower.transform.position);
		Assert.True(Quaternion.Angle(leader.transform.rotation, follower.transform.rotation) < 0.1f);

		var ground = Go("Ground", null, typeof(BoxCollider));
		ground.transform.position = new Vector3(100, -0.5f, 0);
		ground.GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		var wall = Go("Wall", null, typeof(BoxCollider));
		// A thin wall at x 99.5 stands between the villager's home at x 102 and the point it is
		// moved to at x 90.
		wall.transform.position = new Vector3(99.5f, 1, 0);
		wall.GetComponent<BoxCollider>().size = new Vector3(0.2f, 4, 20);
		var villager = Make<interactiveNPC>(n =>
		{
			n.gameObject.AddComponent<CharacterController>();
			n.yChild = Go("Body", n.gameObject).transform;
			n.yChild.localRotation = Quaternion.Euler(0, -90, 0);
			// A stray distance of 0 and 30-second idles keep the villager from wandering away on
			// its own during the 10 seconds.
			n.maxStrayDistance = 0; n.idleMin = n.idleMax = 30; n.animatorGestures = new string[0];
			n.transform.position = new Vector3(102, 1, 0);
		});
		Frames(1);
		villager.transform.position = new Vector3(90, 1, 0);   // home is beyond the wall
		Seconds(10f);                           // it walks home, meets the wall and turns back a few steps
		Assert.InRange(villager.transform.position.x, 92f, 99f);
		NoExceptions();
	}
}
