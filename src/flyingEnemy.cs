/*
 * Flies an enemy in the horizontal plane between random wander points within 15 units, holding it
 * flyHeight above the ground below. yChild carries the facing, and motion is along its negative
 * forward axis. When a Wall-tagged object is close ahead, the enemy turns around, with a 2-second
 * lockout before it can turn again.
 */
using UnityEngine;
using System.Collections;

public class flyingEnemy : MonoBehaviour
{
		public float flySpeed = 4;
		public float flyHeight = 6;
		Vector3 move = Vector3.zero;
		Vector3 targetPos = Vector3.zero;
		public LayerMask layerMask;
		public Transform yChild;

		bool isAggro;

		float speed;
		bool canTurnAround = true;
		bool isMoving;

		float idleCounter;

		CharacterController controller;
		Transform aggroTarget;
		enemyAnimator enemyAnim;
		// Use this for initialization
		void Start ()
		{
				controller = GetComponent<CharacterController> ();
				enemyAnim = GetComponent<enemyAnimator> ();
		}
	

		void Update ()
		{
				setFlyHeight ();
				if (!isAggro) {
						speed = flySpeed;

						if (!isMoving) {
								// This timer counts down while stopped; below zero it picks a new
								// wander point and restarts at 3 to 7.
								idleCounter -= Time.fixedDeltaTime;
								if (idleCounter < 0) {
										doWanderMovement ();
								}
								move = Vector3.zero;
						} else {
								// Measures distance on the ground plane only, since targetPos
								// always has y 0. Arrival counts within 1.25 units.
								float distanceInX2 = Vector3.Distance (new Vector3 (transform.position.x, 0, transform.position.z), targetPos);

								if (distanceInX2 <= 1.25f) {
										isMoving = false;
								}
								move = -yChild.forward;
								rotateToTarget ();
								RaycastHit hit;
								if (Physics.Raycast (transform.position, -yChild.transform.forward, out hit, Mathf.Infinity, layerMask)) {
										// The ray follows the direction of travel, so a wall
										// within 3 units ahead triggers a turn. canTurnAround
										// blocks repeats until the coroutine re-enables it.
										if (hit.distance < 3 && canTurnAround && hit.transform.tag == "Wall") {
												canTurnAround = false;
												turnAround ();
										}

								}
						}
				}
				// The vertical part is dropped here because setFlyHeight handles height
				// separately.
				controller.Move (new Vector3 (move.x, 0, move.z) * Time.fixedDeltaTime * speed);
		}

		void doWanderMovement ()
		{
				float distance = 15;
				idleCounter = Random.Range (3f, 7f);
				isMoving = true;
				targetPos = new Vector3 (Random.Range (-distance, distance) + transform.position.x, 0, Random.Range (-distance, distance) + transform.position.z);
		}

		void rotateToTarget ()
		{
				Vector3 position = new Vector3 (transform.position.x, 0, transform.position.z);
				// Points away from the target, so yChild's back faces it and moving along its
				// negative forward axis closes in.
				Vector3 dir = (position - targetPos).normalized;
				Quaternion lookRot = Quaternion.Euler (0, 0, 0);
				if (dir != Vector3.zero) {
						lookRot = Quaternion.LookRotation (dir);
				}

				yChild.localRotation = Quaternion.Slerp (yChild.localRotation, Quaternion.Euler (0, lookRot.eulerAngles.y, 0), Time.fixedDeltaTime * 1.5f);
		}

		void turnAround ()
		{
				isAggro = false;
				idleCounter = Random.Range (3f, 7f);
				isMoving = true;
				// yChild's forward axis points opposite to travel, so the new target lies 6 units
				// behind, with up to 4 units of sideways jitter.
				targetPos = transform.position + yChild.transform.forward * 6 + yChild.transform.right * Random.Range (-4f, 4f);
				targetPos = new Vector3 (targetPos.x, 0, targetPos.z);
				StartCoroutine (resetTurnAround ());
		}

		IEnumerator resetTurnAround ()
		{
				yield return new WaitForSeconds (2);
				canTurnAround = true;
		}

		void setFlyHeight ()
		{
				RaycastHit hit;
				if (Physics.Raycast (transform.position, -Vector3.up, out hit)) {

				}
				// Eases toward flyHeight above the ground hit below at a rate of 1.5 per second.
				transform.position = Vector3.Lerp (transform.position, hit.point + new Vector3 (0, flyHeight, 0), Time.deltaTime * 1.5f);
		}

		void setAggroTarget (Transform other)
		{
				// The target is replaced only when not aggro or when the current target is gone.
				// It is also handed to enemyAnimator as the head target.
				if (!isAggro || !aggroTarget) {
						Debug.Log ("Set aggro happened");
						aggroTarget = other;
						enemyAnim.setHeadTarget (aggroTarget);
				}
		}

}
