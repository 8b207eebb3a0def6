/*
 * Lets the player pick up a physics object, carry it in front of the camera, and drop or throw it.
 * Pickup and drop are toggled from a centre-screen tap, an external raycast call or a pickup
 * button, and every toggle passes through a 0.25 s lockout. While carried, the body is kinematic
 * and parented to the camera, and Update eases it toward a held pose. endPickupUse instead parks
 * the object at a given pose for good. A dropped object left alone returns to its start position,
 * and loading any scene with a different name destroys it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Rewired;

public class carryObject : MonoBehaviour
{
	public GameObject triggerOnPickup;
	public AudioClip pickupSound;
	public AudioClip dropSound;
	public float pickupDistance = 4f;
	public bool spinOnDrop;
	public bool damageWhileHolding;
	public float forwardVelocity;
	public float verticalVelocity;
	public Vector3 parentedPosition = new Vector3(0f, 0.25f, 2f);
	public Vector3 parentedRotation = new Vector3(0f, 0.0f, 0.0f);
	public float parentedScale = 1f;
	public float lerpSpeed = 8f;
	public float spinSpeed = 45f;
	public bool canDrop = true;
	public float damageAmount = 0.25f;
	public float resetObjectTime = 20f;
	public bool reparentToOrigTransform;

	private Rigidbody rig;
	private bool attached;
	private Vector3 targetPos;
	private Quaternion targetRot;
	private Vector3 origScale;
	private float angle;
	private bool isDropped;
	private bool triggeredOnPickup;
	private bool playerHolding;
	private Player player;
	private float hurtCounter;
	private Vector3 origPos;
	private bool checkingTimer;
	private float timer;
	private Transform origParent;
	private bool resetting;
	private bool canUse = true;
	private string origScene = string.Empty;
	private float tapTime;
	private bool checkTap;

	/// <summary>
	/// Removes the handler from the static sceneLoaded event, which would otherwise keep calling
	/// into this destroyed component on later loads.
	/// </summary>
	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	/// <summary>
	/// Runs for every loaded scene, additive loads included. origScene is only set in Start, so a
	/// load before Start leaves the object alone; after that, any scene whose name differs from the
	/// one active at Start destroys it.
	/// </summary>
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		if (!string.IsNullOrEmpty(origScene))
		{
			if (scene.name != origScene)
			{
				Debug.Log("Destroying object: " + scene);

				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Records parent, scale and world position so a drop can reparent, the scale can ease back and
	/// a reset can return the object. player stays null if Rewired isn't ready yet, and the Cancel
	/// drop in Update then never fires.
	/// </summary>
	void Start()
	{
		origParent = transform.parent;
		origScale = transform.localScale;
		origPos = transform.position;
		rig = GetComponent<Rigidbody>();

		if (ReInput.isReady)
		{
			player = ReInput.players.GetPlayer(0);
		}

		origScene = SceneManager.GetActiveScene().name;
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void Update()
	{
		// A press and release of the left mouse button less than 0.125 s apart counts as a tap.
		// tapTime is forced to 1 while paused, so a press that spans a pause never counts as a
		// tap.
		if (Input.GetMouseButtonDown(0))
		{
			checkTap = true;
			tapTime = 0;
		}

		if (checkTap)
		{
			tapTime += Time.deltaTime;

			if (pauseManager.IsPaused)
			{
				tapTime = 1;
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			checkTap = false;

			if (tapTime < 0.125f)
			{
				// Only taps in the middle third of the screen on both axes count: on a 1920x1080
				// screen, x must lie between 640 and 1280 and y between 360 and 720.
				if (Input.mousePosition.x > (Screen.width / 3f))
				{
					if (Input.mousePosition.x < (Screen.width / 3f) * 2f)
					{
						if (Input.mousePosition.y > (Screen.height / 3f))
						{
							if (Input.mousePosition.y < (Screen.height / 3f) * 2f)
							{
								if (!attached)
								{
									// fingerRaycast casts along the camera's forward axis, so
									// where the tap landed inside that region does not change what
									// is hit.
									fingerRaycast(Vector2.zero);
								}
								else
								{
									detachFromPlayer();
								}
							}
						}
					}
				}
			}
		}

		// While carried and parented to the camera, the object eases toward parentedPosition and
		// parentedRotation; with lerpSpeed 8 at 60 fps, each frame closes about 13% of the
		// remaining gap. When attached but unparented, as after endPickupUse, it eases to
		// targetPos and targetRot instead, with angle adding a spin about Y.
		if (attached)
		{
			if (isDropped)
			{
				// angle grows by spinSpeed degrees per second, and only after endPickupUse has set
				// isDropped.
				if (spinOnDrop)
				{
					angle += Time.deltaTime * spinSpeed;
				}
			}

			if (transform.parent != null)
			{
				transform.localPosition = Vector3.Lerp(transform.localPosition, parentedPosition, Time.deltaTime * lerpSpeed);
				transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(parentedRotation), Time.deltaTime * lerpSpeed);
			}
			else
			{
				transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * lerpSpeed);
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(targetRot.eulerAngles + new Vector3(0f, angle, 0f)), Time.deltaTime * lerpSpeed);
			}

			transform.localScale = Vector3.Lerp(transform.localScale, origScale * parentedScale, Time.deltaTime * lerpSpeed);

			if (player != null)
			{
				if (!pauseManager.IsPaused)
				{
					if (player.GetButtonDown("Cancel"))
					{
						detachFromPlayer();
					}
				}
			}
		}
		else
		{
			transform.localScale = Vector3.Lerp(transform.localScale, origScale, Time.deltaTime * lerpSpeed);

			// Reset Object if not interacted with
			if (resetObjectTime > 0)
			{
				// The reset timer runs only while checkingTimer is set, from pickup until a reset
				// or endPickupUse, and it is zeroed on each drop. With resetObjectTime 20, an
				// untouched object returns 20 s after its last drop; a zero or negative time turns
				// this off.
				if (checkingTimer)
				{
					timer += Time.deltaTime;

					if (timer >= resetObjectTime)
					{
						resetToOriginalPosition();
					}
				}
			}

			// Super low
			if (transform.position.y < -1000)
			{
				resetToOriginalPosition();
			}
		}

		// Hurt Player
		if (damageWhileHolding)
		{
			if (playerHolding)
			{
				// hurtCounter keeps its value between holds. Each time it passes one second the
				// player takes damageAmount, so the defaults deal 0.25 per second held.
				hurtCounter += Time.deltaTime;

				if (hurtCounter > 1f)
				{
					hurtCounter = 0f;
					playerHealth potentialPlayerObject = playerControls.player.GetComponent<playerHealth>();
					potentialPlayerObject.forceHit(damageAmount);
				}
			}
		}
	}

	/// <summary>
	/// Toggles carrying with no distance or canUse check of its own; any checks come from
	/// attachToPlayer and detachFromPlayer.
	/// </summary>
	public void pressedPickupButton()
	{
		if (!attached)
		{
			attachToPlayer();
		}
		else
		{
			detachFromPlayer();
		}
	}

	/// <summary>
	/// Does nothing without a Rigidbody. Only velocity and position are restored; rotation, parent
	/// and scale stay as they are.
	/// </summary>
	void resetToOriginalPosition()
	{
		if (rig)
		{
			rig.velocity = Vector3.zero;
			transform.position = origPos;
			checkingTimer = false;
			timer = 0;
		}
	}

	/// <summary>
	/// Picks up or drops only when the camera's forward ray first hits this object within 100 units
	/// and the player stands closer than pickupDistance. hit.transform belongs to the collider that
	/// was struck, so a hit on a child's collider does not match.
	/// </summary>
	void fingerRaycast(Vector2 pos)
	{
		if (canUse)
		{
			Ray mouseRay = new Ray(cameraManager.Instance.cam.transform.position, cameraManager.Instance.cam.transform.forward);

			RaycastHit hit;

			if (Physics.Raycast(mouseRay, out hit, 100f))
			{
				float objDis = Vector3.Distance(playerControls.player.transform.position, transform.position);

				if (objDis < pickupDistance)
				{
					if (hit.transform.gameObject == gameObject)
					{
						if (!attached)
						{
							attachToPlayer();
						}
						else
						{
							detachFromPlayer();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// dist is measured by the caller and only limits pickup; a held object is dropped whatever
	/// dist is. The method acts only when the controller type is controller or keyboard.
	/// </summary>
	public void doRaycastEvent(float dist)
	{
		if (canUse)
		{
			bool isFling = false;

			if (controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.controller ||
				controllerTypeManager.controllerType == controllerTypeManager.controllerTypes.keyboard ||
				isFling)
			{
				if (!attached)
				{
					if (dist < pickupDistance)
					{
						attachToPlayer();
					}
				}
				else
				{
					detachFromPlayer();
				}
			}
		}
	}

	/// <summary>
	/// Sets a 0.25 s lockout during which attachToPlayer and detachFromPlayer return at once, so
	/// two toggles close together, such as a tap and a button press in one frame, cannot pick up
	/// and drop in one go.
	/// </summary>
	IEnumerator doReset()
	{
		resetting = true;

		yield return new WaitForSeconds(0.25f);

		resetting = false;
	}

	void attachToPlayer()
	{
		if (resetting) return;
		// The lockout starts before the checks below, so even a refused pickup blocks the next
		// toggle for 0.25 s.
		StartCoroutine(doReset());

		// Player Object
		playerControls playerObject = playerControls.player.GetComponent<playerControls>();

		// Invalid
		if (playerObject)
		{
			if (playerObject.morphiteForm)
			{
				return;
			}
		}

		// Player Object
		playerWeapons playerObj = playerControls.player.GetComponent<playerWeapons>();

		// Invalid
		if (playerObj)
		{
			// Temporary weapon
			if (playerObj.usingTempWeapon)
			{
				return;
			}

			// Already carrying
			if (playerObj.isCarryingObject())
			{
				return;
			}

			// Registers this object as carried; if the player has no playerWeapons, the pickup
			// still goes ahead unregistered.
			playerObj.setCarryingObject(gameObject);
		}

		doSound(pickupSound);

		playerHolding = true;

		attached = true;

		checkingTimer = true;

		// Kinematic, so physics does not move the body while it is parented to the camera and
		// eased by Update.
		rig.isKinematic = true;
		transform.parent = cameraManager.Instance.cam.transform;

		// triggerOnPickup receives callEvent at most once in this object's lifetime.
		if (!triggeredOnPickup && triggerOnPickup)
		{
			triggerOnPickup.SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
			triggeredOnPickup = true;
		}

		// Set button state
		if (pickupButton.button)
		{
			pickupButton.button.setButtonState(true, "Drop", gameObject);
		}
	}

	/// <summary>
	/// Drops without the canDrop check, the 0.25 s lockout or any call to playerWeapons, but it is
	/// still refused once canUse is false.
	/// </summary>
	public void forceDrop()
	{
		if (canUse)
		{
			timer = 0;

			attached = false;
			playerHolding = false;
			rig.isKinematic = false;

			doSound(dropSound);

			// Reparents to the original parent only when reparentToOrigTransform is set and that
			// parent still exists; otherwise the object moves to the scene root.
			if (!reparentToOrigTransform || !origParent)
			{
				transform.parent = null;
			}
			else
			{
				transform.parent = origParent;
			}

			// Throw object
			doVelocity();

			// Set button state
			if (pickupButton.button)
			{
				pickupButton.button.setButtonState(false, string.Empty, null);
			}
		}
	}

	/// <summary>
	/// A drop refused by canDrop or canUse still starts the 0.25 s lockout.
	/// </summary>
	public void detachFromPlayer()
	{
		if (resetting) return;
		StartCoroutine(doReset());

		if (canDrop)
		{
			if (canUse)
			{
				playerWeapons playerObject = playerControls.player.GetComponent<playerWeapons>();

				if (playerObject)
				{
					playerObject.dropCarryingObject();
				}

				timer = 0;

				// isKinematic is cleared first, as a kinematic body ignores the velocity; the velocity
				// is set before unparenting, and the throw direction comes from the player's facing,
				// not the camera's.
				rig.isKinematic = false;
				doVelocity();

				// Set Values
				attached = false;
				doSound(dropSound);

				if (!reparentToOrigTransform || !origParent)
				{
					transform.parent = null;
				}
				else
				{
					transform.parent = origParent;
				}

				playerHolding = false;

				// Set button state
				if (pickupButton.button)
				{
					pickupButton.button.setButtonState(false, string.Empty, null);
				}
			}
		}
	}

	/// <summary>
	/// Parks the object for good at endPos and endRot. attached stays true but the object is
	/// unparented, so Update eases it there and spins it if spinOnDrop is set. Because attached
	/// stays true, the tap, Cancel and pickup-button paths all lead to detachFromPlayer, which does
	/// nothing once canUse is cleared. Clearing checkingTimer stops the reset timer from returning
	/// it.
	/// </summary>
	public void endPickupUse(Vector3 endPos, Quaternion endRot)
	{
		checkingTimer = false;

		targetPos = endPos;
		targetRot = endRot;

		attached = true;
		timer = 0f;
		rig.isKinematic = true;
		canUse = false;

		doSound(dropSound);

		if (!reparentToOrigTransform || !origParent)
		{
			transform.parent = null;
		}
		else
		{
			transform.parent = origParent;
		}

		// Setting this to 1 makes the scale ease back to origScale.
		parentedScale = 1f;
		isDropped = true;
		playerHolding = false;

		if (playerControls.player)
		{
			playerWeapons playerObject = playerControls.player.GetComponent<playerWeapons>();

			if (playerObject)
			{
				playerObject.dropCarryingObject();
			}
		}

		// Script reference
		toolTip descriptionScript = GetComponent<toolTip>();

		if (descriptionScript != null)
		{
			descriptionScript.isDisabled = true;
		}
	}

	public void changeLerpSpeed(float speed)
	{
		lerpSpeed = speed;
	}

	/// <summary>
	/// The velocity is verticalVelocity straight up plus forwardVelocity along the player's facing.
	/// For example, 3 and 5 with the player facing +Z give (0, 3, 5); with both at the default 0,
	/// the object just falls.
	/// </summary>
	void doVelocity()
	{
		Vector3 forward = playerControls.player.transform.forward;
		rig.velocity = new Vector3(0f, verticalVelocity, 0f) + forward * forwardVelocity;
	}

	/// <summary>
	/// Plays through an AudioSource on this same object; a missing source or a null clip plays
	/// nothing.
	/// </summary>
	void doSound(AudioClip s)
	{
		AudioSource source = GetComponent<AudioSource>();

		if (source)
		{
			if (s)
			{
				source.PlayOneShot(s);
			}
		}
	}
}
