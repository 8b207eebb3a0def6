/*
 * An enemy that crawls to the player and explodes. Each frame it applies gravity, turns, and moves
 * along its backward axis. It detonates within 1.5 units at once, or within 4 units after it has
 * first been more than 6 units away. It also detonates after lifeTime seconds or on any hit, and
 * each detonation spawns explosionObject and destroys itself.
 */
using UnityEngine;

public class snailBomber : MonoBehaviour {

	private CharacterController controller;
	private Transform target;
	private Vector3 targetPos;
	private Quaternion lookRot;

	private float gravity;

	public GameObject explosionObject;
	public float moveSpeed = 2f;
	public float turnSpeed = 2f;
	public float lifeTime=12;

	private float lifeCounter;

	private bool canExplode;

	// Use this for initialization
	void Start ()
	{
		controller = GetComponent<CharacterController> ();
		Debug.Log("Start called, should have received controller");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(controller)
		{
			//gravity
			if (controller.isGrounded)
			{
				// A small constant downward pull while grounded keeps the controller touching the
				// ground; in the air the fall speed grows by 3 per second.
				gravity = -0.5f;
			}else{
				gravity -= Time.deltaTime*3;
			}

			if(target)
			{
				rotateToTarget();

				

				// rotateToTarget points the forward axis away from the target, so moving along
				// -forward carries it toward the target.
				Vector3 controlDirection = -transform.forward * moveSpeed;
				controller.Move(new Vector3(controlDirection.x,gravity,controlDirection.z) * Time.deltaTime);

			}else{
				// When no target is set, it takes the player as its target and does not move on
				// that frame.
				target = playerControls.player.transform;
			}

			float dist = Vector3.Distance(target.position,transform.position);


			if(canExplode)
			{
				if(dist<4f)
				{
					doDestroy();
				}
			}else{
			
			if(dist<1.5f)
			{
				canExplode=true;
				doDestroy();
			}

			// Moving beyond 6 units arms the wider 4 unit trigger for later frames.
			if(dist>6f)
			{
				canExplode=true;
			}
			}
		}else{
			Debug.LogWarning("controller was not set");
		}

		lifeCounter+=Time.deltaTime;
		if(lifeCounter>lifeTime)
		{
			doDestroy();
		}
	}

	void rotateToTarget()
	{
		targetPos = new Vector3(target.transform.position.x, 0, target.transform.position.z);
		Vector3 thisPos = new Vector3(transform.position.x, 0f, transform.position.z);
		// Positions are flattened to y = 0 so the turn is only around the vertical axis; identical
		// positions leave lookRot as the identity rotation.
		Vector3 targetDir = (thisPos - targetPos).normalized;
		lookRot = Quaternion.Euler(0, 0, 0);
		if (targetDir != Vector3.zero)
		{
			lookRot = Quaternion.LookRotation(targetDir);
		}
		transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(0f, lookRot.eulerAngles.y, 0f), Time.fixedDeltaTime * turnSpeed);
	}

	void doDestroy()
	{
		Instantiate(explosionObject,transform.position,Quaternion.Euler(0,0,0));
		Destroy(gameObject);
	}

	/// <summary>
	/// Any hit detonates it at once, whatever the amount.
	/// </summary>
	public void gotHit(float amount)
	{
		doDestroy();
	}

}
