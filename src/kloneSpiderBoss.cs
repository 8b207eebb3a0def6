/*
 * Runs a three-stage boss fight from one component. Update is a per-frame state machine. In stages
 * 1 and 2 the body walks on a CharacterController with its own gravity, idles, picks walk points,
 * and every 4 seconds alternates a turret volley with a leaping jump. In stage 3 it hovers between
 * points and every 6 seconds starts one of three beam coroutines. Update and these coroutines
 * share flags such as attacking, jumping, walking and centeringBoss, and each coroutine clears its
 * flags when it ends. Glass-tank hits end stage 1, limb and turret hits end stage 2, canister
 * health reaching zero kills the boss, and each re-enable moves the stage on, while a spawned bar
 * receives health totals through BroadcastMessage.
 */
using UnityEngine;
using System.Collections;

public class kloneSpiderBoss : MonoBehaviour
{
	/// <summary>
	/// A leg that can be shot off in stage 2. When its health reaches zero, limbHit marks it
	/// destroyed, switches jet and exhaust on and switches enemyTarget off.
	/// </summary>
	[System.Serializable]
	public class breakableLimb
	{
		public GameObject limb;
		/// <summary>
		/// Internal fields are not serialized by Unity, so this starts false in every play session.
		/// </summary>
		internal bool destroyed;
		public GameObject shield;
		public GameObject enemyTarget;
		public GameObject jet;
		public GameObject exhaust;
		/// <summary>
		/// Clamped at zero or above on each hit, and summed with every other leg and turret health
		/// for the stage-2 bar.
		/// </summary>
		public float health = 16;
	}
	
	/// <summary>
	/// A gun mount. rotateGuns pitches turretTransform toward the player, and shootBullet spawns
	/// each round at bulletPos.
	/// </summary>
	[System.Serializable]
	public class turret
	{
		public Transform turretTransform;
		public Transform bulletPos;
		internal bool destroyed;
		public GameObject shield;
		public GameObject enemyTarget;
		public float health = 16;
	}
	
	/// <summary>
	/// One look of the glass tank in stage 1. glassTankHit shows the mesh whose healthPoint equals
	/// the remaining tankHealth and hides the others.
	/// </summary>
	[System.Serializable]
	public class tankState
	{
		public MeshRenderer tankMesh;
		public GameObject activate;
		public int healthPoint;
	}
	
	/// <summary>
	/// Body transform. rotateTo and the spin attacks set its yaw, setXRotation sets its pitch, and
	/// walking moves along its negated forward axis.
	/// </summary>
	public Transform yChild;
	public Animator animator;
	public GameObject bullet;
	public GameObject[] mainShields;
	public GameObject[] normalBeams;
	public GameObject fanBeam;
	public turret[] turrets;
	public breakableLimb[] breakableLimbs;
	public Transform[] walkPoints;
	public Transform[] hoverPoints;
	public Transform centerHoverPoint;
	public tankState[] tankStates;
	public GameObject tank;
	public AudioSource walkAudio;
	public AudioClip jumpSound;
	public AudioClip landSound;
	public AudioClip hurtSound;
	public AudioClip seeSound;
	public AudioClip deathSound;
	public AudioClip gunAttackSound;
	public AudioClip beamSound;
	public GameObject bossBarPrefab;
	public ParticleSystem chargeParticle;
	public GameObject morphiteCutsceneTrigger;
	public GameObject timeLordCanisterDialogue;
	/// <summary>
	/// Stage-3 targets. The bar shows the sum of their health, and the boss dies when that sum
	/// reaches zero.
	/// </summary>
	public drKloneCanister[] canisters;
	public GameObject timeLordCutsceneTrigger;
	public GameObject[] activateOnDeath;
	private AudioSource audioSrc;
	private Transform target;
	private Quaternion lookRot;
	private CharacterController controller;
	
	/// <summary>
	/// 1 is the glass-tank phase, 2 the breakable legs and turrets, 3 the hovering beam phase. It
	/// is set only in startBoss and delayStage.
	/// </summary>
	private int stage;
	/// <summary>
	/// Toggles between 0 and 1 in stageOneAttack to alternate gun volley and jump.
	/// </summary>
	private int attackNum;
	/// <summary>
	/// Vertical speed passed to controller.Move in stages 1 and 2. jumpAttack sets it to a positive
	/// value to launch upward.
	/// </summary>
	private float gravity;
	/// <summary>
	/// Seconds since the last attack. Reaching 4 in stages 1–2, or 6 in stage 3, starts a new
	/// attack.
	/// </summary>
	private float attackCounter;
	/// <summary>
	/// Seconds spent standing before moving. The beam coroutines set it to 10 so the body moves off
	/// at once.
	/// </summary>
	private float idleCounter;
	private float jumpCounter;
	/// <summary>
	/// Absolute yaw difference in degrees from the last rotateTo call. Above 5 counts as turning,
	/// and at 15 or more shots fly along the barrel.
	/// </summary>
	private float turnVelocity;
	private bool attacking;
	private bool fighting;
	private bool walking;
	private bool turning;
	private bool jumping;
	private bool playingWalk;
	private bool endingJump;
	private bool died;
	/// <summary>
	/// While true in stage 3, Update steers toward walkDest and settles onto it once within 4
	/// units.
	/// </summary>
	private bool centeringBoss;
	/// <summary>
	/// Keeps the body tracking the player during the first beam attack, at the slower turn speed of
	/// 3.
	/// </summary>
	private bool usingBeamOne;
	/// <summary>
	/// Makes setXRotation tilt the body to -30 degrees for the fan beam.
	/// </summary>
	private bool rotateDown;
	private GameObject bossBar;
	/// <summary>
	/// The last gun or beam coroutine started, kept so endStageOne and doDeath can stop it.
	/// jumpAttack is not stored here.
	/// </summary>
	private IEnumerator activeEnum;
	
	public float health = 80;
	public int tankHealth = 3;
	public float runSpeed = 12;
	public float hoverSpeed = 24;
	public float turnSpeed = 4;
	public float hoverTurnSpeed = 6;
	public float lowHeight = 2;
	public float highHeight = 12;
	public float bulletSpeed = 60;
	public float bulletAccuracy = 95;
	public float legHealth = 60;
	Vector3 vel = Vector3.zero;
	Vector3 walkDest = Vector3.zero;
	
	/// <summary>
	/// The fight starts in stage 1 as soon as Start runs. The CharacterController and AudioSource
	/// must be on this same object.
	/// </summary>
	void Start ()
	{
		controller = GetComponent<CharacterController>();
		audioSrc = GetComponent<AudioSource>();
		startBoss();
	}
	
	public void startBoss()
	{
		stage = 1;
		fighting = true;
		musicManager.manager.setBossMusicState(true);
		createBossBar();
	}
	
	/// <summary>
	/// Spawns the bar at the origin and sends it the starting maximum, tankHealth as a float (3 by
	/// default), plus a display name. Receivers are optional, so a prefab lacking those methods
	/// just ignores them.
	/// </summary>
	void createBossBar()
	{
		var c = Instantiate(bossBarPrefab, new Vector3(0,0,0), Quaternion.Euler(0, 0, 0)) as GameObject;
		bossBar = c;
		bossBar.BroadcastMessage("getTotalHealth", tankHealth * 1f, SendMessageOptions.DontRequireReceiver);
		bossBar.BroadcastMessage("getBossName", "Klone Spider", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Each frame it resolves the target, applies gravity, runs the stage behaviour, moves, handles
	/// walk audio and pitch, and sinks the body after death. Order matters: the vel and gravity set
	/// earlier in the frame are used by the Move calls further down.
	/// </summary>
	void Update ()
	{
		// The target is fetched from the player singleton on the first frame it is missing, so the
		// guns only start aiming on the next frame.
		if (!target)
			target = playerControls.player.transform;
		else
			rotateGuns();
		
		// While airborne, gravity grows by 24 per second squared. On the ground it is held at -0.5
		// to keep the controller grounded, except during a jump, when the launch speed must
		// survive.
		if (stage < 3)
		{
			if (!controller.isGrounded)
				gravity -= Time.deltaTime * 24;
			else if (!jumping)
				gravity = -0.5f;
		}	
		
		if (fighting)
		{
			if (!jumping)
			{
				if (!attacking)
				{
					// Each 4-second cycle in stages 1–2 goes like this: for the first 2 seconds
					// the body stands and faces the player, then it walks to a chosen point.
					// Reaching that point within 3 units restarts the idle wait, and at 4 seconds
					// an attack begins.
					if (stage < 3)
					{
						attackCounter += Time.deltaTime;
						
						if (attackCounter < 4)
						{
							idleCounter += Time.deltaTime;
							
							if (idleCounter < 2)
							{
								vel = Vector3.zero;
								rotateTo(target.position);
							}
							else
							{
								if (!walking)
									chooseWalkDestination();
								else
								{
									rotateTo(walkDest);
									// rotateTo builds its look rotation from the player toward the
									// body, so forward points away from the destination and
									// negative forward walks toward it.
									vel = -yChild.transform.forward * runSpeed;
									// The distance ignores height, because walkDest always has y =
									// 0 here.
									Vector3 posNoY = new Vector3(transform.position.x, 0, transform.position.z);
									float dist = Vector3.Distance(posNoY, walkDest);
									
									if (dist < 3)
									{
										walking = false;
										idleCounter = 0;
									}
								}
							}
						}
						else
							stageOneAttack();
					}
					else if (stage == 3)
					{
						// Each stage-3 cycle lasts 6 seconds. After 2 idle seconds the body flies
						// to a hover point and stops within 4 units, and it keeps turning toward
						// the player whenever it is not attacking.
						attackCounter += Time.deltaTime;
						
						if (attackCounter < 6)
						{
							idleCounter += Time.deltaTime;
							
							if (idleCounter > 2)
							{
								if (!walking)
									chooseHoverDestination();
								else
								{
									// Aims straight at walkDest at hoverSpeed. The Move call
									// further down eases the controller's actual velocity toward
									// this value.
									vel = (walkDest - transform.position).normalized * hoverSpeed;
									float dist = Vector3.Distance(transform.position, walkDest);
									
									if (dist < 4)
									{
										walking = false;
										idleCounter = 0;
										vel = Vector3.zero;
									}
								}
							}
						}
						else
							stageThreeAttack();
						
						rotateTo(target.position);
					}
				}
				else
				{
					// While an attack runs in stages 1–2, the body stands still but keeps facing
					// the player. In stage 3 it tracks only during beam one and otherwise leaves
					// the spin to the beam coroutines.
					if (stage < 3)
					{
						vel = Vector3.zero;
						rotateTo(target.position);
					}
					else if (stage == 3)
					{
						if (usingBeamOne)
							rotateTo(target.position);
					}
				}
			}
			else
			{
				// During a jump the coroutine moves the transform directly, so vel is zeroed. For
				// the first 1.75 seconds the body faces the player; after that, endJump starts
				// once it is grounded, and endingJump stops it from starting twice.
				vel = Vector3.zero;
				jumpCounter += Time.deltaTime;
				
				if (jumpCounter > 1.75)
				{
					if (!endingJump && controller.isGrounded)
						StartCoroutine(endJump());
				}
				else
					rotateTo(target.position);
			}
		}
		else
		{
			if (target)
				rotateTo(target.position);
		}
		
		// Stages 1–2 move with explicit gravity. Stage 3 has no gravity and eases the controller's
		// current velocity toward vel at a rate of 6 per second.
		if (stage < 3)
			controller.Move(new Vector3(vel.x, gravity, vel.z) * Time.deltaTime);
		else // "CENTER SPIDER"
		{
			// Overrides the hover velocity set earlier in this frame. Within 4 units the body is
			// lerped onto walkDest, and centering ends once it is within 0.1 units.
			if (centeringBoss)
			{
				vel = (walkDest - transform.position).normalized * hoverSpeed;
				float dist = Vector3.Distance(transform.position, walkDest);
												
				if (dist < 4)
				{
					walking = false;
					vel = Vector3.zero;
					transform.position = Vector3.Lerp(transform.position, walkDest, Time.deltaTime * 4);
					float dist2 = Vector3.Distance(transform.position, walkDest);
					
					if (dist2 < 0.1f)
						centeringBoss = false;
				}
			}
			
			if (!died)
				controller.Move(Vector3.Lerp(controller.velocity, vel, Time.deltaTime * 6) * Time.deltaTime);
		}
		
		if (fighting && stage < 3)
			checkForIdleAnimation();
		
		// The walk loop starts once when walking or turning begins and stops once when both end.
		// playingWalk stops Play from restarting it every frame.
		if (stage < 3)
		{
			if (walking || turning)
			{	
				if (!playingWalk)
				{
					walkAudio.Play();
					playingWalk = true;
				}
			}
			else if (playingWalk)
			{
				walkAudio.Stop();
				playingWalk = false;
			}
		}
		
		// Each frame the pitch eases toward 0 or toward -30 degrees, keeping the current yaw and
		// roll.
		if (!rotateDown)
			setXRotation(0);
		else
			setXRotation(-30);
		
		// After death the body sinks at a fixed 5 units per second. In stage 3 this is the only
		// Move call still running.
		if (died)
		{
			vel = Vector3.zero;
			gravity = -5;
			controller.Move(new Vector3(vel.x, gravity, vel.z) * Time.deltaTime);
		}
	}

	/// <summary>
	/// Lerps at turnSpeed, which rotateTo may have changed in stage 3.
	/// </summary>
	void setXRotation(float angle)
	{
		Vector3 ls = yChild.transform.localEulerAngles;
		yChild.transform.localRotation = 
			Quaternion.Lerp(yChild.transform.localRotation, Quaternion.Euler(angle, ls.y, ls.z), Time.deltaTime * turnSpeed);
	}	

	/// <summary>
	/// Only the body's own position is flattened to y = 0, so a target above or below adds pitch to
	/// lookRot, but only its yaw is applied. turnVelocity is a plain difference of Euler yaws, so
	/// 350 against 10 degrees reads as 340.
	/// </summary>
	void rotateTo(Vector3 pos)
	{
		// In stage 3, turnSpeed is overwritten, with hoverTurnSpeed normally or 3 while beam one
		// tracks, and it is never restored.
		if (stage == 3)
		{
			turnSpeed = hoverTurnSpeed;
			
			if (usingBeamOne)
				turnSpeed = 3;
		}
	
		Vector3 pos1 = new Vector3(transform.position.x, 0, transform.position.z);
		Vector3 dir = (pos1 - pos).normalized;
		lookRot = Quaternion.Euler(0, 0, 0);
		
		if (dir != Vector3.zero) 
			lookRot = Quaternion.LookRotation(dir);
		
		turnVelocity = Mathf.Abs(yChild.localRotation.eulerAngles.y - lookRot.eulerAngles.y);
		
		if (turnVelocity > 5)
			turning = true;
		else
			turning = false;
		
		yChild.localRotation = 
			Quaternion.Slerp(yChild.localRotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.deltaTime * turnSpeed);
	}
	
	/// <summary>
	/// Each turret gets only the negated pitch of the direction from the player to the body, eased
	/// at 6 per second. The barrels tilt up and down while the body supplies the yaw.
	/// </summary>
	void rotateGuns()
	{
		if (target)
		{
			Vector3 pos = transform.position;
			Vector3 dir = (pos - target.position).normalized;
			Quaternion lookRot = Quaternion.Euler(0, 0, 0);
			
			if (dir != Vector3.zero) 
				lookRot = Quaternion.LookRotation(dir);
			
			for (int i = 0; i < turrets.Length; i++)
				turrets[i].turretTransform.localRotation = 
				Quaternion.Slerp(turrets[i].turretTransform.localRotation, Quaternion.Euler(-lookRot.eulerAngles.x, 0, 0), Time.deltaTime * 6);
		}
	}
	
	/// <summary>
	/// The walking animation plays whenever the body is turning or has any velocity.
	/// </summary>
	void checkForIdleAnimation()
	{
		bool isWalking = false;
		
		if (turning || vel != Vector3.zero)
			isWalking = true;
		
		animator.SetBool("walking", isWalking);
	}
	
	/// <summary>
	/// Resets both timers, then uses attackNum to alternate gun volley and jump. With fewer than 3
	/// legs left, attackNum is forced to 0 on every call, so only gun volleys happen.
	/// </summary>
	void stageOneAttack()
	{
		attacking = true;
		walking = false;
		idleCounter = 0;
		attackCounter = 0;
		
		if (checkLimbsLeft() < 3)
			attackNum = 0;
			
		if (attackNum == 0)
		{
			activeEnum = gunAttack();
			StartCoroutine(activeEnum);
		}
		else
			StartCoroutine(jumpAttack());

		attackNum ++;
		
		if (attackNum > 1)
			attackNum = 0;
	}
	
	/// <summary>
	/// Picks one of the three beams with equal chance, since the integer Random.Range excludes 3.
	/// </summary>
	void stageThreeAttack()
	{
		attacking = true;
		walking = false;
		idleCounter = 0;
		attackCounter = 0;
		
		int rand = Random.Range(0, 3);
		
		if (rand == 0)
			beamOneAttack();
		if (rand == 1)
			beamTwoAttack();
		if (rand == 2)
			beamThreeAttack();

	}
	
	int checkLimbsLeft()
	{
		int lcount = 0;
		
		for (int i = 0; i < breakableLimbs.Length; i ++)
		{
			if (!breakableLimbs[i].destroyed)
				lcount ++;
		}
		
		return lcount;
	}
	
	/// <summary>
	/// Fires 30 turns 0.1 seconds apart, cycling through the turrets in order. A destroyed turret's
	/// turn fires nothing, so with 3 turrets and one destroyed, 20 rounds fly. Clearing attacking
	/// at the end lets Update resume its cycle.
	/// </summary>
	IEnumerator gunAttack()
	{
		doSound(gunAttackSound);
		int bulletCount = 30;
		float delay = 0.1f;
		int c = 0;
		int t = 0;
		
		yield return new WaitForSeconds(delay);
		animator.SetBool("shooting", true);
		
		while (c < bulletCount)
		{
			shootBullet(t);			
			c ++;
			t ++;
			
			if (t >= turrets.Length)
				t = 0;
			
			yield return new WaitForSeconds(delay);
		}
		
		animator.SetBool("shooting", false);
		attackCounter = 0;
		attacking = false;
	}
	
	/// <summary>
	/// Spread is 100 minus bulletAccuracy, clamped to 0–100, added on each axis to a direction
	/// scaled to 100. At the default of 95, each axis varies by up to ±5, roughly ±3 degrees. The
	/// bullet prefab needs a Rigidbody.
	/// </summary>
	void shootBullet(int t)
	{
		if (!turrets[t].destroyed)
		{
			Transform bullPos = turrets[t].bulletPos;
			GameObject currentBullet;
			currentBullet = Instantiate(bullet, bullPos.position, bullPos.rotation) as GameObject;
			
			Rigidbody currentBulletP = currentBullet.GetComponent<Rigidbody>();
			
			Vector3 bulletDir;
			
			float accuracy = bulletAccuracy;
			accuracy = 100 - accuracy;
			accuracy = Mathf.Clamp(accuracy, 0, 100);
			
			Vector3 inaccuracy = new Vector3(Random.Range(-accuracy, accuracy), 
											Random.Range(-accuracy, accuracy), 
											Random.Range(-accuracy, accuracy));
												
			// While the body is turning by 15 degrees or more, shots leave along the muzzle's
			// forward axis instead of aiming at the player.
			if (turnVelocity < 15)
				bulletDir = ((target.position - transform.position).normalized * 100 + inaccuracy).normalized;
			else
				bulletDir = (currentBullet.transform.forward * 100 + inaccuracy).normalized;
				
			currentBulletP.velocity = bulletDir * bulletSpeed;
		}
	}
	
	/// <summary>
	/// Clears attacking at once and hands over to the jumping flag, which Update and endJump use to
	/// finish the jump. After a 1-second wind-up and 0.5 seconds of jump animation, it launches
	/// with upward speed 20 and pulls the body over about 3 seconds. It tracks the player only
	/// while goTime is below 0.3, about 0.9 seconds.
	/// </summary>
	IEnumerator jumpAttack()
	{
		jumpCounter = 0;
		attackCounter = 0;
		attacking = false;
		jumping = true;
		yield return new WaitForSeconds(1.0f);
		
		doSound(jumpSound);
		animator.SetBool("jumping", true);
		yield return new WaitForSeconds(0.5f);
		animator.SetBool("jumping", false);
		
		gravity = 20;
		walkDest = new Vector3(target.position.x, 0, target.position.y);
		float goTime = 0;
		
		while (goTime <= 1)
		{
			goTime += Time.deltaTime / 3;
			
			if (goTime < 0.3f)
			{
				transform.position = Vector3.Lerp(transform.position, 
					new Vector3(target.position.x, transform.position.y, target.position.z), goTime);
				
				walkDest = new Vector3(target.position.x, 0, target.position.z);
			}
			else
			{
				transform.position = Vector3.Lerp(transform.position, 
					new Vector3(walkDest.x, transform.position.y, walkDest.z), goTime);
			}
			
			// Stops as soon as endJump clears jumping, so the body is no longer dragged after
			// landing.
			if (!jumping)
				yield break;
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Flies to a random hover point at lowHeight and fires the normal beams while slowly tracking
	/// the player.
	/// </summary>
	void beamOneAttack()
	{
		centeringBoss = true;
		doSound(seeSound);
		int rand = Random.Range(0, hoverPoints.Length);
		Vector3 hoverPos = hoverPoints[rand].position;
		walkDest = 
			new Vector3(hoverPos.x, lowHeight, hoverPos.z);
		walking = true;
		attacking = true;
		usingBeamOne = true;
		activeEnum = doBeamOneAttack();
		StartCoroutine(activeEnum);
	}
	
	/// <summary>
	/// The sequence is a 1-second wait, 1.5 seconds of charge particles, 4 seconds of beams, then
	/// 0.5 seconds of cool-down. Setting idleCounter to 10 makes Update pick a new hover point at
	/// once.
	/// </summary>
	IEnumerator doBeamOneAttack()
	{
		yield return new WaitForSeconds(1f);
		chargeParticle.Play();
		yield return new WaitForSeconds(1.5f);
		chargeParticle.Stop();
		setNormalBeamState(true);
		yield return new WaitForSeconds(4);
		setNormalBeamState(false);
		yield return new WaitForSeconds(0.5f);
		attacking = false;
		usingBeamOne = false;
		attackCounter = 0;
		idleCounter = 10;
	}
	
	/// <summary>
	/// Centers over centerHoverPoint at lowHeight. The body spins instead of tracking.
	/// </summary>
	void beamTwoAttack()
	{
		centeringBoss = true;
		walking = true;
		Vector3 hoverPos = centerHoverPoint.position;
		walkDest = 
			new Vector3(hoverPos.x, lowHeight, hoverPos.z);
		walking = true;
		attacking = true;
		doSound(seeSound);
		activeEnum = doBeamTwoAttack();
		StartCoroutine(activeEnum);
	}
	
	/// <summary>
	/// After 1.5 seconds it spins at 160 degrees per second for 8 seconds, about 1280 degrees in
	/// all. Charge particles run for the first second and the beams from 1 to 7.5 seconds.
	/// </summary>
	IEnumerator doBeamTwoAttack()
	{
		yield return new WaitForSeconds(1.5f);
		float t = 0;
		bool usedParticle = false;
		bool usedLaser = false;
		chargeParticle.Play();
		
		while (t < 8) // spin around
		{
			if (!usedParticle && t > 1)
			{
				chargeParticle.Stop();
				usedParticle = true;
				setNormalBeamState(true);
			}
			
			if (!usedLaser && t > 7.5f)
			{
				setNormalBeamState(false);
				usedLaser = true;
			}
			
			yChild.transform.eulerAngles += Vector3.up * Time.deltaTime * 160;
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();
		attacking = false;
		usingBeamOne = false;
		attackCounter = 0;
		idleCounter = 10;
	}
	
	/// <summary>
	/// Centers higher, at highHeight, for the fan beam.
	/// </summary>
	void beamThreeAttack()
	{
		centeringBoss = true;
		walking = true;
		Vector3 hoverPos = centerHoverPoint.position;
		walkDest = 
			new Vector3(hoverPos.x, highHeight, hoverPos.z);
		walking = true;
		attacking = true;
		doSound(seeSound);
		activeEnum = doBeamThreeAttack();
		StartCoroutine(activeEnum);
	}
	
	/// <summary>
	/// Tilts the body down for the whole attack and spins it at 100 degrees per second, 800 degrees
	/// over 8 seconds. The fan beam runs from 1 to 7.5 seconds, and rotateDown is cleared at the
	/// end.
	/// </summary>
	IEnumerator doBeamThreeAttack()
	{
		rotateDown = true;
		yield return new WaitForSeconds(1.5f);
		float t = 0;
		bool usedParticle = false;
		bool usedLaser = false;
		chargeParticle.Play();
		
		while (t < 8) // spin around
		{
			if (!usedParticle && t > 1)
			{
				chargeParticle.Stop();
				usedParticle = true;
				setFanBeamState(true);
			}
			
			if (!usedLaser && t > 7.5f)
			{
				setFanBeamState(false);
				usedLaser = true;
			}
			
			yChild.transform.eulerAngles += Vector3.up * Time.deltaTime * 100;
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();
		attacking = false;
		usingBeamOne = false;
		attackCounter = 0;
		idleCounter = 10;
		rotateDown = false;
	}
	
	/// <summary>
	/// The beam sound loops on the boss's main AudioSource and replaces its clip. Switching off
	/// stops that whole source.
	/// </summary>
	void setNormalBeamState(bool state)
	{
		if (state)
		{
			audioSrc.clip = beamSound;
			audioSrc.loop = true;
			audioSrc.Play();
		}
		else
			audioSrc.Stop();
		
		for (int i = 0; i < normalBeams.Length; i ++)
			normalBeams[i].SetActive(state);
	}
	
	void setFanBeamState(bool state)
	{
		if (state)
		{
			audioSrc.clip = beamSound;
			audioSrc.loop = true;
			audioSrc.Play();
		}
		else
			audioSrc.Stop();
	
		fanBeam.SetActive(state);
	}
	
	/// <summary>
	/// Plays the landing sound and a camera shake, then holds for 1 second before clearing jumping
	/// so the normal cycle resumes.
	/// </summary>
	IEnumerator endJump()
	{
		doSound(landSound);
		endingJump = true;
		yield return new WaitForEndOfFrame();
		MonoBehaviourSingleton<cameraManager>.Instance.doCameraShake(1);
		yield return new WaitForSeconds(1);
		jumping = false;
		walking = false;
		endingJump = false;
	}
	
	/// <summary>
	/// Draws random walk points until one differs from the current destination and lies more than 1
	/// unit away horizontally. After 21 failed draws it logs a warning and leaves walking false, so
	/// Update tries again next frame. With fewer than 3 legs the body never walks and only restarts
	/// the idle wait.
	/// </summary>
	void chooseWalkDestination()
	{
		doSound(seeSound);
		
		if (checkLimbsLeft() < 3)
		{
			idleCounter = 0;
			walking = false;
			return;
		}
		
		bool foundGood = false;
		int loopCount = 0;
		
		while (!foundGood)
		{
			Vector3 walkPointPos = walkPoints[Random.Range(0, walkPoints.Length)].position;
			
			if (walkPointPos != walkDest)
			{
				Vector3 posY = transform.position;
				Vector3 posBeg = new Vector3(posY.x, 0, posY.z);
				Vector3 posEnd = new Vector3(walkPointPos.x, 0, walkPointPos.z);				
				float posDif = Vector3.Distance(posBeg, posEnd);
					
				if (posDif > 1)
				{
					foundGood = true;
					walkDest = new Vector3(walkPointPos.x, 0, walkPointPos.z);
					walking = true;
				}
				else
					loopCount ++;
			}
			else
				loopCount ++;
			
			if (loopCount > 20)
			{
				foundGood = true;
				
				Debug.LogWarning("No valid walk point was found");
			}
		}
	}
	
	/// <summary>
	/// The same search for stage 3, but it adds a random ±4 height offset and requires more than 4
	/// units of full 3D distance.
	/// </summary>
	void chooseHoverDestination()
	{
		doSound(seeSound);
		
		bool foundGood = false;
		int loopCount = 0;
		
		while (!foundGood)
		{
			int rand = Random.Range(0, hoverPoints.Length);
			Vector3 hoverPos = hoverPoints[rand].position;
			hoverPos += new Vector3(0, Random.Range(-4f, 4f), 0);
			
			if (hoverPos != walkDest)
			{
				float posDif = Vector3.Distance(transform.position, hoverPos);
					
				if (posDif > 4)
				{
					foundGood = true;
					walkDest = hoverPos;
					walking = true;
				}
				else
					loopCount ++;
			}
			else
				loopCount ++;
			
			if (loopCount > 20)
			{
				foundGood = true;
				Debug.LogWarning("No valid walk point was found");
			}
		}
	}
	
	/// <summary>
	/// Gives the limb's own handlers 1.5 seconds for their death effect before hiding it.
	/// </summary>
	IEnumerator destroyLimb(GameObject l)
	{
		l.BroadcastMessage("enemyDied", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(1.5f);
		l.SetActive(false);
	}
	
	/// <summary>
	/// Damage counts only while fighting in stage 2, and health is clamped at zero. At zero the leg
	/// is marked destroyed, its target is swapped for jet and exhaust effects, and the stage may
	/// end. The bar is refreshed even when a hit is ignored.
	/// </summary>
	public void limbHit(float amount, int num)
	{
		if (fighting && stage == 2)
		{
			sfxManager.sfx.PlaySingleSound(hurtSound);
			breakableLimbs[num].health -= amount;
			breakableLimbs[num].health = Mathf.Clamp(breakableLimbs[num].health, 0, float.PositiveInfinity);
			
			if (breakableLimbs[num].health <= 0)
			{
				StartCoroutine(destroyLimb(breakableLimbs[num].limb));
				breakableLimbs[num].destroyed = true;
				
				if (breakableLimbs[num].jet)
					breakableLimbs[num].jet.SetActive(true);
				
				if (breakableLimbs[num].exhaust)
					breakableLimbs[num].exhaust.SetActive(true);
				
				if (breakableLimbs[num].enemyTarget)
					breakableLimbs[num].enemyTarget.SetActive(false);
				
				checkLimbStates();
			}
			else
				breakableLimbs[num].limb.BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
		}

		updateLimbHealth();
	}
	
	/// <summary>
	/// Like limbHit, except a turret disappears immediately at zero instead of after a delay.
	/// </summary>
	public void turretHit(float amount, int num)
	{
		if (fighting && stage == 2)
		{
			doSound(hurtSound);
			turrets[num].turretTransform.BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
			turrets[num].health -= amount;
			turrets[num].health = Mathf.Clamp(turrets[num].health, 0, float.PositiveInfinity);
			
			if (turrets[num].health <= 0)
			{
				turrets[num].turretTransform.gameObject.SetActive(false);
				turrets[num].destroyed = true;
				checkLimbStates();
			}
			else
				turrets[num].turretTransform.BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
		}

		updateLimbHealth();
	}
	
	/// <summary>
	/// The bar value is the sum of every leg and turret health. For example, 4 legs and 2 turrets
	/// at the default 16 give 96.
	/// </summary>
	void updateLimbHealth()
	{
		float h = 0;
		
		for (int i = 0; i < breakableLimbs.Length; i ++)
			h += breakableLimbs[i].health;
		
		for (int i = 0; i < turrets.Length; i ++)
			h += turrets[i].health;
		
		if (bossBar)
			bossBar.BroadcastMessage("updateHealth", h, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Stage 2 ends only when every leg and every turret is destroyed.
	/// </summary>
	void checkLimbStates()
	{
		bool allDestroyed = true;
		
		for (int i = 0; i < breakableLimbs.Length; i ++)
		{
			if (!breakableLimbs[i].destroyed)
				allDestroyed = false;
		}
		
		for (int i = 0; i < turrets.Length; i ++)
		{
			if (!turrets[i].destroyed)
				allDestroyed = false;
		}
		
		if (allDestroyed)
		{
			destroyAllLimbs();
			endStageTwo();
		}
	}
	
	/// <summary>
	/// Hides every piece at once, including legs still inside their 1.5-second death delay.
	/// </summary>
	void destroyAllLimbs()
	{
		for (int i = 0; i < turrets.Length; i ++)
			turrets[i].turretTransform.gameObject.SetActive(false);
		
		for (int i = 0; i < breakableLimbs.Length; i ++)
			breakableLimbs[i].limb.SetActive(false);
	}
	
	public void gotHit(float amount)
	{	
	}
	
	public void explosionHit(float amount)
	{
		if (fighting && stage == 3)
			gotHit(amount);
	}
	
	/// <summary>
	/// Sums all canister health for the bar and calls doDeath once the total reaches zero. The died
	/// check makes this happen only once.
	/// </summary>
	public void updateCanisterHealth()
	{
		if (!died)
		{
			float newHealth = 0;
		
			for (int i = 0; i < canisters.Length; i ++)
				newHealth += canisters[i].health;
	
			if (bossBar)
				bossBar.BroadcastMessage("updateHealth", newHealth, SendMessageOptions.DontRequireReceiver);
			
			if (newHealth <= 0)
				doDeath();
		}
	}

	/// <summary>
	/// Ignored while not fighting. Each hit removes one point and shows the matching tank state.
	/// With the default 3, the hits show healthPoint 2, then 1, and the third ends stage 1.
	/// </summary>
	public void glassTankHit()
	{
		if (fighting)
		{
			tankHealth --;
			
			if (bossBar)
				bossBar.BroadcastMessage("updateHealth", tankHealth * 1f, SendMessageOptions.DontRequireReceiver);
			
			doSound(hurtSound);
			
			if (tankHealth > 0)
			{
				for (int i = 0; i < tankStates.Length; i ++)
				{
					if (tankStates[i].healthPoint == tankHealth)
					{
						tankStates[i].tankMesh.enabled = true;
						
						if (tankStates[i].activate)
							tankStates[i].activate.SetActive(true);
					}
					else
						tankStates[i].tankMesh.enabled = false;
				}
			}
			else
				endStageOne();
		}
	}
	
	/// <summary>
	/// Stops a running volley and resets its flags, saves a flag through saveManager, freezes the
	/// boss, and enables the cutscene trigger. The stage stays 1 until OnEnable moves it to 2.
	/// </summary>
	void endStageOne()
	{
		if (activeEnum != null)
		{
			StopCoroutine(activeEnum);
			animator.SetBool("shooting", false);
			attackCounter = 0;
			attacking = false;
		}
		
		saveManager.SetInt("morphiteBall", 1);
		fighting = false;
		walking = false;
		turning = false;
		vel = Vector3.zero;
		
		morphiteCutsceneTrigger.SetActive(true);
	}
	
	/// <summary>
	/// Schedules stage 3 after 0.1 seconds and enables timeLordCutsceneTrigger.
	/// </summary>
	void endStageTwo()
	{
		fighting = false;
		walking = false;
		turning = false;
		vel = Vector3.zero;
		
		// start stage 3
		startStage(3, 0.1f);
		timeLordCutsceneTrigger.SetActive(true);
	}
	
	IEnumerator delayCanisterDialogue()
	{
		yield return new WaitForSeconds(3.0f);
		timeLordCanisterDialogue.SetActive(true);
	}
	
	/// <summary>
	/// Only moves stage 2 on to 3. Every other stage ignores it.
	/// </summary>
	public void callEvent()
	{
		if (stage == 2)
			startStage(3, 0.1f);
	}
	
	public void startStage(int stg, float delay)
	{
		StartCoroutine(delayStage(stg, delay));
	}
	
	/// <summary>
	/// Changes the stage after the delay, resumes fighting and runs that stage's setup once.
	/// </summary>
	IEnumerator delayStage(int stg, float delay)
	{
		yield return new WaitForSeconds(delay);
		stage = stg;
		fighting = true;
	
		if (stage == 2)
			stageTwoSetup();
		
		if (stage == 3)
			stageThreeSetup();
	}
	
	/// <summary>
	/// Makes every turret and leg a target, drops their shields, and resets the bar's maximum to
	/// their summed health. Each one needs its enemyTarget set.
	/// </summary>
	void stageTwoSetup()
	{
		float h = 0;
		
		for (int i = 0; i < turrets.Length; i ++)
		{
			turrets[i].enemyTarget.SetActive(true);
			h += turrets[i].health;
			
			if (turrets[i].shield)
				turrets[i].shield.SetActive(false);
		}
		
		for (int i = 0; i < breakableLimbs.Length; i ++)
		{
			breakableLimbs[i].enemyTarget.SetActive(true);
			h += breakableLimbs[i].health;
			
			if (breakableLimbs[i].shield)
				breakableLimbs[i].shield.SetActive(false);
		}
		
		bossBar.BroadcastMessage("getTotalHealth", (h), SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Resizes the controller for the hovering body, stops the walk visuals and audio, tags the
	/// object Enemy, and sets up each canister, sending their summed health as the new maximum.
	/// </summary>
	void stageThreeSetup()
	{
		controller.center = new Vector3(0, 1.25f, 0);
		controller.radius = 1.25f;
		controller.height = 5;
		turning = false;
		vel = Vector3.zero;
		checkForIdleAnimation();
		
		transform.tag = "Enemy";
		walkAudio.Stop();
		playingWalk = false;
		float newHealth = 0;
		
		for (int i = 0; i < canisters.Length; i ++)
		{
			newHealth += canisters[i].health;
			canisters[i].setupCanister();
		}

		bossBar.BroadcastMessage("getTotalHealth", newHealth, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Does nothing when the source or the clip is missing.
	/// </summary>
	void doSound(AudioClip s) // always play on Boss, no matter what object the script is linked to
	{
		if (audioSrc && s)
			audioSrc.PlayOneShot(s);
	}
	
	/// <summary>
	/// Stops the active coroutine and both beams, ends the fight and the music, and sets died so
	/// that Update sinks the body.
	/// </summary>
	void doDeath()
	{
		if (activeEnum != null)
			StopCoroutine(activeEnum);
		
		setNormalBeamState(false);
		setFanBeamState(false);
		attacking = false;
		fighting = false;
		GetComponent<AudioSource>().PlayOneShot(deathSound);
		musicManager.manager.setBossMusicState(false);
		died = true;
		StartCoroutine(deathAnimation());
		animator.SetBool("died", true);
		
		for (int i = 0; i < activateOnDeath.Length; i ++)
			activateOnDeath[i].SetActive(true);
	}
	
	/// <summary>
	/// Sends eight hurt flashes 0.2 seconds apart, about 1.6 seconds in all, then removes the bar.
	/// </summary>
	IEnumerator deathAnimation()
	{
		int count = 0;
		
		while (count < 8)
		{
			yield return new WaitForSeconds(0.2f);
			BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
			count++;
		}
		
		Destroy(bossBar);
		yield return new WaitForSeconds(1f);
	}
	
	/// <summary>
	/// On re-enable, stage 1 hides the glass tank and starts stage 2 after 2 seconds, and stage 2
	/// starts stage 3. On the first enable, before Start, stage is still 0, so neither branch runs.
	/// </summary>
	void OnEnable()
	{
		if (stage == 1)
		{
			tank.SetActive(false);
			startStage(2, 2);
		}

		if (stage == 2)
			startStage(3, 0.1f);
		
		if (bossBar)
			bossBar.SetActive(true);
	}
	
	/// <summary>
	/// Hides the bar while the boss is disabled; OnEnable shows it again.
	/// </summary>
	void OnDisable()
	{
		if (bossBar)
			bossBar.SetActive(false);
	}
}
