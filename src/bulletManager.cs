/*
 * Moves a projectile and applies its hit, in one of two modes. With useRaycastHit, setDestination
 * records a precomputed hit point and target, and Update interpolates from start to impact,
 * destroying the projectile on arrival. Otherwise it moves through a CharacterController, either
 * straight or homing on targetHit. The collision callbacks fill targetHit and impactPos before
 * calling doDestroy, which either triggers a bomb explosion or applies kickback, particles and hit
 * messages.
 */
using UnityEngine;

public class bulletManager : MonoBehaviour
{
	public float lifeTime = 1f;
	public float speed = 1f;
	public Vector3 targetSize;
	public GameObject impactParticle;
	public GameObject enemyParticle;
	public bool useParticle = true;
	public bool useRaycastHit = true;
	private float goTime = 0f;
	private RaycastHit hit;
	private Vector3 impactPos;
	private Vector3 startPos;
	private float distance;
	private GameObject targetHit;
	private bool used = false;
	public bool usesExplosion = false;
	private bool exploded = false;
	public bool shipMissile = false;
	public bool enemyMissile = false;
	public bool pugglesBullet = false;
	private float damage = 1f;
	public bool ignorePlayer = false;
	private Vector3 forwardMovement;
	private CharacterController controller;
	private bool homing = false;
	// Use this for initialization
	private void Start ()
	{
		controller = GetComponent<CharacterController>();
		if (pugglesBullet)
		{
			// Each trinketBone adds 0.15 to a 0.25 base, so 2 gives 0.55. Other bullets keep 1
			// unless setDamage changes it.
			damage = 0.25f + saveManager.GetInt("trinketBone") * 0.15f;
		}
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (useRaycastHit)
		{
			if (!used)
			{
				// goTime is used as the lerp factor, so the scale approaches targetSize faster as
				// the flight progresses.
				transform.localScale = Vector3.Lerp(transform.localScale, targetSize, goTime);
				// Dividing by distance makes the flight time about distance/(100*speed) seconds,
				// so distance 50 at speed 1 takes 0.5 s.
				goTime += (Time.deltaTime / distance) * 100 * speed;
				transform.position = Vector3.Lerp(startPos, impactPos, goTime);
				if (goTime >= 1)
				{
					doDestroy();

				}
			}		
		}
		else
		{
			if (controller)
			{
				// Straight flight uses the velocity captured in setDestination. A homing
				// projectile with no target falls back to the same velocity.
				if (!homing)
				{
					controller.Move(forwardMovement * Time.deltaTime);
				}
				else
				{
					if (targetHit)
					{
						rotateToTarget();
						controller.Move(transform.forward * speed * Time.deltaTime);
					}
					else
					{
						controller.Move(forwardMovement * Time.deltaTime);
					}
					 
				}
			}
		}
	}

	private void rotateToTarget()
	{
		if (targetHit)
		{
			Vector3 enemyPosition = transform.position;
			Vector3 enDir = (targetHit.transform.position - enemyPosition).normalized;
			Quaternion idealRot = Quaternion.Euler(0, 0, 0);
			// A zero direction, when the projectile sits on the target, keeps the identity
			// rotation instead of calling LookRotation.
			if (enDir != Vector3.zero)
			{
				idealRot = Quaternion.LookRotation(enDir);
			}
			
			transform.rotation = Quaternion.Slerp(transform.rotation, idealRot, Time.fixedDeltaTime * 4f);
		}
	}

	private void doDestroy()
	{
		// Explosive projectiles return without reaching Destroy here. The exploded flag stops
		// repeated hits from exploding twice.
		if (usesExplosion)
		{
			if (!exploded)
			{
				bombProjectile bomb = GetComponent<bombProjectile>();
				if (bomb)
				{
					bomb.doExplosion();
				}
				exploded = true;
			}
			return;
		}
		if (targetHit)
		{
			enemyKickback eKickback = targetHit.GetComponent<enemyKickback>();
			if (eKickback)
			{
				eKickback.addKickback(transform.forward);
			}
			if (targetHit.tag == "Enemy")
			{
				if (useParticle)
				{
					Instantiate(enemyParticle, impactPos, transform.rotation);
				}
				if (playerControls.player)
				{
					targetHit.SendMessage("checkForHurtAggro",playerControls.player.transform,SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				if (useParticle)
				{
					Instantiate(impactParticle, impactPos, transform.rotation);
				}
			}
			// This passes unless a puggles bullet or an ignorePlayer bullet hits an object tagged
			// "Player".
			if (!pugglesBullet || (pugglesBullet && targetHit.tag != "Player"))
			{
				if (!ignorePlayer || (ignorePlayer && targetHit.tag != "Player"))
				{
					if (pugglesBullet)
					{
						targetHit.SendMessage("ignoreStun",SendMessageOptions.DontRequireReceiver);
						if (robotPug.pug)
						{
							robotPug.pug.SendMessage("hitEnemy",SendMessageOptions.DontRequireReceiver);
						}
					}
					targetHit.SendMessage("gotHit", damage,SendMessageOptions.DontRequireReceiver);
					if (ignorePlayer)
					{
						targetHit.SendMessage("alerted",SendMessageOptions.DontRequireReceiver);
					}
				}
			}
					
					
		}
		Destroy(gameObject);
	}

	public void cancelParticle()
	{
		useParticle = false;
	}

	/// <summary>
	/// In non-raycast mode, forwardMovement is taken from the current facing, so the rotation must
	/// be set before this call. Homing is enabled by the saved upgrade or by shipMissile.
	/// </summary>
	public void setDestination(Vector3 hitPoint, GameObject target)
	{
		if (useRaycastHit)
		{
			targetHit = target;
			startPos = transform.position;
			impactPos = hitPoint;
			distance = Vector3.Distance(startPos, impactPos);
		}
		else
		{
			if (saveManager.GetInt("missileHoming") > 0 || shipMissile)
			{
				homing = true;
			}
			forwardMovement = transform.forward * speed;
		}
	}

	public void setDamage(float amount)
	{
		damage = amount;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!useRaycastHit)
		{
			// Triggers with other tags are passed through without a hit.
			if (other.tag == "Enemy" || other.tag == "Ground" || other.tag == "Terrain" || other.tag == "Wall")
			{
				targetHit = other.gameObject;
				impactPos = transform.position;
				doDestroy();
			}
		}
	}

	private void OnCollisionEnter(Collision other)
	{
		if (!useRaycastHit)
		{
			Rigidbody rb = GetComponent<Rigidbody>();
			if (rb)
			{
				// Making the body kinematic stops the physics response before the hit is
				// processed.
				rb.isKinematic = true;
			}
			targetHit = other.gameObject;
			impactPos = transform.position;
			doDestroy();
		}
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (!useRaycastHit)
		{
			targetHit = hit.gameObject;
			impactPos = transform.position;
			doDestroy();
		}
	}

	public void setHomingTarget(Transform other)
	{
		targetHit = other.gameObject;
	}

	public void getHomingTarget(GameObject other)
	{
		// This fills only an empty slot, so the first target offered while homing sticks.
		// setHomingTarget replaces it unconditionally.
		if (homing && !targetHit)
		{
			targetHit = other;
		}
	}
}
