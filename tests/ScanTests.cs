// Jobs 13-17: scanning, the catalog, selling scans, pickups and resources, carried objects and temporary weapons.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ScanTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this runs before each one. It resets static
	/// game flags to a known state: movement allowed, no scan running, map closed, keyboard input
	/// without a controller. It also creates an sfxManager on an object that already carries an
	/// AudioSource.
	/// </summary>
	public ScanTests()
	{
		SignIn();
		playerControls.canMove = true;
		playerScanner.usingScan = false;
		globalMapManager.isActive = false;
		controllerTypeManager.usingController = false;
		controllerTypeManager.controllerType = controllerTypeManager.controllerTypes.keyboard;
		new GameObject("Sfx", typeof(AudioSource)).AddComponent<sfxManager>();
	}

	/// A UI element: an object with a RectTransform and the component.
	static T Ui<T>(GameObject parent = null, string name = null) where T : Component
	{
		// With no name given, the object takes the component's type name. SetParent with false
		// keeps the local position, rotation and scale that the object was created with.
		var go = new GameObject(name ?? typeof(T).Name);
		go.AddComponent<RectTransform>();
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// The on-foot player at the origin: body with health, camera with the scan checker, the scanner as its only
	/// weapon, the HUD's scan texts and health bar. Its movement (playerControls) is another job's and stays off;
	/// the scene's player reference is set as its Start would.
	static GameObject MakePlayer()
	{
		GameObject p;
		using (EngineHost.Hold())
		{
			p = new GameObject("Player") { tag = "Player" };
			p.AddComponent<AudioSource>();
			// playerControls and autoTargeting are added but disabled. Because a disabled
			// component never gets Start, the static player reference is assigned by hand after
			// the block.
			p.AddComponent<playerControls>().enabled = false;
			p.AddComponent<autoTargeting>().enabled = false;
			var cam = new GameObject("Camera");
			cam.transform.SetParent(p.transform, false);
			cam.AddComponent<Camera>();
			cam.AddComponent<cameraManager>().affectCameraColor = false;
			var gun = new GameObject("Scanner");
			gun.transform.SetParent(cam.transform, false);
			var w = p.AddComponent<playerWeapons>();
			// The weapon list holds only the scanner. Its gun object is the same Scanner transform
			// used as gunParent, so the temporary-weapon test expects picked-up weapons to end up
			// parented there.
			w.weapons = new[] { new playerWeapons.weapon { name = "Scanner", gun = gun, playerPref = "playerScanner", refillLimit = 0 } };
			w.cam = cam.transform;
			w.gunParent = gun.transform;
			w.animator = gun.AddComponent<Animator>();
			var s = p.AddComponent<playerScanner>();
			s.scanObj = new GameObject("ScanBeam");
			s.scanObj.transform.SetParent(cam.transform, false);
			s.scanMat = s.scanObj.AddComponent<MeshRenderer>();
			s.scanMat.material = new Material(Shader.Find("Particles/Additive"));
			// These texts and bars are created at the scene root, not under the HUD. scanText is
			// the field the scan assertions read.
			s.scanText = Ui<Text>(); s.tipText = Ui<Text>(); s.textBar = Ui<Image>();
			s.progBar1 = Ui<Image>(); s.progBar2 = Ui<Image>(); s.progBar3 = Ui<Image>(); s.progBar4 = Ui<Image>();
			s.lockSprite = new GameObject("Lock").AddComponent<SpriteRenderer>();
			s.sprites = new[] { new playerScanner.scannerSprite { name = "default", sprite = new Sprite() } };
			// The checker sits on the camera and is wired to this scanner and camera. The
			// range-upgrade test later reads its static currentScanDist.
			var check = cam.AddComponent<scanChecker>();
			check.scanner = s;
			check.cam = cam.GetComponent<Camera>();
			new GameObject("SideMissionUI").AddComponent<sideMissionUI>();
			p.AddComponent<playerHealth>();
			var hud = new GameObject("HUD").AddComponent<uiManager>();
			hud.healthBar = Ui<Image>(hud.gameObject);
		}
		// This is assigned only after the using block closes, once every component of the player
		// exists.
		playerControls.player = p;
		return p;
	}

	static scannableObject MakeScannable(string name, Vector3 at, Action<scannableObject> setup)
	{
		// The "Scan" tag, the Clip60 layer and a sphere collider make the object something the
		// scanner can hit. setup runs last, so a caller can override any field set above it.
		return Make<scannableObject>(s =>
		{
			s.tag = "Scan";
			s.gameObject.layer = LayerMask.NameToLayer("Clip60");
			s.transform.position = at;
			s.gameObject.AddComponent<SphereCollider>();
			var r = s.gameObject.AddComponent<MeshRenderer>();
			r.material = new Material(Shader.Find("Standard"));
			s.objectRenderers = new Renderer[] { r };
			s.scanMaterial = new Material(Shader.Find("Scan"));
			setup?.Invoke(s);
		}, name: name);
	}

	/// The inventory's catalog page (closed) with its eight cards, the resources page, and the object that
	/// activates both when the inventory is loaded, with the save system they use.
	static catalogPage MakeCatalog()
	{
		catalogPage page;
		using (EngineHost.Hold())
		{
			new GameObject("SaveSystem").AddComponent<saveSystem>();
			page = Ui<catalogPage>(null, "Catalog");
			GameObject p = page.gameObject;
			// The page is switched off before its fields are wired. Tests then call
			// SetActive(true) to make it fill its cards and page text.
			p.SetActive(false);
			page.scanTitle = Ui<Text>(p); page.scanSpecies = Ui<Text>(p); page.scanRarity = Ui<Text>(p);
			page.scanType = Ui<Text>(p); page.scanValue = Ui<Text>(p); page.suggestedUse = Ui<Text>(p); page.pageText = Ui<Text>(p);
			page.scanImage = Ui<RawImage>(p);
			page.leftArrow = new GameObject("Left"); page.rightArrow = new GameObject("Right");
			page.leftArrowButton = Ui<Button>(p); page.rightArrowButton = Ui<Button>(p);
			page.icons = new[] { new catalogPage.scanIcon { type = "Flora", icon = new Sprite() } };
			// There are exactly eight cards, and the paging tests rely on that. Eight scans give
			// "Page 1/1", and a ninth gives "Page 1/2".
			page.scanCards = new scanCard[8];
			for (int i = 0; i < 8; i++)
			{
				scanCard card = page.scanCards[i] = Ui<scanCard>(p, "Card" + i);
				card.scanTitle = Ui<Text>(card.gameObject); card.dataType = Ui<Text>(card.gameObject); card.suggestedUse = Ui<Text>(card.gameObject);
				card.typeIcon = Ui<Image>(card.gameObject);
				card.gameObject.AddComponent<Image>();
				// The card's own Button is what the catalog test checks: an empty slot leaves it
				// disabled.
				card.button = card.gameObject.AddComponent<Button>();
				card.outline = new[] { Ui<Image>(card.gameObject) };
			}
			page.firstSlotButton = page.scanCards[0].button;
			resourcesPage res = Ui<resourcesPage>(null, "Resources");
			res.gameObject.SetActive(false);
			res.title = Ui<Text>(res.gameObject); res.description = Ui<Text>(res.gameObject);
			// Xenite comes first and Morphite second, so showInfo(1, …) shows Morphite. The
			// lower-case playerPref names are the saveManager keys the assertions read.
			res.resourceUI = new[] { Resource(res, "Xenite", "xenite"), Resource(res, "Morphite", "morphite") };
			var scanCam = new GameObject("ScanCamera").AddComponent<Camera>();
			// The scan camera renders into a 256×256 render texture with a 16-bit depth buffer.
			scanCam.targetTexture = new RenderTexture(256, 256, 16);
			scanCam.gameObject.AddComponent<scanCamera>();
			var force = new GameObject("Inventory").AddComponent<forceActivateCatalog>();
			force.catalog = page;
			force.resources = res;
		}
		return page;
	}

	static resourcesPage.resources Resource(resourcesPage res, string name, string pref)
	{
		return new resourcesPage.resources { name = name, playerPref = pref, titleText = Ui<Text>(res.gameObject), quantityText = Ui<Text>(res.gameObject) };
	}

	static catalogPage.scanInfo Scan(string name, int value, bool rare = false)
	{
		// The rare flag chooses the data type and the use. A rare scan gets Heat Resistance and
		// Upgrade Suit, a common one gets Toxin and Sell. So a common Moss shows in a sell slot as
		// "Moss - Sell".
		return new catalogPage.scanInfo { name = name, species = "Flora", dataType = rare ? "Heat Resistance" : "Toxin", use = rare ? "Upgrade Suit" : "Sell", value = value, rare = rare };
	}

	static catalogPage.scanInfo[] SavedScans()
	{
		// The static list is cleared before loading, so the result can come only from what
		// LoadScans reads back from storage. Leftover data in memory cannot satisfy an assertion.
		catalogPage.savedScans = null;
		saveSystem.saveSys.LoadScans();
		return catalogPage.savedScans;
	}


	static sellScans MakeSell(int slots)
	{
		return Make<sellScans>(s =>
		{
			GameObject g = s.gameObject;
			// Each of the requested slots gets a text, an Image with a Button, and a scanLines
			// holding two line graphics. The sell test compares the colors of those lines.
			s.scans = new sellScans.scanSlot[slots];
			for (int i = 0; i < slots; i++)
			{
				var lines = Ui<scanLines>(g);
				lines.lines = new Graphic[] { Ui<Image>(lines.gameObject), Ui<Image>(lines.gameObject) };
				Image slot = Ui<Image>(g);
				slot.gameObject.AddComponent<Button>();
				s.scans[i] = new sellScans.scanSlot { slotText = Ui<Text>(g), slotButton = slot, lines = lines };
			}
			s.leftArrow = new GameObject("Left"); s.rightArrow = new GameObject("Right");
			s.singleSellButton = new GameObject("SellOne"); s.commonSellButton = new GameObject("SellCommons");
			s.singleValue = Ui<Text>(g); s.commonValue = Ui<Text>(g); s.commonNote = Ui<Text>(g);
			s.selectOnSell = Ui<Button>(g);
		});
	}

	static notificationManager MakeNotifications()
	{
		return Make<notificationManager>(n =>
		{
			n.gameObject.AddComponent<RectTransform>();
			n.notification = Ui<Text>(n.gameObject);
		});
	}

	static pickupButton MakePickupButton()
	{
		// The button object carries its text as a child. The temporary-weapon test reads "Drop"
		// from that text and checks whether the object is active.
		return Make<pickupButton>(b => { b.buttonObject = new GameObject("PickupButton"); b.buttonText = Ui<Text>(b.buttonObject); });
	}

	static GameObject Particle()
	{
		// This gives a fresh object with a ParticleSystem, used wherever a pickup or break
		// particle must be set.
		return new GameObject("Particle", typeof(ParticleSystem));
	}

	[Fact]
	public void TheScannerStoresAFloraScanInTheCatalogAndTellsWhenItIsOwned()
	{
		Random.InitState(2); // a common scan (one in twenty rolls rare)
		MakeCatalog();
		Make<treeScanCreator>();
		GameObject player = MakePlayer();
		playerScanner scanner = player.GetComponent<playerScanner>();
		// The camera sits at the origin with no rotation and so looks along +z. That puts the tree
		// 5 units straight ahead.
		scannableObject tree = MakeScannable("Tree", new Vector3(0f, 0f, 5f), s => { s.species = "Plant"; s.isTree = true; s.treeId = 1; });
		Seconds(2f); // a tree takes its scan from the creator after 1.5 s
		// The test expects the tree to take the name stored for treeId 1 in the creator.
		Assert.Equal(treeScanCreator.creator.getTreeDataById(1).name, tree.getScanName());
		Assert.False(tree.rare);

		// With the scanner as the only weapon, the mobile fire button starts a scan, and the beam
		// object becomes active.
		player.GetComponent<playerWeapons>().mobileButtonDown();
		Assert.True(scanner.scanObj.activeSelf);
		Seconds(4f);
		// The stored message is the upper-cased scan name followed by " STORED.".
		string name = tree.getScanName().ToUpper();
		Assert.Equal(name + " STORED.", scanner.scanText.text);
		catalogPage.scanInfo saved = Assert.Single(SavedScans());
		Assert.Equal(tree.getScanName(), saved.name);
		Assert.Equal("Flora", saved.species);
		Assert.Equal("Tree/", saved.prefabName);
		Assert.Equal(1, saveManager.GetInt("scanCounter"));

		// Scanning the same tree again must not store a second entry. The text reports the
		// upper-cased name as already owned.
		player.GetComponent<playerWeapons>().mobileButtonDown();
		Seconds(1f);
		Assert.Equal("ALREADY OWN " + name + ".", scanner.scanText.text);
		Assert.Single(SavedScans());
		NoExceptions();
	}

	[Fact]
	public void TheTenthScanIsRareAndKeptBesideTheCommonOneAndTheRangeUpgradeReachesTheChecker()
	{
		catalogPage page = MakeCatalog();
		GameObject player = MakePlayer();
		MakeScannable("Hound", new Vector3(0f, 0f, 4f), s => { s.staticName = "Hound"; s.species = "Animal"; });
		Seconds(2f);
		// A common Hound is stored first, so the rare scan below has to be kept beside it rather
		// than treated as already owned.
		page.createNewScan(Scan("Hound", 15));
		// Setting the counter to 9 makes the next scan the tenth.
		saveManager.SetInt("scanCounter", 9);
		player.GetComponent<playerWeapons>().mobileButtonDown();
		Seconds(4f);
		Assert.Equal("RARE HOUND SCAN!", player.GetComponent<playerScanner>().scanText.text);
		Assert.Equal(1, saveManager.GetInt("foundRareScan"));
		catalogPage.scanInfo[] saved = SavedScans();
		Assert.Equal(2, saved.Length);
		// The newest scan comes first in the saved list. So saved[0] is the rare one, with a value
		// from 200 to 299.
		Assert.True(saved[0].rare);
		Assert.Equal("Heat Resistance", saved[0].dataType);
		Assert.InRange(saved[0].value, 200, 299);
		Assert.False(saved[1].rare);

		saveManager.SetInt("scannerRange", 2);
		// BroadcastMessage also reaches children, so the scanChecker on the camera receives
		// updateUpgrade. With scannerRange 2, the test expects a distance of 17.
		player.BroadcastMessage("updateUpgrade");
		Assert.Equal(17f, scanChecker.currentScanDist);
		NoExceptions();
	}

	[Fact]
	public void AScannedPropStaysScannedOnItsPlanetOnTheNextVisit()
	{
		scannableObject Visit(int seed)
		{
			// Each visit sets the planet seed before creating a fresh propSaveSystem and crystal.
			// The crystal's propId has requireSetup set.
			saveManager.SetInt("currentPlanetSeed", seed);
			Make<propSaveSystem>();
			return MakeScannable("Crystal", new Vector3(0.2f, 0f, 4.9f), s => { s.species = "Mineral"; s.gameObject.AddComponent<propId>().requireSetup = true; });
		}
		MakeCatalog();
		GameObject player = MakePlayer();
		scannableObject crystal = Visit(5);
		Seconds(2f);
		// The test expects canScan() to be false before the crystal is scanned and true once it
		// has been. A later visit with the same seed expects true again, and one with another seed
		// expects false.
		Assert.False(crystal.canScan());
		player.GetComponent<playerWeapons>().mobileButtonDown();
		Seconds(4f);
		Assert.True(crystal.canScan());

		// Reset and SignIn rebuild the scene. The crystal's scanned state must outlive this, as
		// the second visit with seed 5 shows.
		EngineHost.Reset();
		SignIn();
		crystal = Visit(5);
		Seconds(0.5f);
		Assert.True(crystal.canScan());
		EngineHost.Reset();
		SignIn();
		crystal = Visit(6);
		Seconds(0.5f);
		Assert.False(crystal.canScan());
		NoExceptions();
	}

	[Fact]
	public void TheCatalogPagesEightCardsShowsTheChosenScanAndSavesARemoval()
	{
		catalogPage page = MakeCatalog();
		// The props manager holds one inactive Rock scannable. The Rock scan below names the
		// prefab path "Props/Rock/", and after selecting it an objectSpinner is expected to exist.
		Make<scenePropsManager>(m => m.propPrefabs = new[] { Make<scannableObject>(r => r.gameObject.SetActive(false), name: "Rock").gameObject });
		Frames(1);
		// createNewScan returns false for each of the ten new names. It returns true for the
		// duplicate Plant3, which is not added again.
		for (int i = 0; i < 10; i++) Assert.False(page.createNewScan(Scan("Plant" + i, 10 + i)));
		Assert.True(page.createNewScan(Scan("Plant3", 13)));
		catalogPage.scanInfo rock = Scan("Rock", 40, true);
		rock.prefabName = "Props/Rock/";
		page.addScan(rock);

		page.gameObject.SetActive(true);
		// Eleven scans at eight per page give two pages. Newest first, page 1 holds Rock and then
		// Plant9 through Plant3. Page 2 holds Plant2, Plant1 and Plant0, leaving card 3 empty.
		Assert.Equal("Page 1/2", page.pageText.text);
		Assert.Equal("Rock", page.scanCards[0].scanTitle.text);
		Assert.Equal("Plant9", page.scanCards[1].scanTitle.text);
		Assert.Equal("Use: Sell", page.scanCards[1].suggestedUse.text);
		Assert.True(page.rightArrow.activeSelf);
		Assert.False(page.leftArrow.activeSelf);
		page.selectedBox(0);
		Assert.Equal("Rarity: Rare", page.scanRarity.text);
		Assert.Equal("Estimated Value: 40", page.scanValue.text);
		Assert.True(page.scanImage.gameObject.activeSelf);
		Assert.NotNull(Object.FindObjectOfType<objectSpinner>());

		Press("PageRight");
		Assert.Equal("Page 2/2", page.pageText.text);
		Assert.Equal("Plant2", page.scanCards[0].scanTitle.text);
		Assert.Equal("Plant0", page.scanCards[2].scanTitle.text);
		Assert.Equal("", page.scanCards[3].scanTitle.text);
		Assert.False(page.scanCards[3].button.enabled);
		page.selectedBox(2);
		Assert.Equal("Plant0", page.scanTitle.text);
		Assert.Equal("Data Type: Toxin", page.scanType.text);

		// In newest-first order, position 10 is Plant0: Rock is 0, Plant9 is 1, and so on down to
		// Plant0 at 10. The detail title clears. Ten scans still need two pages, so the page text
		// stays 2/2.
		page.removeScanByPosition(10);
		Assert.Equal("", page.scanTitle.text);
		Assert.Equal("Page 2/2", page.pageText.text);
		catalogPage.scanInfo[] saved = SavedScans();
		Assert.Equal(10, saved.Length);
		Assert.DoesNotContain(saved, s => s.name == "Plant0");
		NoExceptions();
	}

	[Fact]
	public void ThePageTurnsOnlyWhileScansLieBeyondIt()
	{
		catalogPage page = MakeCatalog();
		Frames(1);
		for (int i = 0; i < 8; i++) page.addScan(Scan("Moss" + i, 10));
		page.gameObject.SetActive(true);
		Assert.Equal("Page 1/1", page.pageText.text);
		Assert.False(page.rightArrow.activeSelf);
		// With all scans on one page, turning right leaves the page and the first card unchanged.
		page.turnPage(true);
		Assert.Equal("Page 1/1", page.pageText.text);
		Assert.Equal("Moss7", page.scanCards[0].scanTitle.text);

		page.addScan(Scan("Moss8", 10));
		Assert.Equal("Page 1/2", page.pageText.text);
		Assert.True(page.rightArrow.activeSelf);
		// Two right turns still end on page 2 of 2, so a turn never goes past the last page. The
		// oldest scan, Moss0, is alone there. Two left turns likewise stop at page 1.
		page.turnPage(true);
		page.turnPage(true);
		Assert.Equal("Page 2/2", page.pageText.text);
		Assert.Equal("Moss0", page.scanCards[0].scanTitle.text);
		page.turnPage(false);
		page.turnPage(false);
		Assert.Equal("Page 1/2", page.pageText.text);
		NoExceptions();
	}

	[Fact]
	public void SellingAScanRemovesItFromTheCatalogAndAddsItsValueToChunks()
	{
		catalogPage page = MakeCatalog();
		Make<chunksManager>();
		Frames(1);
		page.createNewScan(Scan("Ember", 250, true));
		page.createNewScan(Scan("Fern", 12));
		page.createNewScan(Scan("Moss", 20));
		sellScans sell = MakeSell(4);
		// Slots list scans newest first: Moss, then Fern, then the rare Ember. The common total is
		// 32 = 20 + 12, because the rare Ember's 250 is left out.
		Assert.Equal("Moss - Sell", sell.scans[0].slotText.text);
		Assert.Equal("Ember - Heat Resistance", sell.scans[2].slotText.text);
		Assert.Equal("Value: 32 Chunks", sell.commonValue.text);

		// Slot 3 is empty, so clicking it leaves the single-sell button hidden.
		sell.clickedOnScan(3);
		Assert.False(sell.singleSellButton.activeSelf);
		sell.clickedOnScan(1);
		// After Fern is selected, the test expects its lines in the selected color, other filled
		// slots in the filled color and empty slots in the empty color.
		Assert.Equal(sell.scans[1].lines.selectedColor, sell.scans[1].lines.lines[0].color);
		Assert.Equal(sell.scans[0].lines.filledColor, sell.scans[0].lines.lines[0].color);
		Assert.Equal(sell.scans[3].lines.emptyColor, sell.scans[3].lines.lines[1].color);
		Assert.Equal("Value: 12 Chunks", sell.singleValue.text);
		sell.sellSingleScan();
		// The chunk total is checked one frame after selling. The slot list is refilled, so Moss
		// stays in slot 0 once Fern is gone.
		Frames(1);
		Assert.Equal(12, saveManager.GetInt("chunks"));
		Assert.DoesNotContain(SavedScans(), s => s.name == "Fern");
		Assert.Equal("Moss - Sell", sell.scans[0].slotText.text);
		Assert.False(sell.singleSellButton.activeSelf);

		sell.sellAllCommons();
		Frames(1);
		// Selling all commons adds Moss's 20 to the earlier 12, giving 32. Only the rare Ember
		// remains saved.
		Assert.Equal(32, saveManager.GetInt("chunks"));
		Assert.Equal("Ember", Assert.Single(SavedScans()).name);
		Assert.False(sell.commonSellButton.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void PickupsNearThePlayerAddResourcesChunksAndHealthWithANotification()
	{
		MakeCatalog();
		GameObject player = MakePlayer();
		Make<chunksManager>();
		notificationManager note = MakeNotifications();
		player.GetComponent<playerHealth>().health = 4f;
		// This resourcePickup sets no resourceName, and the test expects its 3 units under the
		// xenite key.
		var xenite = Make<resourcePickup>(r => { r.transform.position = new Vector3(1f, 0f, 0f); r.quantity = 3; r.pickupParticle = Particle(); });
		var chunks = Make<chunkPickup>(c => { c.transform.position = new Vector3(0f, 1f, 0f); c.rangeMin = c.rangeMax = 7; c.breakParticle = Particle(); });
		var health = Make<healthPickup>(h => { h.transform.position = new Vector3(0f, 0f, 1.5f); h.breakParticle = Particle(); });
		var far = Make<resourcePickup>(r => { r.transform.position = new Vector3(5f, 0f, 0f); r.resourceName = "Morphite"; r.pickupParticle = Particle(); });
		// Three pickups lie within 1.5 units of the player at the origin and must be collected
		// within 0.3 s. The Morphite one at 5 units must stay, and morphite must stay at 0.
		Seconds(0.3f);
		Assert.Equal(3, saveManager.GetInt("xenite"));
		Assert.Equal(7, saveManager.GetInt("chunks"));
		Assert.Equal(10f, player.GetComponent<playerHealth>().health);
		Assert.False(xenite.gameObject.activeSelf || chunks.gameObject.activeSelf || health.gameObject.activeSelf);
		Assert.True(far.gameObject.activeSelf);
		Assert.Equal(0, saveManager.GetInt("morphite"));
		// Notifications appear one after the other. The Xenite text shows first, and the Chunks
		// text shows 1.5 s later.
		Assert.Equal("+3 Xenite", note.notification.text);
		Seconds(1.5f);
		Assert.Equal("+7 Chunks", note.notification.text);

		var loot = Make<asteroidLoot>(a => { a.resources = new[] { "Morphite" }; a.resourceMin = 2; a.resourceMax = 3; a.chunksMin = 5; a.chunksMax = 6; });
		Collider ship = Make<SphereCollider>(c => c.tag = "Player");
		// The trigger is sent directly, with a collider tagged Player. After one frame the loot
		// object must be destroyed, which makes Unity's bool check false.
		loot.SendMessage("OnTriggerEnter", ship);
		Frames(1);
		Assert.False(loot);
		// The assertion passes if the chunks reached 12 (the earlier 7 plus 5) or the morphite
		// reached 2.
		Assert.True(saveManager.GetInt("chunks") == 12 || saveManager.GetInt("morphite") == 2);
		NoExceptions();
	}

	[Fact]
	public void AResourceIsSpentOnlyWhenTheWholeAmountIsHeld()
	{
		MakeCatalog();
		Frames(1);
		resourcesPage res = resourcesPage.resource;
		res.addResource("Xenite", 3);
		res.addResource("Gold", 2);
		// A removal larger than the amount held fails and leaves the count at 3. Gold has no entry
		// on the page, and removing it fails too.
		Assert.False(res.removeResource("Xenite", 5));
		Assert.Equal(3, saveManager.GetInt("xenite"));
		Assert.False(res.removeResource("Gold", 1));
		Assert.True(res.removeResource("Xenite", 3));
		Assert.Equal(0, saveManager.GetInt("xenite"));

		res.gameObject.SetActive(true);
		// Index 1 shows the second entry, Morphite. Xenite's quantity text shows x0 because the
		// earlier spend emptied it.
		res.showInfo(1, true);
		Assert.Equal("Morphite", res.title.text);
		Assert.Equal("x0", res.resourceUI[0].quantityText.text);
		NoExceptions();
	}

	[Fact]
	public void ACarriedObjectIsHeldBeforeTheCameraAndThrownOnCancel()
	{
		GameObject player = MakePlayer();
		GameObject bridge = new GameObject("Bridge");
		bridge.SetActive(false);
		// The trigger is set to switch on the inactive bridge. It has no required activations and
		// does nothing on Start.
		var trigger = Make<puzzleActive>(t => { t.target = bridge; t.updateOnStart = false; t.requiredActivations = new GameObject[0]; });
		var crate = Make<carryObject>(c =>
		{
			c.transform.position = new Vector3(0f, 0f, 2f);
			c.gameObject.AddComponent<Rigidbody>();
			c.forwardVelocity = 10f;
			c.verticalVelocity = 4f;
			c.triggerOnPickup = trigger.gameObject;
		});
		Frames(1);
		// With an argument of 6 the crate is not taken. With 1.5 it is parented to the player's
		// camera and made kinematic.
		crate.SendMessage("doRaycastEvent", 6f);
		Assert.Null(crate.transform.parent);
		crate.SendMessage("doRaycastEvent", 1.5f);
		Assert.Equal(player.GetComponent<playerWeapons>().cam, crate.transform.parent);
		Assert.True(crate.GetComponent<Rigidbody>().isKinematic);
		Assert.True(player.GetComponent<playerWeapons>().isCarryingObject());
		Frames(2);
		Assert.True(bridge.activeSelf);

		Seconds(0.5f);
		Press("Cancel");
		Frames(1);
		Assert.Null(crate.transform.parent);
		Assert.False(crate.GetComponent<Rigidbody>().isKinematic);
		// With the camera unrotated, the throw gives forwardVelocity along +z and verticalVelocity
		// along +y.
		Assert.Equal(new Vector3(0f, 4f, 10f), crate.GetComponent<Rigidbody>().velocity);
		Assert.False(player.GetComponent<playerWeapons>().isCarryingObject());
		NoExceptions();
	}

	[Fact]
	public void ATemporaryGunFiresUntilItBreaksAndAShieldOpensAndBreaksOnHits()
	{
		GameObject player = MakePlayer();
		playerWeapons weapons = player.GetComponent<playerWeapons>();
		pickupButton button = MakePickupButton();
		GameObject shot = new GameObject("Shot", typeof(Rigidbody));
		// The projectile template is parked far below the player. Only its clones, named
		// "Shot(Clone)", are counted.
		shot.transform.position = new Vector3(0f, -50f, 0f);
		var gun = Make<temporaryWeapon>(t =>
		{
			t.weaponType = temporaryWeapon.tempType.projectile;
			t.health = 2;
			t.attackTime = 0.5f;
			t.projectile = shot;
			t.projectilePos = t.transform;
			t.gameObject.AddComponent<Rigidbody>();
			t.breakParticle = Particle();
		}, name: "Blaster");
		var crate = Make<carryObject>(c => c.gameObject.AddComponent<Rigidbody>());
		Frames(1);
		gun.SendMessage("doRaycastEvent", 2f);
		Assert.Equal("Drop", button.buttonText.text);
		Assert.Equal(weapons.gunParent, gun.transform.parent);
		// While the gun is held, pressing pickup on a crate must not start carrying it.
		crate.pressedPickupButton();
		Assert.False(weapons.isCarryingObject());
		Press("Cancel");
		Assert.Null(gun.transform.parent);
		// With the gun dropped, the fire button drives the scanner and sets shooting. The gun is
		// then picked up again for firing.
		weapons.mobileButtonDown();
		Assert.True(weapons.shooting);
		weapons.mobileButtonUp();
		gun.SendMessage("doRaycastEvent", 2f);

		weapons.mobileButtonDown();
		Seconds(0.5f);
		// After 0.5 s there is exactly one shot, moving at speed 20. The held gun's own body has
		// zero velocity.
		Rigidbody fired = Assert.Single(Object.FindObjectsOfType<Rigidbody>(), r => r.gameObject.name == "Shot(Clone)");
		Assert.Equal(20f, fired.velocity.magnitude, 3);
		Assert.Equal(Vector3.zero, gun.GetComponent<Rigidbody>().velocity);
		Seconds(0.5f);
		// With health 2 and a shot every 0.5 s, the second shot breaks the gun. Its object is
		// destroyed and the pickup button is hidden.
		Assert.Equal(2, Array.FindAll(Object.FindObjectsOfType<Rigidbody>(), r => r.gameObject.name == "Shot(Clone)").Length);
		Assert.False(gun);
		Assert.False(button.buttonObject.activeSelf);

		var shield = Make<temporaryWeapon>(t =>
		{
			t.weaponType = temporaryWeapon.tempType.shield;
			t.health = 2;
			t.gameObject.AddComponent<Rigidbody>();
			t.gameObject.AddComponent<AudioSource>();
			var s = t.gameObject.AddComponent<temporaryShield>();
			s.shield = new GameObject("Plate").transform;
			s.shieldPieces = new temporaryShield.shieldPiece[0];
		});
		Frames(1);
		shield.pressedPickupButton();
		Assert.True(button.buttonObject.activeSelf);
		Assert.True(shield.GetComponent<AudioSource>().isPlaying);
		Seconds(1f);
		// After 1 s the test expects the opened plate to reach this local scale.
		Assert.Equal(new Vector3(0.28f, 0.23f, 0.2f), shield.GetComponent<temporaryShield>().shield.localScale);
		shield.SendMessage("gotHit", 1f);
		Assert.True(shield);
		// Each gotHit of 1 takes one point of the shield's health of 2. The second hit destroys it
		// by the next frame and hides the pickup button.
		shield.SendMessage("gotHit", 1f);
		Frames(1);
		Assert.False(shield);
		Assert.False(button.buttonObject.activeSelf);
		NoExceptions();
	}
}
