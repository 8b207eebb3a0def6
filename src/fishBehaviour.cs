/*
 * Drives a fish with a CharacterController through alternating swim and idle phases around its
 * spawn point. Aggressive fish chase the player while the player is in water and nearby, then swim
 * home once they stray too far from that point. Update reads the shared state (targetPos, move,
 * stateTime and the swimming, attacking and returning flags), and the helper methods only rewrite
 * that state. resubmerge, called from Start, caps the fish's height for the rest of its life.
 */
using UnityEngine;

public class fishBehaviour : MonoBehaviour
{
		public float idleTime = 6;
		public float swimTime = 4;
		public float speed = 4;
		public float turnSpeed = 8;
		public float aggroDistance = 15;
		public float attackDistance = 3;
		public Animator animator;
		public float startYOffset;
		/// <summary>
		/// Upper height limit, applied to the position every frame and to each new destination.
		/// Start calls resubmerge, which sets it to the start height minus 0.5.
		/// </summary>
		float yClamp = 1000;
		public bool aggressive;

		bool swimming;
		float stateTime;
		Vector3 targetPos;
		Vector3 origPos;
		Vector3 move;
		Vector3 dir;
		Quaternion lookRot;
		CharacterController controller;
		bool animState;
		Vector3 applyMove;
		float curSpeed;
		bool attacking;
		Transform aggroTarget;
		bool returning;

		void Start ()
		{
				controller = GetComponent<CharacterController> ();
				curSpeed = speed;
				transform.position = transform.position + new Vector3 (0, startYOffset, 0);
				origPos = transform.position;
				// Jitters the phase lengths by up to a quarter so fish fall out of step. For
				// example, idleTime 6 becomes anything from 4.5 to 7.5.
				idleTime = idleTime + Random.Range (-idleTime / 4, idleTime / 4);
				swimTime = swimTime + Random.Range (-swimTime / 4, swimTime / 4);
				targetPos = transform.position;
				startSwimming ();
				// Runs after startSwimming and replaces its target with a point halfway to the
				// ground below, reached at half speed.
				resubmerge ();
				// Detaching happens after origPos is recorded, so the home point is unaffected.
				if (transform.parent != null) {
						transform.parent = null;
				}

		}
		
		void Update ()
		{
				// The default of 100 stays above any sensible attackDistance when the player
				// distance isn't measured this frame.
				float distanceFromPlayer = 100;
				if (aggressive) {
						if (!aggroTarget) {
								// The first frame only looks up the target, so chasing starts on
								// the next frame.
								aggroTarget = playerControls.player.transform;
						} else if (!returning) {
								float distanceFromOrigin = Vector3.Distance (transform.position, origPos);
								// Sets the leash to aggroDistance plus 5, which is 20 with the
								// defaults. Past it, the attack is dropped and the fish heads
								// home.
								if (distanceFromOrigin < aggroDistance + 5) {
										distanceFromPlayer = Vector3.Distance (transform.position, aggroTarget.transform.position);
										if (!attacking) {
												if (distanceFromPlayer < aggroDistance && playerControls.inWater) {
														setAttackState (true);
												}
										} else if (!playerControls.inWater) {
												setAttackState (false);
										}
								} else {
										setAttackState (false);
										returning = true;
								}
						}
				}
				if (controller.enabled) {
						if (!returning) {
								if (!attacking) {
										if (swimming) {
												stateTime = stateTime + Time.deltaTime;
												if (stateTime >= swimTime) {
														doIdle ();
												}
												float distanceFromOrigin = Vector3.Distance (transform.position, origPos);
												// A wandering fish more than 30 units from home is
												// steered back to origPos.
												if (distanceFromOrigin > 30) {
														setCourseForOrigin ();
												}
										} else {
												stateTime = stateTime + Time.deltaTime;
												if (stateTime > idleTime) {
														startSwimming ();
												}
										}
										rotateToTarget (targetPos);
								}
						} else {
								float distanceFromOrigin = Vector3.Distance (transform.position, origPos);
								// Steers home until the fish is within 2 units, then clears
								// returning so normal wandering resumes.
								if (distanceFromOrigin > 2) {
										if (targetPos != origPos) {
												targetPos = origPos;
										}
										rotateToTarget (origPos);
										move = transform.forward;
								} else {
										Debug.Log ("Stopped returning");
										returning = false;
										move = Vector3.zero;
								}
						}
						// This block runs whenever the fish isn't attacking, including while
						// returning, so move ends up pointing straight at targetPos. Within 1 unit
						// of it the fish stops.
						if (!attacking) {
								float distanceToTarget = Vector3.Distance (transform.position, targetPos);
								if (distanceToTarget > 1) {
										move = (targetPos - transform.position).normalized;
								} else {
										move = Vector3.zero;
								}
								if (distanceToTarget < 1) {
										move = Vector3.zero;
								}
						} else if (!returning) {
								rotateToTarget (aggroTarget.position);
								if (aggroTarget) {
										if (distanceFromPlayer < attackDistance) {
												move = Vector3.zero;
										} else {
												move = transform.forward;
										}
								}
						}
						// Eases the actual motion toward move at a rate of 4 per second, so starts
						// and stops are gradual.
						applyMove = Vector3.Lerp (applyMove, move, 4 * Time.deltaTime);
						controller.Move (applyMove * Time.deltaTime * curSpeed);
						// The swimming animation starts above 0.5 speed. It only stops once the
						// fish is also idle, so a slow swim keeps animating.
						if (controller.velocity.magnitude > 0.5f) {
								if (!animState) {
										animState = true;
										animator.SetBool ("swimming", true);
								}
						} else if (!swimming && animState) {
								animState = false;
								animator.SetBool ("swimming", false);
						}
				}
				transform.position = new Vector3 (transform.position.x, Mathf.Clamp (transform.position.y, float.NegativeInfinity, yClamp), transform.position.z);
		}

		void setAttackState (bool state)
		{
				attacking = state;
				if (animator) {
						animator.SetBool ("attacking", state);
				}
				if (state) {
						// An attack is 1.5 times faster: 4 becomes 6.
						curSpeed = speed * 1.5f;
				} else {
						curSpeed = speed;
				}
		}

		void rotateToTarget (Vector3 pos)
		{
				// The heading is recomputed only above speed 1.5, so a slow fish keeps its last
				// heading instead of jittering. When move is zero, the fish levels out to yaw
				// only.
				if (controller.velocity.magnitude > 1.5f) {
						Vector3 position = transform.position;
						dir = (pos - position).normalized;
						lookRot = Quaternion.Euler (0, 0, 0);
						if (dir != Vector3.zero) {
								lookRot = Quaternion.LookRotation (dir);
						}
				}
				if (move != Vector3.zero) {
						transform.rotation = Quaternion.Slerp (transform.rotation, lookRot, Time.deltaTime * turnSpeed);
				} else {
						transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (0, lookRot.eulerAngles.y, 0), Time.deltaTime * turnSpeed);
				}
		}

		void doIdle ()
		{
				stateTime = 0;
				// Targeting its own position makes move zero on the next frames.
				targetPos = transform.position;
				swimming = false;
		}

		void startSwimming ()
		{
				stateTime = 0;
				setNewDestination ();
		}

		void setNewDestination ()
		{
				curSpeed = speed;
				RaycastHit hit;
				float yPos = 5;
				if (Physics.Raycast (transform.position, -Vector3.up, out hit)) {
						// A destination sits 2 to 10 units above the ground below, or at height 5
						// if nothing is hit, within 8 units horizontally, and is then capped by
						// yClamp.
						yPos = hit.point.y + 6 + Random.Range (-4f, 4f);
				}
				yPos = Mathf.Clamp (yPos, float.NegativeInfinity, yClamp);
				targetPos = new Vector3 (transform.position.x + Random.Range (-8f, 8f), yPos, transform.position.z + Random.Range (-8f, 8f));
				swimming = true;
		}

		void setCourseForOrigin ()
		{
				curSpeed = speed;
				stateTime = 0;
				targetPos = origPos;
				swimming = true;

		}

		void alerted ()
		{
				// Only an idle fish reacts; a swimming fish keeps its current target.
				if (!swimming) {
						startSwimming ();
				}
		}

		public void resubmerge ()
		{
				yClamp = transform.position.y - 0.5f;
				curSpeed = speed / 2;
				swimming = true;
				RaycastHit hit;
				if (Physics.Raycast (transform.position, -Vector3.up, out hit)) {
						// The midpoint between the fish and the ground hit below it.
						targetPos = (transform.position + hit.point) / 2;
				} else {
						targetPos = targetPos - Vector3.up * 6;
				}
				stateTime = 0;
		}

		public void OnCollisionEnter (Collision other)
		{

				if (other.collider.transform.tag == "Ground") {
						// After touching the ground, the fish backs off 2 units against its facing
						// and restarts the swim timer.
						targetPos = transform.position - transform.forward * 2;
						swimming = true;
						stateTime = 0;

				}
		}
}
