/*
 * Runs the starmap encounters. Each setup method marks an encounter active and shows a dialogue
 * line. After a one-second coroutine delay it reveals buttons whose choose methods end in a
 * starmap scene fade. Hostile setup draws a resource and an amount; the bargain path checks that
 * amount against the saved quantity and subtracts it, while fleeing rolls for hull damage. Trade
 * and abandoned encounters share the same yes and no buttons, and the useForAbandon flag decides
 * where a yes leads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;

public class hostileManager : MonoBehaviourSingleton<hostileManager> {

	public static hostileManager manager {
		get{
			return MonoBehaviourSingleton<hostileManager>.Instance;
		}
	}

	[Serializable]
	public class bargainResource {
		public string resourceName;
		public string quantityPref;
	}

	public RenderTexture catIcon;
	public AudioClip dialogueSound;

	/// <summary>
	/// Pool the hostile demand is drawn from; quantityPref is the save key holding the player's
	/// amount of that resource.
	/// </summary>
	public bargainResource[] resources;

	public GameObject retreatButton;
	public GameObject bargainButton;
	public GameObject attackButton;

	public GameObject bargainYesButton;
	public GameObject bargainNoButton;

	public GameObject tradeYesButton;
	public GameObject tradeNoButton;

	public Text abandonNo;
	public Text abandonYes;

	public traderUI trade;

	/// <summary>
	/// Index into resources and the demanded amount, both set by doHostileSetup and read by the
	/// bargain steps.
	/// </summary>
	private int randResource;
	private int resQuantity;

	private bool showTradeShip;

	public starmapManager starmap;

	public Text bargainNoText;

	internal bool encounterActive;

	/// <summary>
	/// Set by openBargainMenu and read by bargainMenuState to hide the yes button and change the no
	/// label when the player can't pay.
	/// </summary>
	private bool canBargain = true;

	public Transform explosionPos;
	public GameObject explosionParticle;

	public Transform tradeShip;

	/// <summary>
	/// Set by doAbandonedSetup so that choseTradeYes explores the vessel instead of opening trade.
	/// </summary>
	private bool useForAbandon;

	private int randHostileType;

	public starmapEnemyShips enemyShips;

	// Use this for initialization
	void Start () {
		// Chosen once when the component starts, saved under encounterType and passed to the enemy
		// ship display on each hostile setup; the integer Range excludes 3, so values run 0 to 2.
		randHostileType = UnityEngine.Random.Range (0, 3);
		saveManager.SetInt ("encounterType", randHostileType);
	}
	
	// Update is called once per frame
	void Update () {
		if(showTradeShip){
			// Each frame moves a fraction (about 2 × deltaTime) of the remaining distance, so the
			// ship eases in and slows as it nears the target.
			tradeShip.localPosition = Vector3.Lerp (tradeShip.localPosition, new Vector3(6f, -2.5f, 32f), Time.deltaTime * 2f);
		}
	}

	public void doHostileSetup(){
		encounterActive = true;
		randResource = UnityEngine.Random.Range (0, resources.Length);
		// Integer Range excludes the upper bound, so the demand is 5 to 24.
		resQuantity = UnityEngine.Random.Range (5, 25);
		enemyShips.startEnemyShip (randHostileType);
		openMenu ();
	}

	public void doTradeSetup(){
		encounterActive = true;
		openTradeMenu ();
		showTradeShip = true;
		tradeShip.gameObject.SetActive (true);
	}

	public void doAbandonedSetup(){
		useForAbandon = true;
		encounterActive = true;
		openAbandonMenu ();
	}

	public void doAsteroidFieldSetup(){
		encounterActive = true;

		npcDialogue.dialogue.showDialogue (catIcon, "meow.2", "We are entering an asteroid field. We'll need to navigate our way out.", 3f, dialogueSound);
		StartCoroutine (startAsteroidField ());
	}

	public void openMenu(){
		
		if (npcDialogue.dialogue) {
			npcDialogue.dialogue.showClosableDialogue (catIcon, "meow.2", "Found a hostile ship incoming. What do you want to do?", dialogueSound, false);
			// The coroutine waits one second so the buttons appear after the dialogue line.
			StartCoroutine (setupHostileMenu ());
		} else {
			Debug.LogError ("NPC Dialogue not available!");
		}
	}

	public void openTradeMenu(){
		if(npcDialogue.dialogue){
			npcDialogue.dialogue.showClosableDialogue (catIcon, "meow.2", "A trading ship approaches. Would you like to trade?", dialogueSound, false);
			StartCoroutine (setupTradeMenu ());
		}
	}

	public void openAbandonMenu(){
		if(npcDialogue.dialogue){
			npcDialogue.dialogue.showClosableDialogue (catIcon, "meow.2", "You encounter an abandoned Vessel. Would you like to explore it?", dialogueSound, false);
			StartCoroutine (setupAbandonMenu ());
		}
	}

	private IEnumerator setupHostileMenu(){
		yield return new WaitForSeconds (1f);
		hostileMenuState (true);
	}

	private IEnumerator setupTradeMenu(){
		yield return new WaitForSeconds (1f);
		tradeMenuState (true);
	}

	private IEnumerator setupAbandonMenu(){
		yield return new WaitForSeconds (1f);
		abandonMenuState (true);
	}

	private void closeAllHostileButtons(){
		hostileMenuState (false);
		bargainMenuState (false);
	}

	private void tradeMenuState(bool state){
		
		tradeYesButton.SetActive (state);
		tradeNoButton.SetActive (state);
	}

	private void hostileMenuState(bool state){
		retreatButton.SetActive (state);
		bargainButton.SetActive (state);
		attackButton.SetActive (state);
	}

	/// <summary>
	/// Abandoned vessels reuse the trade yes and no buttons, relabelled here.
	/// </summary>
	private void abandonMenuState(bool state){
		abandonNo.text = "No thanks";
		abandonYes.text = "Let's go!";
		tradeYesButton.SetActive (state);
		tradeNoButton.SetActive (state);
	}

	/// <summary>
	/// When the player can't pay, the yes button stays hidden even for state true, and the no
	/// button reads as an acknowledgement.
	/// </summary>
	private void bargainMenuState(bool state){

		if (canBargain) {
			bargainNoText.text = "No thanks.";
			bargainYesButton.SetActive (state);
		} else {
			bargainNoText.text = "Okay.";
			bargainYesButton.SetActive (false);
		}
		bargainNoButton.SetActive (state);
	}

	public void choseTradeNo(){
		
		StartCoroutine (doTradeLeave ());
	}

	public void choseTradeYes(){
		npcDialogue.dialogue.closeDialogue ();
		if (useForAbandon) {
			abandonMenuState (false);
			StartCoroutine (doAbandonExplore ());
		} else {
			tradeMenuState (false);
			StartCoroutine (startTrading ());
		}
	}

	public void choseFight(){
		StartCoroutine (starmap.fadeToCombatScene ());

		npcDialogue.dialogue.closeDialogue ();
		closeAllHostileButtons ();
	}

	public void choseBargain(){
		StartCoroutine (openBargainMenu ());
	}

	private IEnumerator doAbandonExplore(){
		yield return new WaitForSeconds (1f);
		StartCoroutine (starmap.fadeToAbandonScene ());
	}

	private IEnumerator doTradeLeave(){
		npcDialogue.dialogue.closeDialogue ();
		tradeMenuState (false);
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (starmap.fadeToPlanetScene ());
	}

	private IEnumerator openBargainMenu(){
		hostileMenuState (false);

		npcDialogue.dialogue.closeDialogue ();

		yield return new WaitForSeconds (0.75f);

		// With 30 stored and 12 demanded, getPref >= resQuantity allows the bargain; with 10
		// stored it doesn't, and only the no button appears.
		int getPref = saveManager.GetInt (resources [randResource].quantityPref);

		if (getPref >= resQuantity) {
			//trade w/ quantity
			canBargain = true;
			npcDialogue.dialogue.showClosableDialogue (catIcon, "meow.2", "They want " + resQuantity + " " + resources [randResource].resourceName + ". Trade for your safety?", dialogueSound, false);
		} else {
			canBargain = false;
			npcDialogue.dialogue.showClosableDialogue (catIcon, "meow.2", "They asked for " + resQuantity + " " + resources [randResource].resourceName + ". You don't have enough to bargain.", dialogueSound, false);
		}

		yield return new WaitForSeconds (0.75f);

		bargainMenuState (true);
	}

	public void choseYesBargain(){
		
		StartCoroutine (doBargain ());
	}

	private IEnumerator doBargain(){
		npcDialogue.dialogue.closeDialogue ();

		closeAllHostileButtons ();

		notificationManager.notify.showNotification ("-" + resQuantity + " " + resources [randResource].resourceName, 2f, null, false);
		// Writes back the saved amount less the demand; openBargainMenu offers this only when the
		// amount was at least the demand.
		saveManager.SetInt (resources [randResource].quantityPref, saveManager.GetInt(resources [randResource].quantityPref) - resQuantity);


		yield return new WaitForSeconds (2f);
		StartCoroutine (starmap.fadeToPlanetScene ());
	}

	public void choseFlee(){
		
		StartCoroutine (doFlee ());
	}

	private IEnumerator doFlee(){
		// Float Range, so damage lies between 1 and 3.6; it is applied only on the damaging
		// outcome.
		float damage = UnityEngine.Random.Range (1f, 3.6f);
		bool isDead = false;

		npcDialogue.dialogue.closeDialogue ();

		closeAllHostileButtons ();

		starmap.doVisualMove (2f);

		yield return new WaitForSeconds (2f);

		// Integer Range excludes 2, giving an even split between leaving unharmed and taking
		// damage.
		int randOutcome = UnityEngine.Random.Range (0, 2);

		if (randOutcome == 0) {
			npcDialogue.dialogue.showDialogue (catIcon, "meow.2", "You were able to leave unharmed.", 3f, dialogueSound);
		} else {
			// Each hullDefense point cuts damage by 7.5%: damage 2 with defense 4 gives 2 - 0.3 ×
			// 2 = 1.4 off the hull.
			float lerpCalc = shipManager.hullHealth - (damage - (saveManager.GetInt ("hullDefense") * 0.075f) * (damage));
			// A result of zero or below sets the hull to zero and leads to the death scene after
			// the wait.
			if (lerpCalc > 0f) {
			
				shipManager.hullHealth = lerpCalc;
				npcDialogue.dialogue.showDialogue (catIcon, "meow.2", "You fled, but took some hull damage.", 3f, dialogueSound);
				isDead = false;
				StartCoroutine (doExplosions(5));
			} else {
				shipManager.hullHealth = 0f;
				npcDialogue.dialogue.showDialogue (catIcon, "meow.2", "Critical damage taken. Your hull has been destroyed.", 3f, dialogueSound);
				isDead = true;
				StartCoroutine (doExplosions (10));
			}
		}



		// Lets the three-second dialogue and the explosions (5 or 10, spaced 0.25 s apart) play
		// before the scene fade.
		yield return new WaitForSeconds (3f);

		npcDialogue.dialogue.closeDialogue ();

		if (!isDead) {
			StartCoroutine (starmap.fadeToPlanetScene ());
		} else {
			StartCoroutine (starmap.fadeToDeathScene ());
		}
	}

	private IEnumerator startAsteroidField(){
		yield return new WaitForSeconds (2.5f);
		StartCoroutine (starmap.fadeToAsteroidScene ());
	}

	/// <summary>
	/// Spawns amount particles 0.25 s apart, each offset up to one unit in x and y from
	/// explosionPos.
	/// </summary>
	public IEnumerator doExplosions(int amount){
		yield return new WaitForEndOfFrame ();

		for (int i = 0; i < amount; i++) {
			Instantiate (explosionParticle, explosionPos.position + new Vector3 (UnityEngine.Random.Range (-1f, 1f), UnityEngine.Random.Range (-1f, 1f), 0f), Quaternion.Euler(0f, 0f, 0f));
			yield return new WaitForSeconds (0.25f);
		}
	}

	public void choseNoBargain(){
		
		StartCoroutine (backToMenu ());
	}

	/// <summary>
	/// Declining the bargain returns to the hostile choices rather than ending the encounter.
	/// </summary>
	private IEnumerator backToMenu(){
		
		npcDialogue.dialogue.closeDialogue ();
		bargainMenuState (false);

		yield return new WaitForSeconds (0.75f);

		openMenu ();
	}

	private IEnumerator startTrading(){
		yield return new WaitForSeconds (2f);
		trade.openChooseMenu ();
	}
}
