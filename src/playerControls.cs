/*
 * Runs a first-person character each frame. Touches on the left half of the screen drive a virtual
 * move stick, and drags on the right half turn the view; once any Rewired stick passes 0.5,
 * controller axes and buttons take over instead. A single vertical scalar, gravity, is integrated
 * for falling, jumping, swimming and gliding, then combined with the stick input in one
 * CharacterController.Move call. The same Update also sets camera pitch, head bob and the follow
 * distance for the ball form. Other scripts switch modes through the public setters (vehicle,
 * water, freeze, scanning, camera lock, ball form) and read the static fields. Timed effects run
 * as coroutines that wait and then re-check a flag, so a later state change can override them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Rewired;

public class playerControls : MonoBehaviour
{
	/// <summary>
	/// World-space velocity published for other scripts: the normalized input times all speed
	/// factors, plus gravity * 8 vertically, rather than controller.velocity.
	/// </summary>
	public static Vector3 playerVelocity;

	public Transform cam;
	public musicManager music;
	public ParticleSystem bubbles;
	public Image underwater;
	public AudioClip waterSplash;
	public ParticleSystem splashParticle;
	public AudioClip waterEmerge;
	public GameObject map;
	public AudioClip jumpSound;
	public AudioClip landSound;
	public AudioSource glideSrc;
	/// <summary>
	/// Set by enteredVehicle and cleared by finishVehicleExit; while true, startGlide returns
	/// early.
	/// </summary>
	internal bool inVehicle = false;

	/// <summary>
	/// x and z hold the strafe and forward input for this frame, taken from the touch stick
	/// (magnitude at most 1) or the Rewired axes, and zeroed when no finger is down.
	/// </summary>
	private float x = 0f;
	private float z = 0f;
	/// <summary>
	/// Base speed in units per second, multiplied by speedModifier and speedMultiplier, and by 1.5
	/// in ball form.
	/// </summary>
	private float speed = 11f;
	public bool headBob = true;
	internal bool canExitVehicle = true;
	public static CharacterController controller;
	public GameObject playerModel;
	public RectTransform startJoy;
	public RectTransform endJoy;
	public Transform freezeModel;
	public GameObject iceBreakParticle;
	public GameObject morphiteBall;

	private bool frozen = false;
	/// <summary>
	/// Vertical motion scalar, positive upward, applied as gravity * 8 units per second. A jump
	/// sets 1.7, giving 13.6 units/s, and losing 3 per second takes about 0.57 s to reach the apex.
	/// </summary>
	private float gravity;
	private float xSensitivity = 3f;
	private float ySensitivity = 3f;
	/// <summary>
	/// Pitch limits in degrees for rotY.
	/// </summary>
	private float minY = -60f;
	private float maxY = 60f;
	private float rotY = 0f;
	private float rotX = 0f;
	private bool canAim = true;
	private bool usingGravity = true;

	public static bool inWater = false;
	private Vector2 leftStickStart;
	private Vector2 rightStickStart;
	/// <summary>
	/// Set true on the ground; cleared by a jump, or once jumpCounter passes 0.15 while airborne.
	/// </summary>
	private bool canJump = false;
	private float jumpCounter = 0f;
	public static bool canMove = true;
	/// <summary>
	/// Buffered jump request that lives for 0.15 s (applyJumpCounter), so a press just before
	/// landing still jumps.
	/// </summary>
	private bool applyJump = false;
	private Vector2 lookMove;
	/// <summary>
	/// Look delta smoothed toward lookMove at rate 16; static so other scripts can read it.
	/// </summary>
	public static Vector2 lookLerp;
	private playerWeapons pWeapons;
	private bool isPaused = false;
	private Vector3 swingVelocity;
	/// <summary>
	/// 1.25 with the runSpeed upgrade, otherwise 1. It also scales jump strength to 1.7 *
	/// speedModifier.
	/// </summary>
	private float speedModifier = 1f;
	private bool canGlide = false;
	private bool gliding = false;
	private bool glideBoots = true;
	/// <summary>
	/// Setting false makes Update ease the camera back to local zero, then set this true again.
	/// </summary>
	private bool doneLerping = true;
	private float glideCounter = 0f;
	private float landCounter = 0f;
	/// <summary>
	/// Set by OnControllerColliderHit; while true, jumps are blocked.
	/// </summary>
	private bool tooSteep = false;
	private bool holdingJump = false;
	/// <summary>
	/// Lets a buffered jump fire without canJump; set only by forceJump.
	/// </summary>
	private bool forcingJump = false;
	private float applyJumpCounter = 0f;
	private bool cameraLocked;
	/// <summary>
	/// fingerId of the touch that owns the move stick, or -1 when no finger holds it.
	/// </summary>
	private int curTouch = -1;
	private bool lerpCamera;
	private bool scanning = false;
	private bool usingJoystick = false;
	private float sineRot;
	private float forwardVelocity;
	public static float strafeVelocity;
	private basicVehicle targetVehicle;
	/// <summary>
	/// Target push from a velocity trigger; realtimeAddedVel eases toward it at rate 3 and is the
	/// value added to Move.
	/// </summary>
	private Vector3 addedVelocity = Vector3.zero;
	private Vector3 realtimeAddedVel = Vector3.zero;
	public static GameObject player = null;
	private Player playerC;
	private bool usingMoveStick = false;
	internal bool usingController = true;
	internal bool morphiteForm = false;
	public static bool inTunnel = false;
	/// <summary>
	/// Seconds left in ball form, starting at 20. Update reverts the form once this goes below
	/// zero, unless inTunnel is set.
	/// </summary>
	private float morphiteBallCounter = 0f;
	/// <summary>
	/// Checked by delayTurnOffBall, so re-entering ball form within its 0.5 s wait keeps the ball
	/// shown.
	/// </summary>
	private bool m_MorphiteActive = false;
	public static bool m_bInsideVehicle = false;
	public LayerMask layerMask;
	public static LayerMask raycastLayerMask;

	/// <summary>
	/// 1 + 0.15 per trinketCapacitor level; for example, level 2 gives 1.3.
	/// </summary>
	private float speedMultiplier = 1f;

	// Use this for initialization
	void Start () {	

		// The first instance to start claims the static player reference.
		if (player == null) {
			player = this.gameObject;
		}
		controller = GetComponent<CharacterController>();
		pWeapons = GetComponent<playerWeapons>();

		// Initial aim sensitivity; Update later replaces it with a 0.15 factor for touch and 0.4
		// for a controller.
		xSensitivity = 0.01f + (optionsManager.aimXValue * 0.1f);
		ySensitivity = 0.01f + (optionsManager.aimYValue * 0.1f);

		usingController = false;

		// Movement and damage stay off until something calls playerCanMove(true).
		playerCanMove(false);

		updateUpgrade();
		speedMultiplier = 1 + (saveManager.GetInt("trinketCapacitor") * 0.15f);

		// Resets water state and shows the map, without the emerge sound or splash.
		exitedWater(false);
		// Rewired may not be ready yet; Update retries while playerC is null.
		if (ReInput.isReady) {
			playerC = ReInput.players.GetPlayer(0);
		}
		raycastLayerMask = layerMask;
    }
	/// <summary>
	/// Runs on each enable: re-reads the capacitor level and resets water state.
	/// </summary>
	void OnEnable () {
		speedMultiplier = 1 + (saveManager.GetInt("trinketCapacitor") * 0.15f);
		exitedWater(false);
	}

	/// <summary>
	/// Called from Update when y drops below -1000. Gravity is zeroed so the fall speed does not
	/// carry over to the recovery point, or to the pod if there is no recovery manager.
	/// </summary>
	void playerFellThroughMap () {
		gravity = 0f;
		if (staticRecoverPlayer.manager != null) {
			transform.position = staticRecoverPlayer.manager.recoverPosition();
		}
		else {
			transform.position = podManager.pod.transform.position;
		}
	}

	/// <summary>
	/// Grants resources, chunks, weapons, ammo, resistances and ball form by writing save flags
	/// directly, then adds catalog scans and named resources.
	/// </summary>
	public void addDebugResources () {
		Debug.Log("ADDED RESOURCES, AMMO, CHUNKS, AND UNLOCKED ALL WEAPONS AND SHIP UPGRADES");
		resourcesPage.resource.debugAddAllResources();
		chunksManager.chunks += 10000;

		saveManager.SetInt("podBeacon", 1); 
		saveManager.SetInt("bombWeapon", 1);
		saveManager.SetInt("playerScanner", 1);
		saveManager.SetInt("turretDog", 1);
		saveManager.SetInt("chargeWeapon", 1);
		saveManager.SetInt("missileWeapon", 1);
		saveManager.SetInt("grapplingWeapon", 1);
		saveManager.SetInt("platformWeapon", 1);
		saveManager.SetInt("rifleWeapon", 1);

		saveManager.SetInt("laserQuantity", 50);
		saveManager.SetInt("bombQuantity", 3);
		saveManager.SetInt("missileQuantity", 10);
		saveManager.SetInt("grapplingQuantity", 100);
		saveManager.SetInt("chargeQuantity", 10);
		saveManager.SetInt("beaconQuantity", 100);
		saveManager.SetInt("rifleQuantity", 150);

		saveManager.SetInt("pistolFireRate", 5);
		saveManager.SetInt("pistolCapacity", 5);
		saveManager.SetInt("pistolDamage", 5);
		saveManager.SetInt("pistolAccuracy", 5);

		saveManager.SetInt("laserQuantity", 100);

		saveManager.SetInt("heatResistance", 1);
		saveManager.SetInt("coldResistance", 1);
		saveManager.SetInt("toxinResistance", 1);
		saveManager.SetInt("extremeHeatResistance", 1);
		saveManager.SetInt("extremeColdResistance", 1);

		saveManager.SetInt("morphiteBall", 1);

		catalogPage.scanInfo s = new catalogPage.scanInfo();
		s.dataType = "Heat Resistance";
		s.name = "Heat Cheat";
		s.rare = true;
		s.species = "Animal";
		s.use = "Upgrade Armor";
		s.value = 500;
		bool success = catalogPage.catalog.createNewScan(s);
		success = catalogPage.catalog.createNewScan(s);

		catalogPage.scanInfo s2 = new catalogPage.scanInfo();
		s2.dataType = "Cold Resistance";
		s2.name = "Cold Cheat";
		s2.rare = true;
		s2.species = "Animal";
		s2.use = "Upgrade Armor";
		s2.value = 500;
		success = catalogPage.catalog.createNewScan(s2);
		success = catalogPage.catalog.createNewScan(s2);

		resourcesPage.resource.addResource("Xenite", 150);
		resourcesPage.resource.addResource("Crylogen", 150);
		resourcesPage.resource.addResource("Giocol", 150);
		resourcesPage.resource.addResource("Brycol", 150);
		resourcesPage.resource.addResource("Ferrogen", 150);
		resourcesPage.resource.addResource("Lumite", 150);
		resourcesPage.resource.addResource("Fezium", 150);
		resourcesPage.resource.addResource("Quantium", 150);
	}

	void Update () {
		// Touch input, gravity, jumping, gliding, controller input and freeze handling run only
		// while not paused; camera and movement below still run.
		if (!isPaused) {
			if (optionsManager.headBobValue == 1) {
				headBob = true;
			}
			else {
				headBob = false;
			}

			//Look over each touch
			if (Input.touchCount > 0) {
				for (int t = 0; t < Input.touchCount; t++) {
					Touch touch = Input.GetTouch(t);

					//remember position for left joystick
					if (touch.position.x < Screen.width / 2) {

						//on began touch
						if (touch.phase == TouchPhase.Began) {
							// Only the first left-half touch claims the stick; other left touches
							// are ignored until it is released.
							if (!usingMoveStick) {
								usingMoveStick = true;

								//remember touch
								curTouch = touch.fingerId;

								//Set both joysticks to touch position
								leftStickStart = touch.position;
								startJoy.position = touch.position;

								usingJoystick = true;
								// The stick images appear after 0.15 s, and only if the stick is
								// still in use, so a quick tap shows nothing.
								StartCoroutine(turnOnJoysticks());	

								usingController = false;
							}
						}
						else {

							//if this is the touch we're looking for'
							if (touch.fingerId == curTouch) {

								usingController = false;

								//Get direction from starting point
								float dist = Vector2.Distance(leftStickStart, touch.position);

								// Dead-zone radius in pixels: 60 when moveValue is 0, 30 at 0.5,
								// and 0 at 1.
								float test = 60f - (60f * optionsManager.moveValue);

								if (dist > test) {
									//make dead zone smaller but keep range clamped
									float pow = (dist - 30)/(100);

									pow = Mathf.Clamp(pow, (optionsManager.moveValue * .1f), 1f);

									//set bounds for accuracy
									Vector2 newVal = (touch.position - leftStickStart).normalized * pow;
									
									//set d-pad values
									x = newVal.x;
									z = newVal.y;	
								}else {
									x = 0;
									z = 0;
									endJoy.position = touch.position;
								}

								//update position
								endJoy.position = touch.position;

								// if end is too far away from start, pull end back towards start
								float distnow = Vector3.Distance(startJoy.position, endJoy.position);
								// Clamps only the knob image to 60 px from its base; x and z still
								// use the unclamped distance.
								if (distnow > 60) {
									endJoy.position = startJoy.position + (endJoy.position - startJoy.position).normalized * 60;
								}
							}
						}
					}
					//remember position for right joystick
					else {
						// A lone right-half touch releases the move stick and hides its images.
						if (Input.touchCount <= 1) {
							//deactivate joystick
							curTouch = -1;
							x = 0;
							z = 0;
							startJoy.GetComponent<Image>().enabled = false;
							endJoy.GetComponent<Image>().enabled = false;
							usingJoystick = false;
						}

					}
					 //look at right joystick
					if (touch.position.x > Screen.width / 2) {
						usingController = false;

						lookMove = Vector2.zero;
						xSensitivity = 0.01f + (optionsManager.aimXValue * 0.15f);
						ySensitivity = 0.01f + (optionsManager.aimYValue * 0.15f);

						if (touch.phase == TouchPhase.Moved) {

							lookMove = touch.deltaPosition;
						} else{
							lookMove = Vector2.zero;
						}

						// One finger on the right half means no finger holds the stick, so a new
						// left touch may claim it.
						if (Input.touchCount == 1) {
							usingMoveStick = false;
						}
					}else {
						if (Input.touchCount == 1) {
							lookMove = Vector2.zero;
						}
					}
				}

			} 
			//no touches anymore
			else {
				//deactivate joystick
				curTouch = -1;
				usingMoveStick = false;
				x = 0;
				z = 0;
				lookMove = Vector2.zero;
				startJoy.GetComponent<Image>().enabled = false;
				endJoy.GetComponent<Image>().enabled = false;
				usingJoystick = false;
			}


			if (usingGravity && controller.enabled) {
				if (!controller.isGrounded) {
					landCounter += Time.deltaTime;

					if (!inWater) {
						// Out of water, gravity drops 3 per second.
						gravity -= Time.deltaTime * 3f;
					}
					else {
						// In water, holding jump swims up at 2 per second; otherwise the player
						// sinks at the same rate.
						if (!scanning) {
							if (holdingJump) {
								gravity += Time.deltaTime * 2f;
							}
							else {
								gravity -= Time.deltaTime * 2f;
							}
						}
						else {
							// While scanning underwater, gravity eases toward 0 at 1.5 per second
							// and snaps to 0 below 0.02, so the player hovers.
							if (gravity != 0f) {
								if (gravity < 0f) {
									gravity += Time.deltaTime * 1.5f;		
								}
								if (gravity > 0) {
									gravity -= Time.deltaTime * 1.5f;	
								}

								float a = Mathf.Abs(gravity);
								if (a < 0.02f) {
									gravity = 0f;	
								}
							}
						}
					}

					jumpCounter += Time.deltaTime;
					if (jumpCounter > 0.15f) {
						canJump = false;
					}

					if (inWater) {
						// Water caps vertical speed at ±1.25, which is ±10 units/s.
						gravity = Mathf.Clamp(gravity, -1.25f, 1.25f);
					}

					//Stop movement when hitting ceiling
					if (controller.enabled && controller.collisionFlags == CollisionFlags.Above && gravity > 0) {
						gravity = 0;
					}
				} else {
					
					// The land sound plays only after more than 0.5 s airborne, so small drops
					// stay silent.
					if (landCounter > 0.5f) {
						doSound(landSound);
					}	
					landCounter = 0f;

					canJump = true;
					// A small downward value keeps Move pushing into the ground, which keeps
					// isGrounded true on the next frame.
					gravity = -0.5f;
				}
			}
			else if(usingGravity) {
				//set gravity to -0.5f
				if (controller.isGrounded) {
					gravity = -0.5f;
				}
				else {
					gravity -= Time.deltaTime * 3f;
				}
			}

			// Fall-speed cap: -0.33 (2.64 units/s) in ball form, and -7 (56 units/s) otherwise.
			if (morphiteForm) {
				gravity = Mathf.Clamp(gravity, -.33f, Mathf.Infinity);
			}
			else {
				gravity = Mathf.Clamp(gravity, -7f, Mathf.Infinity);
			}


			if (applyJump) {
				applyJumpCounter += Time.deltaTime;
				if (applyJumpCounter > 0.15f) {
					applyJump = false;
				}
			}

			//jump
			if (canMove && !tooSteep && applyJump) {
				if (canJump || forcingJump) {
					if (forcingJump) {
						forcingJump = false;
					}

					if (!inWater) {
						gravity = 1.7f * speedModifier;
					}
					else {
						// Underwater, a jump is a fixed 0.5 upward, about 4 units/s.
						gravity = 0.5f;
					}

					if(!inWater)doSound(jumpSound);

					canJump = false;
					applyJump = false;
					// Only a completed jump enables gliding, so a glide needs a later jump press
					// while airborne.
					canGlide = true;
				}
			}

			//glide
			if (gliding) {
				glideCounter += Time.deltaTime;
				gravity = 0.25f;

				if (glideCounter >= 3f) {
					stopGlide();
				}
			}

			bool usingRewired = false;

			// Retries getting the Rewired player until ReInput is ready.
			if (playerC == null) {
				if (ReInput.isReady) {
					playerC = ReInput.players.GetPlayer(0);					
				}
			}
			else {
				if (usingController) {

					if (!pauseManager.IsPaused) {

						xSensitivity = 0.01f + (optionsManager.aimXValue * 0.4f);
						ySensitivity = 0.01f + (optionsManager.aimYValue * 0.4f);

						x = playerC.GetAxis("MoveHorizontal");
					    z = playerC.GetAxis("MoveVertical");

						if (!usingRewired) {
							// Scales controller look input by frame time; at 60 fps lookMulti is
							// 2.
							float lookMulti = (Time.deltaTime * 60f * 2f);
							lookMove = new Vector2(playerC.GetAxis("LookHorizontal") * optionsManager.aimXValue * lookMulti, playerC.GetAxis("LookVertical") * optionsManager.aimYValue * lookMulti);
						}

					    //JUMP
					    if (playerC.GetButtonDown("Jump")) {
							doJump();
						}


						//SHOOT
						if (playerC.GetButtonDown("Shoot")) {
							pWeapons.mobileButtonDown();
						}

						//RAYCAST COMMAND
						if (playerC.GetButtonDown("TabRight") || playerC.GetButtonDown("Target")) {
							// Sends the screen centre to every fingerRaycast receiver on this
							// object and its children.
							BroadcastMessage("fingerRaycast", new Vector2(Screen.width/2f, Screen.height/2f), SendMessageOptions.DontRequireReceiver);
						}

						//OPEN TABS
						if (playerC.GetButtonDown("TabLeft") && weaponsPopup.popup) {
							weaponsPopup.popup.openPopup();
						}

						if (playerC.GetButtonDown("DpadLeft")) {
							pWeapons.cycleWeaponsLeft();
						}

						if (playerC.GetButtonDown("DpadRight")) {
			
							pWeapons.cycleWeaponsRight();
						}

						if (playerC.GetButtonDown("DpadDown")) {

							pWeapons.cycleLastWeapon();
						}

						if (playerC.GetButtonDown("Action")) {

							checkForAction();
						}

						//KEYBOARD CONTROLS
						if (Input.GetKeyDown(KeyCode.Alpha1)) {
							pWeapons.pressedWeaponNum(0);
						}
						if (Input.GetKeyDown(KeyCode.Alpha2)) {
							pWeapons.pressedWeaponNum(1);
						}
						if (Input.GetKeyDown(KeyCode.Alpha3)) {
							pWeapons.pressedWeaponNum(2);
						}
						if (Input.GetKeyDown(KeyCode.Alpha4)) {
							pWeapons.pressedWeaponNum(3);
						}
						if (Input.GetKeyDown(KeyCode.Alpha5)) {
							pWeapons.pressedWeaponNum(4);
						}
						if (Input.GetKeyDown(KeyCode.Alpha6)) {
							pWeapons.pressedWeaponNum(5);
						}
						if (Input.GetKeyDown(KeyCode.Alpha7)) {
							pWeapons.pressedWeaponNum(6);
						}
						if (Input.GetKeyDown(KeyCode.Alpha8)) {
							pWeapons.pressedWeaponNum(7);
						}
						if (Input.GetKeyDown(KeyCode.Alpha9)) {
							pWeapons.pressedWeaponNum(8);
						}
					}
					else {
						// While pauseManager reports a pause, only closing the weapons popup is
						// handled.
						if (playerC.GetButtonDown("TabLeft") || playerC.GetButtonDown("Cancel")) {
							if (weaponsPopup.popup && weaponsPopup.popup.gameObject.activeInHierarchy) {
								weaponsPopup.popup.closePopup();
							}
						}
					}
				}else {
					// Switches to controller mode when any move or look axis passes 0.5; a new
					// touch switches back.
					if (playerC.GetAxis("MoveHorizontal") > 0.5f || 
						playerC.GetAxis("MoveHorizontal") < -0.5f || 
						playerC.GetAxis("MoveVertical") < -0.5f || 
						playerC.GetAxis("MoveVertical") > 0.5f || 
						playerC.GetAxis("LookHorizontal") > 0.5f ||
						playerC.GetAxis("LookHorizontal") < -0.5f || 
						playerC.GetAxis("LookVertical") < -0.5f || 
						playerC.GetAxis("LookVertical") > 0.5f)
					{

						usingController = true;
					}

				}
			}

			// The z key toggles freeze.
			if (Input.GetKeyDown("z")) {
				if (frozen) {
					cancelFreeze();
				}
				else {
					doFreeze();
				}
			}
			// The ice model eases toward scale 1 when frozen and toward 2.5 when not.
			if (frozen) {
				freezeModel.localScale = Vector3.Lerp(freezeModel.localScale, Vector3.one, Time.deltaTime * 8);
			}
			else {
				freezeModel.localScale = Vector3.Lerp(freezeModel.localScale, Vector3.one * 2.5f, Time.deltaTime * 8);
			}

		}

		// Button releases are handled outside the pause check, so a release during a pause still
		// ends the jump or shot.
		if (playerC != null && usingController) {
			if (playerC.GetButtonUp("Jump")) {
				releaseJump();
			}
			if (playerC.GetButtonUp("Shoot")) {
				pWeapons.mobileButtonUp();
			}
			// If Shoot is not held but the weapons still report shooting, the shot is ended here.
			if (!playerC.GetButton("Shoot")) {
				if (pWeapons.shooting) {
					pWeapons.mobileButtonUp();
				}
			}	
		}

		lookLerp = Vector2.Lerp(lookLerp, lookMove, Time.deltaTime * 16f);

		//aim
		if (cameraLocked) {
			cam.transform.localRotation = Quaternion.Lerp(cam.transform.localRotation, Quaternion.Euler(45, 0, 0), Time.deltaTime * 4);
		}
		else if (controller.enabled && canAim && Time.timeScale > 0.1f) {
			rotX = transform.localEulerAngles.y + lookLerp.x * xSensitivity;
			rotY += lookLerp.y * ySensitivity;
			rotY = Mathf.Clamp(rotY, minY, maxY);
			transform.localEulerAngles = new Vector3(0, rotX, 0);

			// Local velocity drives head bob. Forward speed is clamped to 0..10, so the bob rolls
			// only when moving forward, by up to 0.5° at 10 units/s.
			Vector3 cV = transform.InverseTransformDirection(controller.velocity);
			forwardVelocity =  cV.z;
			strafeVelocity = cV.x;
			forwardVelocity = Mathf.Clamp(forwardVelocity, 0, 10);
			if (headBob) {
					sineRot = Mathf.Sin(Time.time * 8) * forwardVelocity /20f;
			} else {
				sineRot = 0;
			}


			if (optionsManager.invertValue == 0) {
				cam.transform.localEulerAngles = new Vector3(-rotY, 0, sineRot);
			}
			else {
				cam.transform.localEulerAngles = new Vector3(rotY, 0, sineRot);
			}
		}

		if (!morphiteForm) {
			// lerpCamera pulls the camera back to a third-person spot at (0, 1.5, -2.5).
			if (lerpCamera) {
				cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, new Vector3(0, 1.5f, -2.5f), Time.deltaTime * 5f);
			}
			else {
				// return to regular position
				if(!doneLerping) {
					// Snaps to zero once within 0.005, which stops further lerping.
					if (cam.transform.localPosition != Vector3.zero) {
						float mm = Vector3.Distance(cam.transform.localPosition, Vector3.zero);
						cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, Vector3.zero, Time.deltaTime * 5f);
					
						if (mm < .005f) {
							cam.transform.localPosition = Vector3.zero;
							doneLerping = true;
						}
					}
				}
			}

			// Outside ball form, the capsule eases back to radius 0.5, height 2 and centre zero.
			controller.radius = Mathf.Lerp(controller.radius, .5f, Time.deltaTime * 5f);
			controller.height = Mathf.Lerp(controller.height, 2f, Time.deltaTime * 5f);
			controller.center = Vector3.Lerp(controller.center, Vector3.zero, Time.deltaTime * 5f);
		}
		else {
			// Ball form: the camera trails the ball at a distance that grows with speed.
			RaycastHit hit;
			Vector3 dir = (cam.transform.position - morphiteBall.transform.position).normalized;
			float minus = 0.25f;
			if (inTunnel) {
				minus = 0f;
			}
			// For example, base speed gives 11 * 1.5 = 16.5; moving at 8.25 gives 0.5, plus 0.5,
			// so the camera sits 1 unit back. The range is 0.5 to 1.5.
			float dist = controller.velocity.magnitude / ((speed * speedModifier * speedMultiplier) * 1.5f);
			dist = Mathf.Clamp(dist, 0f, 1f);

			dist += .5f;
			// If geometry lies between the ball and the camera, the camera is placed 0.1 in front
			// of the hit. z is set directly so the lerp cannot leave it inside the wall.
			if (Physics.Raycast(morphiteBall.transform.position, dir, out hit, 10, layerMask)) {
				if (hit.distance > dist) {
					cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, new Vector3(0, minus, -dist), Time.deltaTime * 5f);
				}
				else {
					cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, new Vector3(0, minus, -hit.distance + .1f), Time.deltaTime * 5f);
					cam.transform.localPosition = new Vector3(cam.transform.localPosition.x, cam.transform.localPosition.y, -hit.distance + .1f);
				}
			}
			else {
				cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, new Vector3(0, minus, -dist), Time.deltaTime * 5f);
			}

			controller.radius = Mathf.Lerp(controller.radius, .2f, Time.deltaTime * 5f);
			controller.height = Mathf.Lerp(controller.height, .4f, Time.deltaTime * 5f);
			controller.center = Vector3.Lerp(controller.center, Vector3.up, Time.deltaTime * 5f);

			// Ball form expires when the counter runs out, but is held while in a tunnel.
			morphiteBallCounter -= Time.deltaTime;
			if (morphiteBallCounter < 0 && !inTunnel) {
				setMorphiteFormState(false);
			}

			// Weapons are kept holstered every frame in ball form.
			if (!pWeapons.holstered) {
				pWeapons.holsterWeapon();
			}
		}

		//Dpad control
		Vector3 forward = transform.forward * z;
		Vector3 strafe = transform.right * x;
		Vector3 total = new Vector3(0f, gravity, 0f) + forward + strafe;
 		total.x = Mathf.Clamp(total.x, -1, 1);
		total.y = Mathf.Clamp(total.y, -1, 1);
		total.z = Mathf.Clamp(total.z, -1, 1);
		// Gravity is part of the normalized vector, so a large vertical value shrinks horizontal
		// speed. Forward 1 with gravity -1 normalizes to a horizontal part of about 0.707.
		total = (total).normalized;

		playerVelocity = total * speed * speedModifier * speedMultiplier + new Vector3(0, gravity * 8, 0);
		float mult = 1;
		if (morphiteForm) {
			mult = 1.5f;
		}
		// total is only used for x and z in Move; gravity supplies y separately.
		total = total * Time.deltaTime * speed * speedModifier * speedMultiplier * mult;

		//move
		if (!canMove) {
			// Only horizontal motion stops; gravity, swing and trigger pushes still move the
			// controller.
			total = Vector3.zero;
		}

		realtimeAddedVel = Vector3.Lerp(realtimeAddedVel, addedVelocity, Time.deltaTime * 3f);

		if (controller.enabled) {
			// Adds input, gravity, the fading swing push and the eased trigger push in one Move.
			controller.Move(new Vector3(total.x, gravity * Time.deltaTime * 8f, total.z) + swingVelocity * Time.deltaTime + realtimeAddedVel * Time.deltaTime);
		}

		// While the controller is off in a vehicle, the camera rotation eases back to level.
		if (!controller.enabled && targetVehicle) {
			// lerp camera rotation to normal
			cam.transform.localRotation = Quaternion.Lerp(cam.transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 6f);
		}

		if(transform.position.y < -1000){
			playerFellThroughMap();
		}
	}

	/// <summary>
	/// Only one push is kept: a new trigger replaces it, and leaving any trigger clears it.
	/// </summary>
	public void enteredVelocityTrigger (Vector3 v) {
		addedVelocity = v;
	}

	public void exitedVelocityTrigger () {
		addedVelocity = Vector3.zero;
	}

	IEnumerator turnOnJoysticks () {
		yield return new WaitForSeconds(.15f);
		if (usingJoystick) {
			startJoy.GetComponent<Image>().enabled = true;
			endJoy.GetComponent<Image>().enabled = true;
		}
	}

	/// <summary>
	/// When movement is locked, the press only resets gravity to -0.5. Otherwise it buffers a jump
	/// for 0.15 s, and, with the hover upgrade, attempts a glide, which starts only in the air
	/// after a jump.
	/// </summary>
	public void doJump () {
		if (!canMove) {
			gravity = -.5f;
			return;
		}

		speedMultiplier = 1 + (saveManager.GetInt("trinketCapacitor") * 0.15f);
		holdingJump = true;
		applyJump = true;
		applyJumpCounter = 0f;

		if (saveManager.GetInt("playerHover") > 0) {
			startGlide();
		}
	}

	/// <summary>
	/// Used when leaving water with jump held, so the player hops out even though canJump is false.
	/// </summary>
	void forceJump () {
		applyJump = true;
		applyJumpCounter = 0f;
		forcingJump = true;
		if (saveManager.GetInt("playerHover") > 0) {
			startGlide();
		}
	}

	public void releaseJump () {
		holdingJump = false;
		stopGlide();	
	}

	/// <summary>
	/// Gliding needs all of: airborne, a prior jump (canGlide), out of water, no vehicle, not in
	/// ball form, and not already gliding.
	/// </summary>
	public void startGlide () {
		if (inVehicle || morphiteForm) {
			return; 
		}

		if (!gliding && !canJump && glideBoots && !inWater && canGlide) {
			//start glide
			glideSrc.Play();

			gliding = true;
			glideCounter = 0f;
		}
	}

	/// <summary>
	/// Clearing canGlide limits each jump to one glide.
	/// </summary>
	public void stopGlide () {
		if (gliding) {
			glideSrc.Stop();
			canGlide = false;
			gliding = false;
			glideCounter = 0f;
			applyJump = false;
		}
	}
	/// <summary>
	/// Freezing locks movement and aim, and thaws after 5 s unless cancelled first.
	/// </summary>
	public void doFreeze () {
		if (!frozen) {
			frozen = true;
			playerFrozen(true);
			playerCanAim(false);
			StartCoroutine(resetFreeze());
		}
	}

	IEnumerator resetFreeze() {
		yield return new WaitForSeconds(5f);
		cancelFreeze();
	}

	/// <summary>
	/// Restores movement and aim, and shows the ice-break particle for 2 s.
	/// </summary>
	public void cancelFreeze () {
		if (frozen) {
			playerFrozen(false);
			playerCanAim(true);
			frozen = false;
			iceBreakParticle.SetActive(true);
			StartCoroutine(resetIce());
		}
	}

	IEnumerator resetIce () {
		yield return new WaitForSeconds(2f);
		iceBreakParticle.SetActive(false);
	}

	/// <summary>
	/// Entering water starts with a gentle sink of -0.25, turns on bubbles and the underwater
	/// overlay, and hides the map.
	/// </summary>
	public void enteredWater () {
		gravity = -0.25f;
		inWater = true;
		bubbles.Play();
		bubbles.GetComponent<AudioSource>().Play();

		music.enteredWater();
		GetComponent<AudioSource>().PlayOneShot(waterSplash);
		underwater.enabled = true;
		map.SetActive(false);
	}

	/// <summary>
	/// With jump held, a forced jump lifts the player out. useParticle false skips the emerge sound
	/// and splash.
	/// </summary>
	public void exitedWater (bool useParticle) {
		if (holdingJump) {
			forceJump();
		}

		inWater = false;
		bubbles.Stop();
		bubbles.GetComponent<AudioSource>().Stop();

		music.exitedWater();
		if (useParticle) {
			GetComponent<AudioSource>().PlayOneShot(waterEmerge);
			splashParticle.Play();
		}
		underwater.enabled = false;
		map.SetActive(true);
	}

	//Change functions
	public void playerCanMove(bool state) {
		canMove = state;
		GetComponent<playerHealth>().canGetHurt(state);
		if (state) {
			playerCanAim(true);
		}
	}

	/// <summary>
	/// Changes only canMove; damage and aim are left to the caller.
	/// </summary>
	public void playerFrozen(bool state) {
		if (!state) {
			canMove = true;
		}else {
			canMove = false;
		}
	}

	public void playerCanAim (bool state) {
		canAim = state;
	}

	public void setPause (bool state) {
		isPaused = state;
	}

	public void updateUpgrade () {
		if (saveManager.GetInt("runSpeed") > 0) {
			speedModifier = 1.25f;
		}
		else {
			speedModifier = 1f;
		}
	}

	/// <summary>
	/// When off, Update leaves gravity at its current value instead of integrating it.
	/// </summary>
	public void setGravityState (bool state) {
		usingGravity = state;
	}

	/// <summary>
	/// Launch: gravity 3 gives 24 units/s upward, plus a horizontal push of dir * 35 that fades
	/// linearly to zero.
	/// </summary>
	public void addSwingVelocity (Vector3 dir) {
		StartCoroutine(doSwingVelocity(dir));
	}

	IEnumerator doSwingVelocity(Vector3 dir) {
		gravity = 3;

		swingVelocity = dir * 35f;
		Vector3 origVel = swingVelocity;

		float goTime = 0f;
		while(goTime < 1f) {
			// goTime reaches 1 after 2.5 s.
			goTime += Time.deltaTime / 2.5f;
			swingVelocity = Vector3.Lerp(origVel, Vector3.zero, goTime);
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();
	}

	void doSound(AudioClip sound) {
		GetComponent<AudioSource>().PlayOneShot(sound);
	}

	/// <summary>
	/// Each contact is classed by its height relative to transform.position, with a threshold of
	/// 0.35 * height (0.7 units for a height of 2).
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit) {

        float slopeAngle = Vector3.Angle(Vector3.up, hit.normal);

        //only check if player is too far off the ground
        Vector3 distPoint = hit.point - transform.position;

        //point is below player feet
        if (distPoint.y < -1f * (controller.height / 2) * .7f) {

            // A foot contact steeper than slopeLimit blocks jumps and ends any glide.
            if (slopeAngle > controller.slopeLimit) {
                tooSteep = true;
                applyJump = false;
                if (gliding) {
                        stopGlide();
                }
            }
            else {
                tooSteep = false;
            }
        }
        //point is above player head (hit ceiling)
        else if (distPoint.y > (controller.height / 2) * .7f) {
            // A ceiling normal points downward (more than 100° from up), so touching a ceiling
            // also blocks jumping.
            if (slopeAngle > 100) {
				tooSteep = true;
				applyJump = false;
                if (gliding) {
                        stopGlide();
                }
            }
            else {
                tooSteep = false;
            }

        }else {
        	tooSteep = false;
        }
    }

	/// <summary>
	/// Cutscene lock: hides the UI and map, disables the controller, pitches the camera down, pulls
	/// it back, shows the player model, then shrinks it after 1.25 s.
	/// </summary>
	public void lockPlayerAndCamera () {
		uiManager.manager.setUICanvasState(false);

		map.SetActive(false);
		controller.enabled = false;
		cameraLocked = true;
		playerCanMove(false);
		GetComponent<playerWeapons>().holsterWeapon();

		camTeleportLerp(true);

		playerModel.SetActive(true);

		StartCoroutine(doShrink());
	}

	/// <summary>
	/// Undoes the lock. Pitch resets to level, and doneLerping false returns the camera to local
	/// zero once lerpCamera is off.
	/// </summary>
	public void unlockPlayerAndCamera () {
		uiManager.manager.setUICanvasState(true);

		map.SetActive(true);
		controller.enabled = true;
		rotY = 0f;
		cameraLocked = false;
		playerCanMove(true);
		GetComponent<playerWeapons>().unholsterWeapon();

		camTeleportLerp(false);

		playerModel.SetActive(false);

		StartCoroutine(doGrow());
		doneLerping = false;
	}

	/// <summary>
	/// Shrinks from 1.35 to 0 at 3 per second, about 0.45 s.
	/// </summary>
	IEnumerator doShrink() {
		yield return new WaitForSeconds(1.25f);

		float size = 1.35f;
		while (size > 0f) {
			size -= Time.deltaTime * 3f;
			if (size < 0f) {
				size = 0f;
			}
			playerModel.transform.localScale = Vector3.one * size;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Grows from 0 to 1.35 at 2 per second, about 0.68 s.
	/// </summary>
	IEnumerator doGrow() {
		yield return new WaitForSeconds(.5f);

		float size = 0f;
		while (size < 1.35f) {
			size += Time.deltaTime * 2f;
			if (size > 1.35f) {
				size = 1.35f;
			}
			playerModel.transform.localScale = Vector3.one * size;
			yield return new WaitForEndOfFrame();
		}
	}

	public void camTeleportLerp (bool state) {
		lerpCamera = state;
	}

	public void setScanState (bool state) {
		scanning = state;
	}

	public void setCharacterControllerState (bool state) {
		controller.enabled = state;
	}

	/// <summary>
	/// Disables the controller, so the player no longer moves or aims in Update, and hides the
	/// weapons.
	/// </summary>
	public void enteredVehicle (basicVehicle v) {
		inVehicle = true;
		targetVehicle = v;

		playerCanMove(false);
		setCharacterControllerState(false);

		uiManager.manager.setBottomBarState(false);
		uiManager.manager.setBottomBarVehicleState(true);

		GetComponent<playerWeapons>().holsterWeapon();
		GetComponent<playerWeapons>().HideWeapons();
	}

	/// <summary>
	/// Needs targetVehicle to be set. It forces the vehicle to release the player, then finishes
	/// the exit at once.
	/// </summary>
	public void fastExitVehicle () {
		canExitVehicle = true;
		targetVehicle.forcePlayerExit();
		targetVehicle = null;

		finishVehicleExit();
	}

	/// <summary>
	/// Refused while the vehicle's magnitude is over 5. finishVehicleExit is not called here.
	/// </summary>
	public void exitVehicle () {
		if (canExitVehicle == true && targetVehicle) {
			if (targetVehicle.getMagnitude() > 5) {
				return;
			}
			
			targetVehicle.playerExit();
			targetVehicle = null;
		}
	}
	
	public void finishVehicleExit () {
		// Unparenting makes this a root object, which DontDestroyOnLoad below requires.
		transform.parent = null;
		inVehicle = false;
		targetVehicle = null;
		playerCanMove(true);
		setCharacterControllerState(true);
		uiManager.manager.setBottomBarState(true);
		uiManager.manager.setBottomBarVehicleState(false);

		GetComponent<playerWeapons>().unholsterWeapon();
		GetComponent<playerWeapons>().RevealWeapons();
		
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Drops any carried object, then sends the hit distance to doRaycastEvent on whatever the
	/// camera points at within 100 units.
	/// </summary>
	void checkForAction () {
		pWeapons.dropCarryingObject();

		RaycastHit hit;

		if(Physics.Raycast(cam.transform.position, cam.forward, out hit, 100f, layerMask)){
			Debug.Log("HIT: " + hit.collider.transform.name);
			hit.collider.transform.SendMessage("doRaycastEvent", hit.distance, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void setToMorphiteBall () {
		if (!morphiteForm) {
			setMorphiteFormState(true);
		}
	}

	/// <summary>
	/// Leaves ball form at once, without the 0.5 s delay of setMorphiteFormState(false).
	/// </summary>
	public void ForceMorphiteModeOff () {

		morphiteForm = false;
		m_MorphiteActive = false;
		doneLerping = false;
		morphiteBall.SetActive(false);
		pWeapons.unholsterWeapon();
	}

	/// <summary>
	/// Entering ball form shows the ball, puts away all weapons and carried items, and starts the
	/// 20 s timer. Leaving hides the ball after 0.5 s.
	/// </summary>
	public void setMorphiteFormState (bool state) {
		morphiteForm = state;

		if (state) {
			m_MorphiteActive = true;
			morphiteBall.SetActive(true);
			pWeapons.holsterWeapon();
			pWeapons.dropTempWeapon();
			pWeapons.dropCarryingObject();
			morphiteBallCounter = 20;
			
		}else {
			m_MorphiteActive = false;
			StartCoroutine(delayTurnOffBall());
			doneLerping = false;
		}
	}

	/// <summary>
	/// Hides the ball only if ball form was not re-entered during the wait.
	/// </summary>
	IEnumerator delayTurnOffBall () {
		yield return new WaitForSeconds(.5f);
		if (!m_MorphiteActive) {
			morphiteBall.SetActive(false);
			pWeapons.unholsterWeapon();
		}
	}
}
