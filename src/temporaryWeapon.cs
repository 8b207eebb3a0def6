/*
 * A pickup object the player can hold as a temporary melee, projectile or shield weapon. It is
 * picked up by a click on it within pickupDistance, by doRaycastEvent or by the pickup button;
 * attachToPlayer parents it to the player's gunParent and registers it with playerWeapons, and
 * dropping goes through playerWeapons.dropTempWeapon. While attacking is set by the mobile
 * buttons, Update runs the attack for the weapon type each frame. Each shot, and each hit taken by
 * a shield, costs one health, and at zero the weapon drops itself, re-equips the regular weapon
 * and breaks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Rewired;


public class temporaryWeapon : MonoBehaviour
{
	[System.Serializable]
	public enum tempType
	{
		melee,
		projectile,
		throwable,
		shield,
	}

	public int health = 10;
	public GameObject breakParticle;
	public float pickupDistance = 4;

	public tempType weaponType;
	public AudioClip pickupSound;
	public AudioClip attackSound;
	public float attackSoundDelay;

	public Animator animator;
	public hitEnemy hEnemy;
	public GameObject projectile;
	public Transform projectilePos;

	public Vector3 parentedPosition = new Vector3(0,0.25f,2);
	public Vector3 parentedRotation = new Vector3(0,0,0);
	public float parentedScale = 1;
	
	public float damage = 1;
	public float attackTime = 1;
	public string parameter = "attack";
	
	public float projectileVelocity = 20;
	public float projectileAccuracy = 97;

	private Rigidbody rig;
	private bool attached;
	private Vector3 targetPos;
	private Quaternion targetRot;
	private Vector3 origScale;
	private bool attacking;
	private bool attackActive;
	private temporaryShield shieldScript;
	private float attackCounter;
	private Transform cam;
	private Player player;
	private bool canUse = true;

	void OnEnable()
	{
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnLevelFinishedLoading;
	}
	
	void OnDisable()
	{		
		UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= OnLevelFinishedLoading;
	}
	
	
	/// <summary>
	/// Destroys the weapon whenever the active scene changes, unless the old scene's name is the
	/// literal string "Null"; any exception here is logged instead of thrown.
	/// </summary>
	void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene oldScene, UnityEngine.SceneManagement.Scene newScene)
	{
		try
		{
			if(oldScene.name != null && oldScene.name.ToString() != "Null")
			{
				Destroy(gameObject);
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("Exception caught in temporaryWeapon [" + e + "] on [" + this + "].",this);
		}
	}

	void Start ()
	{
		// The original scale is kept because both the held and the dropped states ease the scale
		// back toward it.
		origScale = transform.localScale;
		rig = GetComponent<Rigidbody>();
		if(hEnemy)
		{
			hEnemy.damage = damage;
		}

		if(animator)
		{
			// The animator stays off while the weapon lies in the world and is enabled only when
			// the weapon is attached.
			animator.enabled = false;
		}

		if (ReInput.isReady)
		{
			player = ReInput.players.GetPlayer(0);
		}

		if(weaponType == tempType.shield)
		{
			shieldScript = GetComponent<temporaryShield>();
		}
	}
	
	void Update ()
	{
		attackCounter += Time.deltaTime;		
		if (Input.GetMouseButtonDown(0))
		{
			fingerRaycast(Input.mousePosition);
		}

		if(attached)
		{
			// Held weapons ease toward parentedPosition and parentedRotation in the parent's
			// space. After endPickupUse the parent is null, so they ease toward targetPos and
			// targetRot in world space instead. The factor deltaTime*8 closes a fixed share of the
			// gap each frame.
			if(transform.parent != null)
			{
				transform.localPosition = Vector3.Lerp(transform.localPosition,parentedPosition,Time.deltaTime * 8);
				transform.localRotation = Quaternion.Lerp(transform.localRotation,Quaternion.Euler(parentedRotation),Time.deltaTime * 8);
			}
			else
			{
				transform.position = Vector3.Lerp(transform.position,targetPos,Time.deltaTime * 8);
				transform.rotation = Quaternion.Lerp(transform.rotation,targetRot,Time.deltaTime * 8);
			}
			transform.localScale = Vector3.Lerp(transform.localScale,origScale * parentedScale,Time.deltaTime * 8);

			// Check for incoming cancel input.
			if (player != null && player.GetButtonDown("Cancel") && !pauseManager.IsPaused)
			{
				notifyWeapons();
			}
		}
		else
		{
			transform.localScale = Vector3.Lerp(transform.localScale,origScale,Time.deltaTime * 8);
			if(transform.position.y < -1000f)
			{
				Destroy(gameObject);
			}
		}

		if(attacking)
		{
			if(weaponType == tempType.melee)
			{
				doMeleeAttack();
			}
			
			// For a shield, attack input drops the weapon.
			if(weaponType == tempType.shield)
			{
				playerControls.player.GetComponent<playerWeapons>().dropTempWeapon();
			}
			
			// Projectile weapons fire at most once every attackTime seconds, because attackCounter
			// is reset on each shot.
			if(weaponType == tempType.projectile && attackCounter >= attackTime)
			{
				attackCounter = 0;
				shootProjectile();
			}
		}
	}

	void shootProjectile()
	{
		if(animator)
		{
			StartCoroutine(doAnimation(0.01f));
		}
		
		RaycastHit hit;
		// With projectileAccuracy 97, pAccuracy is 3, so each axis of the aim gets a random offset
		// in [-3, 3] added to a point 100 units along the camera's forward.
		float pAccuracy = 100 - projectileAccuracy;
		Vector3 normVec = new Vector3(Random.Range(-pAccuracy,pAccuracy),Random.Range(-pAccuracy,pAccuracy),Random.Range(-pAccuracy,pAccuracy));
		Vector3 fireAt = this.transform.position + cam.transform.forward * 100 + normVec;

		GameObject clone = (GameObject)Instantiate(projectile,projectilePos.position,projectilePos.rotation);
		bulletManager bm = clone.GetComponent<bulletManager>();

		if(Physics.Raycast (cam.transform.position, cam.transform.forward * 100 + normVec,out hit))
		{
			// SHOOTING AT SOMETHING
			if(bm)
			{
				// A hit beyond 100 units lies past the aim distance: the projectile still flies to
				// the hit point, but it gets no target and its particle is cancelled.
				if(hit.distance < 100)
				{
					// HIT TARGET
					fireAt = hit.point;
					bm.setDestination(fireAt,hit.transform.gameObject);
					bm.setDamage(damage);
				}
				else
				{
					// TOO FAR AWAY
					fireAt = hit.point;
					bm.cancelParticle();
					bm.setDestination(fireAt,null);
				}
			}
			else
			{
				Rigidbody rig = clone.GetComponent<Rigidbody>();
				if(rig)
				{				
					rig.velocity = (fireAt).normalized * projectileVelocity;				
				}
			}
		}
		else
		{
			// SHOOTING AT NOTHING
			Debug.Log("Shooting at nothing");
			if(bm)
			{
				bm.setDestination(fireAt,null);
			}
			else
			{
				Rigidbody rig = clone.GetComponent<Rigidbody>();
				if(rig)
				{				
					rig.velocity = (fireAt).normalized * projectileVelocity;									
				}
			}
		}
		
		doSound(attackSound,0f);
		reduceHealth();
	}
	
	void fingerRaycast(Vector2 pos)
	{
		if(canUse)
		{
			Ray ray = cameraManager.Instance.cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit1;
			if (Physics.Raycast(ray, out hit1))
			{
				GameObject other1 = hit1.transform.gameObject;
				
				float pDist = Vector3.Distance(playerControls.player.transform.position,transform.position);
				// A click pickup needs the ray to hit this exact object and the player to be
				// closer than pickupDistance.
				if(pDist < pickupDistance && other1 == gameObject)
				{
					if(!attached)
					{
						attachToPlayer();
					}
				}
			}
		}
	}

	public void doRaycastEvent(float dist)
	{
		if(dist < pickupDistance)
		{
			attachToPlayer();
		}
	}

	public void attachToPlayer()
	{
		playerWeapons pw = playerControls.player.GetComponent<playerWeapons>();
		cam = pw.cam;

		playerControls playCon = playerControls.player.GetComponent<playerControls>();

		// Nothing happens while the player carries another object or is in morphite form.
		if(pw.isCarryingObject() || playCon.morphiteForm)
		{
			return;
		}

		// If another temporary weapon is held, it is dropped first and attachToPlayer runs again
		// after 0.25 seconds.
		if(pw.usingTempWeapon)
		{
			pw.dropTempWeapon();
			StartCoroutine(delayPickup());
		}
		else
		{
			doSound(pickupSound,0f);
			attached = true;
			rig.isKinematic = true;
			transform.parent = playerControls.player.GetComponent<playerWeapons>().gunParent;
			playerControls.player.GetComponent<playerWeapons>().setTemporaryWeapon(this);
			if(animator)
			{
				animator.enabled = true;
			}

			if(shieldScript)
			{
				shieldScript.setShieldState(true);
			}

			if(pickupButton.button)
			{
				pickupButton.button.setButtonState(true,"Drop",gameObject);
			}
		}
	}

	IEnumerator delayPickup()
	{
		yield return new WaitForSeconds(0.25f);
		attachToPlayer();
	}

	public void detachFromPlayer()
	{
		attacking = false;
		attached = false;
		rig.isKinematic = false;
		transform.parent = null;
		if(animator)
		{
			animator.enabled = false;
		}

		if(shieldScript)
		{
			shieldScript.setShieldState(false);
		}
	}

	public void notifyWeapons()
	{
		playerControls.player.GetComponent<playerWeapons>().dropTempWeapon();
	}

	/// <summary>
	/// Puts the weapon on a fixed world pose: it stays kinematic and attached but unparented,
	/// canUse blocks any further click pickups, and the scale eases back to the original.
	/// </summary>
	public void endPickupUse(Vector3 endPos,Quaternion endRot)
	{
		targetPos = endPos;
		targetRot = endRot;
		attached = true;
		rig.isKinematic = true;
		canUse = false;
		transform.parent = null;
		parentedScale = 1;
	}

	public void mobileButtonDown()
	{
		attacking = true;
	}
	
	public void mobileButtonUp()
	{
		attacking = false;
	}

	void doMeleeAttack()
	{
		// attackActive stops a held button from restarting the swing, and hEnemy stays unlocked
		// for the same window; doAnimation clears both after attackTime.
		if(!attackActive)
		{
			if(hEnemy)
			{
				hEnemy.weaponLocked = false;
			}

			attackActive = true;
			doSound(attackSound,attackSoundDelay);

			if(animator)
			{
				StartCoroutine(doAnimation(attackTime));
			}
		}
	}


	/// <summary>
	/// Holds the animator parameter true for time seconds, then resets it and locks hEnemy again;
	/// projectile shots pass 0.01 seconds for a brief pulse.
	/// </summary>
	IEnumerator doAnimation(float time)
	{
		if(animator)
		{
			animator.SetBool(parameter,true);
		}

		yield return new WaitForSeconds(time);

		if(animator)
		{
			animator.SetBool(parameter,false);
		}

		attackActive = false;
		if(hEnemy)
		{
			hEnemy.weaponLocked = true;
		}
	}

	void doSound(AudioClip sound,float delay)
	{
		StartCoroutine(doAttackSound(sound,delay));
	}

	IEnumerator doAttackSound(AudioClip sound,float delay)
	{
		yield return new WaitForSeconds(delay);

		AudioSource audioSrc = GetComponent<AudioSource>();
		if(audioSrc && sound)
		{
			audioSrc.PlayOneShot(sound);
		}
	}

	void doProjectileAttack()
	{
		
	}

	void doThrowableAttack()
	{
		
	}

	public void reduceHealth()
	{
		health --;
		if(health <= 0)
		{
			doDestroy();
		}
	}

	/// <summary>
	/// Drops the weapon through playerWeapons and re-equips the regular weapon before spawning
	/// breakParticle and destroying this object.
	/// </summary>
	void doDestroy()
	{
		Debug.Log("DO DESTROY CALLED ON WEAPON");
		playerWeapons pw = playerControls.player.GetComponent<playerWeapons>();
		if(pw)
		{
			pw.dropTempWeapon();
			pw.unholsterWeapon();
		}

		if(breakParticle)
		{
			Instantiate(breakParticle,transform.position,Quaternion.Euler(0,0,0));
		}
		Destroy(gameObject);
	}

	public void gotHit(float amount)
	{
		if(weaponType == tempType.shield)
		{
			reduceHealth();
		}
	}

	/// <summary>
	/// The pickup button toggles: it picks the weapon up when it is free and drops it when it is
	/// held.
	/// </summary>
	public void pressedPickupButton()
	{
		if(!attached)
		{
			attachToPlayer();
		}
		else
		{
			playerControls.player.GetComponent<playerWeapons>().dropTempWeapon();
		}
	}
	
}
