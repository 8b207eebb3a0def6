/*
 * Flies an enemy ship in repeated passes at a target. It steers toward the target, fires only on
 * passes after the first, and when close it breaks away along one of four random diagonals, then
 * flies straight until it is far enough away to turn back. Movement goes through a
 * CharacterController along the ship's negative forward axis, so the model's forward points away
 * from its heading. The target comes from staticTarget or from a getTarget message, which also
 * places the ship and scales its speed at random. While near the centre of the combat camera's
 * view, the ship reports itself to the target's artilleryRoom.
 */
using UnityEngine;
using System.Collections;

public class enemyShip : MonoBehaviour {

	public Transform bulletPos;
	public GameObject bullet;

	public AudioClip bulletSound;

	public float speed = 6f;

	public float turnSpeed = 1f;

	public float shootSpeed = .2f;

	public Renderer renderer;

	public Transform staticTarget;

	public bool shootBullets = true;

	public bool doFlight = true;

	private Transform target;

	private CharacterController controller;

	private Vector3 randTurn;
	private int randDir;

	private bool flyTowardsTarget = true;

	private Quaternion lookRot;
	private float bankAngle;

	private bool canShoot;
	private float shotCounter;

	private bool didFirstPass;

	private bool shootingStopped;

	private bool turn = true;

	private bool canCheck = true;


	// Use this for initialization
	void Start () {
	
		if ( staticTarget ) {
			target = staticTarget;
		}

		controller = GetComponent<CharacterController> ();
	}
	
	// Update is called once per frame
	void Update () {

		if ( target && doFlight ) {

			if ( flyTowardsTarget ) {
				rotateToTarget( target.position );
				Debug.DrawRay ( transform.position, -transform.forward * 6, Color.green );

				float dist = Vector3.Distance ( transform.position, target.transform.position );

				// Inside 2.5 × speed (15 units at the default of 6), the first approach only sets
				// didFirstPass and later approaches enable shooting. canCheck limits this to once
				// per approach.
				if ( canCheck && dist < speed * 2.5f ) {
					
					if ( didFirstPass ) {
						canShoot = true;
						canCheck = false;
					}else{
						didFirstPass = true;
						canCheck = false;
					}

				}

				// Inside one speed's distance (6 units by default), shooting stops, the check is
				// rearmed and a breakaway starts. This leaves the attack branch, so it fires once
				// per pass.
				if ( dist < speed ) {
					canShoot = false;
					canCheck = true;
					StartCoroutine ( flyBy () );
				}

			}else{

				if ( turn ) {

					// Each direction is recomputed every frame from the current axes, so the ship
					// keeps curving the same way until flyBy clears turn.
					if ( randDir == 0 ) {
						randTurn = transform.forward + transform.up;
					}

					if ( randDir == 1 ) {
						randTurn = transform.forward - transform.up;
					}

					if ( randDir == 2 ) {
						randTurn = transform.forward + transform.right;
					}

					if ( randDir == 3 ) {
						randTurn = transform.forward - transform.right;
					}

					// rotateToTarget points forward away from the point it is given, so passing
					// position minus randTurn points forward along randTurn.
					rotateToTarget( transform.position - randTurn );
					Debug.DrawRay ( transform.position, -randTurn * 6, Color.green );
				}else{
					Debug.DrawRay ( transform.position, -transform.forward * 6, Color.green );
				}

				float dist = Vector3.Distance ( transform.position, target.transform.position );

				// Turns back to attack once farther than 5 × speed, which is 30 units by default.
				if ( dist > speed * 5 ) {
					flyTowardsTarget = true;
				}
			}

			flyForward ();

			if ( shootBullets ) {


				// The counter keeps rising while shooting is not allowed, so the first shot after
				// canShoot is set comes on the next frame.
				shotCounter += Time.deltaTime;
				if ( canShoot && shotCounter > shootSpeed ) {

					// After forceStopShooting no bullets are fired, but the counter still resets
					// on the same schedule.
					if ( !shootingStopped ) {
						shootBullet ();
					}
					
					shotCounter = 0;
				}
			}

			if ( combatCamera.combatCam ) {
				
				Vector2 screenPos = combatCamera.combatCam.WorldToScreenPoint ( transform.position ); 

				// Tests the middle fifth of the screen on each axis; the divisions are integer, so
				// a width of 1920 gives x between 768 and 1152.
				if ( renderer.isVisible
					&& screenPos.x < ( Screen.width / 5 ) * 3 && screenPos.x > ( Screen.width / 5 ) * 2
				   	&& screenPos.y < ( Screen.height / 5 ) * 3 && screenPos.y > ( Screen.height / 5 ) * 2 
				   ){
					target.GetComponent<artilleryRoom>().getTargetingTarget ( transform );
				}
			}
		}
	
	}

	private void rotateToTarget ( Vector3 rt ) {
		Vector3 selfPos = transform.position;
		Vector3 dir = ( selfPos - rt ).normalized;

		Quaternion prevLook = lookRot;

		if ( dir != Vector3.zero){
			lookRot = Quaternion.LookRotation(dir);
		}

		// The change in yaw this frame, in degrees, times 35 becomes the roll that bankAngle eases
		// toward.
		Vector3 lookDir = ( lookRot.eulerAngles - prevLook.eulerAngles );

		float theBank = lookDir.y;
		bankAngle = Mathf.Lerp ( bankAngle, theBank * 35, Time.deltaTime * 1.5f );

		// The Slerp factor uses fixedDeltaTime × turnSpeed, so the share of the turn made on each
		// Update call does not depend on frame time.
		transform.rotation = Quaternion.Slerp(transform.rotation,  Quaternion.Euler ( lookRot.eulerAngles.x, lookRot.eulerAngles.y, bankAngle ), Time.fixedDeltaTime * turnSpeed );
	}

	private void flyForward () {
		controller.Move ( -transform.forward * speed * Time.deltaTime );
	}

	private IEnumerator flyBy () {
		flyTowardsTarget = false;

		setRandomTurn ();
		turn = true;

		// The breakaway turn lasts a third of 1/turnSpeed seconds, about 0.33 s at a turnSpeed of
		// 1.
		yield return new WaitForSeconds ( ( 1 / turnSpeed ) / ( 3 ) );

		turn = false;
	}

	private void setRandomTurn () {

		randDir = Random.Range ( 0, 4 );
	}

	public void stopShooting () {
		if ( canShoot ) {
			// Only while shooting, there is a one-in-four chance that the ship stops firing and
			// breaks away.
			int num = Random.Range ( 0, 4 );

			if ( num == 0 ) {
				canShoot = false;
				StartCoroutine ( flyBy () );
			}
		}
	}

	private void shootBullet () {
		RaycastHit hit;

		// This direction, scaled by 1000, becomes the destination when the ray along the ship's
		// heading hits nothing.
		Vector3 newPos = bulletPos.forward * 1000;

		GameObject newBullet = Instantiate ( bullet, bulletPos.position, bulletPos.rotation ) as GameObject;

		if (Physics.Raycast ( bulletPos.transform.position, -transform.forward, out hit) ) {

			// Hits within 5000 units get the hit object as their target. A farther hit has its
			// particle cancelled and gets no target.
			if ( hit.distance < 5000 ) {
				newPos = hit.point;

				bulletManager theBullet = newBullet.GetComponent<bulletManager> ();

				if ( theBullet ) {
					theBullet.setDestination ( newPos, hit.transform.gameObject );
				}
			} else {
				newPos = hit.point;

				newBullet.GetComponent<bulletManager>().cancelParticle ();
				newBullet.GetComponent<bulletManager>().setDestination ( newPos, null );
				
			}

		} else {
			newBullet.GetComponent<bulletManager>().setDestination ( newPos, null );
		}
		
		playSound ( bulletSound );
	}

	private void playSound ( AudioClip sound ) {
		GetComponent<AudioSource> ().PlayOneShot ( sound );
	}

	public void getTarget ( Transform other ) {
		target = other;

		// Keeps the direction from the world origin but sets the distance to between 60 and 120
		// units.
		transform.position = transform.position.normalized * Random.Range ( 60f, 120f );

		// The same factor scales both values; 0.8 turns a speed of 6 into 4.8 and a turnSpeed of 1
		// into 0.8.
		float speedMult = Random.Range ( 0.7f, 1.3f );

		speed *= speedMult;
		turnSpeed *= speedMult;
	}

	public Renderer getRenderer () {
		return renderer;
	}

	public void sendPlayerTarget () {
		// Sends this ship's transform to the static artillery room instead of waiting for a
		// target.
		artilleryRoom.room.gameObject.SendMessage ( "getTarget", transform );
	}

	public void forceStopShooting () {
		shootingStopped = true;
	}

}
