/*
 * Runs one space combat encounter. Start stores the static instance, fades in, reads the saved
 * combat difficulty and spawns a wave. The ship type and count are fixed by difficulty below 6 and
 * otherwise come from the save and a random range; the wave is announced, then ships appear at
 * random spawn points and are linked with enemyTarget. Update checks four times a second whether
 * every spawned ship is gone, then the level finishes, the saved difficulty rises up to 6 and the
 * game fades to the planet approach scene. Enemy deaths can also pay random resource rewards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class shipSpawner : MonoBehaviour {

	public static shipSpawner spawner;

	public Transform enemyTarget;

	public Transform[] spawnPoints;

	public ship[] ships;

	public RenderTexture shipIcon;

	public AudioClip warningSound;
	public AudioClip rewardSound;

	public resourceRewards[] rewards;

	public bool specialCombat = false;

	[System.Serializable]
	public class ship {

		public string shipName;
		public GameObject shipObject;

		public AudioClip vo;

		public int minSpawn = 1;
		public int maxSpawn = 1;
	}

	[System.Serializable]
	public class resourceRewards {
		public string resourceName = "Xenite";
		public string resourcePref = "xeniteQuantity";
	}

	public artilleryRoom room;

	private bool doFade = false;

	private float alpha = 0;
	private float colorTime = 0;

	private Color targetColor;

	private GameObject[] enemyShips;

	private bool checkForShip = false;
	private float checkCounter = 0;

	private int curDifficulty = 0;

	public int debug = -1;


	private Color red = Color.red;
	private Color white = Color.white;

	// Use this for initialization
	void Start () {
		spawner = this;

		if ( faderManager.fader ) {
			faderManager.fader.alphaOneFadeIn ();
		}

		targetColor = white;

		curDifficulty = saveManager.GetInt ( "combatDifficulty" );

		StartCoroutine ( spawnShip () );
	}
	
	// Update is called once per frame
	void Update () {

		if ( doFade ) {
			// Alpha moves toward 1 or 0 at 2 per second and, after the clamp, reaches either end
			// in half a second.
			alpha += Time.deltaTime * 2;
		}else{
			alpha -= Time.deltaTime * 2;
		}

		// colorTime reaches 1 after 0.2 s, so targetColor switches between white and red five
		// times a second.
		colorTime += Time.deltaTime * 5;

		if ( colorTime >= 1 ) {

			if ( targetColor == white ) {
				targetColor = red;
			}else{
				targetColor = white;
			}

			colorTime = 0;
		}

		alpha = Mathf.Clamp ( alpha, 0, 1 );

		if ( checkForShip ) {


			checkCounter += Time.deltaTime;
			// Checks for destroyed ships every quarter second rather than every frame.
			if ( checkCounter > 0.25f ) {
				checkCounter = 0;

				checkShips ();
			}
		}
	}

	private IEnumerator spawnShip () {

		// The saved encounter type is used only when combat is not special and the difficulty is 6
		// or higher.
		int shipType = saveManager.GetInt ( "encounterType" );		

		if ( ! specialCombat ) {
			if ( curDifficulty < 6 ) {
				// Difficulties 0, 1, 2 and 4 use type 0, 3 uses type 1 and 5 uses type 2.
				if ( curDifficulty == 0 || curDifficulty == 1 ) {
					shipType = 0;
				}

				if ( curDifficulty == 2 ) {
					shipType = 0;
				}

				if ( curDifficulty == 3 ) {
					shipType = 1;
				}

				if ( curDifficulty == 4 ) {
					shipType = 0;
				}

				if ( curDifficulty == 5 ) {
					shipType = 2;
				}
			}
		} else {
			shipType = 0;
		}


		// shipType must index into ships, so difficulty 5 needs at least three entries.
		StartCoroutine ( showWarning ( ships[shipType].shipName ) );

		yield return new WaitForSeconds ( 2 );

		// Integer Random.Range excludes the upper bound, so the +1 makes maxSpawn inclusive; a min
		// of 1 and a max of 3 give 1, 2 or 3.
		int shipCount = Random.Range ( ships[shipType].minSpawn, ships[shipType].maxSpawn+1 );

		// Fixed counts by difficulty: 0, 1, 3 and 5 spawn one ship, 2 spawns two and 4 spawns
		// three.
		if ( ! specialCombat && curDifficulty < 6 ) {
			if ( curDifficulty == 0 || curDifficulty == 1 ) {
				shipCount = 1;
			}

			if ( curDifficulty == 2 ) {
				shipCount = 2;
			}

			if ( curDifficulty == 3 ) {
				shipCount = 1;
			}

			if ( curDifficulty == 4 ) {
				shipCount = 3;
			}

			if ( curDifficulty == 5 ) {
				shipCount = 1;
			}
		}

		for ( int i = 0; i < shipCount; i++ ) {

			// Each ship picks its spawn point on its own, so two ships can share one.
			GameObject theShip = Instantiate ( ships[shipType].shipObject, spawnPoints[ Random.Range ( 0, spawnPoints.Length ) ].position, Quaternion.Euler ( 0, 0, 0 ) ) as GameObject;

			// The array grows by one on each pass by copying the old entries, so after the loop it
			// holds every ship in spawn order.
			GameObject[] temp = enemyShips;
			enemyShips = new GameObject[i+1];

			if ( temp != null ) {
				for ( int j=0; j<temp.Length; j++ ) {
					enemyShips[j] = temp[j];
				}
			}

			enemyShips[ enemyShips.Length - 1 ] = theShip;

			// Destroyers send their own transform to the artillery room; other ships and
			// enemyTarget are told about each other both ways.
			if ( ships[shipType].shipName == "Destroyer" ) {
				theShip.BroadcastMessage ( "sendPlayerTarget", SendMessageOptions.DontRequireReceiver );
			}else{
				enemyTarget.SendMessage ( "getTarget", theShip.transform );

				theShip.BroadcastMessage ( "getTarget", enemyTarget );
			}

			// Polling starts only once a ship exists, so checkShips never sees an empty wave.
			checkForShip = true;
		}
	}

	private IEnumerator showWarning ( string shipName ) {
		string warning = "Hostile " + shipName + " approaching!";

		yield return new WaitForSeconds ( 0.5f );

		if ( npcDialogue.dialogue != null ) {
			npcDialogue.dialogue.showDialogue ( shipIcon, "meow.2", warning, 4, null );
		}

		int num = 0;

		// The last matching name wins, and a name that matches nothing falls back to index 0.
		for ( int i=0; i<ships.Length; i++ ) {
			if ( ships[i].shipName == shipName ) {
				num = i;
			}
		}

		StartCoroutine ( doVO ( num ) );
	}

	private IEnumerator doVO ( int num ) {
		yield return new WaitForSeconds ( 0.3f );

		GetComponent<AudioSource> ().PlayOneShot ( ships[num].vo );
	}

	private IEnumerator showDefeatDialogue () {
		string warning = "Hostile ship defeated. No more threats detected.";

		yield return new WaitForSeconds ( 1.5f );

		if ( npcDialogue.dialogue != null ) {
			npcDialogue.dialogue.showDialogue ( shipIcon, "meow.2", warning, 4, warningSound );
		}

		// Difficulty rises once per victory and stops at 6, where the encounter type and count
		// come from the save and the random range.
		if ( curDifficulty < 6 ) {
			curDifficulty++;
			saveManager.SetInt ( "combatDifficulty", curDifficulty );
		}

		StartCoroutine ( fadeToApproachScene () );
	}

	public IEnumerator showFleeDialogue () {
		string warning = "You were able to flee successfully.";
		
		yield return new WaitForSeconds ( 1.5f );
		
		if ( npcDialogue.dialogue != null ) {
			npcDialogue.dialogue.showDialogue ( shipIcon, "meow.2", warning, 4, warningSound );
		}
		
		StartCoroutine ( fadeToApproachScene () );
	}

	/// <summary>
	/// Waits 3 s, fades out and closes the dialogue, then loads after 1.1 s; after a victory the
	/// scene changes about 5.6 s after the defeat dialogue starts.
	/// </summary>
	private IEnumerator fadeToApproachScene () {
		yield return new WaitForSeconds ( 3 );

		if ( faderManager.fader ) {
			faderManager.fader.doFadeOut ();
		}
		if ( npcDialogue.dialogue != null ) {
			npcDialogue.dialogue.closeDialogue ();
		}

		yield return new WaitForSeconds ( 1.1f );

		SceneManager.LoadScene ( "planetApproach" );
	}

	private void checkShips () {
		bool doWarning = true;

		// Any live entry keeps the fight going; destroyed Unity objects compare equal to null, so
		// killed ships stop counting.
		for ( int i=0; i<enemyShips.Length; i++ ) {
			if ( enemyShips[i] != null ) {
				doWarning = false;
			}
		}

		if ( doWarning ) {

			checkForShip = false;

			if ( room ) {
				room.finishedLevel ();
			}

			StartCoroutine ( showDefeatDialogue () );
		}
	}

	public void stopShooting () {
		for ( int i=0; i<enemyShips.Length; i++ ) {
			if ( enemyShips[i] != null ) {
				enemyShips[i].BroadcastMessage ( "forceStopShooting", SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	public void doDeathReward ( int multiplier ) {

		// A one-in-three chance of any reward on each death.
		int desRoll = Random.Range ( 0, 3 );

		if ( desRoll == 0 ) {
			
			int resourceNum = Random.Range ( 0, rewards.Length );
			
			// Integer Random.Range gives 10 to 19, times the multiplier; Chunks then multiply by
			// 5, so a roll of 12 at multiplier 2 pays 120 Chunks.
			int rewardAmount = Random.Range ( 10, 20 ) * multiplier;
			
			if ( rewards[resourceNum].resourceName == "Chunks" ) {

				rewardAmount *= 5;

				chunksManager.chunks += rewardAmount;
				
				notificationManager.notify.showNotification ( "+" + rewardAmount + " Chunks", 1.5f, null, true );

				GetComponent<AudioSource> ().PlayOneShot ( rewardSound );
				
			}else{

				resourcesPage.resource.addResource ( rewards[resourceNum].resourceName, rewardAmount );

				notificationManager.notify.showNotification ( "+" + rewardAmount + " " +  rewards[resourceNum].resourceName, 1.5f, null, true );

				GetComponent<AudioSource> ().PlayOneShot ( rewardSound );
			}
		}

	}
}
