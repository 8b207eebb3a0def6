// Jobs 23-26: the merchant, side missions, the story and the missions board, cutscenes.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MissionsTests : GameTest
{
	/// <summary>
	/// The playerControls object that Scene builds: triggers and pickups are fired with its
	/// collider, and it is moved to reach pickups or to walk away from an NPC.
	/// </summary>
	GameObject player;

	/// The HUD, the player and the mission managers a planet scene holds, the save signed in.
	void Scene(params sideMissionManager.sideMission[] missions)
	{
		SignIn();
		controllerTypeManager.usingKeyboard = false; // a static an earlier test may have left
		// The outer Hold spans every Make in the block, so, as with a single Make, the managers
		// wake only after all of them exist with their fields set.
		using (EngineHost.Hold())
		{
			Make<sfxManager>(s => s.gameObject.AddComponent<AudioSource>());
			Make<chunksManager>();
			Make<chunksSidebar>(b => { b.gameObject.AddComponent<RectTransform>(); b.chunksText = Make<Text>(); });
			Make<notificationManager>(n => { n.gameObject.AddComponent<RectTransform>(); n.notification = Make<Text>(); });
			Make<fadingNotification>(f => { f.topText = Make<Text>(); f.bottomText = Make<Text>(); f.line = Make<RectTransform>(); f.lineColor = Make<Image>(); });
			Make<npcDialogue>(d => { d.gameObject.AddComponent<RectTransform>(); d.arrow = Make<Image>(); });
			// The player's controls, health and weapons are disabled so that none of them runs
			// during the tests; the "Player" tag is what tells the triggers and pickups apart from
			// other colliders such as the rock.
			player = Make<playerControls>(p => { p.enabled = false; p.tag = "Player"; p.gameObject.AddComponent<playerHealth>().enabled = false; p.gameObject.AddComponent<playerWeapons>().enabled = false; }).gameObject;
			playerControls.player = player; // what the player's Start records
			Make<scenePropsManager>();
			Make<sideMissionTimer>(t => t.timerText = Make<Text>());
			// No station missions, so only the missions passed in can be offered or restored.
			Make<sideMissionManager>(m => { m.sideMissions = missions; m.stationMissions = new sideMissionManager.sideMission[0]; });
		}
		// One frame wakes the held objects.
		Frames(1);
	}

	/// <summary>
	/// Builds a side mission that pays chunks; its completion pref is name + "Done", which the
	/// tests read back as "HuntDone" or set as "OreDone" to mark a mission as finished; by default
	/// it needs one step, is free and pays 100.
	/// </summary>
	static sideMissionManager.sideMission Mission(string name, string id, int needed = 1, int cost = 0, int reward = 100, bool returnToNpc = false)
	{
		return new sideMissionManager.sideMission { name = name, description = name + " desc", progressId = id, progressNeeded = needed, cost = cost,
			reward = sideMissionManager.rewardType.chunks, rewardQuantity = reward, completedPref = name + "Done", requiresReturnToNPC = returnToNpc };
	}

	/// <summary>
	/// The text of the shared notification, which holds the latest message the game showed.
	/// </summary>
	static string Note() { return notificationManager.notify.notification.text; }
	/// <summary>
	/// The active missions as the manager keeps them in the save, each with its progress count.
	/// </summary>
	static sideMissionManager.savedMission[] Saved() { return sideMissionManager.manager.getSavedMissions(); }

	/// <summary>
	/// The panel starts inactive so the tests can see whether an NPC opens it.
	/// </summary>
	static merchantUI MerchantPanel()
	{
		return Make<merchantUI>(u => { u.panel = new GameObject("panel"); u.panel.SetActive(false); u.title = Make<Text>(); u.description = Make<Text>(); u.cost = Make<Text>();
			u.declineButton = new GameObject("decline"); u.purchaseButton = new GameObject("buy"); u.closeButton = new GameObject("close"); });
	}

	[Fact]
	public void MerchantSellsTheQuestItemOfAnActiveMission()
	{
		var fetch = Mission("Fetch", "parts", needed: 2);
		Scene(fetch);
		sideMissionManager.manager.addNewMission(fetch);
		merchantUI ui = MerchantPanel();
		var npc = Make<merchantNPC>(n => { n.merchantIcon = n.gameObject.AddComponent<SpriteRenderer>(); n.lockOnAccept = false; n.noItemInfo = new[] { new merchantNPC.noItem() }; n.questItems = new[] {
			new merchantNPC.questItem { name = "Gem", questProgressId = "gems", cost = 5 },
			new merchantNPC.questItem { name = "Part", questProgressId = "parts", cost = 30 } }; });
		// 50 chunks and a Part at 30: buying it leaves 50 - 30 = 20 and gives one of the two
		// "parts" steps; the Gem is never offered because no active mission uses "gems".
		chunksManager.chunks = 50;
		Frames(2);

		npc.doRaycastEvent(3);
		Assert.True(ui.panel.activeSelf);
		Assert.Equal("For Sale: Part", ui.title.text);
		Assert.Equal("Cost: 30 Chunks", ui.cost.text);
		ui.acceptedOffer();
		Frames(2);
		Assert.False(ui.panel.activeSelf);
		Assert.Equal(20, saveManager.GetInt("chunks"));
		Assert.Equal(1, Saved()[0].currentProgress);
		Assert.Equal("+1 Part", Note());

		// 30 chunks exactly pay for the second Part, which brings progress to 2 of 2 and completes
		// Fetch, so it leaves the saved list and the next visit shows nothing for sale.
		chunksManager.chunks = 30;
		npc.doRaycastEvent(3);
		ui.acceptedOffer();
		Assert.Empty(Saved());
		npc.doRaycastEvent(3);
		Assert.Equal("Nothing for Sale", ui.title.text);
		NoExceptions();
	}

	[Fact]
	public void MerchantRentsAMountOnlyWhenThePlayerHasTheChunks()
	{
		Scene();
		merchantUI ui = MerchantPanel();
		var saddle = new GameObject("saddle");
		var mount = Make<mountSaddle>(m => m.saddle = saddle, name: "hoverbeast");
		saddle.transform.SetParent(mount.transform, false);
		var stall = new GameObject("stall");
		var npc = Make<merchantNPC>(n => { n.merchantType = merchantNPC.merchantTypes.mount; n.merchantIcon = n.gameObject.AddComponent<SpriteRenderer>();
			n.mountPosition = new GameObject("spot").transform; n.mounts = new[] { new merchantNPC.mount { mountObject = mount.gameObject, name = "Hoverbeast", cost = 40 } }; }, stall);
		// 30 chunks against a rent of 40; after 1.2 seconds the merchant has placed a clone of the
		// mount with its saddle hidden.
		chunksManager.chunks = 30;
		Seconds(1.2f);
		GameObject rented = GameObject.Find("hoverbeast(Clone)");
		Assert.False(rented.transform.Find("saddle").gameObject.activeSelf);

		npc.doRaycastEvent(3);
		Assert.Equal("For Rent: Hoverbeast", ui.title.text);
		// The refused rent shows "Not enough chunks", closes the panel and leaves both the chunks
		// and the saddle as they were.
		ui.acceptedOffer();
		Assert.Equal("Not enough chunks", Note());
		Assert.False(ui.panel.activeSelf);
		Assert.Equal(30, chunksManager.chunks);
		Assert.False(rented.transform.Find("saddle").gameObject.activeSelf);

		// 45 - 40 = 5 chunks are saved and the rented mount's saddle is shown.
		chunksManager.chunks = 45;
		npc.doRaycastEvent(3);
		ui.acceptedOffer();
		Frames(2);
		Assert.Equal(5, saveManager.GetInt("chunks"));
		Assert.True(rented.transform.Find("saddle").gameObject.activeSelf);
		NoExceptions();
	}

	/// <summary>
	/// Every button is a plain object so the tests can read which ones a screen shows;
	/// m_CompleteButtonUnity is the only real Button.
	/// </summary>
	static sideMissionUI MissionPanel()
	{
		return Make<sideMissionUI>(u => { u.panel = new GameObject("panel"); u.panel.SetActive(false); u.title = Make<Text>(); u.description = Make<Text>(); u.reward = Make<Text>(); u.cost = Make<Text>();
			u.declineButton = new GameObject("decline"); u.acceptButton = new GameObject("accept"); u.completeButton = new GameObject("complete"); u.m_CompleteButtonUnity = Make<Button>();
			u.choice1Button = new GameObject("c1"); u.choice2Button = new GameObject("c2"); u.choice3Button = new GameObject("c3");
			u.choice1Text = Make<Text>(); u.choice2Text = Make<Text>(); u.choice3Text = Make<Text>(); });
	}

	/// <summary>
	/// An NPC that offers the named mission after a half-second start delay; activateOnFail is
	/// empty unless setup replaces it.
	/// </summary>
	static sideMissionNPC Npc(string mission, System.Action<sideMissionNPC> setup = null)
	{
		return Make<sideMissionNPC>(n => { n.specificMission = mission; n.startDelay = 0.5f; n.missionIcon = n.gameObject.AddComponent<SpriteRenderer>();
			n.missionCompleteIcon = Make<SpriteRenderer>(); n.activateOnFail = new GameObject[0]; setup?.Invoke(n); });
	}

	/// <summary>
	/// The tests fire trigger messages by hand, and this gives each such message a collider, adding
	/// a BoxCollider when the object has none.
	/// </summary>
	static Collider Touch(GameObject who) { return who.GetComponent<Collider>() ?? who.AddComponent<BoxCollider>(); }

	[Fact]
	public void SideMissionIsOfferedPaidForProgressedAndCompletedWithItsReward()
	{
		var hunt = Mission("Hunt", "eggs", needed: 2, cost: 20);
		// The node's chance is 0, yet on accept the "Hunt" structure still appears at the node's
		// position (40, 0, 0); the "Other" structure never does.
		Make<questStructureNode>(q => { q.chance = 0; q.transform.position = new Vector3(40, 0, 0); q.structure = new[] {
			new questStructureNode.questLoot { missionName = "Other", structureObject = new GameObject("hut") },
			new questStructureNode.questLoot { missionName = "Hunt", structureObject = new GameObject("nest") } }; });
		Scene(hunt); // the props manager wakes after the node
		sideMissionUI ui = MissionPanel();
		var camp = new GameObject("camp");
		camp.SetActive(false);
		// The egg is an inactive template; accepting the mission spawns a clone of it at spawnPos,
		// (10, 0, 0).
		var egg = Make<questPickup>(q => { q.progressId = "eggs"; q.itemName = "Egg"; q.gameObject.SetActive(false); }, name: "egg");
		var npc = Npc("Hunt", n => { n.activateOnAccept = new[] { camp }; n.spawnOnAccept = egg.gameObject; n.spawnPos = new GameObject("far").transform; });
		npc.spawnPos.position = new Vector3(10, 0, 0);
		// 10 chunks against a cost of 20: the accept is refused with "Can't afford to accept!" and
		// the mission stays inactive.
		chunksManager.chunks = 10;
		Seconds(2);
		Assert.True(npc.missionIcon.enabled);

		npc.doRaycastEvent(3);
		Assert.Equal("Hunt", ui.title.text);
		Assert.Equal("Cost: 20 Chunks", ui.cost.text);
		Assert.Equal("Reward: 100 Chunks", ui.reward.text);
		ui.acceptedMission();
		Assert.Equal("Can't afford to accept!", Note());
		Assert.False(sideMissionManager.manager.isMissionActive("Hunt"));
		Seconds(2);

		// Now 50 - 20 = 30 chunks are saved on accept, the camp is activated and the banner reads
		// "Side Mission Accepted".
		chunksManager.chunks = 50;
		npc.doRaycastEvent(3);
		ui.acceptedMission();
		Frames(2);
		Assert.Equal(30, saveManager.GetInt("chunks"));
		Assert.True(sideMissionManager.manager.isMissionActive("Hunt"));
		Assert.Equal("Side Mission Accepted", fadingNotification.notify.topText.text);
		Assert.True(camp.activeSelf);
		Assert.Equal(new Vector3(40, 0, 0), GameObject.Find("nest(Clone)").transform.position);
		Assert.Null(GameObject.Find("hut(Clone)"));

		var gate = Make<questTrigger>(q => { q.progressId = "eggs"; q.triggerType = questTrigger.triggerTypes.onTriggerEnter; });
		Frames(1);
		// The trigger counts one "eggs" step for the player, 1 of 2, and notes "Action Complete".
		gate.SendMessage("OnTriggerEnter", Touch(player));
		Assert.Equal(1, Saved()[0].currentProgress);
		Assert.Equal("Action Complete", Note());

		// Standing by the egg clone for half a second picks it up, which makes the second step and
		// completes Hunt: the egg is gone, HuntDone is 1 and chunks go from 30 to 30 + 100 = 130.
		player.transform.position = new Vector3(10, 0, 1);
		Seconds(0.5f);
		Assert.False(GameObject.Find("egg(Clone)"));
		Assert.Empty(Saved());
		Assert.Equal(1, saveManager.GetInt("HuntDone"));
		Assert.Equal(130, saveManager.GetInt("chunks"));
		Assert.Equal("Side Mission Completed", fadingNotification.notify.topText.text);
		// The "+100 Chunks" note shows only after the completion banner, five seconds later.
		Seconds(5);
		Assert.Equal("+100 Chunks", Note());
		NoExceptions();
	}

	[Fact]
	public void ReturnToNpcMissionIsHandedInAtTheNpc()
	{
		// A return-to-NPC mission is not finished by its last step alone; it is handed in at the
		// NPC, which shows completedDescription.
		var deliver = Mission("Deliver", "parcel", returnToNpc: true);
		deliver.completedDescription = "Thanks!";
		Scene(deliver);
		sideMissionUI ui = MissionPanel();
		var npc = Npc("Deliver");
		Seconds(1);
		npc.doRaycastEvent(3);
		ui.acceptedMission();
		var found = Make<sideMissionProgress>(p => { p.progressId = "parcel"; p.notificationMessage = "Parcel found"; });
		found.callEvent();
		Assert.Equal(1, Saved()[0].currentProgress);
		Assert.Equal("Parcel found", Note());

		// Walking 100 units away and back again is what makes the NPC show its complete icon for
		// the finished step.
		player.transform.position = new Vector3(100, 0, 0);
		Frames(2);
		player.transform.position = Vector3.zero;
		Frames(2);
		Assert.True(npc.missionCompleteIcon.enabled);
		Seconds(0.5f);
		// The hand-in panel shows the completed description and the complete button; finishMission
		// removes the mission, marks it done and pays 100 chunks, starting from 0.
		npc.doRaycastEvent(3);
		Assert.Equal("Thanks!", ui.description.text);
		Assert.True(ui.completeButton.activeSelf);
		ui.finishMission();
		Assert.Empty(Saved());
		Assert.True(sideMissionManager.manager.isMissionCompleted("Deliver"));
		Assert.Equal(100, chunksManager.chunks);
		NoExceptions();
	}

	[Fact]
	public void FailTriggerFailsTheMissionAndTheNpcOffersItAgain()
	{
		Scene(Mission("Escort", "escort"));
		sideMissionUI ui = MissionPanel();
		var wreck = new GameObject("wreck");
		wreck.SetActive(false);
		var npc = Npc("Escort", n => n.activateOnFail = new[] { wreck });
		var ambush = Make<questFailTrigger>(f => { f.missionName = "Escort"; f.triggerType = questFailTrigger.triggerTypes.onEnter; });
		// The enemy is tagged "Blue": the player entering the ambush leaves the mission active,
		// and only the enemy fails it.
		var enemy = new GameObject("enemy") { tag = "Blue" };
		Seconds(1);
		npc.doRaycastEvent(3);
		ui.acceptedMission();
		Seconds(0.5f);

		ambush.SendMessage("OnTriggerEnter", Touch(player));
		Assert.True(sideMissionManager.manager.isMissionActive("Escort"));
		ambush.SendMessage("OnTriggerEnter", Touch(enemy));
		Assert.False(sideMissionManager.manager.isMissionActive("Escort"));
		Assert.Equal("Mission Failed: Escort", Note());
		// A failure activates the NPC's activateOnFail objects and leaves EscortDone at 0, so the
		// NPC offers the mission again with its accept button.
		Assert.True(wreck.activeSelf);
		Assert.Equal(0, saveManager.GetInt("EscortDone"));

		npc.doRaycastEvent(3);
		Assert.True(ui.panel.activeSelf);
		Assert.True(ui.acceptButton.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void MissionTimerGivesOneStepOfProgressOnSuccessAndFailsTheMissionOnFailure()
	{
		var race = Mission("Race", "laps", needed: 3);
		var escape = Mission("Escape", "escape");
		Scene(race, escape);
		sideMissionManager.manager.addNewMission(race);
		// A one-second timer that ends in success: when it runs out it gives one "laps" step, 1 of
		// 3, and the text stops at "0.0".
		var lap = Make<missionTimerTrigger>(t => { t.progressId = "laps"; t.missionName = "Race"; t.timerAmount = 1; t.endType = missionTimerTrigger.endTypes.succeed; });
		Frames(1);
		lap.SendMessage("OnTriggerEnter", Touch(player));
		Seconds(2);
		Assert.Equal(1, Saved()[0].currentProgress);
		Assert.Equal("Mission Timer: 0.0", sideMissionTimer.timer.timerText.text);

		sideMissionManager.manager.addNewMission(escape);
		// A 90-second timer started by onEnable; half a second later the text shows minutes and
		// seconds, 1:29.
		var run = Make<missionTimerTrigger>(t => { t.progressId = "escape"; t.missionName = "Escape"; t.timerAmount = 90; t.triggerType = missionTimerTrigger.triggerTypes.onEnable; });
		Seconds(0.5f);
		Assert.Equal("Mission Timer: 1:29", sideMissionTimer.timer.timerText.text);
		// When the 90 seconds run out, Escape fails with a note and Race stays active.
		Seconds(90);
		Assert.False(sideMissionManager.manager.isMissionActive("Escape"));
		Assert.True(sideMissionManager.manager.isMissionActive("Race"));
		Assert.Equal("Mission Failed: Escape", Note());
		NoExceptions();
	}

	[Fact]
	public void CrateAndNodeDropTheLootOfAnActiveMission()
	{
		var herbs = Mission("Herbs", "herbs");
		Scene(herbs, Mission("Ore", "ore"));
		sideMissionManager.manager.addNewMission(herbs);
		GameObject herb = new GameObject("herb"), ore = new GameObject("ore"), junk = new GameObject("junk");
		// The crate gets a renderer with a Standard material and a dust particle that it leaves
		// behind when it breaks.
		var crate = Make<questCrate>(c => { c.gameObject.AddComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Standard")) };
			c.breakParticle = new GameObject("dust"); c.backupLoot = junk; c.loot = new[] {
				new questCrate.questLoot { missionName = "Ore", lootObject = ore }, new questCrate.questLoot { missionName = "Herbs", lootObject = herb } }; });
		Make<questNode>(n => { n.chance = 100; n.loot = new[] { new questNode.questLoot { missionName = "Herbs", lootObject = herb, biomeIds = new int[0] } }; });
		Frames(1);
		// A 0.5 hit leaves the crate standing; a further hit of 1 breaks it, and within two
		// seconds it is inactive.
		crate.gotHit(0.5f);
		Assert.True(crate.gameObject.activeSelf);
		crate.gotHit(1);
		Seconds(2);
		Assert.False(crate.gameObject.activeSelf);
		// Two herbs: one from the crate, which skips the Ore loot of an inactive mission and never
		// uses its junk backup, and one from the node, whose chance is 100 and whose biomeIds list
		// is empty.
		Assert.Equal(2, Object.FindObjectsOfType<GameObject>().Count(g => g.name == "herb(Clone)"));
		Assert.Null(GameObject.Find("ore(Clone)"));
		Assert.Null(GameObject.Find("junk(Clone)"));
		Assert.NotNull(GameObject.Find("dust(Clone)"));
		NoExceptions();
	}

	/// <summary>
	/// Saves storyId before the manager wakes and gives it four story planets, two of them in the
	/// same Vela system at (3, 4).
	/// </summary>
	static storyManager Story(int savedId)
	{
		saveManager.SetInt("storyId", savedId);
		return Make<storyManager>(m => m.staticPlanets = new[] {
			new storyManager.staticPlanet { storyId = 0, questName = "Crash Site", planetName = "Aven", systemName = "Liqyme", systemLocation = new starmapManager.IntVector2 { x = 1, y = 2 } },
			new storyManager.staticPlanet { storyId = 1, questName = "The Signal", planetName = "Orin", systemName = "Vela", systemLocation = new starmapManager.IntVector2 { x = 3, y = 4 } },
			new storyManager.staticPlanet { storyId = 2, questName = "Deep Caves", planetName = "Kor", systemName = "Vela", systemLocation = new starmapManager.IntVector2 { x = 3, y = 4 } },
			new storyManager.staticPlanet { storyId = 3, questName = "The Lab", planetName = "Lab", systemName = "Nix", systemLocation = new starmapManager.IntVector2 { x = 5, y = 6 } } });
	}

	[Fact]
	public void StoryTriggerSavesTheNextStepAndShowsMissionComplete()
	{
		Scene();
		Story(0);
		// From story 0, completing 2 would skip step 1, so it is refused with a warning;
		// completing 1 is the next step.
		var skip = Make<storyTrigger>(t => t.completedId = 2);
		var next = Make<storyTrigger>(t => t.completedId = 1);
		var log = Make<storyDescriptionUpdate>(d => { d.storyId = 1; d.message = "Find the signal's source."; });
		Frames(1);
		skip.SendMessage("OnTriggerEnter", Touch(player));
		Assert.True(Logged("would skip stories", LogType.Warning));
		Assert.Equal(0, storyManager.storyId);

		// Completing step 0 clears its old description, "storyUpdate0", and the banner names the
		// quest of the step just finished, "Crash Site".
		saveManager.SetString("storyUpdate0", "Old news");
		next.SendMessage("OnTriggerEnter", Touch(player));
		Assert.Equal(1, saveManager.GetInt("storyId"));
		Assert.Equal(1, storyManager.storyId);
		Assert.Equal("", saveManager.GetString("storyUpdate0"));
		Assert.Equal("Mission Complete", fadingNotification.notify.topText.text);
		Assert.Equal("Crash Site", fadingNotification.notify.bottomText.text);

		// The description update for story 1 is saved under "storyUpdate1" because story 1 is now
		// the current one.
		log.SendMessage("OnTriggerEnter", Touch(player));
		Assert.Equal("Find the signal's source.", saveManager.GetString("storyUpdate1"));
		NoExceptions();
	}

	[Fact]
	public void StoryUnlockPickupFiresForThePlayer()
	{
		Scene();
		var door = new GameObject("door");
		door.SetActive(false);
		var pickup = Make<storyUnlockPickup>(p => { p.activateObject = door; p.destroyParticle = new GameObject("sparks"); p.notification = "Key found"; p.timeOnScreen = 2; });
		Frames(1);
		// A rock entering does nothing; only the player opens the door, shows the note, destroys
		// the pickup and spawns its sparks.
		pickup.SendMessage("OnTriggerEnter", Touch(new GameObject("rock")));
		Assert.False(door.activeSelf);
		pickup.SendMessage("OnTriggerEnter", Touch(player));
		Frames(1);
		Assert.True(door.activeSelf);
		Assert.Equal("Key found", Note());
		Assert.False(pickup);
		Assert.NotNull(GameObject.Find("sparks(Clone)"));
		NoExceptions();
	}

	[Fact]
	public void MissionsBoardListsStorySideAndRecommendedMissionsByPage()
	{
		// The story is at step 1, Hunt is active on Orin, Ore is done and the recommended task's
		// pref "metTrader" is not yet set.
		var hunt = Mission("Hunt", "eggs", needed: 2);
		hunt.location = "Orin";
		Scene(hunt, Mission("Ore", "ore"));
		Story(1);
		saveManager.SetString("storyUpdate1", "Find the signal's source.");
		saveManager.SetInt("OreDone", 1);
		sideMissionManager.manager.addNewMission(hunt);
		var boxes = new messagesBoard.messageBox[4];
		for (int i = 0; i < 4; i++)
			boxes[i] = new messagesBoard.messageBox { title = Make<Text>(), description = Make<Text>(), icon = Make<Image>(), lines = new[] { Make<Image>() },
				button = Make<Button>(b => b.gameObject.AddComponent<Image>()) };
		var board = Make<messagesBoard>(b => { b.boxes = boxes; b.icons = new Sprite[4]; b.panelTitle = Make<Text>(); b.panelDescription = Make<Text>(); b.panelLocation = Make<Text>();
			b.storyProgress = Make<Text>(); b.upArrow = new GameObject("up"); b.downArrow = new GameObject("down"); b.upArrowButton = Make<Button>(); b.downArrowButton = Make<Button>();
			b.genBottom = new GameObject("gen"); b.starmapBottom = new GameObject("map"); b.abandonBottom = new GameObject("abandon");
			b.recommended = new[] { new messagesBoard.recommend { title = "Visit the trader", systemName = "Vela", requiredPref = "metTrader" } }; });
		Frames(2);

		// Page one: the current story with its system and planet, the active side mission, the
		// recommended task and the completed side mission.
		Assert.Equal(new[] { "Current Mission", "Side Mission -", "A Recommended Task -", "Completed" }, boxes.Select(b => b.title.text));
		Assert.Equal(new[] { "Vela System - Orin", "Hunt", "Visit the trader", "Ore" }, boxes.Select(b => b.description.text));
		Assert.Equal("The Signal", board.panelTitle.text);
		Assert.EndsWith("Find the signal's source.", board.panelDescription.text);
		// Story step 1 out of four story planets gives 1 / 4 = 25%.
		Assert.Equal("Story Progress: 25%", board.storyProgress.text);
		Assert.True(board.downArrow.activeSelf);

		// Page two holds the finished story step "Crash Site" and blank boxes; being the last
		// page, it shows only the up arrow.
		board.doDownArrow();
		Assert.Equal("Crash Site", boxes[0].description.text);
		Assert.Equal("", boxes[1].title.text);
		Assert.False(board.downArrow.activeSelf);
		Assert.True(board.upArrow.activeSelf);
		board.doUpArrow();

		// Opening the active mission shows its progress, 0 of 2, and the abandon button;
		// abandoning it moves the recommended task up into box 1.
		board.pressedBox(1);
		Assert.Equal("Progress: 0/2 ", board.panelLocation.text);
		Assert.True(board.abandonBottom.activeSelf);
		board.clickedAbandon();
		Assert.False(sideMissionManager.manager.isMissionActive("Hunt"));
		Assert.Equal("A Recommended Task -", boxes[1].title.text);

		saveManager.SetInt("metTrader", 1);     // every recommended task done: the finished story keeps its place
		board.refreshMissions();
		// With the recommended task done, the boxes close up: story, Ore, then the finished "Crash
		// Site" and one blank box.
		Assert.Equal(new[] { "Vela System - Orin", "Ore", "Crash Site", "" }, boxes.Select(b => b.description.text));
		NoExceptions();
	}

	static cutsceneManager Cutscene(System.Action<cutsceneManager> setup)
	{
		// Two cameras of two seconds each, the first without a fade; the fader starts transparent
		// and both cameras start off.
		return Make<cutsceneManager>(c => { c.fader = Make<Image>(i => i.color = new Color(0, 0, 0, 0));
			c.cameras = new[] { new cameraClass { camera = new GameObject("cam1"), screenTime = 2, useFade = false }, new cameraClass { camera = new GameObject("cam2"), screenTime = 2 } };
			foreach (cameraClass cam in c.cameras) cam.camera.SetActive(false);
			setup(c); });
	}

	[Fact]
	public void CutscenePlaysItsCamerasAndLoadsItsSceneAtTheEnd()
	{
		SignIn();
		var hud = Make<Canvas>(name: "PlayerUICanvas");
		var actor = new GameObject("actor");
		actor.SetActive(false);
		// automaticAnimation starts the cutscene on its own: the actor is activated, the first
		// camera turns on and the PlayerUICanvas is disabled.
		var intro = Cutscene(c => { c.automaticAnimation = true; c.loadSceneAtEnd = "chapter1"; c.activateObjects = new[] { actor }; });
		Frames(2);
		Assert.True(actor.activeSelf);
		Assert.True(intro.cameras[0].camera.activeSelf);
		Assert.False(hud.enabled);
		// After 1.5 seconds the second camera has taken over; two seconds more and "chapter1" is
		// loaded.
		Seconds(1.5f);
		Assert.False(intro.cameras[0].camera.activeSelf);
		Assert.True(intro.cameras[1].camera.activeSelf);
		Seconds(2);
		Assert.Equal("chapter1", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	[Fact]
	public void InGameCutsceneFreezesThePlayerRunsTheCutsceneAndFreesThePlayer()
	{
		Scene();
		var actor = new GameObject("actor");
		actor.SetActive(false);
		// triggerOnly keeps the cutscene from starting until the inGameCutscene trigger fires;
		// useLoadScene = false means no scene is loaded at the end.
		var scene = Cutscene(c => { c.triggerOnly = true; c.useLoadScene = false; c.activateObjects = new[] { actor }; });
		var trigger = Make<inGameCutscene>(t => { t.cutsceneManager = scene.gameObject; t.delayBeforeStart = 0.5f; t.cutsceneDelay = 3; });
		playerControls.canMove = true;
		Frames(2);
		Assert.False(actor.activeSelf);
		// After the 0.5-second delay the player is frozen and the first camera runs; the player
		// can move again once the 3-second cutscene delay has passed.
		trigger.SendMessage("OnTriggerEnter", Touch(player));
		Seconds(0.6f);
		Assert.False(playerControls.canMove);
		Assert.True(actor.activeSelf);
		Assert.True(scene.cameras[0].camera.activeSelf);
		Seconds(4);
		// The cutscene is left running on its second camera while the player moves.
		Assert.True(playerControls.canMove);
		Assert.True(scene.cameras[1].camera.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void HoldingJumpSkipsTheCutsceneToItsEnd()
	{
		SignIn();
		// menuFirstLoaded = 1 marks the game as already started once; the last test sets it to 0
		// and is sent to "training" instead.
		saveManager.SetInt("menuFirstLoaded", 1);
		Make<progressWheel>();
		var end = new GameObject("end");
		end.SetActive(false);
		var intro = Cutscene(c => { c.automaticAnimation = true; c.skippable = true; c.useLoadScene = false; c.activateAtEnd = end;
			c.cameras[0].screenTime = 30; c.cameras[1].screenTime = 30; });
		// A half-second hold of Jump is too short: the first camera keeps playing and the end
		// object stays off.
		Seconds(1);
		Rewired.ReInput.HostPress("Jump");
		Seconds(0.5f);
		Rewired.ReInput.HostRelease("Jump");
		Frames(2);
		Assert.True(intro.cameras[0].camera.activeSelf);
		Assert.False(end.activeSelf);

		// A 1.2-second hold skips to the end: the second camera is on and activateAtEnd is shown.
		Rewired.ReInput.HostPress("Jump");
		Seconds(1.2f);
		Assert.False(intro.cameras[0].camera.activeSelf);
		Assert.True(intro.cameras[1].camera.activeSelf);
		Assert.True(end.activeSelf);
		NoExceptions();
	}

	static skipScene Skipper(string next)
	{
		// Skipping is allowed after one second; the skip text starts hidden, and the fade to the
		// next scene runs at speed 2.
		return Make<skipScene>(k => { k.nextScene = next; k.timeBeforeSkip = 1; k.skipText = Make<Text>(t => t.enabled = false);
			k.gameObject.AddComponent<Image>(); k.gameObject.AddComponent<faderManager>().fadeSpeed = 2; });
	}

	[Fact]
	public void SkipSceneFadesToTheNextSceneOnceSkippingIsAllowed()
	{
		SignIn();
		saveManager.SetInt("menuFirstLoaded", 1);
		skipScene skip = Skipper("chapter1");
		Frames(2);
		// A Jump before one second has passed loads nothing, and the active scene name stays "";
		// by then the skip text is shown.
		Press("Jump");
		Seconds(1);
		Assert.Equal("", SceneManager.GetActiveScene().name);
		Assert.True(skip.skipText.enabled);
		// Once skipping is allowed, a Jump fades out and loads "chapter1".
		Press("Jump");
		Seconds(1);
		Assert.Equal("chapter1", SceneManager.GetActiveScene().name);
		NoExceptions();
	}

	[Fact]
	public void CutsceneTextFadesItsLinesInAndOut()
	{
		var line = Make<Text>();
		// The text is blank for the half-second start delay; both lines, joined by a newline, then
		// fade in and fade out again after two seconds on screen.
		Make<cutsceneText>(c => { c.targetUIText = line; c.text = "Year 2250."; c.text2 = "Somewhere in space."; c.startDelay = 0.5f; c.fadeSpeed = 0.5f; c.timeOnScreen = 2; });
		Seconds(0.3f);
		Assert.Equal("", line.text);
		Seconds(1.2f);
		Assert.Equal("Year 2250.\nSomewhere in space.", line.text);
		Assert.True(line.color.a > 0.9f);
		Seconds(2.5f);
		Assert.True(line.color.a <= 0);
		NoExceptions();
	}

	// ---- Rules the jobs rest on ----

	[Fact]
	public void SavedMissionsSurviveAReloadExceptChoiceMissionsAndRandomOffersSkipLockedOnes()
	{
		// Riddle is a choice mission and Later needs story step 5, which this story has not
		// reached.
		var hunt = Mission("Hunt", "eggs", needed: 2);
		var riddle = Mission("Riddle", "riddle");
		riddle.multipleChoiceMission = true;
		var later = Mission("Later", "later");
		later.requiredStoryId = 5;
		Scene(hunt, riddle, later);
		sideMissionManager.manager.addNewMission(hunt);
		sideMissionManager.manager.addNewMission(riddle);
		sideMissionManager.manager.updateMissionProgress("eggs");
		// Destroying the manager and making a new one with the same missions acts as a reload:
		// only Hunt comes back, still at 1 step, and the choice mission is dropped.
		Object.DestroyImmediate(sideMissionManager.manager.gameObject);
		var again = Make<sideMissionManager>(m => { m.sideMissions = new[] { hunt, riddle, later }; m.stationMissions = new sideMissionManager.sideMission[0]; });
		Assert.Equal(new[] { "Hunt" }, again.getAllActiveMissionNames());
		Assert.Equal(1, again.getSavedMissions()[0].currentProgress);

		// With Riddle done and Later locked, each of the 20 random offers is Hunt; once Hunt is
		// done too there is none, and a warning is logged.
		saveManager.SetInt("RiddleDone", 1);
		for (int i = 0; i < 20; i++) Assert.Equal("Hunt", again.getRandomMission(sideMissionNPC.locationType.planet).name);
		saveManager.SetInt("HuntDone", 1);
		Assert.Null(again.getRandomMission(sideMissionNPC.locationType.planet));
		Assert.True(Logged("Not able to find valid side mission!", LogType.Warning));
		NoExceptions();
	}

	[Fact]
	public void ChoiceMissionCompletesOnTheRightAnswerAndFailsOnAWrongOne()
	{
		// The answer is choice 2; choice 1 has no answer text, so its button is hidden.
		var riddle = Mission("Riddle", "riddle", reward: 40);
		riddle.multipleChoiceMission = true;
		riddle.multipleChoiceQuestion = "Which moon?";
		riddle.choice2Answer = "Io";
		riddle.choice3Answer = "Europa";
		riddle.correctAnswer = 2;
		Scene(riddle);
		sideMissionUI ui = MissionPanel();
		var npc = Npc("Riddle");
		Seconds(1);
		npc.doRaycastEvent(3);
		ui.acceptedMission();
		Assert.Equal("Which moon?", ui.description.text);
		Assert.False(ui.choice1Button.activeSelf);
		Assert.True(ui.choice3Button.activeSelf);
		// A wrong answer fails the mission, removes it and closes the panel.
		ui.applyChoice(1);
		Assert.Equal("Mission Failed: Riddle", Note());
		Assert.Empty(Saved());
		Assert.False(ui.panel.activeSelf);

		// The NPC offers it again, and the right answer completes it and pays 40 chunks.
		npc.doRaycastEvent(3);
		ui.acceptedMission();
		ui.applyChoice(2);
		Assert.Empty(Saved());
		Assert.Equal(40, chunksManager.chunks);
		Assert.True(sideMissionManager.manager.isMissionCompleted("Riddle"));
		NoExceptions();
	}

	[Fact]
	public void NpcOnALaterVisitRestoresAnActiveMissionAndShowsCompletedOnes()
	{
		// Hunt is active before the NPCs wake, and Old is already done.
		var hunt = Mission("Hunt", "eggs");
		Scene(hunt, Mission("Old", "old"));
		sideMissionManager.manager.addNewMission(hunt);
		saveManager.SetInt("OldDone", 1);
		GameObject camp = new GameObject("camp"), statue = new GameObject("statue"), trophy = new GameObject("trophy");
		foreach (GameObject g in new[] { camp, statue, trophy }) g.SetActive(false);
		var npc = Npc("Hunt", n => { n.activateOnAccept = new[] { camp }; n.activateOnSucceed = new[] { statue }; });
		var done = Npc("Old", n => n.activateOnSucceed = new[] { trophy });
		Seconds(1);
		// The Hunt NPC restores its accepted state, camp on and icon off; the NPC for the done
		// mission shows its trophy and disables itself.
		Assert.True(camp.activeSelf);
		Assert.False(npc.missionIcon.enabled);
		Assert.True(trophy.activeSelf);
		Assert.False(done.gameObject.activeSelf);

		// Hunt needs one step, so this completes it: the NPC's statue appears and 100 chunks are
		// paid.
		sideMissionManager.manager.updateMissionProgress("eggs");
		Assert.True(statue.activeSelf);
		Assert.Equal(100, chunksManager.chunks);
		NoExceptions();
	}

	[Fact]
	public void QuestTriggersCountOnlyForTheirActiveMissionAndOnlyOnce()
	{
		var hunt = Mission("Hunt", "eggs", needed: 3);
		Scene(hunt);
		var bridge = new GameObject("bridge");
		// The bridge is hidden while no mission uses "eggs".
		var early = Make<questTrigger>(q => { q.progressId = "eggs"; q.triggerType = questTrigger.triggerTypes.onTriggerEnter; q.disableNoMission = bridge; });
		Frames(1);
		Assert.False(bridge.activeSelf);
		sideMissionManager.manager.addNewMission(hunt);
		// A rock and a callEvent both fail to count for an onTriggerEnter trigger; of the two
		// player entries only the first counts.
		early.SendMessage("OnTriggerEnter", Touch(new GameObject("rock")));
		early.callEvent();
		Assert.Equal(0, Saved()[0].currentProgress);
		early.SendMessage("OnTriggerEnter", Touch(player));
		early.SendMessage("OnTriggerEnter", Touch(player));
		Assert.Equal(1, Saved()[0].currentProgress);

		// A sideMissionProgress also counts only once: 1 + 1 = 2 of 3.
		var lever = Make<sideMissionProgress>(p => p.progressId = "eggs");
		lever.callEvent();
		lever.callEvent();
		Assert.Equal(2, Saved()[0].currentProgress);
		NoExceptions();
	}

	[Fact]
	public void MerchantWithNothingForSaleShowsOnlyCloseAndAPaidItemLocksIt()
	{
		Scene();
		merchantUI ui = MerchantPanel();
		var npc = Make<merchantNPC>(n => { n.merchantIcon = n.gameObject.AddComponent<SpriteRenderer>(); n.questItems = new[] { new merchantNPC.questItem { name = "Gem", questProgressId = "gems" } };
			n.noItemInfo = new[] { new merchantNPC.noItem() }; });
		// The merchant turns its own icon back on within 40 frames.
		npc.merchantIcon.enabled = false;
		Frames(40);
		Assert.True(npc.merchantIcon.enabled);
		// Event 9 leaves the panel shut; event 3 opens it, here with only the close button, and
		// Cancel closes it.
		npc.doRaycastEvent(9);
		Assert.False(ui.panel.activeSelf);
		npc.doRaycastEvent(3);
		Assert.Equal("Nothing for Sale", ui.title.text);
		Assert.True(ui.closeButton.activeSelf);
		Assert.False(ui.purchaseButton.activeSelf);
		Press("Cancel");
		Assert.False(ui.panel.activeSelf);

		// With Gems active the Gem is for sale; the item sets no cost, yet buying it takes 100 -
		// 90 = 10 chunks and then locks the merchant: the icon goes off and the panel no longer
		// opens.
		var gems = Mission("Gems", "gems", needed: 3);
		sideMissionManager.manager.addNewMission(gems);
		chunksManager.chunks = 100;
		npc.doRaycastEvent(3);
		ui.acceptedOffer();
		Assert.Equal(90, chunksManager.chunks);
		Assert.False(npc.merchantIcon.enabled);
		npc.doRaycastEvent(3);
		Assert.False(ui.panel.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void StoryMovesOnlyForwardAndOldDescriptionsStayOff()
	{
		Scene();
		// replayCheckpointId is set so the test can see that a story completion sets it back to 0.
		storyManager story = Story(2);
		saveManager.SetInt("replayCheckpointId", 3);
		Frames(1);
		// Completing an earlier step never lowers the saved story, 2, and shows no banner; it
		// still sets the replay checkpoint back to 0; progress is 2 / 4 = 50%.
		story.completedStory(1);
		Assert.Equal(2, saveManager.GetInt("storyId"));
		Assert.Equal(0, saveManager.GetInt("replayCheckpointId"));
		Assert.Equal("", fadingNotification.notify.topText.text);
		Assert.Equal(50f, story.getStoryProgress());

		// A description for a past story step is never saved; one for the current step is saved
		// once, and the later "again" is ignored.
		var old = Make<storyDescriptionUpdate>(d => { d.storyId = 1; d.message = "old"; });
		var now = Make<storyDescriptionUpdate>(d => { d.storyId = 2; d.message = "now"; d.triggerType = storyDescriptionUpdate.storyUpdateTrigger.onCallEvent; });
		old.SendMessage("OnTriggerEnter", Touch(player));
		now.callEvent();
		now.message = "again";
		now.callEvent();
		Assert.Equal("", saveManager.GetString("storyUpdate1"));
		Assert.Equal("now", saveManager.GetString("storyUpdate2"));

		// autoComplete completes step 3 by itself after the one-second delay, and the banner names
		// the quest of step 2, "Deep Caves".
		Make<storyTrigger>(t => { t.completedId = 3; t.autoComplete = true; t.completeDelay = 1; });
		Frames(2);
		Assert.Equal(2, storyManager.storyId);
		Seconds(1);
		Assert.Equal(3, saveManager.GetInt("storyId"));
		Assert.Equal("Deep Caves", fadingNotification.notify.bottomText.text);
		NoExceptions();
	}

	[Fact]
	public void CutscenesStayOffPastTheirStoryOrAtACheckpointAndFirstRunSkipsToTraining()
	{
		Scene();
		Story(2);
		// The planet's storyId of 1 is behind the saved story of 2, so the cutscene set to start
		// on enable stays off.
		var planet = Make<staticPlanetLoad>(p => p.storyId = 1);
		var done = Cutscene(c => c.triggerOnly = true);
		var past = Make<inGameCutscene>(t => { t.cutsceneManager = done.gameObject; t.activateOnEnable = true; });
		Frames(2);
		Assert.False(done.cameras[0].camera.activeSelf);

		// On the current story's planet, a saved checkpoint turns off both the
		// disableForCheckpoint trigger and its cutscene once the player enters.
		planet.storyId = 2;
		saveManager.SetInt("checkpointId", 4);
		var skipped = Cutscene(c => c.triggerOnly = true);
		var resumed = Make<inGameCutscene>(t => { t.cutsceneManager = skipped.gameObject; t.disableForCheckpoint = true; });
		Frames(1);
		resumed.SendMessage("OnTriggerEnter", Touch(player));
		Frames(2);
		Assert.False(resumed.gameObject.activeSelf);
		Assert.False(skipped.gameObject.activeSelf);

		// On a first run, with permissions granted, skipping goes to "training" instead of
		// "chapter1".
		saveManager.SetInt("menuFirstLoaded", 0);
		saveManager.SetInt("permissionsGranted", 1);
		Skipper("chapter1");
		Seconds(1.2f);
		Press("Jump");
		Seconds(1);
		Assert.Equal("training", SceneManager.GetActiveScene().name);
		NoExceptions();
	}
}
