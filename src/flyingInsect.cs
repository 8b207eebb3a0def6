/*
 * Flies an insect between random points around its current position, changing course every
 * flyingTime/courseChanges seconds and landing once flyingTime has passed. After idleTime on the
 * ground it takes off again. It is pulled back toward its origin when it goes beyond
 * originDistance, and it checks for walls ahead four times a second. checkLandTrigger can claim an
 * animalLand perch whose name matches specialLand: the perch is marked occupied and released
 * whenever a new course is set.
 */
using UnityEngine;
using System.Collections;

public class flyingInsect : MonoBehaviour
{
		public float idleTime = 10;
		public float flyingTime = 20;
		public int courseChanges = 4;
		public float speed = 4;
		public float turnSpeed = 4;
		public string specialLand = "insectLand";
		public float originDistance = 30;
		public float targetDistance = 8;
		public float groundHeight = 5;
		public float targetAccuracy = 0.5f;
		public Animator animator;
		public float delayCourseChange;
		public float startYOffset;
		public float smoothing;
		public bool onlyYRotation = true;
		public bool flyTowardsLook;

		bool flying;
		bool flyAnimation;
		float timeInAir;
		float stateTime;
		Vector3 targetPos;
		Vector3 origPos;
		Vector3 move;
		Quaternion lookRot;
		CharacterController controller;
		bool animState;
		bool waitingCourse;
		/// <summary>
		/// The perch currently held. Every path that sets a new flight course releases it first.
		/// </summary>
		animalLand occupiedLand;
		float origTurnSpeed;
		Transform targetParent;
		float wallCheck;
		bool wallReset;

		// Use this for initialization
		void Start ()
		{
				controller = GetComponent<CharacterController> ();
				transform.position = transform.position + new Vector3 (0, startYOffset, 0);
				origPos = transform.position;
				origTurnSpeed = turnSpeed;
				startFlying ();
		}

		public string getLandTag ()
		{
				return specialLand;
		}
		
		void Update ()
		{
				if (flying) {
						stateTime = stateTime + Time.deltaTime;
						timeInAir = timeInAir + Time.deltaTime;
						// With the defaults 20 and 4, the course changes every 5 seconds and the
						// insect lands after 20. stateTime spans the whole flight, while timeInAir
						// restarts with each course.
						if (stateTime >= flyingTime) {
								doLand ();
						}
						if (timeInAir > flyingTime / courseChanges) {
								setNewFlyingCourse ();
						}
						float distanceFromOrigin = Vector3.Distance (transform.position, origPos);
						if (distanceFromOrigin > originDistance) {
								setFlyingCourseForOrigin ();
						}
						wallCheck += Time.deltaTime;
						// Throttles wall checks to one every 0.25 seconds.
						if (wallCheck > 0.25f) {
								wallCheck = 0;
								doWallCheck ();
						}
				} else {
						stateTime = stateTime + Time.deltaTime;
						if (stateTime > idleTime) {
								startFlying ();
						}
				}

				float distanceToTarget = Vector3.Distance (transform.position, targetPos);
				if (controller.enabled) {
						move = (targetPos - transform.position).normalized;
						if (distanceToTarget > targetAccuracy) {
								// Vertical speed is half the absolute height gap, clamped to 1. A
								// gap of 3 gives 0.5 and a gap of 0.4 gives 0.2, with a 0.05 dead
								// band.
								float yDistance = transform.position.y - targetPos.y;
								if (yDistance < 0) {
										yDistance = yDistance * -1;
								}
								yDistance = Mathf.Clamp (yDistance, 0, 1);
								if (targetPos.y > transform.position.y + 0.05f) {
										move = new Vector3 (move.x, yDistance / 2, move.z);
								}
								if (targetPos.y < transform.position.y - 0.05f) {
										move = new Vector3 (move.x, -yDistance / 2, move.z);
								}
								flyAnimation = true;
						} else if (!flying) {
								move = Vector3.zero;
								flyAnimation = false;
						} else if (!waitingCourse) {
								StartCoroutine (courseChangeDelay ());
						}

						// While waiting, the insect hovers. The flag also keeps a second delay
						// coroutine from starting.
						if (waitingCourse) {
								move = Vector3.zero;
						}
				}
				if (!flyTowardsLook) {
						if (move.sqrMagnitude > 0) {
								if (smoothing > 0) {
										// Blends last frame's displacement toward the wanted one
										// by smoothing times deltaTime, softening turns.
										controller.Move (Vector3.Lerp (controller.velocity * Time.deltaTime, move * Time.deltaTime * speed, Time.deltaTime * smoothing));
								} else {
										controller.Move (move * Time.deltaTime * speed);
								}
						}
				} else {
						Vector3 forward = transform.forward;
						// In look-driven mode the insect moves along its facing and only stops
						// within targetAccuracy of the target.
						if (distanceToTarget < targetAccuracy) {
								forward = Vector3.zero;
						}
						if (forward.sqrMagnitude > 0) {
								controller.Move (forward * Time.deltaTime * speed);
						}
				}
				if (flyAnimation) {
						if (!animState) {
								animState = true;
								animator.SetBool ("flying", true);
						}
				} else {
						if (animState) {
								animState = false;
								animator.SetBool ("flying", false);
						}
				}
				rotateToTarget ();
		}

		void doWallCheck ()
		{
				// Any forward hit, near or far, blocks further checks for 1.5 seconds.
				if (wallReset) {
						return;
				}
				RaycastHit hit;
				if (Physics.Raycast (transform.position, transform.forward, out hit)) {
						StartCoroutine (resetWall ());
						if (hit.distance < 5) {
								if (occupiedLand) {
										occupiedLand.setOccupied (false);
										occupiedLand = null;
								}
								timeInAir = 0;
								RaycastHit hit2;
								float yPos = 5;
								if (Physics.Raycast (transform.position, -Vector3.up, out hit2)) {
										yPos = hit2.point.y + groundHeight + Random.Range (-targetDistance / 4, targetDistance / 4);
								}
								// Retreats about 10 units back from the obstacle with up to 4
								// units of sideways jitter.
								targetPos = transform.position - transform.forward * 10 + new Vector3 (Random.Range (-4f, 4f), yPos, Random.Range (-4f, 4f));
								flying = true;
						}
				}
		}

		IEnumerator resetWall ()
		{
				wallReset = true;
				yield return new WaitForSeconds (1.5f);
				wallReset = false;
		}


		void rotateToTarget ()
		{
				Vector3 position;
				if (onlyYRotation) {
						position = new Vector3 (transform.position.x, 0, transform.position.z);
				} else {
						position = transform.position;
				}
				Vector3 dir = (targetPos - position).normalized;
				lookRot = Quaternion.Euler (0, 0, 0);
				// With move at zero, lookRot stays identity, so a resting insect slowly turns
				// toward yaw 0.
				if (dir != Vector3.zero && move != Vector3.zero) {
						lookRot = Quaternion.LookRotation (dir);
				}
				
				if (onlyYRotation) {
						transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (0, lookRot.eulerAngles.y, 0), Time.deltaTime * turnSpeed);
				} else {
						transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (lookRot.eulerAngles), Time.deltaTime * turnSpeed);
				}


		}

		void doLand ()
		{
				RaycastHit hit;
				// The downward ray is tilted by up to 0.5 sideways so landing spots vary. If
				// nothing is below, it falls back to a new course target.
				if (Physics.Raycast (transform.position, -Vector3.up + new Vector3 (Random.Range (-0.5f, 0.5f), 0, Random.Range (-0.5f, 0.5f)), out hit)) {
						targetPos = hit.point;
				} else {
						setNewFlyingCourse ();
				}

				flying = false;
				stateTime = 0;
		}

		void doSpecialLand (Transform pos)
		{
				// Starting at minus idleTime doubles the rest on a perch: with the default of 10
				// it idles 20 seconds.
				turnSpeed = speed;
				flying = false;
				stateTime = -idleTime;
				targetPos = pos.position;
		}

		void startFlying ()
		{
				turnSpeed = origTurnSpeed;
				if (occupiedLand) {
						occupiedLand.setOccupied (false);
						occupiedLand = null;
				}
				stateTime = 0;
				setNewFlyingCourse ();
		}

		IEnumerator courseChangeDelay ()
		{
				waitingCourse = true;
				yield return new WaitForSeconds (delayCourseChange);
				setNewFlyingCourse ();
				waitingCourse = false;
		}

		void setNewFlyingCourse ()
		{
				if (occupiedLand) {
						occupiedLand.setOccupied (false);
						occupiedLand = null;
				}

				timeInAir = 0;
				RaycastHit hit;
				float yPos = 5;
				if (Physics.Raycast (transform.position, -Vector3.up, out hit)) {
						// Targets groundHeight above the ground, plus or minus a quarter of
						// targetDistance. The defaults give 3 to 7 units.
						yPos = hit.point.y + groundHeight + Random.Range (-targetDistance / 4, targetDistance / 4);
				}
				targetPos = new Vector3 (transform.position.x + Random.Range (-targetDistance, targetDistance), yPos, transform.position.z + Random.Range (-targetDistance, targetDistance));
				flying = true;
		}

		void setFlyingCourseForOrigin ()
		{
				stateTime = 0;
				timeInAir = 0;
				targetPos = origPos;
				flying = true;
		}

		public void checkLandTrigger (Transform other)
		{
				// Only an insect holding no perch reacts, and only to an object whose name equals
				// specialLand.
				if (!occupiedLand && other.name == specialLand) {
						checkForSpecialLanding (other.transform);
				}
		}

		void checkForSpecialLanding (Transform other)
		{
				animalLand land = other.GetComponent<animalLand> ();
				if (land) {
						bool isOccupied = land.getOccupied ();
						// The occupied check keeps two insects off the same perch.
						if (!isOccupied) {
								occupiedLand = land;
								occupiedLand.setOccupied (true);
								doSpecialLand (other.transform);
						}
				}
		}

		void alerted ()
		{
				// Only a landed insect that isn't on a perch takes off.
				if (!occupiedLand && !flying) {
						startFlying ();
				}
		}
}
