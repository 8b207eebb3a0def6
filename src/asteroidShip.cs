/*
 * Flies a ship forward at a base speed while keyboard or gamepad axes, or a touch joystick on the
 * left half of the screen, push it sideways and up or down through a CharacterController. Each
 * frame Update builds a steering direction, normalizes it, scales it by turnSpeed, adds forward
 * speed and any dodge-roll lift, eases it into lastMove, moves, then tilts yChild toward the
 * motion. Damage arrives through gotHit and asteroidHit: the local shield absorbs it first, then
 * the static shipManager hull takes it. A timer regenerates the shield, and hull reaching zero
 * triggers explosions, a fade and the death scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Rewired;
using UnityEngine.UI;

//this is the main movement of the asteroid field - move all the way up/down/right/left
public class asteroidShip : MonoBehaviour {

	public Transform yChild;
	public Transform model;
	
	public float speed = 20f;
	public float turnSpeed = 8f;
	private Vector3 lastMove = Vector3.zero;

	public cameraManager camManager;

	public faderManager fader;

	public GameObject explosionParticle;

	internal bool canHurt = true;

	private float shieldHealth = 10;
	private float origShield = 10;
	private float origHull = 1;
	public RectTransform shieldRect;

	private bool canRoll = true;

	private CharacterController controller;

	private Quaternion lookRot;

	private Player player;
	internal bool died;

	private bool rolling;
	private float rollTimer;
	private float origX;
	private float origY;

	private float origSpeed;

	private float shieldCounter;
	private float shieldRechargeRate;

	public RectTransform startJoy;
	public RectTransform endJoy;

	private float x;
	private float z;

	private bool hitByAsteroid;

	public Image dodgeButton;

	private bool usingMoveStick;
	private Vector2 leftStickStart;

	public bool storyScene;

	private float rollResetTimer;

	public GameObject m_DodgeTooltip;
	// Use this for initialization
	void Start () {
		controller = GetComponent<CharacterController>();

		lastMove = new Vector3(0f, 0f, speed);

		origSpeed = speed;

		// Shield maximum is 10 plus 2 per saved upgrade level; level 3 gives 16. getShipStats
		// overwrites these values one frame later when shipManager.manager is set.
		shieldHealth = 10 + ((float)saveManager.GetInt("shieldMaxHealth") * 2f);
		origShield = 10 + ((float)saveManager.GetInt("shieldMaxHealth") * 2f);

		// Level 4 gives 0.2, which shortens the regeneration interval in Update from 0.5 to 0.3
		// seconds.
		shieldRechargeRate = ((float)saveManager.GetInt("shipShieldRecharge") * 0.05f);

		StartCoroutine(getShipStats());
	}

	private IEnumerator getShipStats () {
		// Until the first frame ends, the save-based values set in Start are the ones in use.
		yield return new WaitForEndOfFrame();

		if(shipManager.manager != null) {
			origHull = shipManager.hullMax;

			shieldHealth = shipManager.shieldMax;
			origShield = shipManager.shieldMax;
		} else {
			Debug.LogError("Combat couldn't find ship manager");
		}
	}
	
	// Update is called once per frame
	void Update () {


		Vector3 newVector = Vector3.zero;


		if(!died) {
			// The dodge cooldown counts down only while alive; doRoll sets its length.
			if(!canRoll) {
				rollResetTimer -= Time.deltaTime;
				if(rollResetTimer <= 0) {
					canRoll = true;
					setDodgeButtonState(true);
				}
			}

			// player stays null until Rewired is ready, so axis input is ignored on those frames.
			if(player != null) {
				
				//keyboard controls for testing
				if(player.GetAxis("MoveVertical") > 0.5f) {
					// The vertical checks keep newVector.x and the horizontal checks keep
					// newVector.y, so diagonals combine; a nonzero invertShipValue flips vertical.
					if(optionsManager.invertShipValue == 0) {
						newVector = new Vector3(newVector.x, 1f, 0f);
					} else {
						newVector = new Vector3(newVector.x, -1f, 0f);
					}
				}
				if(player.GetAxis("MoveVertical") < -0.5f) {
					if(optionsManager.invertShipValue == 0) {
						newVector = new Vector3(newVector.x, -1f, 0f);
					} else {
						newVector = new Vector3(newVector.x, 1f, 0f);
					}
				}	
				if(player.GetAxis("MoveHorizontal") > 0.5f) {
					newVector = new Vector3(1f, newVector.y, 0f);
				}
				if(player.GetAxis("MoveHorizontal") < -0.5f) {
					newVector = new Vector3(-1f, newVector.y, 0f);
				}
				if(player.GetButtonDown("Jump")) {
					doRoll();
				}
			} else {
				if(ReInput.isReady) {
					player = ReInput.players.GetPlayer(0);
				}
			}

			// When any touch exists, the assignment after the loop replaces the keyboard result
			// entirely.
			if(Input.touchCount > 0) {
				for(int i = 0; i < Input.touchCount; i++) {
					Touch touch = Input.GetTouch(i);
					// Only the first Began touch on the left half anchors the stick; later touches
					// there steer from that anchor.
					if(touch.position.x < (Screen.width/2)) {
						if(touch.phase == TouchPhase.Began) {
							if(!usingMoveStick) {
								usingMoveStick = true;
								leftStickStart = touch.position;
								startJoy.position = touch.position;
								setJoystickState(true);
							}
						} else {
							float dist = Vector2.Distance(leftStickStart, touch.position);

							// The dead zone shrinks as moveValue grows: 0 gives 60 px, 0.5 gives
							// 30, 1 gives none.
							float stickDist = 60 - (60f * optionsManager.moveValue);

							if(dist > stickDist) {
								// A distance of 130 gives diff 100 and setDiff 1, full deflection;
								// a distance of 80 gives 0.5. The lower clamp is moveValue times
								// 0.1.
								float diff = dist - 30f;

								float setDiff = diff/100; //100 is default diff where the stick is fully flipped

								setDiff = Mathf.Clamp(setDiff, optionsManager.moveValue * 0.1f, 1f);
								
								Vector2 curStick = (touch.position - leftStickStart).normalized * (setDiff);
								x = curStick.x;

								if(optionsManager.invertValue == 0) {
									z = curStick.y;
								} else {
									z = -curStick.y;
								}
							} else {
								x = 0;
								z = 0;
								endJoy.position = touch.position;
							}

							
							endJoy.position = touch.position;

							float startBaseDist = Vector3.Distance(startJoy.position, endJoy.position);
							// Keeps the knob image within 60 px of the stick base.
							if(startBaseDist > 60) {
								endJoy.position = startJoy.position + (endJoy.position - startJoy.position).normalized * 60;
							}
						}
					} else {
						// A right-half touch resets the stick only when it is the sole touch, so a
						// dodge tap with a second finger leaves steering intact.
						if(Input.touchCount <= 1) {
							usingMoveStick = false;
							x = 0;
							z = 0;
							setJoystickState(false);
						}
					}
				}

				//handleStick
				newVector = new Vector3(Mathf.Clamp(x, -1f, 1f), Mathf.Clamp(z, -1f, 1f), 0f);
			} else {
				usingMoveStick = false;
				x = 0;
				z = 0;
				setJoystickState(false);
			}
		}

		// Normalizing gives diagonals the same speed as straight moves, and any nonzero stick
		// deflection ends up at full turnSpeed; a zero vector stays zero.
		newVector = newVector.normalized;

		newVector *= turnSpeed;
	
		// Forward motion along z is always the current speed, whatever the steering.
		newVector = new Vector3(newVector.x, newVector.y, speed);

		//deal with rolling
		if(rolling) {
			// While rolling, forward speed eases toward 2.5 times the base speed.
			speed = Mathf.Lerp(speed, origSpeed * 2.5f, Time.deltaTime * 4);

			// rollTimer advances 0.7π per second, so going from 0 to 2π takes about 2.9 seconds;
			// it is then reset to π.
			rollTimer += (Time.deltaTime * Mathf.PI * 0.7f);

			if(rollTimer >= Mathf.PI * 2) {
				rolling = false;
				rollTimer = Mathf.PI;
			}
			// The added lift is 54·cos(rollTimer): +54 at the start, −54 at π and back to +54 at
			// 2π.
			newVector += new Vector3(0f, Mathf.Sin(rollTimer + (Mathf.PI/2)) * 54, 0f);

			// The target z angle of rollTimer/π·360 reaches 720 degrees at the end, and the slerp
			// factor grows with the timer.
			model.localRotation = Quaternion.Slerp(model.localRotation, Quaternion.Euler(model.localEulerAngles.x, model.localEulerAngles.y, rollTimer/Mathf.PI * 360),rollTimer/Mathf.PI/2);
		} else {
			speed = Mathf.Lerp(speed, origSpeed, Time.deltaTime * 4);
		}
		
		// Easing by deltaTime·4 makes changes of direction ramp in rather than snap.
		lastMove = Vector3.Lerp(lastMove, newVector, Time.deltaTime * 4);
		controller.Move(lastMove * Time.deltaTime);

		rotateForward();


		// The bar's x scale eases toward the shield fraction; 5 of 10 tends to 0.5.
		shieldRect.localScale = new Vector3(Mathf.Lerp(shieldRect.localScale.x, shieldHealth/origShield, Time.deltaTime * 4), 1, 1);

		//change shield charge based on saved default
		shieldCounter += Time.deltaTime;
		// One point regenerates every 0.5 − shieldRechargeRate seconds. gotHit pushes
		// shieldCounter negative to delay this.
		if(shieldCounter > (.5f - shieldRechargeRate)) {
			shieldCounter = 0;
			addShieldHealth(1f);
		}
	}

	void setJoystickState (bool state) {
		startJoy.GetComponent<Image>().enabled = state;
		endJoy.GetComponent<Image>().enabled = state;
	}

	private void rotateForward() {
        // Adding and then subtracting position leaves just the direction of lastMove.
        Vector3 relativePos = ((transform.position + lastMove) - transform.position).normalized;
		lookRot = Quaternion.Euler(0f, 0f, 0f);

		//value was nan causing debugs sometimes
		//making sure not to rotate in vector3.zero tho
		if(relativePos != Vector3.zero) {
			lookRot = Quaternion.LookRotation(relativePos);

			//also do a roll rotation 
			lookRot = Quaternion.Euler(lookRot.eulerAngles.x, lookRot.eulerAngles.y, lookRot.eulerAngles.z - lastMove.x * 2.5f);
		}
		//apply the actual roll based on X velocity

		yChild.transform.rotation = Quaternion.Slerp(yChild.transform.rotation, lookRot, Time.deltaTime * turnSpeed);
	}

	public void doRoll() {
		if(canRoll) {
			if(!rolling) {
				rolling = true;
				canRoll = false;

				rollTimer = 0f;

				origX = transform.position.x;
				origY = transform.position.y;

				setDodgeButtonState(false);

				// The cooldown is 15 seconds minus 2 per saved level; level 3 gives 9 seconds.
				rollResetTimer = 15f - saveManager.GetInt("dodgeCooldown") * 2;
			}
		}
	}

	private void setDodgeButtonState(bool state) {
		dodgeButton.enabled = state;
		m_DodgeTooltip.SetActive(state);
	}

	public void addShieldHealth(float amount) {
		shieldHealth += amount;
		shieldHealth = Mathf.Clamp(shieldHealth, 0, origShield);
	}

	public void asteroidHit(float amount) {
		// The flag makes gotHit apply the sixfold asteroid damage, and it is cleared afterward.
		hitByAsteroid = true;

		gotHit(amount);

		hitByAsteroid = false;
	}

	public void gotHit(float amount) {
		if(canHurt) {
			if(!rolling) {
				if(!died) {
					// A hit delays regeneration: with shipShieldReboot 0 the counter starts at
					// −8.5, so the next point comes about 9 seconds later at the default interval.
					shieldCounter = -8.5f + saveManager.GetInt("shipShieldReboot");

					if(camManager) {
						camManager.doCameraShake(0.25f);
					}

					// Any shield above zero absorbs the whole hit, and excess damage is not
					// carried over; the hull is hit only once the shield is already at 0.
					if(shieldHealth > 0) {
						if(!hitByAsteroid) {
							shieldHealth -= amount;
						} else {
							shieldHealth -= amount * 6;
						}

						shieldHealth = Mathf.Clamp(shieldHealth, 0, origShield);

						// Mirrors the shield to shipManager so other code reading it sees the
						// current value.
						shipManager.shieldHealth = shieldHealth;
					} else {
						shipManager.hullHealth -= amount;

						shipManager.hullHealth = Mathf.Clamp(shipManager.hullHealth, 0, shipManager.hullMax);

						if(shipManager.hullHealth <= 0) {
							doDeath();
						}
					}
				}
			}
		}
	}

	public void addRingHealth() {
		// A ring restores one hull point, capped at hullMax, and refills the shield to
		// shipManager.shieldMax.
		shipManager.hullHealth += 1;

		shieldHealth = shipManager.shieldMax;

		shipManager.shieldHealth = shieldHealth;

		shipManager.hullHealth = Mathf.Clamp(shipManager.hullHealth, 0, shipManager.hullMax);
	}

	private void doDeath() {
		// died blocks input and further damage, but forward movement in Update continues.
		died = true;
		StartCoroutine(delayLoadScene());
	}

	private IEnumerator delayLoadScene() {
		fader.fadeSpeed = .5f;
		fader.doFadeOut();

		// Seven explosions spaced 0.33 seconds apart take about 2.3 seconds before the scene
		// loads.
		for(int i = 0; i < 7; i++) {
			float x = Random.Range(-2f, 2f);
			float y = Random.Range(-2f, 2f);
			float z = Random.Range(-4f, 4f);

			Instantiate(explosionParticle, transform.position + new Vector3(x, y, z), Quaternion.Euler(0f, 0f, 0f));
			yield return new WaitForSeconds(.33f);
		}

		if(storyScene) {
			// Story runs record a checkpoint scene before the death scene loads.
			saveManager.SetString("checkpointScene", "asteroidFieldStory");
		}
		SceneManager.LoadScene("death");
	}
}
