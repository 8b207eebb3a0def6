/*
 * Runs an asteroid-field level by emitting one object every spawnSpeed seconds until spawnTime
 * runs out, then ending the level. Asteroids come from a pool of 100 inactive instances built in
 * Start and reused in rotation, while health rings, loot barrels and quest items are freshly
 * instantiated from percentage rolls. Finishing makes the ship unhurtable, stops spawning,
 * optionally marks a story complete, then fades and loads loadToScene, unless the ship already
 * died.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

//this is the script that spawns the actual asteroids / rings / etc - will also hold info on how many asteroids are spawned for each level
public class asteroidSpawner : MonoBehaviour {

	public float spawnSpeed = 0.5f;
	public float spawnHeight = 10f;
	public float spawnWidth = 20f;

	public float spawnTime = 80f;

	public GameObject[] asteroids;
	public Transform asteroidParent;

	public string loadToScene = "starmap";

	public bool completeStory;
	public int completeStoryId;

	private float h;
	private float w;

	private float c;

	private Transform[] allAsteroids;
	private int step;

	public GameObject healthRing;
	public GameObject lootBarrel;

	public float healthRingChance = 2f;
	public float lootBarrelChance;

	public float questPickupChance = 3f;

	public questItem[] questItems;

	private int middleCount;

	private bool canSpawn = true;

	public asteroidShip playerShip;
	// Use this for initialization
	void Start () {
		h = spawnHeight/2;
		w = spawnWidth/2;

		resetMiddleCount();

		buildAsteroids();
	}

	private void buildAsteroids() {
		int amount = 100;

		allAsteroids = new Transform[amount];

		// step wraps at 100, so the oldest asteroid is reused even if it is still in flight.
		for(int i = 0; i < 100; i++) {
			GameObject newAsteroid = Instantiate(asteroids[Random.Range(0, asteroids.Length)], transform.position ,Quaternion.Euler(0f, 0f, 0f));

			allAsteroids[i] = newAsteroid.transform;

			allAsteroids[i].parent = asteroidParent;

			allAsteroids[i].gameObject.SetActive(false);
		}
	}

	void Update() {
		if(allAsteroids != null && canSpawn) {
			c += Time.deltaTime;

			if(c > spawnSpeed) {
				c = 0;
				spawnAsteroid();
			}

			spawnTime -= Time.deltaTime;

			if(spawnTime <= 0f) {
				//finishScene
				finishScene();
			}
		}
	}

	private void spawnAsteroid() {
		// A single roll from 0 to 100 is split into consecutive bands. With ring 2, barrel 0 and
		// quest 3, below 2 gives a ring, 2 to 5 a quest item and the rest asteroids; exact
		// boundary values fall through to an asteroid.
		float spawnRand = Random.Range(0f, 100f);

		if(healthRing) {
			if(spawnRand < healthRingChance) {
				spawnHealthRing();
				return;
			}
		}
		if(lootBarrel) {
			if(spawnRand > healthRingChance && spawnRand < healthRingChance + lootBarrelChance) {
				spawnLootBarrel();
				return;
			}
		}
		// If no listed mission is active, spawnQuestItem creates nothing and that tick spawns
		// nothing.
		if(questItems != null && questItems.Length > 0) {
			if(spawnRand > healthRingChance + lootBarrelChance && spawnRand < healthRingChance + lootBarrelChance + questPickupChance) {
				spawnQuestItem();
				return;
			}
		}
		// x is drawn from the height range and y from the width range, and they are swapped when
		// applied, so width drives horizontal offset.
		float x = Random.Range(-h, h);
		float y = Random.Range(-w, w);

		allAsteroids[step].gameObject.SetActive(true);

		// Every 12 to 23 asteroids (the integer Range excludes 24), one spawns exactly at the
		// spawner's centre instead of at a random offset.
		middleCount--;
		if(middleCount > 0) {
			allAsteroids[step].position = new Vector3(transform.position.x + y, transform.position.y + x, transform.position.z);
		} else {
			allAsteroids[step].position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			
			resetMiddleCount();
		}

		Rigidbody curRB = allAsteroids[step].GetComponent<Rigidbody>();
		// Forward velocity is drawn between −24 and 6, so most asteroids move toward negative z.
		curRB.velocity = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), Random.Range(6f, -24f));
		curRB.angularVelocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));

		step++;
		if(step >= allAsteroids.Length) {
			step = 0;
		}
	}

	private void spawnHealthRing() {
		float x = Random.Range(-h, h);
		float y = Random.Range(-w, w);

		// Pickups spawn within a third of the field's extent around the centre.
		GameObject newHealth = Instantiate(healthRing, new Vector3(transform.position.x + y/3, transform.position.y + x/3, transform.position.z), Quaternion.Euler(0f, 0f, 0f));

		Rigidbody curRB = newHealth.GetComponent<Rigidbody>();
		curRB.velocity = new Vector3(0f, 0f, Random.Range(3f, -12f));
	}

	private void spawnLootBarrel() {
		float x = Random.Range(-h, h);
		float y = Random.Range(-w, w);

		GameObject newBarrel = Instantiate(lootBarrel, new Vector3(transform.position.x + y/3, transform.position.y + x/3, transform.position.z), Quaternion.Euler(0f, 0f, 0f));

		Rigidbody curRB = newBarrel.GetComponent<Rigidbody>();
		curRB.velocity = new Vector3(0f, 0f, Random.Range(3f, -12f));
		curRB.angularVelocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
	}

	private void resetMiddleCount() {
		middleCount = Random.Range(12, 24);
	}

	private void finishScene() {
		// A dead ship leaves the level uncompleted; its own death coroutine changes scene.
		if(playerShip.died) {
			return;
		}
		playerShip.canHurt = false;

		canSpawn = false;

		if(completeStory) {
			storyManager.story.completedStory(completeStoryId);
		}
		StartCoroutine(delayLoadScene());
	}

	private IEnumerator delayLoadScene() {
		// There is a 2 second pause, then the fade, then 2 more seconds before loading.
		yield return new WaitForSeconds(2);

		if(faderManager.fader) {
			faderManager.fader.doFadeOut();
		}
		yield return new WaitForSeconds(2);

		SceneManager.LoadScene(loadToScene);
	}

	private void spawnQuestItem() {
		if(questItems != null && questItems.Length > 0) {
			// Only the first item whose mission is active spawns, once per call.
			for(int i = 0; i < questItems.Length; i++) {
				if(sideMissionManager.manager.isMissionActive(questItems[i].missionName)) {
					float x = Random.Range(-h, h);
					float y = Random.Range(-w, w);

					GameObject newItem = Instantiate(questItems[i].questObject, new Vector3(transform.position.x + y/3, transform.position.y + x/3, transform.position.z), Quaternion.Euler(0f, 0f, 0f));

					Rigidbody curRB = newItem.GetComponent<Rigidbody>();
					curRB.velocity = new Vector3(0f, 0f, Random.Range(3f, -12f));
					curRB.angularVelocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));

					return;
				}
			}
		}
	}

	[System.Serializable]
	public class questItem {
		public GameObject questObject;
		public string missionName;
	}
}
