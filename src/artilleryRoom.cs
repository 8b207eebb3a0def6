/*
 * Runs the player's turret seat in ship combat. Each frame, Update reads Rewired and touch input
 * into lookMove, smooths it into lookLerp to rotate roomPivot, and fires the current weapon while
 * shooting is held and heat allows. It also eases the hull and shield bars, shield regeneration,
 * the dodge cooldown and the field of view. Start derives weapon stats once from saveManager
 * upgrade levels. Switching weapons runs doWeaponActivation, which blocks firing until its flip
 * animation ends. Damage arrives through gotHit, which drains shield before hull, and aborting
 * flows through setupAbort, confirmAbort and doFleeAnimation.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using Rewired;

public class artilleryRoom : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so it is only usable by other scripts after this component's Start has
	/// run.
	/// </summary>
	public static artilleryRoom room;

	public float cameraSensitivity = 10f;
	public AudioSource turning;

	public RectTransform arrowPivot;
	public Transform arrowCanvas;

	public Camera cam;

	public Transform[] bulletPos;

	public Transform weaponParent;

	[System.Serializable]
	public class weapon {
		public string name = string.Empty;
		public string unlockPref = string.Empty;
		public GameObject gunPivot;
		public Transform[] guns;
		public GameObject bullet;
		public Sprite buttonImage;
		/// <summary>
		/// Seconds between shots, compared against shotCounter; each upgrade level lowers it by
		/// prefFireRate.
		/// </summary>
		public float fireRate;
		public string fireratePref;
		public float prefFireRate;
		internal float curFireRate;
		public float damage;
		public string damagePref;
		public float prefDamageRate;
		internal float curDamage;
		/// <summary>
		/// Clamped to 0..100 after upgrades; Update spreads the aim point by up to 100 minus this
		/// on each axis.
		/// </summary>
		public float accuracy;
		public string accuracyPref;
		public float prefAccRate;
		internal float curAccuracy;
		public string cooldownPref;
		internal float curCooldown;
		/// <summary>
		/// Heat added per shot when useCooldown is set; heat reaching 1 overheats.
		/// </summary>
		internal float shootCooldown;
		public bool useCooldown;
	}
	public weapon[] weapons;
	public GameObject bullet;
	public AudioClip shotSound;
	public SpriteRenderer heatIcon;
	public Image shieldBar;
	public Image hullBar;
	public RectTransform reticule;

	public Image gunButton;
	public Image dodgeButton;

	public Transform roomPivot;

	private Vector2 lookMove;
	private Vector2 lookLerp;
	/// <summary>
	/// Replaced from the aim options whenever any touch is present.
	/// </summary>
	private float xSensitivity = 0.5f;
	private float ySensitivity = 0.5f;
	private float rotY;
	private float rotX;
	private float turnVolume;

	private bool shooting;
	private float shotCounter;
	private bool overheated;
	/// <summary>
	/// Heat level, floored at 0; it also serves as the heat icon's alpha.
	/// </summary>
	private float heatCounter;
	private float heatColorTime;
	private Color heatColor;
	private Color origHeatColor;
	/// <summary>
	/// Index of the barrel for the next shot into bulletPos and guns, wrapping at the bulletPos
	/// length.
	/// </summary>
	private int gunStep;

	private float shieldHealth = 10f;
	private float origShield;
	private float hullHealth = 10f;
	private float origHull;

	private RectTransform hullRect;
	private RectTransform shieldRect;

	/// <summary>
	/// Counts toward the next 1-point shield regeneration; gotHit sets it negative to delay
	/// regeneration.
	/// </summary>
	private float shieldCounter;

	private bool targeting;
	private Transform targetingTarget;
	private Vector3 bulletPath;

	private bool died;

	private float shieldRechargeRate;

	private int curWeapon;
	private float angle;

	/// <summary>
	/// False while doWeaponActivation is flipping guns, which blocks firing and further switching.
	/// </summary>
	private bool canShoot = true;

	private bool dodging;
	private float dodgeTime = 15f;
	private BoxCollider shipCol;
	private bool canDodge = true;
	private float dodgeCooldown;
	private Color dodgeButtonColor;

	private bool showingAbort;

	public Animator cameraAnimator;

	public AudioClip dodgeSound;
	public AudioClip dodgeRecharged;

	public GameObject deathParticle;
	public RenderTexture shipIcon;
	public AudioClip abortSound;
	private bool canAbort;
	public GameObject[] abortButtons;
	public shipSpawner shipSpawn;

	private bool touching;
	/// <summary>
	/// Length of the current touch; shooting and dodging set it to 1 so that the touch never counts
	/// as a tap.
	/// </summary>
	private float touchCounter;

	private bool followingTarget;
	private Vector2 targetLerp;

	public bool specialCombat;
	public GameObject specialDialogue;

	private float zoomCounter;
	private bool zooming;
	private float zoomTarget = 60f;

	public bool storyScene;

	public string loadSceneAtEnd = "starmap";

	private Player player;
	private float mobileTurnSensitivity = 0.1f;
	public GameObject m_DodgeTooltip;
	public GameObject m_ChangeWeaponTooltip;
	/// <summary>
	/// Count of unlocked weapons, used to decide whether the weapon-change tooltip shows.
	/// </summary>
	public int m_ActiveWeapons;

	void Start () {
		// With a mouseManager present and the keyboard in use, its override state is set; without
		// one, the cursor is hidden and locked directly.
		if ((bool)mouseManager.manager) {
			if (controllerTypeManager.usingKeyboard) {
				mouseManager.manager.setOverrideState(true);
			}
		} else {
			UnityEngine.Cursor.visible = false;
			UnityEngine.Screen.lockCursor = true;
		}

		// Each dodgeCooldown level takes 2 s off the 15 s base, so level 3 gives 9 s.
		dodgeTime = 15f - saveManager.GetInt("dodgeCooldown") * 2;
		dodgeButtonColor = new Vector4 (1f, 1f, 1f, 0.329f);
		shipCol = GetComponent<BoxCollider> ();

		updateWeaponStats();

		// Defaults are 10 plus 2 per upgrade level, so level 2 gives 14; these are overwritten
		// when shipManager exists.
		shieldHealth = 10f + saveManager.GetInt("shieldMaxHealth") * 2f;
		origShield = 10f + saveManager.GetInt("shieldMaxHealth") * 2f;
		hullHealth = 10f + saveManager.GetInt("hullMaxHealth") * 2f;
		origHull = 10f + saveManager.GetInt("hullMaxHealth") * 2f;

		// Hull keeps its carried-over current value, while the shield starts full at shieldMax.
		if (shipManager.manager != null) {
			hullHealth = shipManager.hullHealth;
			origHull = shipManager.hullMax;
			shieldHealth = shipManager.shieldMax;
			origShield = shipManager.shieldMax;
			Debug.Log("Shield health:" + shieldHealth);
		} else {
			Debug.LogError ("Combat couldn't find ship manager");
		}

		// Each level shortens the 0.5 s regeneration interval in Update by 0.05 s, so level 4
		// gives one point every 0.3 s.
		shieldRechargeRate = saveManager.GetInt("shipShieldRecharge") * 0.05f;

		room = this; 
	
		origHeatColor = heatIcon.color;
		heatColor = origHeatColor;

		hullRect = hullBar.GetComponent<RectTransform> ();
		shieldRect = shieldBar.GetComponent<RectTransform> ();

		curWeapon = saveManager.GetInt("lastShipWeapon");
		StartCoroutine(doWeaponActivation(curWeapon));

		// Abort stays unavailable for the first 6 s of combat.
		StartCoroutine(delayAbort());

		if (ReInput.isReady) {
			player = ReInput.players.GetPlayer(0);
		}

		// A weapon counts as unlocked when its unlockPref has a positive saved value or the key is
		// empty, the same test activateWeapon uses.
		for (int i = 0; i < weapons.Length; i++) {
			if (saveManager.GetInt (weapons[i].unlockPref) > 0 || weapons[i].unlockPref == string.Empty) {
				m_ActiveWeapons++;
			}
		}
		m_ChangeWeaponTooltip.SetActive (m_ActiveWeapons > 1);
	}

	private IEnumerator delayAbort() {
		yield return new WaitForSeconds (6f);
		canAbort = true;
	}

	/// <summary>
	/// Live stats are base values shifted by upgrade levels. Example: fireRate 0.2 with
	/// prefFireRate 0.02 at level 3 gives curFireRate 0.14; cooldown level 2 gives curCooldown 0.19
	/// and shootCooldown 0.19 × 0.14 ≈ 0.027 heat per shot.
	/// </summary>
	private void updateWeaponStats() {
		for (int i = 0; i < weapons.Length; i++) {
			weapons [i].curFireRate = weapons [i].fireRate - saveManager.GetInt (weapons [i].fireratePref) * weapons [i].prefFireRate;
			weapons [i].curDamage = weapons [i].damage + saveManager.GetInt (weapons [i].damagePref) * weapons [i].prefDamageRate;
			weapons [i].curAccuracy = weapons [i].accuracy + saveManager.GetInt (weapons [i].accuracyPref) * weapons [i].prefAccRate;
			weapons [i].curAccuracy = Mathf.Clamp (weapons [i].curAccuracy, 0f, 100f);
			weapons [i].curCooldown = 0.25f - saveManager.GetInt (weapons [i].cooldownPref) * 0.03f;
			weapons [i].shootCooldown = weapons [i].curCooldown * weapons [i].curFireRate;
			Debug.Log (weapons [i].name + " dps: " + (weapons [i].curDamage / weapons [i].curFireRate));
		}
	}

	void Update () {
		// Dodging or the abort prompt freezes all aiming, firing and input in this block; the
		// camera lean, bars, shield regeneration and dodge cooldown after it still run.
		if (!dodging && !showingAbort) {
			// With no touch, or one touch in the bottom-right zone (right quarter, lower third),
			// lookMove is cleared before the gamepad read.
			if (Input.touchCount < 2) {
				if (Input.touchCount == 1) {
					Touch t = Input.GetTouch (0);
					if (t.position.x >= Screen.width / 4f * 3f) {
						if (t.position.y < Screen.height / 3f) {
							lookMove = Vector2.zero;
						}
					}
				} else {
					lookMove = Vector2.zero;
				}
			}

			bool mobileTurn = false;

			// Axes are scaled by deltaTime × 60 so turning per second stays the same at any frame
			// rate; an invertShipValue of 1 flips the vertical axis.
			if (!mobileTurn && player != null) {
				float multiplier = Time.deltaTime * 60f;
				lookMove = new Vector2 (player.GetAxis ("LookHorizontal") * optionsManager.aimXValue * multiplier, (optionsManager.invertShipValue == 1 ? -player.GetAxis ("LookVertical") : player.GetAxis ("LookVertical")) * optionsManager.aimYValue * multiplier);
			}

			if (player != null && !pauseManager.IsPaused) {
				if (player.GetButtonDown ("Target") || player.GetButtonDown ("TabRight")) {
					if (followingTarget) {
						followingTarget = false;
					} else {
						doTargetFollow ();
					}
				}

				// setupAbort itself refuses during the first 6 s and after fleeing or finishing.
				if (player.GetButtonDown ("Cancel")) {
					if (!showingAbort) {
						setupAbort ();
					} else {
						cancelAbort ();
					}
				}

				if (player.GetButtonDown ("Jump")) {
					doDodge ();
				}

				if (player.GetButtonDown ("Action") || player.GetButtonDown ("TabLeft")) {
					activateWeapon ();
				}
			}


			// Touches outside the bottom-right zone steer. A touch start begins timing, a release
			// under 0.2 s acts as a tap that toggles target following, and a moving touch's pixel
			// delta becomes lookMove. With several steering touches, the last one processed wins.
			if (Input.touchCount > 0) {
				xSensitivity = 0.01f + optionsManager.aimXValue * 0.15f;
				ySensitivity = 0.01f + optionsManager.aimYValue * 0.15f;
				for (int i = 0; i < Input.touchCount; i++) {
					Touch t = Input.GetTouch (i);
					if (t.position.x < Screen.width / 4f * 3f || (t.position.x >= Screen.width / 4f * 3f && t.position.y > Screen.height / 3f)) {
						if (t.phase == TouchPhase.Began) {
							touching = true;
							touchCounter = 0;
						}
						if (t.phase == TouchPhase.Ended) {
							touching = false;
							if (touchCounter < 0.2f) {
								if (!followingTarget) {
									doTargetFollow ();
								} else {
									followingTarget = false;
								}
							}
						}
						if (t.phase == TouchPhase.Moved) {
							lookMove = t.deltaPosition;
						} else {
							lookMove = Vector2.zero;
						}
					}
				}
			}

			if (touching) {
				touchCounter += Time.deltaTime;
			}

			// Heat always cools at 0.075 per second here; when not firing and not locked by
			// overheat, it cools again below, for 0.15 per second in total.
			shotCounter += Time.deltaTime;
			heatCounter -= Time.deltaTime * 0.075f;
			heatCounter = Mathf.Clamp (heatCounter, 0f, Mathf.Infinity);
			if (canShoot) {
				if (shooting) {
					
					zoomCounter += Time.deltaTime;

					if (!overheated) {

						// A shot fires once the interval has passed, so at most one shot per frame
						// even if several intervals elapsed.
						if (shotCounter > weapons [curWeapon].curFireRate) {
							if (weapons [curWeapon].useCooldown) {
								heatCounter += weapons [curWeapon].shootCooldown;
							}
							shootBullet ();
							shotCounter = 0f;
						}

						// This check sits inside !overheated and doOverheat sets that flag at
						// once, so only one overheat coroutine starts.
						if (heatCounter >= 1f) {
							StartCoroutine (doOverheat ());
						}
					}

					// Holding fire for more than 0.5 s zooms in when the holoscope trinket is
					// owned.
					if (zoomCounter > 0.5f) {
						zoomCounter = 0;
						if (!zooming) {
							if (saveManager.GetInt ("trinketHoloscope") > 0) {
								setZoom (true);
							}
						}
					}

				} else {
					if (!overheated || !weapons[curWeapon].useCooldown) {
						heatCounter -= Time.deltaTime * 0.075f;
						heatCounter = Mathf.Clamp (heatCounter, 0f, Mathf.Infinity);
					}

					if (zooming) {
						setZoom (false);
					}
				}
			}

			if (overheated) {
				// heatColorTime climbs 10 per second, so the icon colour swaps between white and
				// the original about every 0.1 s, with alpha following heat.
				heatColorTime += Time.deltaTime * 10f;
				heatIcon.color = Color.Lerp (heatIcon.color, new Vector4 (heatColor.r, heatColor.g, heatColor.b, heatCounter), heatColorTime);
				if (heatColorTime >= 1f) {
					if (heatColor == Color.white) {
						heatColor = origHeatColor;
					} else {
						heatColor = Color.white;
					}
					heatColorTime = 0f;
				}
			} else {
				heatIcon.color = new Vector4 (heatIcon.color.r, heatIcon.color.g, heatIcon.color.b, heatCounter);
			}

			if (followingTarget) {
				if ((bool)targetingTarget) {
					// Following steers toward the target: its normalised screen offset from the
					// centre replaces lookMove.
					lookMove = (cam.WorldToScreenPoint(targetingTarget.position) - new Vector3(Screen.width / 2f, Screen.height / 2f, 0f)).normalized;
				}
			} else {
				targetLerp = Vector2.zero;
			}

			// The turning sound's volume follows the gap between raw input and the smoothed look.
			float lerpSpeed = Vector2.Distance(lookMove, lookLerp);
			turnVolume = Mathf.Lerp(turnVolume, lerpSpeed, Time.deltaTime * 3f);
			turning.volume = turnVolume;

			// Rotation is skipped when timeScale is 0.1 or less.
			if (Time.timeScale > 0.1f) {
				lookLerp = new Vector2 (Mathf.LerpAngle (lookLerp.x, lookMove.x, Time.deltaTime * 16), Mathf.LerpAngle (lookLerp.y, lookMove.y, Time.deltaTime * 16));
				// Yaw builds on the pivot's current yaw. Pitch accumulates in rotY and is clamped
				// to ±89° so the view never flips over the pole.
				rotX = roomPivot.transform.localEulerAngles.y + lookLerp.x * xSensitivity;
				rotY += lookLerp.y * ySensitivity;
				rotY = Mathf.Clamp (rotY, -89f, 89f);

				roomPivot.transform.eulerAngles = new Vector3 (-rotY, rotX, 0f);
			}

			// Accuracy 90 gives random offsets of up to ±10 on each axis, added to a 100-unit aim
			// vector.
			float inac = 100f - weapons [curWeapon].curAccuracy;
			Vector3 ofs = new Vector3 (UnityEngine.Random.Range (-inac, inac), UnityEngine.Random.Range (-inac, inac), UnityEngine.Random.Range (-inac, inac));
			if (targeting) {
				if ((bool)targetingTarget) {
					Vector2 pos = cam.WorldToScreenPoint (targetingTarget.position);
					reticule.position = pos;
					bulletPath = (targetingTarget.transform.position - cam.transform.position).normalized * 100f + ofs;
					// The lock is dropped once the target leaves the central fifth of the screen
					// on either axis; the bounds use integer division of the screen size.
					if (pos.x > Screen.width / 5 * 3 || pos.x < Screen.width / 5 * 2 || pos.y > Screen.height / 5 * 3 || pos.y < Screen.height / 5 * 2) {
						targeting = false;
						targetingTarget = null;
					}
				} else {
					// A destroyed target ends both targeting and following.
					targeting = false;
					followingTarget = false;
				}
			} else {
				reticule.localPosition = Vector2.zero;
				bulletPath = cam.transform.forward * 100f + ofs;
			}

			for (int i = 0; i < weapons[curWeapon].guns.Length; i++) {
				float guncoor = 1.2f;

				// Guns ease back to local z 1.2 after shootBullet kicks the firing gun to 0.6 as
				// recoil.
				weapons [curWeapon].guns [i].localPosition = Vector3.Lerp (weapons [curWeapon].guns [i].localPosition, new Vector3 (weapons [curWeapon].guns [i].localPosition.x, weapons [curWeapon].guns [i].localPosition.y, guncoor), Time.deltaTime * 8f);
			}
		}
			
		// The camera leans toward the turn direction, scaled by cameraSensitivity.
		cam.transform.localRotation = Quaternion.Lerp (cam.transform.localRotation, Quaternion.Euler (-lookMove.y * cameraSensitivity, lookMove.x * cameraSensitivity, 0f), Time.deltaTime * 4f);

		hullRect.localScale = new Vector3 (Mathf.Lerp (hullRect.localScale.x, hullHealth / origHull, Time.deltaTime * 4f), 1f, 1f);
		shieldRect.localScale = new Vector3 (Mathf.Lerp (shieldRect.localScale.x, shieldHealth / origShield, Time.deltaTime * 4f), 1f, 1f);

		shieldCounter += Time.deltaTime;
		// Adds 1 shield point every 0.5 − shieldRechargeRate seconds. After gotHit resets the
		// counter to −8.5 at reboot level 0, the next point waits 9 s.
		if (shieldCounter > 0.5f - shieldRechargeRate) {
			shieldCounter = 0f;
			addShieldHealth (1f);
		}

		if (!canDodge) {
			dodgeCooldown += Time.deltaTime;
			if (dodgeCooldown > dodgeTime) {
				canDodge = true;
				dodgeButton.enabled = true;
				m_DodgeTooltip.SetActive (true);
				dodgeButton.color = Color.white;
				GetComponent<AudioSource> ().PlayOneShot (dodgeRecharged);
			}
		} else {
			// While a dodge is ready, the button fades toward dodgeButtonColor, whose alpha is
			// 0.329.
			dodgeButton.color = Vector4.Lerp (dodgeButton.color, dodgeButtonColor, Time.deltaTime * 4f);
		}
		cam.fieldOfView = Mathf.Lerp (cam.fieldOfView, zoomTarget, Time.deltaTime * 3.5f);

		// Looks the player up again if Rewired wasn't ready during Start.
		if (player == null && ReInput.isReady) {
			player = ReInput.players.GetPlayer(0);
		}
	}

	/// <summary>
	/// Update eases the field of view toward zoomTarget, which is 40 when zoomed and 60 otherwise.
	/// </summary>
	public void setZoom(bool isActive) {
		zooming = isActive;
		zoomCounter = 0;
		if (isActive) {
			zoomTarget = 40f;
		} else {
			zoomTarget = 60f;
		}
	}

	/// <summary>
	/// Blocks firing for 4 s while heat keeps cooling at the base rate, then restores the icon's
	/// original colour with alpha at the current heat.
	/// </summary>
	private IEnumerator doOverheat() {
		overheated = true;
		yield return new WaitForSeconds (4f);
		overheated = false;
		heatIcon.color = new Vector4 (origHeatColor.r, origHeatColor.g, origHeatColor.b, heatCounter);
	}

	/// <summary>
	/// Fires from the barrel at gunStep, then advances it round-robin. A weapon named Railgun hands
	/// off to its railgunWeapon beam and returns early, skipping vibration and the shot sound.
	/// Other weapons spawn their bullet prefab, raycast from the camera along bulletPath and pass
	/// the result to bulletManager.
	/// </summary>
	private void shootBullet() {
		// Cancels any pending tap so that releasing the touch won't toggle following.
		touching = false;
		touchCounter = 1f;
		if (weapons [curWeapon].name == "Railgun") {
			gunStep++;
			if (gunStep >= bulletPos.Length)
				gunStep = 0;
			weapons [curWeapon].gunPivot.GetComponent<railgunWeapon> ().activateBeam (gunStep, bulletPath, weapons [curWeapon].curDamage);
			return;
		} else {
			RaycastHit hit;
			Vector3 target = bulletPath;
			GameObject bul = Instantiate (weapons [curWeapon].bullet, bulletPos [gunStep].position, bulletPos [gunStep].rotation);
			weapons [curWeapon].guns [gunStep].localPosition = new Vector3 (weapons [curWeapon].guns [gunStep].localPosition.x, weapons [curWeapon].guns [gunStep].localPosition.y, 0.6f);
			gunStep++;
			if (gunStep >= bulletPos.Length)
				gunStep = 0;
			if (Physics.Raycast (cam.transform.position, bulletPath, out hit)) {
				// Hits closer than 5000 units get damage and optional homing. Farther hits only
				// send the bullet to the point with its particle cancelled and without setDamage.
				if (hit.distance < 5000f) {
					target = hit.point;
					bulletManager bul2 = bul.GetComponent<bulletManager> ();
					if ((bool)bul2) {
						bul2.setDestination (target, hit.transform.gameObject);
						bul2.setDamage (weapons [curWeapon].curDamage);
						if ((bool)targetingTarget) {
							bul2.setHomingTarget (targetingTarget);
						}
					}
				} else {
					target = hit.point;
					bul.GetComponent<bulletManager> ().cancelParticle ();
					bul.GetComponent<bulletManager> ().setDestination (target, null);
				}
			} else {
				bul.GetComponent<bulletManager> ().setDestination (target, null);
			}
		}
		ControllerVibrationHelper.Instance.DoVibration (0.5f, 0.2f);
		playSound (shotSound);
	}

	/// <summary>
	/// Following only starts if getTargetingTarget has already locked a target.
	/// </summary>
	private void doTargetFollow() {
		if (targeting) {
			followingTarget = true;
		}
	}

	private void playSound(AudioClip sound) {
		GetComponent<AudioSource>().PlayOneShot (sound);
	}

	/// <summary>
	/// Ignored while dodging, except that shipManager still receives the current values. A hit
	/// delays shield regeneration, then subtracts from the shield while any remains, otherwise from
	/// the hull. Excess shield damage does not carry over: a 5-point hit on 2 shield just empties
	/// the shield.
	/// </summary>
	public void gotHit(float amount) {
		Debug.Log ("GOT HIT BY SHIP");
		if (!dodging) {
			cam.GetComponent<cameraManager> ().doCameraShake (0.15f);
			if (!specialCombat) {
				// In special combat, the −1000 value effectively stops shield regeneration.
				shieldCounter = -8.5f + saveManager.GetInt ("shipShieldReboot");
			} else {
				shieldCounter = -1000f;
			}
			if (shieldHealth > 0f) {
				shieldHealth -= amount;
			} else {
				// Each hullDefense level cuts hull damage by 7.5%, so 4 damage at level 2 removes
				// 3.4.
				hullHealth -= (amount) - saveManager.GetInt("hullDefense") * 0.075f * (amount);
			}
			shieldHealth = Mathf.Clamp (shieldHealth, 0f, origShield);
			// Special combat keeps the hull at 2 or more, so it reaches the special scene instead
			// of death.
			if (!specialCombat) {
				hullHealth = Mathf.Clamp (hullHealth, 0f, origHull);
			} else {
				hullHealth = Mathf.Clamp (hullHealth, 2f, origHull);
			}
			// Only an exact 0 after clamping starts the death sequence.
			if (hullHealth == 0f) {
				StartCoroutine (doDeath ());
			}
			if (specialCombat && hullHealth <= 2f) {
				StartCoroutine (doSpecialScene ());
			}
		}
		shipManager.hullHealth = hullHealth;
		shipManager.shieldHealth = shieldHealth;
	}

	/// <summary>
	/// The result is clamped between 0 and origShield.
	/// </summary>
	public void addShieldHealth(float amount) {
		shieldHealth += amount;
		shieldHealth = Mathf.Clamp (shieldHealth, 0f, origShield);
	}

	/// <summary>
	/// Clones the arrow pivot under the same canvas parent and hands arrowPoint the new target and
	/// this ship.
	/// </summary>
	public void getTarget(Transform other) {
		Transform newArrow = Instantiate (arrowPivot, arrowPivot.transform.position, Quaternion.Euler (0f, 0f, 0f)) as Transform;
		newArrow.SetParent (arrowPivot.transform.parent);
		newArrow.gameObject.SetActive (true);
		newArrow.GetComponent<arrowPoint> ().getTargets (other, transform);
	}

	/// <summary>
	/// The first caller wins: a new target is taken only when none is locked, and Update releases
	/// it once it leaves the screen centre.
	/// </summary>
	public void getTargetingTarget(Transform other) {
		if (!targeting) {
			Debug.Log ("targeting: " + other.name, other.gameObject);
			targetingTarget = other;
			targeting = true;
		}
	}

	/// <summary>
	/// Fades for 1.1 s, then loads the death scene; story scenes first save a checkpoint scene
	/// name.
	/// </summary>
	private IEnumerator doDeath() {
		died = true;
		faderManager.fader.doFadeOut ();
		yield return new WaitForSeconds (1.1f);
		if (storyScene) {
			saveManager.SetString ("checkpointScene", "combatMorphite");
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene ("death");
	}

	/// <summary>
	/// Shows the special dialogue for 3.25 s, fades for 1.1 s, then loads loadSceneAtEnd.
	/// </summary>
	private IEnumerator doSpecialScene() {
		specialDialogue.SetActive (true);
		died = true;
		yield return new WaitForSeconds (3.25f);
		faderManager.fader.doFadeOut ();
		yield return new WaitForSeconds (1.1f);
		UnityEngine.SceneManagement.SceneManager.LoadScene (loadSceneAtEnd);
	}

	/// <summary>
	/// Cycles to the next unlocked weapon after curWeapon, wrapping around; ignored during a
	/// switch. With three weapons where only 0 and 2 are unlocked, starting from 0 it skips 1 and
	/// picks 2. When the search lands back on curWeapon, nothing changes.
	/// </summary>
	public void activateWeapon() {

		if (!canShoot)
			return;

		int tempWeapon = curWeapon;

		tempWeapon++;
		if (tempWeapon >= weapons.Length) {
			tempWeapon = 0;
		}

		bool foundWeapon = false;

		while (foundWeapon == false) {
			if (saveManager.GetInt(weapons[tempWeapon].unlockPref) > 0 || weapons[tempWeapon].unlockPref == string.Empty) {
				foundWeapon = true;
			}
			if (foundWeapon == false) {
				tempWeapon++;
				if (tempWeapon >= weapons.Length) {
					tempWeapon = 0;
				}
			}
		}

		if (tempWeapon == curWeapon)
			return;

		curWeapon = tempWeapon;
		StartCoroutine(doWeaponActivation(tempWeapon));
	}

	/// <summary>
	/// Saves the choice as lastShipWeapon, then flips weaponParent to 90° at 180° per second, about
	/// 0.5 s. It swaps the active gun pivot at the midpoint, flips back and snaps to 0 before
	/// firing resumes.
	/// </summary>
	private IEnumerator doWeaponActivation(int num) {
		canShoot = false;
		saveManager.SetInt("lastShipWeapon", num);
		gunButton.sprite = weapons[num].buttonImage;
		while (angle < 90f) {
			angle += 180f * Time.deltaTime;
			weaponParent.localRotation = Quaternion.Euler (angle, 0f, 0f);
			yield return new WaitForEndOfFrame ();
		}
		for (int i = 0; i < weapons.Length; i++) {
			if (i == num) {
				weapons[i].gunPivot.SetActive (true);
			} else {
				weapons[i].gunPivot.SetActive (false);
			}
		}
		while (angle > 0f) {
			angle -= 180f * Time.deltaTime;
			weaponParent.localRotation = Quaternion.Euler (angle, 0f, 0f);
			yield return new WaitForEndOfFrame ();
		}
		weaponParent.localRotation = Quaternion.Euler (0f, 0f, 0f);
		canShoot = true;
	}

	/// <summary>
	/// Ignored during the abort prompt, while the cooldown runs or mid-dodge. Turning off the ship
	/// collider and setting dodging makes hits pass through and gotHit skip damage; Update restarts
	/// the cooldown count from 0.
	/// </summary>
	public void doDodge() {

		if (showingAbort)
			return;

		touching = false;
		touchCounter = 1f;

		if (canDodge == true) {
			if (dodging == false) {
				GetComponent<AudioSource>().PlayOneShot (dodgeSound);
				canDodge = false;
				dodgeCooldown = 0f;
				dodgeButton.enabled = false;
				m_DodgeTooltip.SetActive (false);
				dodging = true;
				shipCol.enabled = false;
				StartCoroutine (resetDodge ());
				GetComponent<Animator>().SetBool ("dodging", true);
				cameraAnimator.SetBool ("dodging", true);
			}
		}
	}

	/// <summary>
	/// The animation flags clear after 1 s; invulnerability and input return after 2 s.
	/// </summary>
	private IEnumerator resetDodge() {
		yield return new WaitForSeconds (1f);
		GetComponent<Animator>().SetBool ("dodging", false);
		cameraAnimator.SetBool ("dodging", false);
		yield return new WaitForSeconds (1f);
		dodging = false;
		shipCol.enabled = true;
	}

	/// <summary>
	/// Update keeps firing for as long as shooting stays true.
	/// </summary>
	public void OnShootDown() {
		touching = false;
		touchCounter = 1f;
		shooting = true;
	}

	public void OnShootUp() {
		shooting = false;
	}


	/// <summary>
	/// Does nothing until delayAbort ends, after a flee starts, or after finishedLevel.
	/// showingAbort is set at once to block input, and the buttons appear 0.5 s later.
	/// </summary>
	public void setupAbort() {
		if (!canAbort) {
			return;
		}
		if (!showingAbort) {
			showingAbort = true;
			npcDialogue.dialogue.showClosableDialogue (shipIcon, "meow.2", "Abort? There is a chance your ship will be destroyed.", abortSound, false);
			StartCoroutine (abortButtonState(0.5f, true));
		}
	}

	/// <summary>
	/// Stops the spawner's shooting before fleeing, so the ship isn't hit during the escape.
	/// </summary>
	public void confirmAbort() {
		StartCoroutine (abortButtonState(0f, false));
		npcDialogue.dialogue.closeDialogue ();
		shipSpawn.stopShooting ();
		StartCoroutine (doFleeAnimation ());
	}

	/// <summary>
	/// showingAbort stays true until the buttons hide 0.025 s later.
	/// </summary>
	public void cancelAbort() {
		StartCoroutine (abortButtonState(0.025f, false));
		npcDialogue.dialogue.closeDialogue ();
	}

	/// <summary>
	/// Sets the buttons and showingAbort together once the delay ends.
	/// </summary>
	private IEnumerator abortButtonState(float delay, bool state) {
		yield return new WaitForSeconds (delay);
		for (int i = 0; i < abortButtons.Length; i++) {
			abortButtons [i].SetActive (state);
		}
		showingAbort = state;
	}

	/// <summary>
	/// Moves the parent rig forward at 10 units per second for 10 s while marked as dodging. After
	/// 3 s, a single Random.Range(0, 3) roll decides the outcome. A 0 (1 in 3) zeroes the hull and
	/// calls gotHit, which outside special combat starts doDeath; any other value asks shipSpawner
	/// to show its flee dialogue.
	/// </summary>
	private IEnumerator doFleeAnimation() {
		canAbort = false;
		float counter = 0f;
		dodging = true;
		cameraManager.Instance.doLowCameraShake (10f);
		bool didCheck = false;
		while (counter < 10f) {
			counter += Time.deltaTime;
			transform.parent.transform.position += transform.forward * 10f * Time.deltaTime;
			if (counter > 3f && !didCheck) {
				didCheck = true;
				int rand = UnityEngine.Random.Range (0, 3);
				if (rand == 0) {
					dodging = false;
					deathParticle.SetActive (true);
					hullHealth = 0f;
					gotHit (10f);
				} else {
					StartCoroutine (shipSpawn.showFleeDialogue ());
				}
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Disables aborting once the level is complete.
	/// </summary>
	public void finishedLevel() {
		canAbort = false;
	}

}
