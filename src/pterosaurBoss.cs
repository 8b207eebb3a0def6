/*
 * Flying boss that cycles through a fixed pattern. It flies to a random waypoint on one side, then
 * chases the player. If the player stays hidden from its line of sight, it rises above them and
 * drops onto the ground; after a short recovery it flies to a waypoint on the other side.
 * startBoss must run first, because Update does nothing until a target exists. Update reads a set
 * of shared flags to pick each frame's steering and movement, and coroutines change those flags
 * over time. Hits reduce health, update an optional boss bar, and finally start a falling,
 * dissolving death sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class pterosaurBoss : MonoBehaviour {

	public GameObject bossBarPrefab;
	public Transform headHinge;
	public float health = 40;
	public float flySpeed = 12.0f;
	public Animator targetAnimator;
	public float turnSpeed = 1;
	public AudioClip hurtSound;
	public AudioClip attackSound;
	public AudioClip dieSound;
	public AudioClip startPound;
	public AudioClip groundHit;
	public AudioClip dissolveSound;
	public Transform[] leftTargets;
	public Transform[] rightTargets;
	public ParticleSystem groundParticle;
	public pterosaurPound poundCol;
	public GameObject activateOnDeath;

	private CharacterController controller;
	private GameObject bossBar;
	/// <summary>
	/// Distance that counts as arriving: 3 for waypoints and 10 while chasing the player.
	/// </summary>
	private float targetDist = 3;
	private GameObject target;
	private bool died;
	/// <summary>
	/// Decides which side's waypoint list is used next; each change flips it, so the waypoints
	/// alternate left and right.
	/// </summary>
	private bool dir = false;
	/// <summary>
	/// Set when a waypoint is picked, so reaching that waypoint turns the boss toward the player;
	/// cleared when the player is targeted, so reaching the player sends it back to a waypoint.
	/// </summary>
	private bool canAttack = false;
	private bool isAttacking = false;
	private bool targetingPlayer = false;
	private bool recovering = false;
	/// <summary>
	/// Counts frames in which the sight ray hit something other than the player; only targetPlayer
	/// resets it.
	/// </summary>
	private int seeCounter = 0;
	private bool targetPound = false;
	private bool isPounding = false;
	/// <summary>
	/// Height above the target that the boss steers toward and measures distance to.
	/// </summary>
	private float yOffset = 0;
	private bool moving = false;
	private float attackCounter = 0;

	private Quaternion lookRot;
	private Vector3 lastMove;
	private Vector3 targetMove;
	private float gravity = 0;

	// Use this for initialization
	void Start () {
	
		controller = GetComponent<CharacterController>();

	}

	/// <summary>
	/// Sets moving and picks the first waypoint, which lets Update start acting.
	/// </summary>
	public void startBoss(){

		moving = true;
		chooseLeftTarget();

		musicManager.manager.setBossMusicState(true);

	}

	// Update is called once per frame
	void Update () {

		if(!died){
			if(target){
				
				float dis = Vector3.Distance(transform.position, 
				             target.transform.position + new Vector3(0, yOffset, 0));

				// Aim heights: 0 for a waypoint, 8 above the player during an attack run, and 30
				// above the player while lining up a pound.
				if(!isPounding && !recovering && moving){
					if(!targetPound){
						if(!isAttacking){
							rotateToTarget(0);
						}else{
							rotateToTarget(8);
						}
					}else{
						rotateToTarget(30);
						if(dis < 8){
							Debug.Log("PREPARING FOR POUND");
							// prepareForPound clears moving and sets isPounding before its first
							// yield, so this branch cannot start it again on the next frame.
							StartCoroutine(prepareForPound());
						}
					}
				}

				//close enough to target
				if(!targetPound){
					if(dis < targetDist){
						// Reaching the target during an attack run counts as the hit; applyAttack
						// clears isAttacking at once, so the attack fires only once.
						if(isAttacking){
							//did attack!!!
							Debug.Log("DID NORMAL ATTACK");
							GetComponent<AudioSource>().PlayOneShot(attackSound);
							StartCoroutine(applyAttack());
						}
						// Reaching a waypoint leads to the player; reaching the player leads to
						// the waypoint list for the other side.
						if(canAttack){
							targetPlayer();
						}else{
							if(dir){
								dir = false;
								chooseLeftTarget();
							}else{
								dir = true;
								chooseRightTarget();
							}
						}
					}else{
						if(isAttacking){
							attackCounter += Time.deltaTime;
							// After 22 seconds of chasing without getting within 10 units, the
							// attack is dropped and the boss moves to the next waypoint.
							if(attackCounter > 22){
								attackCounter = 0;
								
								//attack didnt happen so just move on
								if(dir){
									dir = false;
									chooseLeftTarget();
								}else{
									dir = true;
									chooseRightTarget();
								}
							}
						}
					}
				}

				if(moving){
					if(!isPounding){
						//before we pound but flying towards a target
						if(!recovering){
							RaycastHit hit;

							//check if theres ground nearby
							if(Physics.Raycast(transform.position,
							                   -transform.forward, out hit)){
								if(hit.distance < 10){
									if(!isAttacking){
										lastMove = transform.up;
									}else{
										lastMove = -transform.forward;
									}
								}else{
									lastMove = -transform.forward;
								}
							}else{
								lastMove = -transform.forward;
							}
						}else{
							lastMove = transform.up;
						}
					}else{
						//HE IS POUNDING
						targetMove = -transform.up;
						
						// On landing, the shockwave collider grows, and the boss stops moving and
						// starts its recovery.
						if(controller.isGrounded){
							poundCol.doColliderGrow();
							GetComponent<AudioSource>().PlayOneShot(groundHit);
							groundParticle.Play();
							moving = false;
							isPounding = false;
							MonoBehaviourSingleton<cameraManager>.Instance.doCameraShake(2);
							StartCoroutine(recoverFromPound());
						}
					}
				}

				if(targetingPlayer){
					//check if we can see player
					bool see = seePlayer();

					// More than 30 blocked frames (about half a second at 60 fps) replaces the
					// chase with a pound.
					if(seeCounter > 30){
						//cant see player :(
						Debug.Log("WILL POUND");

						targetingPlayer = false;
						targetPound = true;
						isAttacking = false;
					}
				}
				
				// Eases the move direction toward targetMove at a rate of 4 per second, so turns
				// happen gradually.
				lastMove = Vector3.Lerp(lastMove, targetMove, Time.deltaTime * 4);
				//move
				if(moving){
					controller.Move(lastMove * flySpeed * Time.deltaTime);
				}
			}
		}else{
			// After death, gravity drops by 5 per second down to -50 and flySpeed by 5 per second
			// down to 0. With the default speed of 12, the forward drift stops after 2.4 seconds
			// while the fall keeps speeding up.
			gravity -= Time.deltaTime * 5;
			gravity = Mathf.Clamp(gravity, -50, 0);

			flySpeed -= Time.deltaTime * 5;
			flySpeed = Mathf.Clamp(flySpeed, 0, 100);
			//died our speed slows down
			controller.Move(-transform.forward * flySpeed * Time.deltaTime + new Vector3(0, gravity * Time.deltaTime, 0));
		}
	}

	/// <summary>
	/// The boss stays grounded for 2 seconds, climbs straight up for 2.5 seconds, and then moves on
	/// to the next waypoint.
	/// </summary>
	IEnumerator recoverFromPound(){

		targetAnimator.SetBool("pounding", false);
		yield return new WaitForSeconds(2);

		targetAnimator.SetBool("isRunning", true);
		recovering = true;
		moving = true;

		yield return new WaitForSeconds(2.5f);

		recovering = false;
		canAttack = false;
		targetPound = false;

		if(dir){
			dir = false;
			chooseLeftTarget();
		}else{
			dir = true;
			chooseRightTarget();
		}
	}

	IEnumerator prepareForPound(){

		//startPound
		GetComponent<AudioSource>().PlayOneShot(startPound);
		moving = false;
		isPounding = true;

		yield return new WaitForSeconds(0.3f);

		targetAnimator.SetBool("pounding", true);
		targetAnimator.SetBool("isRunning", false);

		RaycastHit hit;

		// If there is no ground below, the pound is cancelled and the boss simply flies on to the
		// new waypoint.
		if(!Physics.Raycast(transform.position,
		                    Vector3.down, out hit)){
			isPounding = false;
		}
		
		moving = true;
		canAttack = false;
		targetPound = false;


		// The next waypoint is picked right away; while isPounding remains true, Update keeps
		// moving the boss downward instead of toward that waypoint.
		if(dir){
			dir = false;
			chooseLeftTarget();
		}else{
			dir = true;
			chooseRightTarget();
		}

	}

	IEnumerator applyAttack(){

		isAttacking = false;
		targetAnimator.SetBool("isAttacking", true);

		yield return new WaitForSeconds(0.15f);

		targetAnimator.SetBool("isAttacking", false);

	}

	bool seePlayer(){

		//cast a ray from our wing to target
		bool check = false;

		if(target){
			RaycastHit hit;
			// This ray aims at the target's pivot, with none of the yOffset used for steering.
			Vector3 dir = (target.transform.position - transform.position).normalized;

			Debug.DrawRay(transform.position, dir * 100, Color.red);

			if(Physics.Raycast(transform.position,
			                   dir * 100, out hit)){
				if(hit.collider.tag == "Player"){
					//we got it
					check = true;
				}else{
					seeCounter += 1;
				}
			}
		}

		return check;
	}

	void targetPlayer(){
		isAttacking = true;
		targetingPlayer = true;
		seeCounter = 0;
		attackCounter = 0;
		canAttack = false;
		target = playerControls.player;
		// Uses a wider arrival distance of 10 units for the player.
		targetDist = 10;
	}

	void chooseLeftTarget(){
		// Random.Range with integer bounds excludes the upper bound, so any index in the list can
		// be chosen.
		int targ = Random.Range(0, leftTargets.Length);
		target = leftTargets[targ].gameObject;
		targetDist = 3;
		canAttack = true;
		targetingPlayer = false;
		targetPound = false;
	}

	void chooseRightTarget(){
		int targ = Random.Range(0, rightTargets.Length);
		target = rightTargets[targ].gameObject;
		targetDist = 3;
		canAttack = true;
		targetingPlayer = false;
		targetPound = false;
	}

	void rotateToTarget(float yo){
		yOffset = yo;

		Vector3 pos = this.transform.position;
		
		Vector3 targPos = target.transform.position + new Vector3(0, yOffset, 0);
		
		// This vector points from the target to the boss, so the model faces away from the target
		// and moving along -forward heads toward it.
		Vector3 targetDir = pos - targPos;
		
		targetDir = targetDir.normalized;
		
		if(targetDir != Vector3.zero){
			lookRot = Quaternion.LookRotation(targetDir);
		}
		// Each call turns the boss by a fraction of fixedDeltaTime × turnSpeed; at the default
		// fixed step of 0.02 and a turnSpeed of 1, that is 2% of the remaining angle.
		this.transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(lookRot.eulerAngles), Time.fixedDeltaTime * turnSpeed);
	}

	void turnHead(){
		//figure out the direction
		if(target){
			if(headHinge && !died){
				float dist = Vector3.Distance(target.transform.position, transform.position);
				// Within 120 units the head turns toward the target; farther away, it eases back
				// to its rest pose.
				if(dist < 120){
					Vector3 headTargetDir = target.transform.position - transform.position;
					headTargetDir = headTargetDir.normalized;
					Quaternion headLookRot = Quaternion.LookRotation(headTargetDir);
					
					headHinge.rotation = Quaternion.Slerp(headHinge.rotation,
					                                      headLookRot, Time.fixedDeltaTime * 2.5f);
				}else{
					headHinge.localRotation = Quaternion.Lerp(headHinge.localRotation, Quaternion.Euler(0,0,0), Time.deltaTime * 1.5f);
				}
				//KEEPS CLAMP ON BOTH SIDES!!!
				float xClamp = headHinge.localRotation.eulerAngles.x;
				float yClamp = headHinge.localRotation.eulerAngles.y;
				
				// Euler angles come back in the 0–360 range, so values under 180 are clamped to
				// 0–60 and higher values to 300–360. This limits the head to 60° either way; for
				// example, 75 becomes 60 and 250 becomes 300.
				if(xClamp < 180){
					xClamp = Mathf.Clamp(xClamp, -0.01f, 60);
				}else{
					xClamp = Mathf.Clamp(xClamp, 300, 360.01f);
				}
				
				if(yClamp < 180){
					yClamp = Mathf.Clamp(yClamp, -0.01f, 60);
				}else{
					yClamp = Mathf.Clamp(yClamp, 300, 360.01f);
				}
				
				headHinge.localRotation = Quaternion.Euler(xClamp,
				                                           yClamp, transform.localRotation.eulerAngles.z);
			}
		}else if(headHinge){
			headHinge.localRotation = Quaternion.Lerp(headHinge.localRotation, Quaternion.Euler(0,0,0), Time.deltaTime * 1.5f);
		}
		//look head at her target
	}

	public void gotHit(float amount){
		if(!died){
			health -= amount;
			// Health never drops below zero, so the bar and the death check see 0 rather than a
			// negative value.
			health = Mathf.Clamp(health, 0, Mathf.Infinity);

			GetComponent<AudioSource>().PlayOneShot(hurtSound);

			if(bossBar){
				bossBar.BroadcastMessage("updateHealth", health, SendMessageOptions.DontRequireReceiver);
			}

			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

			if(health <= 0){
				doDeath();
			}
		}
	}

	/// <summary>
	/// Call before the boss takes hits; gotHit only updates a bar that already exists.
	/// </summary>
	public void createBossBar(){

		GameObject tempBar = Instantiate(bossBarPrefab, Vector3.zero, Quaternion.Euler(0,0,0)) as GameObject;

		bossBar = tempBar;

		//setup boss bar
		bossBar.BroadcastMessage("getTotalHealth", health, SendMessageOptions.DontRequireReceiver);
		bossBar.BroadcastMessage("getBossName", "Nargul", SendMessageOptions.DontRequireReceiver);
	}

	void doDeath(){

		GetComponent<AudioSource>().PlayOneShot(dieSound);
		musicManager.manager.setBossMusicState(false);

		died = true;

		StartCoroutine(deathAnimation());

		targetAnimator.SetBool("dead", true);
	}

	IEnumerator deathAnimation(){

		int count = 0;

		// Two passes of three hurt flashes, 0.2 s apart, give six flashes over 1.2 seconds before
		// the dissolve.
		while(count < 2){
			yield return new WaitForSeconds(0.2f);
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(0.2f);
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(0.2f);
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
			count += 1;
		}

		Destroy(bossBar);

		BroadcastMessage("enemyDied", SendMessageOptions.DontRequireReceiver);

		GetComponent<AudioSource>().PlayOneShot(dissolveSound);
		// The object stays alive for 3 seconds so the dissolve sound can play, then it fires the
		// death event and is destroyed.
		yield return new WaitForSeconds(3);
		activateOnDeath.SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
