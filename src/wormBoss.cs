using UnityEngine;
using System.Collections;

/// <summary>
/// Boss cycle: pick a spot, emerge from start to end, attack, retreat underground, pick again.
/// Nothing moves until startBoss runs.
/// </summary>
public class wormBoss : MonoBehaviour {
	
	public GameObject rockParticle; // Animates the rock beneath the boss
	public GameObject spitProjectile; // The projectile for the worm's spit attack
	public GameObject bombProjectile; // The projectile for the worms bomb attack
	public Transform projectilePos; // The position projectiles spawn from
	public Animator targetAnimator;
	
	public AudioClip spitSound;
	public AudioClip bombSound;
	public AudioClip emergeSound;
	public AudioClip emergingSound;
	public AudioClip hurtSound;
	public AudioClip dieSound;
	public AudioClip retreatSound;
	public AudioClip dissolveSound;
	
	public GameObject bossBarPrefab;
	
	public GameObject pistolAmmo;
	public GameObject xeniteDrop;
	public GameObject[] activateOnDeath;
	public GameObject doorTrigger;
	
	private Transform targetStart; // The start of the new position in which the worm's going to be moving to
	private Transform targetEnd; // The end of the new position in which the worm's going to be moving to
	
	private float moveTime; // Time taken to move between the target's start and end
	
	private bool usingBottom; // If the boss is using a position at the bottom of the map
	private bool usingTop; // If the boss is using a position at the top of the map
	private bool canMove; // If the worm can move towards its new location
	private bool recoiling; // If the boss is retracting
	/// <summary>
	/// Starts false. The first emergence only bites and sets this true. Projectiles and ammo drops
	/// begin with the second emergence.
	/// </summary>
	private bool canAttack; // If the boss is freshly out of the ground (must do basic attack)
	
	public float health = 20f;
	
	private GameObject target; // Player
	private GameObject bossBar; // Boss bar in game
	
	public wormPosition[] bottomPositions; // Possible positions for the bottom of the map
	public wormPosition[] topPositions; // Possible positions for the top of the map
	
	public Transform headHinge; // The worm's head, needs to move to look towards player
	
	private bool died;
	private GameObject targetAmmo;
	
	[System.Serializable]
	public class wormPosition
	{
		public Transform start;
		public Transform end;
	}
	
	// Use this for initialization
	void Start () {
		// If no object is named "Player" yet, Update falls back to playerControls.player.
		target = GameObject.Find("Player");
	}
	
	// Start boss sequence (called by the cutscene)
	public void startBoss() {
		musicManager.manager.setBossMusicState(true);
		pickNewPosition();
	}
	
	// Update is called once per frame
	void Update () {
		if(!died) {
			if(!target) {
				target = playerControls.player;
			}
			
			// Lerp to new position if canMove is true
			if(canMove == true) {
				// moveTime grows 0.5 per second. Lerping from the current position eases in and
				// lands on the end once moveTime reaches 1 (2 s). The attack starts at 1.5, about
				// 3 s after emerging.
				moveTime += Time.deltaTime / 2;
				transform.position = Vector3.Lerp(transform.position, targetEnd.position, moveTime);
				
				// Once moving is complete do attack
				if(moveTime > 1.5f) {
					canMove = false;
					moveTime = 0;
					StartCoroutine(doAttack());
				}
			}
			
			// Lerp back down if recoiling is true (not lerping to new position this time)
			if(recoiling == true) {
				// Retreat reaches the start after 1 s. Recoil keeps this flag on for 3 s, so the
				// worm rests underground about 2 s before the next pick.
				moveTime += Time.deltaTime;
				
				transform.position = Vector3.Lerp(targetEnd.position, targetStart.position, moveTime);
			}
		}
		
		// Also runs after death. With a target it then does nothing; without one it re-centres the
		// head.
		turnHead();
	}
	
	/// <summary>
	/// Started from Update once the move ends. It always finishes by starting recoil, which leads
	/// back to pickNewPosition.
	/// </summary>
	IEnumerator doAttack() {
		
		// If it's the first attack, do the bite attack instead (does not attack otherwise)
		if(canAttack == true) {
			// Bottom spots spit at the player and top spots drop a bomb. pickNewPosition sets
			// exactly one of the two flags.
			if(usingBottom) {
				GetComponent<AudioSource>().PlayOneShot(spitSound); // Spit sound!
			
				targetAnimator.SetBool("biting", true); // Play opening animation
				yield return new WaitForSeconds(0.1f);
				targetAnimator.SetBool("biting", false);
				
				yield return new WaitForSeconds(0.3f);
				if(died) yield break;
				
				GameObject spitObj = (GameObject)Instantiate(spitProjectile, projectilePos.transform.position, Quaternion.Euler(0, 0, 0)); // Spawn projectile with normal settings
				Vector3 dir = (target.transform.position - projectilePos.position).normalized; // Find the target Vector from the position
				
				// The force is applied along a unit vector, so launch strength does not depend on
				// the player's distance.
				spitObj.GetComponent<Rigidbody>().AddForce(dir * 1800); // Force projectile in set direction
				spitObj.GetComponent<Rigidbody>().angularVelocity = (projectilePos.forward + projectilePos.up) * 15; // Spin it up a bit
			}
			// Bomb attack (Only used when shooting from top)
			if(usingTop) {
				GetComponent<AudioSource>().PlayOneShot(bombSound);
				targetAnimator.SetBool("spitting", true); // Play dive attack animation
				yield return new WaitForSeconds(0.1f);
				targetAnimator.SetBool("spitting", false);
				
				yield return new WaitForSeconds(0.7f);
				if(died) yield break;
				
				GameObject bombObj = (GameObject)Instantiate(bombProjectile, projectilePos.transform.position, Quaternion.Euler(0, 0, 0)); // Spawn projectile with normal settings						
				
				bombObj.GetComponent<Rigidbody>().AddForce(projectilePos.transform.forward * 900); // Projectile goes down with forward force
				bombObj.GetComponent<Rigidbody>().angularVelocity = (projectilePos.forward + projectilePos.up) * 15; // Spin it up a bit
			}
			// Drops ammo only while the saved laserQuantity is under 10 and the previous drop no
			// longer exists (a destroyed object tests false). At most one drop lies around at a
			// time.
			if(saveManager.GetInt("laserQuantity") < 10 && !targetAmmo) {
				GameObject ammoObj = (GameObject)Instantiate(pistolAmmo, projectilePos.transform.position, Quaternion.Euler(0, 0, 0));
				targetAmmo = ammoObj;
				
				ammoObj.GetComponent<Rigidbody>().AddForce(projectilePos.transform.forward * 900); // Projectile goes down with forward force	
			}
			
			yield return new WaitForSeconds(1.5f);
		} else {
			// First emergence after startBoss: later emergences will attack, but this one only
			// bites and waits 2.5 s before retreating.
			canAttack = true;
			GetComponent<AudioSource>().PlayOneShot(dieSound);
			targetAnimator.SetBool("biting", true); // Play opening animation
			yield return new WaitForSeconds(0.1f);
			targetAnimator.SetBool("biting", false);
			
			yield return new WaitForSeconds(2.4f);
		}
		
		StartCoroutine(recoil());
	}
	
	IEnumerator recoil() {
		targetAnimator.SetBool("recoiling", true);	
		yield return new WaitForSeconds(0.1f);	
		targetAnimator.SetBool("recoiling", false);	
		
		yield return new WaitForSeconds(0.4f);
		if(died) yield break;
		
		GetComponent<AudioSource>().PlayOneShot(retreatSound);
		recoiling = true;
		moveTime = 0;
		rockParticle.GetComponent<ParticleSystem>().Play();
		
		yield return new WaitForSeconds(0.5f);
		
		rockParticle.GetComponent<ParticleSystem>().Stop();
		
		yield return new WaitForSeconds(2.5f);
		
		recoiling = false;
		pickNewPosition();
	}
	
	// Chooses a new position and sets up to play animations and move
	void pickNewPosition() {
		if(died) return;
		// Pick direction (top or bottom of map)
		int picker = Random.Range(0, 2);
		// Before the first attack the worm always uses the top spot at index 2, so topPositions
		// needs at least three entries.
		if(canAttack == false) {
			picker = 1;
		}
		
		
		if(picker == 0) {
			// Get position from bottom of map
			int wormPick = Random.Range(0, bottomPositions.Length);
			targetStart = bottomPositions[wormPick].start;
			targetEnd = bottomPositions[wormPick].end;
			usingTop = false;
			usingBottom = true;
		} 
		if(picker == 1) {
			// Get position from top of map
			int wormPick = Random.Range(0, topPositions.Length);
			if(!canAttack) {
				wormPick = 2;
			}
			targetStart = topPositions[wormPick].start;
			targetEnd = topPositions[wormPick].end;
			usingBottom = false;
			usingTop = true;
		}
		
		// Set boss position to start
		Vector3 dir = (targetEnd.position - targetStart.position).normalized;
		Quaternion lookRot = Quaternion.LookRotation(dir);
		transform.position = targetStart.position;
		transform.rotation = lookRot;
		
		StartCoroutine(waitToMove());
	}
	
	IEnumerator waitToMove() {
		// Start particle
		rockParticle.transform.position = targetEnd.position;
		GetComponent<AudioSource>().PlayOneShot(emergingSound);
		rockParticle.GetComponent<ParticleSystem>().Play();
		
		yield return new WaitForSeconds(2f);
		if(died) yield break;
		
		GetComponent<AudioSource>().PlayOneShot(emergeSound);
		rockParticle.GetComponent<ParticleSystem>().Stop(); // Stop rock particle
		
		// Recoil leaves moveTime near 3. Without this reset the first Update would jump straight
		// to the end and attack at once.
		moveTime = 0;
		canMove = true; // Can move now

		MonoBehaviourSingleton<cameraManager>.Instance.doCameraShake(0.5f);
		
		targetAnimator.SetBool("emerging", true);
		yield return new WaitForSeconds(0.1f);
		targetAnimator.SetBool("emerging", false);
	}
	
	void turnHead() {
		if(target) {
			if(headHinge && !died) {
				
				// See if the distance is close.
				float distReal = Vector3.Distance(target.transform.position, transform.position);
				
				// Tracks the player only within 120 units. Farther away, the head eases back to
				// its rest rotation.
				if(distReal < 120) {
					// Get target location
					Vector3 dir = (target.transform.position - transform.position).normalized;
					// Quaternion that'll rotate fire to it
					Quaternion lookRot = Quaternion.LookRotation(dir);
				
					// Do the turn
					headHinge.rotation = Quaternion.Slerp(headHinge.rotation, lookRot, Time.fixedDeltaTime * 2.5f);
				} else {
					// Stop turning
					headHinge.localRotation = Quaternion.Lerp(headHinge.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 1.5f);
				}
				
				// Fix joint rotation
				float xRot = headHinge.localRotation.eulerAngles.x;
				float yRot = headHinge.localRotation.eulerAngles.y;
				
				// eulerAngles lie in 0..360, so values below 180 are turns one way and the rest
				// are turns the other way. Both are held within 60 degrees of rest, e.g. 75
				// becomes 60 and 290 becomes 300.
				if(xRot < 180) {
					xRot = Mathf.Clamp(xRot, -0.01f, 60);
				} else {
					xRot = Mathf.Clamp(xRot, 300, 360.01f);
				}
				
				if(yRot < 180) {
					yRot = Mathf.Clamp(yRot, -0.01f, 60);
				} else {
					yRot = Mathf.Clamp(yRot, 300, 360.01f);
				}
				
				// Roll is taken from the body's local rotation, not the hinge's.
				headHinge.localRotation = Quaternion.Euler(xRot, yRot, transform.localRotation.eulerAngles.z); 
			}
		} else if(headHinge) {
			headHinge.localRotation = Quaternion.Lerp(headHinge.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 1.5f); // Center it
		}
	}
	
	// Spawn an instance of the bossBarPrefab
	public void createBossBar() {
		GameObject bar = (GameObject)Instantiate(bossBarPrefab, Vector3.zero, Quaternion.Euler (0, 0, 0));
		bossBar = bar;
		// The current health is sent as the bar's total, so it must still be at its starting value
		// here.
		bossBar.BroadcastMessage("getTotalHealth", health, SendMessageOptions.DontRequireReceiver);
		bossBar.BroadcastMessage("getBossName", "Xenite Quarry Worm", SendMessageOptions.DontRequireReceiver);
	}
	
	public void gotHit(float amount) {
		if(!died) { // Cannot damage after death
			health -= amount; // Subtract damage from health
				
			health = Mathf.Clamp(health, 0, float.PositiveInfinity); // Clamp health at 0 (prevents negatives)
			// Needs createBossBar to have run first. It is the only place bossBar is set.
			bossBar.BroadcastMessage("updateHealth", health, SendMessageOptions.DontRequireReceiver); // Update health bar
			
			StartCoroutine(hurtAnimation()); // Play pain animation
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver); // Begin blink effect
			
			GetComponent<AudioSource>().PlayOneShot(hurtSound); // Play hurt sound
			
			// Health is clamped at 0, so this fires once. After that, died blocks further hits.
			if(health <= 0) { // doDeath
				doDeath();
			}
		}
	}
	
	public void explosionHit(float amount) {
		// Always deals 3 damage; the explosion's own amount is ignored.
		gotHit(3);
	}
	
	// Play hurt animation
	IEnumerator hurtAnimation() {
		targetAnimator.SetBool("hurt", true);
		yield return new WaitForSeconds(0.1f);
		targetAnimator.SetBool("hurt", false);
	}
	
	void doDeath() {
		GetComponent<AudioSource>().PlayOneShot(dieSound);
		musicManager.manager.setBossMusicState(false);
		died = true;
		
		// Start death animation sequence
		StartCoroutine(deathAnimation());	
	}
	
	// Blink repeatedly, drop the xenite, dissolve, then activate what follows the fight
	IEnumerator deathAnimation() {
		// Two rounds of five blinks 0.2 s apart: 10 blinks over 2 s before the drop.
		int counter = 0;
		while(counter < 2) {
			yield return new WaitForSeconds(0.2f);
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
										
			yield return new WaitForSeconds(0.2f);
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(0.2f);
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(0.2f);
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(0.2f);
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
			
			StartCoroutine(hurtAnimation()); // Play pain animation
			rockParticle.GetComponent<ParticleSystem>().Stop(); // Stop rock particle
			
			counter++;
		}
		
		xeniteDrop.SetActive(true);
		// Detached so it survives the Destroy of the boss below.
		xeniteDrop.transform.parent = null;
		
		Destroy(bossBar);
		BroadcastMessage("enemyDied", SendMessageOptions.DontRequireReceiver);
		
		// Dissolve
		GetComponent<AudioSource>().PlayOneShot(dissolveSound);
		
		yield return new WaitForSeconds(3);
		
		rockParticle.GetComponent<ParticleSystem>().Stop(); // Stop rock particle
		
		// Activate everything we need to activate
		if(activateOnDeath.Length > 0) {
			for(int i=0;i<activateOnDeath.Length;i++)
				activateOnDeath[i].SetActive(true);
		}
		
		doorTrigger.BroadcastMessage("callEvent", SendMessageOptions.DontRequireReceiver);
		
		// Destroy the boss
		Destroy(gameObject);
	}
}
