/*
 * Runs a turret that faces the artillery room every frame and fires in bursts. After an optional
 * start delay, it shoots every firerate seconds until maxBullets shots have been fired, then idles
 * for idleTime before the next burst. Each shot aims at the room with random spread and raycasts
 * to give the bullet a destination. A starting health of zero makes the turret unkillable;
 * otherwise damage destroys it with an explosion. Like enemyShip, it reports itself when near the
 * centre of the screen.
 */
using UnityEngine;
using System.Collections;

public class gunGimbal : MonoBehaviour {

	public Transform bulletPos;
	public GameObject bullet;
	public AudioClip bulletSound;

	public float accuracy = 1.5f;

	public float firerate = 0.2f;

	public int maxBullets = 10;
	public float idleTime = 6;

	public float health = 0;
	public GameObject explosion;

	public float startCounter = 4;

	private float shotCounter = 0;
	private bool canShoot = false;
	private int bulletCount = 0;

	private Renderer renderer;


	private bool started = false;

	private bool shootingStopped = false;

	private bool canHealth = true;

	// Use this for initialization
	void Start () {
		renderer = GetComponent<Renderer> ();

		// A health of 0 set in the inspector means gotHit only logs and never destroys the turret.
		if ( health == 0 ) {
			canHealth = false;
		}

		// The random offset staggers turrets. With idleTime 6, a turret that starts at once begins
		// between -3 and 3, so its first burst comes 3 to 9 seconds in. doStart overwrites this
		// offset when there is a start delay.
		shotCounter += Random.Range ( -idleTime / 2, idleTime / 2 );

		if ( startCounter > 0 ) {
			StartCoroutine ( doStart () );
		}else{
			started = true;
		}

	}

	private IEnumerator doStart () {
		yield return new WaitForSeconds ( startCounter );
		started = true;
		canShoot = true;
		// Setting the counter to firerate makes the first shot come on the next frame after the
		// start delay.
		shotCounter = firerate;
	}
	
	// Update is called once per frame
	void Update () {

		if ( this != null && artilleryRoom.room != null && artilleryRoom.room.transform != null ) {

			transform.LookAt ( artilleryRoom.room.transform.position );


			if ( started ) {
				shotCounter += Time.deltaTime;

				if ( canShoot ) {

					if ( shotCounter > firerate ) {

						if ( ! shootingStopped ) {
							shootBullet ();
						}
						shotCounter = 0;
					}

				} else {
					// The counter was reset at the last shot, so the idle gap runs idleTime
					// seconds from that shot.
					if ( shotCounter > idleTime ) {
					
						canShoot = true;

						bulletCount = 0;
					
					}
				}
			}


			// Uses the same middle-fifth screen test as enemyShip.
			Vector2 screenPos = combatCamera.combatCam.WorldToScreenPoint ( transform.position ); 
			
			if ( renderer.isVisible
				&& screenPos.x < ( Screen.width / 5 ) * 3 && screenPos.x > ( Screen.width / 5 ) * 2
				&& screenPos.y < ( Screen.height / 5 ) * 3 && screenPos.y > ( Screen.height / 5 ) * 2 
				){
				artilleryRoom.room.GetComponent<artilleryRoom>().getTargetingTarget ( transform );
			}
		}
	}

	private void shootBullet () {

		Vector3 accuracyMod = new Vector3 ( Random.Range ( -accuracy, accuracy ), Random.Range ( -accuracy, accuracy ), Random.Range ( -accuracy, accuracy ) );

		Vector3 endPos;
		Vector3 startPos;
		Quaternion startRot;

		if ( bulletPos ) {
			startPos = bulletPos.transform.position;
			startRot = bulletPos.transform.rotation;

			// A unit direction times 100 plus up to ±1.5 per axis tilts the aim by under a degree.
			// The result is later used as a ray direction, not as a point.
			endPos = ( artilleryRoom.room.transform.position - bulletPos.transform.position ).normalized * 100 + accuracyMod;
		}else{
			startPos = transform.position;
			startRot = transform.rotation;

			endPos = ( artilleryRoom.room.transform.position - transform.position ).normalized * 100 + accuracyMod;
		}

		RaycastHit hit;

		Vector3 newPos = endPos;

		GameObject newBullet = Instantiate ( bullet, startPos, startRot ) as GameObject;
		
		if ( Physics.Raycast ( startPos, endPos, out hit ) ) {
			// Only a hit tagged Player plays the sound and sets a destination; a hit on anything
			// else leaves the bullet without setDestination.
			if ( hit.collider.tag == "Player" ) {

				playSound ( bulletSound );

				if ( hit.distance < 5000 ) {
					newPos = hit.point;
				
					bulletManager theBullet = newBullet.GetComponent<bulletManager> ();
				
					if ( theBullet ) {
						theBullet.setDestination ( newPos, hit.transform.gameObject );
					}
				} else {
					newPos = hit.point;

					newBullet.GetComponent<bulletManager> ().cancelParticle ();
					newBullet.GetComponent<bulletManager> ().setDestination ( newPos, null );
				
				}
			}
		
		} else {
			playSound ( bulletSound );			
			newBullet.GetComponent<bulletManager>().setDestination ( newPos, null );
		}

		
		bulletCount ++;

		// At the defaults of 10 bullets and 0.2 s, a burst lasts about 2 seconds.
		if ( bulletCount >= maxBullets ) {
			canShoot = false;
		}
	}

	public void stopShooting () {
		if ( canShoot ) {
			int num = Random.Range ( 0, 2 );

			if ( num == 0 ) {
				// A half chance to add a shot to the count, which ends the current burst one shot
				// sooner.
				bulletCount ++;
			}
		}
	}

	private void playSound ( AudioClip sound ) {
		GetComponent<AudioSource> ().PlayOneShot ( sound );
	}

	public void gotHit ( float amount ) {

		Debug.Log ( transform.name + " should have been hit." );

		if ( canHealth ) {
			health -= amount;
			
			if ( health <= 0 ) {
				doDestroy ();
			}
		}

	}

	public void explosionHit ( float amount ) {
		gotHit ( amount );
	}

	/// <summary>
	/// The explosion is spawned upright, whatever the turret's rotation.
	/// </summary>
	private void doDestroy () {

		if ( explosion ) {
			Instantiate ( explosion, transform.position, Quaternion.Euler ( 0, 0, 0 ) );
		}

		Destroy ( gameObject );
	}

	public void forceStopShooting () {
		shootingStopped = true;
	}
}
