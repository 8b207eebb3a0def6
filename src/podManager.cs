/*
 * Runs the drop pod through descent, landing, a player rest zone, beacon relocation and takeoff.
 * setDropPoint places the pod 350 units above its target, and Update lerps it down over landTime
 * seconds until doLand releases the player and opens the door. While landed, a player inside the
 * trigger is made invulnerable, holstered, healed 1 point per second and topped up on ammo.
 * goToBeacon flies the pod to a new spot in three phases, and doTakeOff lifts off and loads the
 * planetLeave scene. The movePlayer, doLandSounds and usingCheckpoint flags let a checkpoint load
 * skip carrying the player and the landing sounds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class podManager : MonoBehaviourSingleton<podManager> 
{
    /// <summary>
    /// Static shortcut to the singleton's Instance.
    /// </summary>
    public static podManager pod 
    {
        get
        {
            return podManager.Instance;
        }
    }

	/// <summary>
	/// Descent target: the point given to setDropPoint raised 2 units; startPos sits 350 units
	/// above it.
	/// </summary>
	private Vector3 dropPos;
	private Vector3 startPos;
	/// <summary>
	/// Descent fraction from 0 to 1 used by Update; passing 1 calls doLand.
	/// </summary>
	private float goTime;
	/// <summary>
	/// False while descending; OnTriggerEnter and OnTriggerExit ignore the player until it is true.
	/// </summary>
	private bool landed;
	private bool takeOff;
	private float speed;
	public Transform player;
	public AudioClip landSound;
	public AudioClip doorSequence;
	public AudioClip doorUnlock;
	public AudioClip gasHiss;
	public AudioClip launchSound;
	public AudioClip landSlowSound;
	public ParticleSystem airlockParticle;

	//identifies the amount of time the podship takes to land, affects some things during landsequnece
	private float landTime = 6;
	public screenManager screenM;
	public Transform staticLandingPoint;
	public faderManager fader;
	public ParticleSystem[] jetParticles;
	public ParticleSystem[] exhaustParticles;
	public GameObject damageTrigger;
	public AudioClip pickupSound;
	public GameObject bottomBar;
	public GameObject exclusiveVehicle;

	/// <summary>
	/// Seconds accumulated toward the next 1-point heal.
	/// </summary>
	private float healCounter;
	/// <summary>
	/// Set while the landed pod's trigger holds the player; drives healing in Update.
	/// </summary>
	internal bool playerHere;
	private bool rotateToPlayer;

	/// <summary>
	/// setDropPoint resets this to false the first time it reads it.
	/// </summary>
	public bool usingCheckpoint;	// It can be set by the Checkpoint
	public bool movePlayer = true;	// It can be canceled by the Checkpoint
	private bool doLandSounds = true;  // A little different from cancelling, this is just about the "land" sound effects, not gameplay

	/// <summary>
	/// Prepares the pod for a checkpoint load: the player is detached, movement and landing sounds
	/// are suppressed, and the next setDropPoint skips attaching the player.
	/// </summary>
	public void checkpointOverride ()
	{
		try {
						if (weatherManager.weatherSys != null) {
								weatherManager.weatherSys.audioDelay = 0;
						}

						cancelMovePlayer ();
						stopLandSounds ();
						// The 20 s wait outlasts an 11 s descent plus the 2 s door delay, so a
						// landing started right after the override still finds both flags false
						// when doLand and openDoor read them.
						StartCoroutine (refreshCancel ());
						playerHere = false;
						usingCheckpoint = true;
				} catch (System.Exception _e) {
						Debug.LogWarning ("Exception in podManager checkpoint override [" + _e + "].");
				}
	}

	public void cancelMovePlayer ()
	{
		if (player) {
						player.parent = null;
				}
		movePlayer = false; // This bool needs to be set back to TRUE for pod land, otherwise player will never move after you land in the pod
		bottomBar.SetActive (true);
	}

	public void stopLandSounds ()
	{
		doLandSounds = false;
	}

	IEnumerator refreshCancel() 
	{
		yield return new WaitForSeconds (20);
		movePlayer = true;
		doLandSounds = true;
	}

	/// <summary>
	/// Spawns exclusiveVehicle 6.5 units ahead of the pod, turned only by the pod's yaw, when the
	/// saved "aExclusiveVehicle" value is above 0.
	/// </summary>
	public void checkExclusiveSpawn (bool landing)
	{
		if (saveManager.GetInt ("aExclusiveVehicle") > 0) {
			if (landing) {
				// While landing, the pod is still high above its target, so the spawn is based on
				// dropPos, plus 3 units up.
				Instantiate (exclusiveVehicle, dropPos + (transform.forward * 6.5f) + ((Vector3.up)*3.0f), Quaternion.Euler (0, transform.eulerAngles.y, 0));
			} else {
				Instantiate (exclusiveVehicle, transform.position + (transform.forward * 6.5f), Quaternion.Euler (0, transform.eulerAngles.y, 0));
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		// Carries the player inside the pod for the descent and makes it invulnerable until it
		// leaves the landed pod's trigger.
		if (movePlayer)
		{
			Debug.Log("Move Player");

			if(player) {
				player.parent = transform;
				player.position = transform.position;
				player.rotation = transform.rotation;
				player.GetComponent<playerHealth>().canGetHurt(false);
			}

		}

		if(staticLandingPoint)
		{
			Debug.LogError("Static Landing Point");
			// A zero rotation gives the pod yaw 0; movePlayer is still read inside setDropPoint,
			// so the player is attached there as well.
			setDropPoint(staticLandingPoint.position, new Vector3(0,0,0));
		}
	}

	/// <summary>
	/// Resetting landed and goTime makes Update replay the descent from startPos each time the pod
	/// is enabled.
	/// </summary>
	void OnEnable()
	{
		landed = false;
		goTime = 0;
		bottomBar.SetActive(false);
		StartCoroutine(checkWeather());
	}

	/// <summary>
	/// Weather is switched on only when staticPlanetLoad.load is null; the weather light and the
	/// indoor light are handled either way.
	/// </summary>
	IEnumerator checkWeather()
	{
		yield return new WaitForEndOfFrame();

		if(staticPlanetLoad.load == null)
		{
			if(weatherManager.weatherSys)
				weatherManager.weatherSys.turnOnWeather();
		}

		if(weatherLight.light)
		{
			weatherLight.light.fadeInLight();
		}

		if(indoorLight.light)
		{
			indoorLight.light.turnOffIndoorLight();
		}
	}

	void OnDisable()
	{
		landed = false;
		goTime = 0;
	}

	// Update is called once per frame
	void Update () {

		if(!landed)
		{
			// With landTime 11, goTime gains 1/11 per second, so the 350-unit drop takes 11 s,
			// about 32 units per second.
			goTime += Time.deltaTime/landTime;
			transform.position = Vector3.Lerp(startPos, dropPos, goTime);

			if(goTime > 1.0)
			{
				doLand();
			}
		}

		if(takeOff)
		{
			// Speed grows by 5 per second, so height gained is 2.5·t²: about 60 units by the 4.9 s
			// fade and 90 units by the 6 s scene load.
			speed += Time.deltaTime*5;
			if(player)
			{
				// The player is already parented to the pod; this also pulls it toward the pod's
				// centre by 5·deltaTime of the gap each frame.
				player.position = Vector3.Lerp (player.position, transform.position, 5*Time.deltaTime);
			}
			transform.position += new Vector3(0, speed*Time.deltaTime, 0);
		}

		if(playerHere)
		{
			healCounter += Time.deltaTime;

			// One health point per full second spent in the pod.
			if(healCounter >= 1)
			{
				healCounter = 0;
				if(playerControls.player)
				{
					playerControls.player.GetComponent<playerHealth>().gotHealth(1);
				}
			}
		}

		if(rotateToPlayer)
		{
			if(playerControls.player)
			{
				// The direction is flattened to the XZ plane, so the pod only turns around the
				// vertical axis while facing the player.
				Vector3 direction = new Vector3((playerControls.player.transform.position.x - transform.position.x) , 0 , (playerControls.player.transform.position.z - transform.position.z)  ).normalized;
				Quaternion lookRotation = Quaternion.LookRotation(direction);
				transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime*2);
			}
		}
	}

	/// <summary>
	/// Starts the departure: dialogue is closed, player control and any carried object are removed,
	/// and the player is parented to the pod before the door closes.
	/// </summary>
	public void doTakeOff()
	{
		// takeOff stays true until loadStarmap clears it just before the scene load, so repeated
		// calls do not restart the sequence.
		if(!takeOff)
		{
			npcDialogue.dialogue.closeAllDialogue();
			controlPlayer(false);

			if(playerControls.player)
			{
				playerControls.player.GetComponent<playerWeapons>().dropCarryingObject();
			}

			takeOff = true;
			speed = 0;

			if(player) {
				player.transform.parent = transform;
			}
			closeDoor();
			StartCoroutine(loadStarmap());
		}
	}

	IEnumerator loadStarmap()
	{
		// The fade starts 4.9 s into the climb, and the scene loads 1.1 s later, 6 s after
		// takeoff.
		yield return new WaitForSeconds(4.9f);
		fader.doFadeOut();
		yield return new WaitForSeconds(1.1f);
		takeOff = false;
		if(weatherManager.weatherSys)
			weatherManager.weatherSys.turnOffWeather();
		SceneManager.LoadScene("planetLeave");
	}

	/// <summary>
	/// Ends the descent. Setting landed stops Update's lerp and lets the trigger react to the
	/// player; the door opens through a coroutine.
	/// </summary>
	void doLand()
	{
		try {
		activateDamageTrigger(false);

		landed = true;

		if(doLandSounds)
		{
			// The player is unparented only inside the doLandSounds branch; on the checkpoint path
			// cancelMovePlayer has already detached it.
			if(player != null)
			{
				player.transform.parent = null;
				player.BroadcastMessage("doCameraShake", 0.5f, SendMessageOptions.DontRequireReceiver);
			}
			doSound(landSound);
		}

		if(screenM != null) {
			screenM.showSaying();
		}

		StartCoroutine(openDoor());

				} catch (System.Exception _e) {
						Debug.LogWarning ("Exception caught in podmanager doland [" + _e + "].");
				}
	}

	/// <summary>
	/// The closing sounds are not gated by doLandSounds.
	/// </summary>
	void closeDoor()
	{
		airlockParticle.Play();

		GetComponent<Animator>().SetBool("open", false);

		doSound(doorUnlock);
		doSound(gasHiss);
		doSound(launchSound);
	}

	IEnumerator startJetParticles(float delay)
	{
		yield return new WaitForSeconds(delay);

		for(int i = 0; i < jetParticles.Length; i++)
		{
			jetParticles[i].Play();
		}
	}

	IEnumerator stopJetParticles(float delay)
	{
		yield return new WaitForSeconds(delay);

		for(int i = 0; i < jetParticles.Length; i++)
		{
			jetParticles[i].Stop();
		}
	}

	IEnumerator startExhaustParticles(float delay)
	{
		yield return new WaitForSeconds(delay);

		for(int i = 0; i < exhaustParticles.Length; i++)
		{
			exhaustParticles[i].Play();
		}
	}

	IEnumerator stopExhaustParticles(float delay)
	{
		yield return new WaitForSeconds(delay);

		for(int i = 0; i < exhaustParticles.Length; i++)
		{
			exhaustParticles[i].Stop();
		}
	}

	/// <summary>
	/// The door sound plays at once; the door animation and airlock particles follow 2 s later.
	/// </summary>
	IEnumerator openDoor()
	{
		if(doLandSounds)
			doSound(doorSequence);
		yield return new WaitForSeconds(2);
		airlockParticle.Play();
		GetComponent<Animator>().SetBool("open", true);

		if(doLandSounds)
		{
			doSound(doorUnlock);
			doSound(gasHiss);
		}

		// On the checkpoint path movePlayer is false here, so player control is not returned by
		// the pod.
		if(movePlayer)
			controlPlayer(true);


	}

	void controlPlayer(bool state)
	{
		if(player)
			player.GetComponent<playerControls>().playerCanMove(state);
	}

	/// <summary>
	/// PlayOneShot lets several clips overlap on the pod's AudioSource.
	/// </summary>
	void doSound(AudioClip other)
	{
        AudioSource _a = GetComponent<AudioSource>();
        if (_a != null) {
            _a.PlayOneShot(other);
        }
	}

	/// <summary>
	/// Resets the pod to start a new descent toward other. Only rot.y is used, and the player is
	/// attached when a_MovePlayer or movePlayer is set.
	/// </summary>
	public void setDropPoint(Vector3 other, Vector3 rot, bool a_MovePlayer=false)
	{
		bool _usingCheckpoint = false;
		// The checkpoint flag is consumed, so only the first call after checkpointOverride skips
		// attaching the player.
		if(usingCheckpoint == true) {
			usingCheckpoint = false;
			_usingCheckpoint = true;
		}
		// The damage trigger stays on for the descent and is switched off in doLand.
		activateDamageTrigger(true);
		landTime = 11;
		landed = false;
		takeOff = false;
		// Example: other = (10, 0, 5) gives dropPos (10, 2, 5) and startPos (10, 352, 5).
		dropPos = other + new Vector3(0, 2, 0);
		startPos = dropPos + new Vector3(0, 350, 0);
		transform.position = startPos;
		transform.rotation = Quaternion.Euler(new Vector3(0, rot.y, 0));
		goTime = 0;
		if(a_MovePlayer || movePlayer)
		{
			if(player) {
				// On a checkpoint load this returns before the weather audio delay is set and
				// before the player is attached.
				if (_usingCheckpoint) {
						return;
				} else {
						weatherManager.weatherSys.audioDelay = 10.0f;
				}
				player.parent = transform;
				player.position = transform.position;
				player.rotation = transform.rotation;
				player.GetComponent<playerWeapons>().droppodHolster();
			}
		}

	}

	void OnTriggerEnter (Collider other)
	{
        try {

            // Any missing reference makes the trigger a no-op instead of throwing.
            if (this == null || other == null || other.transform == null || playerControls.player == null || playerControls.player.transform == null) {
                    return;
            }

            if(landed)
            {
                if(other.transform == playerControls.player.transform)
                {
                    playerHere = true;

                    playerHealth ph = playerControls.player.GetComponent<playerHealth>();
                    playerWeapons pw = playerControls.player.GetComponent<playerWeapons>();

                    if(ph != null)
                    {
                        ph.canGetHurt(false);
                    }

                    playerControls.player.SendMessage("holsterWeapon");
                    screenM.playerArrived();

					//NEW DROP EQUIPMENT
					bool _updatedResources = false;

					// Pistol ammo is topped up to 20: a saved 13 becomes 20, with a "+7 Pistol
					// Ammo" notice; values of 20 or more are left unchanged.
					int l = saveManager.GetInt("laserQuantity");
					if(l < 20)
					{
						saveManager.SetInt("laserQuantity", 20);
						notificationManager.notify.showNotification("+" + (20-l) + " Pistol Ammo", 1.5f);
						if(pw != null)
						{
							pw.updateWeaponQuantity("laserQuantity");
						}
						_updatedResources = true;
					}

					int w = saveManager.GetInt("bombWeapon");
					if(w > 0)
					{
						int q = saveManager.GetInt("bombQuantity");
						// A grenade is given only when the bomb weapon is owned and exactly none
						// are left.
						if(q == 0)
						{
							saveManager.SetInt("bombQuantity", 1);
							notificationManager.notify.showNotification("+1 Ion Grenade", 1.5f);
							if(pw != null)
							{
								pw.updateWeaponQuantity("bombQuantity");
							}
							_updatedResources = true;
						}
					}

					// The pickup sound plays once, even if both ammo and a grenade were added.
					if(_updatedResources) {
						doSound(pickupSound);
					}

					bottomBar.SetActive(false);
                }
            }
        } catch (System.Exception _e) {
            Debug.LogWarning("Exception in podManager on trigger enter [" + _e + "].");
        }
	}


	/// <summary>
	/// Undoes OnTriggerEnter: healing stops, the player can be hurt again, the weapon is
	/// unholstered and the bottom bar returns.
	/// </summary>
	void OnTriggerExit (Collider other)
	{
		if(landed && playerControls.player != null && other.transform == playerControls.player.transform)
		{
			Debug.Log("Left: " + other.transform.name);
			playerHere = false;

			playerControls.player.GetComponent<playerHealth>().canGetHurt(true);
			playerControls.player.SendMessage("unholsterWeapon");
			screenM.playerLeft();

			bottomBar.SetActive(true);
		}
	}

	public void goToBeacon(Vector3 pos)
	{
		StartCoroutine(takeOffAndLand(pos));
	}

	/// <summary>
	/// Moves the pod to a beacon in three phases: a climb of 220 units, a 4 s transfer to 222 units
	/// above pos, then a descent to the ground. The pod keeps turning toward the player throughout.
	/// </summary>
	IEnumerator takeOffAndLand(Vector3 pos)
	{
		rotateToPlayer = true;
		landTime = 6;
		closeDoor();
		StartCoroutine(startJetParticles(0));
		StartCoroutine(startExhaustParticles(0));
		StartCoroutine(stopExhaustParticles(1));
		// These locals shadow the fields of the same names, so Update's descent state is left
		// untouched; landed stays true, which keeps Update from lerping during the flight.
		Vector3 startPos = transform.position;
		Vector3 flight1Pos = transform.position + new Vector3(0, 220, 0);
		Vector3 flight2Pos = pos +  new Vector3(0, 222, 0);
		Vector3 endPos = pos + new Vector3(0, 2, 0);

		RaycastHit _Hit;
		// The ray is cast from the transfer height down to 250 units on the Terrain layer; a hit
		// lands the pod 2.5 units above the ground, and a miss falls back to pos plus 2.
		if (Physics.Raycast(flight2Pos, Vector3.down, out _Hit, 250, 1<<LayerMask.NameToLayer("Terrain"))) {
			endPos = _Hit.point + new Vector3(0, 2.5f, 0);
		}

		float flightDist = Vector3.Distance(flight1Pos, flight2Pos);


		float goTime = 0;
		float speed = 0;

		// Speed ramps from 0 to 2 over 2 s, adding 0.25 to goTime; the remaining 0.75 at a rate of
		// 0.25 per second takes 3 s, about 5 s in all.
		while (goTime < 1)
		{
			speed += Time.deltaTime;
			speed = Mathf.Clamp(speed, 0, 2);
			goTime += (Time.deltaTime/8)*speed;
			transform.position = Vector3.Lerp(startPos, flight1Pos, goTime);
			yield return new WaitForEndOfFrame();
		}

		goTime = 0;

		while(goTime < 1)
		{
			goTime += (Time.deltaTime/4);
			transform.position = Vector3.Lerp(flight1Pos, flight2Pos, goTime);

			yield return new WaitForEndOfFrame();
		}

		bool exhaustStarted = false;
		activateDamageTrigger(true);
		float landSpeed = 12;
		goTime = 0;

		while (goTime < 1)
		{
			goTime += (Time.deltaTime/landSpeed);

			// Past 90% of the descent, landSpeed grows by 20 per second up to 140, which lowers
			// the goTime rate: 1/12 ≈ 0.083 per second at first, then 1/32 ≈ 0.031 per second one
			// second later, so the touchdown slows.
			if(goTime > 0.9f)
			{
				if(!exhaustStarted)
				{
					doSound(landSlowSound);
					exhaustStarted = true;
					StartCoroutine(startExhaustParticles(0));
				}

				landSpeed += Time.deltaTime*20;
				landSpeed = Mathf.Clamp(landSpeed, 12, 140);
			}

			transform.position = Vector3.Lerp(flight2Pos, endPos, goTime);
			yield return new WaitForEndOfFrame();
		}

		// Once landed, the pod stops turning, disarms the damage trigger, opens the door, and
		// stops the jets at 0.5 s and the exhaust at 1.5 s.
		rotateToPlayer = false;
		activateDamageTrigger(false);
		
		StartCoroutine(openDoor());
		StartCoroutine(stopJetParticles(0.5f));

		StartCoroutine(stopExhaustParticles(1.5f));
	}

	public Vector3 location()
	{
		return transform.position;
	}

	public void activateDamageTrigger(bool state)
	{
		if(damageTrigger)
		{
			damageTrigger.SetActive(state);
		}
	}

	public void resetDisplay()
	{
		screenM.doReset();
	}

}
