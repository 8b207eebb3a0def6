/*
 * Runs the player's weapon loadout, in which one entry of the weapons array is equipped at a time,
 * tracked by the curWeapon index. Update drives ammo refill, aim direction, held or auto-target
 * firing, scope zoom, idle holstering and scroll-wheel cycling. Input methods route presses to
 * checkWeaponShot, which picks the shot, throw or gadget by the weapon's name string. Switching
 * always goes through the doSwitch coroutine, which plays the holster animation, swaps gun
 * objects, recomputes stats and redraws the button. Unlocks, upgrade levels and ammo counts are
 * integers read and written through saveManager under each weapon's configured keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class playerWeapons : MonoBehaviourSingleton<playerWeapons>
{
/// <summary>
/// Static, so one thrown beacon reference is shared by every instance; Update treats it turning
/// null as the beacon being gone.
/// </summary>
public static GameObject beacon;
/// <summary>
/// At most one spawned companion is kept here; spawnPuggles checks it before spawning another.
/// </summary>
public static GameObject activePuggles;
	
	public weapon[] weapons;

	public Transform shotPos;
	public Animator animator;
	public Transform cam;
	public LayerMask layerMask;
	public AudioClip weaponSwitchSound;
	public gunSwitch switchScript;
	public GameObject pugglesPrefab;
    public Transform gunParent;

	/// <summary>
	/// Index into weapons of the equipped entry; doSwitch is the only place that changes it.
	/// </summary>
	private int curWeapon;
	/// <summary>
	/// -1 means no switch has happened yet, so cycleLastWeapon does nothing.
	/// </summary>
	int lastWeapon = -1;
	/// <summary>
	/// Set true by holstering and by doSwitch; while true, manual shots and idle-holster counting
	/// stop.
	/// </summary>
	internal bool holstered;
	/// <summary>
	/// False from OnEnable until the first unholsterWeapon succeeds; switchToWeapon and
	/// setPopupWeapon do nothing while false.
	/// </summary>
	internal bool canEquip;

	/// <summary>
	/// Seconds without firing or unholstering before Update holsters the weapon by itself.
	/// </summary>
	public float idleHolsterTime = 10f;

	private float touchCount;
	private bool canceledShot;
	Transform autoTarget;
	Vector3 targetForward;
	private float zoomTarget = 50f;
	private bool isVisible;
	private bool isPaused;
	private bool beaconActive;
	
	public bool shooting;
	private float shotCounter;
	private float holsterCounter;
	private bool idleHolstered;
	private float refillCounter;

	private temporaryWeapon tWeapon;
	internal bool usingTempWeapon;

	private float zoomCounter;
	private bool zooming;

	private bool switchingWeapon;

	private GameObject carryingObject;
	internal bool shotInitialTarget;
	
	public static playerWeapons manager{
		get{ return MonoBehaviourSingleton<playerWeapons>.Instance; }
	}
	
	/// <summary>
	/// On the first run the first weapon's unlock key reads 0, so it is set to 1 and every weapon
	/// is filled to capacity. Each gun is then told to redraw its quantity, and stats are computed
	/// for weapon 0 alone.
	/// </summary>
	void OnEnable(){
		canEquip = false;
		
		bool needsRefill = false;
		if( saveManager.GetInt( weapons[0].playerPref ) == 0 ){
			needsRefill = true;
			saveManager.SetInt( weapons[0].playerPref, 1 );
		}

		if( needsRefill ){
			refillAllWeaponAmmo();	
		}

		for( int i = 0; i < weapons.Length; i++ ){
			weapons[i].gun.SendMessage( "updateQuantity", SendMessageOptions.DontRequireReceiver );
		}
		
		updateWeaponStats( 0 );
	}

	/// <summary>
	/// Clears the switch lock so a doSwitch cut off by disabling cannot leave cycling blocked.
	/// </summary>
	void OnDisable(){
		switchingWeapon = false;
	}
	
	public void droppodHolster(){
		holsterWeapon();
	}
	
	IEnumerator delayStartUnholster(){
		yield return new WaitForSeconds( 8.25f );
		unholsterWeapon();
		StartCoroutine( turnOffAnimator() );
	}
	
	/// <summary>
	/// Same as holsterWeapon but also marks the holster as idle, so the next fire press unholsters
	/// instead of being ignored.
	/// </summary>
	public void resetWeaponToHolster(){
		mobileButtonUp();
		animator.enabled = true;
		idleHolstered = true;
		holstered = true;
		animator.SetBool( "holster", true );	
	}

	public void HideWeapons()
	{
		animator.gameObject.SetActive( false );
	}

	public void RevealWeapons()
	{
		animator.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Releases the fire button first so a held shot or charge does not continue while holstered.
	/// </summary>
	public void holsterWeapon(){
		mobileButtonUp();
		animator.enabled = true;
		holstered = true;
		animator.SetBool( "holster", true );
	}
	
	/// <summary>
	/// Refuses while in a vehicle, in morphite form or holding a temporary weapon; otherwise it
	/// unlocks equipping and restarts the idle timer.
	/// </summary>
	public void unholsterWeapon(){
        if( playerControls.player.GetComponent<playerControls>().inVehicle )
        {
            return;
        }

        if( playerControls.player.GetComponent<playerControls>().morphiteForm )
        {
            return;
        }
        else
        {
            if( usingTempWeapon )
            {
                return;
            }
        }

        canEquip = true;
		holstered = false;
		idleHolstered = false;
		holsterCounter = 0f;
		animator.SetBool( "holster", false );
		// Coroutines cannot start on an inactive object, so the animator is switched off only when
		// this object is active in the hierarchy.
		if( this.gameObject.activeInHierarchy ){
			StartCoroutine( turnOffAnimator() );
		}
	}
	
	public void resetIdleHolster(){
		holsterCounter = 0f;	
	}
	
	/// <summary>
	/// Passing the equipped index makes doSwitch replay the holster cycle and reload stats without
	/// changing weapon.
	/// </summary>
	public void refreshCurrentWeapon(){
		StartCoroutine( doSwitch( curWeapon ) );	
	}
	
	/// <summary>
	/// Runs after the unholster transition has had 0.25 s to play; holster calls turn the animator
	/// back on.
	/// </summary>
	IEnumerator turnOffAnimator(){
		yield return new WaitForSeconds( 0.25f );
		animator.enabled = false;
	}
	
	public Sprite getCurrentWeaponImage(){
		return weapons[curWeapon].buttonImage;
	}
	
	public string getCurrentWeaponPref(){
		return weapons[curWeapon].playerPref;
	}
	
	/// <summary>
	/// Everything except the camera zoom lerp and scroll-wheel cycling is skipped while paused.
	/// </summary>
	void Update(){
		if( !isPaused ){
			
			//do refilling of ammo
			if( weapons[curWeapon].refillLimit > 0 ){
				// Refill adds one round each refillTime seconds, up to refillLimit, on the
				// equipped weapon only; e.g. refillTime 1 and limit 1 tops an empty weapon back to
				// 1 after a second.
				refillCounter += Time.deltaTime;
				if( refillCounter > weapons[curWeapon].refillTime ){
					refillCounter = 0f;
					
					int cur = saveManager.GetInt( weapons[curWeapon].quantityPref );
					if( cur < weapons[curWeapon].refillLimit ){
						saveManager.SetInt( weapons[curWeapon].quantityPref, cur + 1 );
						updateWeaponQuantity( weapons[curWeapon].quantityPref );	
					}
				}
			}
			
			if( autoTarget ){
				// Aim is taken toward a point one unit below the target's position, measured from
				// the player rather than the camera.
				targetForward = ( autoTarget.transform.position - Vector3.up - this.transform.position ).normalized;
			}else{
				targetForward = cam.forward;
			}
			
			// When the thrown beacon has been destroyed, the beacon gun model is shown again and,
			// if it is equipped, re-equipped to refresh its state.
			if( beaconActive && beacon == null ){
				beaconActive = false;
				
				for( int i = 0; i < weapons.Length; i++ ){
					if( weapons[i].name == "Beacon" ){
						weapons[i].gun.GetComponent<beaconModel>().enableModel( 0.4f );
						if( curWeapon == i ){
							StartCoroutine( doSwitch( i ) );
						}
					}
				}
			}
			
			shotCounter += Time.deltaTime;
			// Firing continues while the button is held, or in auto-target mode (targetValue 1)
			// whenever a target is set, both only while the player can move.
			if( (shooting && playerControls.canMove)
			    || ( optionsManager.targetValue == 1 && autoTarget && playerControls.canMove ) ){

				
				zoomCounter += Time.deltaTime;
				holsterCounter = 0f;
				if( weapons[curWeapon].curFirerate > 0f &&
					shotCounter >= weapons[curWeapon].curFirerate ){
					shotCounter = 0;
					checkWeaponShot();
				}
				
				// Each 0.5 s of continuous firing checks whether to zoom in; this needs the
				// weapon's useHoloscope flag and a positive trinketHoloscope value.
				if( zoomCounter > 0.5f ){
					zoomCounter = 0f;
					if( !zooming && weapons[curWeapon].useHoloscope && saveManager.GetInt( "trinketHoloscope" ) > 0 ){
						setZoom( true );
					}
				}
			}else if( zooming ){
				setZoom( false );
			}
			
			
			// Any frame spent firing resets holsterCounter above, so the idle holster fires only
			// after idleHolsterTime seconds with no shots.
			if( !holstered ){
				holsterCounter += Time.deltaTime;
				if( holsterCounter > idleHolsterTime ){
					idleHolstered = true;
					holsterWeapon();	
				}
			}
		}
		
		// Eases field of view toward zoomTarget; at 60 fps it closes about 6% of the remaining gap
		// each frame.
		cam.GetComponent<Camera>().fieldOfView = Mathf.Lerp( cam.GetComponent<Camera>().fieldOfView, zoomTarget, Time.deltaTime * 3.5f );
		
		
		// A scroll step beyond 0.5 in either direction cycles weapons; both cycle methods refuse
		// while a switch is in progress.
		if (Input.mouseScrollDelta.y > 0.5f)
		{
			cycleWeaponsRight();
		}
		
		if (Input.mouseScrollDelta.y < -0.5f)
		{
			cycleWeaponsLeft();
		}
	}
	
	public bool targetVisible(){
		return isVisible;
	}
	
	/// <summary>
	/// Casts from the camera toward a point one unit below the target and stores the result, which
	/// targetVisible later returns. It is visible only when the first collider hit is the target
	/// itself; a holstered weapon always reports false.
	/// </summary>
	public bool checkObjectVisibility( Transform other ){
		Vector3 relativePoint = (other.transform.position - Vector3.up - this.transform.position).normalized;
		RaycastHit hit;
		isVisible = false;
		
		if( !holstered ){
			
			if( Physics.Raycast( cam.position, relativePoint, out hit ) ){
				if( hit.transform == other ){
					isVisible = true;
				}else{
					isVisible = false;
				}
			}else{
				isVisible = false;
			}
		}
		
		return isVisible;
	}
	
	/// <summary>
	/// Field of view targets are 35 when zoomed and 50 otherwise; the Update lerp does the actual
	/// change.
	/// </summary>
	public void setZoom( bool isActive ){
		zooming = isActive;
		zoomCounter = 0f;
		if( isActive ){
			zoomTarget = 35f;
		}else{
			zoomTarget = 50f;
		}
	}
	
	public float getWeaponDistance(){
		return weapons[curWeapon].curDistance;	
	}
	
	/// <summary>
	/// Clearing the target in auto-target mode also releases the fire button, because
	/// mobileButtonUp keeps firing while a target exists. The scanner is excluded so a running scan
	/// is not cut off.
	/// </summary>
	public void setAutoTarget( Transform other ){
		if( other != null ){
			autoTarget = other;
		}else{
			autoTarget = null;
			isVisible = false;
			//don't do this if using scanner
			if( weapons[curWeapon].name != "Scanner" ){
				if( optionsManager.targetValue == 1 ){
					mobileButtonUp();
					shotInitialTarget = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Ignored while the side-mission UI or global map is open. A temporary weapon takes the press
	/// instead, and a holstered weapon only responds if it was idle-holstered.
	/// </summary>
	public void mobileButtonDown(){
		if( sideMissionUI.ui.inUse || globalMapManager.isActive ){
			return;	
		}
		
		if( usingTempWeapon ){
			tWeapon.mobileButtonDown();
			return;
		}
		
		if( holstered ){
			if( idleHolstered ){
				unholsterWeapon();
			}
			return;	
		}
		
		// shooting is set even when the fire-rate cooldown blocks the immediate shot, so Update
		// fires as soon as the cooldown ends.
		shooting = true;
			if( shotCounter < weapons[curWeapon].curFirerate ){
				return;
			}

			shotCounter = 0;
			
			// The cooldown resets even when the player cannot move, so that press produces no
			// shot.
			if( playerControls.canMove ){
				checkWeaponShot();	
			}

	}
	
	/// <summary>
	/// In auto-target mode with a target present, releasing does nothing, so firing continues until
	/// setAutoTarget clears the target.
	/// </summary>
	public void mobileButtonUp(){
		if( optionsManager.targetValue == 0 ||
			(optionsManager.targetValue == 1 && !autoTarget ) ){
			if( usingTempWeapon ){
				tWeapon.mobileButtonUp();
				return;
			}
			shooting = false;
			
			// The charge beam starts charging on press in checkWeaponShot and fires its charge
			// here on release.
			if( weapons[curWeapon].name == "Charge Beam" ){
				//charge beam!!!
				weapons[curWeapon].gun.GetComponent<beamWeapon>().endCharge();
			}
		}
	}
	
	/// <summary>
	/// Chooses the action by weapon name; an unmatched name does nothing. Weapons that fire a
	/// projectile also raise the alert trigger by the weapon's alertAmount when one exists.
	/// </summary>
	void checkWeaponShot(){
		holsterCounter = 0f;
		
		if( weapons[curWeapon].name == "Laser" ){
			shootBullet( curWeapon );
			if( playerAlertTrigger.trigger ){
				playerAlertTrigger.trigger.updateAlertTrigger( weapons[curWeapon].alertAmount );
			}
		}
		// A scanner press toggles: it broadcasts stopScan if a scan is running, otherwise
		// startScan.
		if( weapons[curWeapon].name == "Scanner" ){
			Debug.Log ("START SCAN CALLED");
			if (playerScanner.usingScan){
				BroadcastMessage( "stopScan", SendMessageOptions.DontRequireReceiver );	
				}
			else{
				BroadcastMessage( "startScan", SendMessageOptions.DontRequireReceiver );
			}
		}
		
		if( weapons[curWeapon].name == "Bomb" ){
			throwBomb( curWeapon );
			if( playerAlertTrigger.trigger ){
				playerAlertTrigger.trigger.updateAlertTrigger( weapons[curWeapon].alertAmount );
			}
		}
		
		if( weapons[curWeapon].name == "Missile" ){
			shootBullet( curWeapon );
			if( playerAlertTrigger.trigger ){
				playerAlertTrigger.trigger.updateAlertTrigger( weapons[curWeapon].alertAmount );
			}
		}
		
		if( weapons[curWeapon].name == "Beacon" ){
			Debug.Log ("beacon should have thrown");
			// Only one beacon can be out; further presses are ignored until Update sees the old
			// one destroyed.
			if( !beaconActive ){
				throwBomb( curWeapon );
				if( playerAlertTrigger.trigger ){
					playerAlertTrigger.trigger.updateAlertTrigger( weapons[curWeapon].alertAmount );
				}
			}
		}
		
		if( weapons[curWeapon].name == "Charge Beam" ){
			weapons[curWeapon].gun.GetComponent<beamWeapon>().startCharge();
		}
		
		if( weapons[curWeapon].name == "Grappling Hook" ){
			weapons[curWeapon].gun.GetComponent<grapplingHook>().doGrapple();
		}
		
		if( weapons[curWeapon].name == "Auto Rifle" ){
			shootBullet( curWeapon );
			if( playerAlertTrigger.trigger ){
				playerAlertTrigger.trigger.updateAlertTrigger( weapons[curWeapon].alertAmount );
			}
		}
		
		// Sound and animation play only when the platform gun reports that a platform was spawned.
		if( weapons[curWeapon].name == "Platform Gun" ){
			bool didSpawn = weapons[curWeapon].gun.GetComponent<platformGun>().spawnPlatform();
			if( didSpawn ){
				GetComponent<AudioSource>().PlayOneShot( weapons[curWeapon].sound );
				StartCoroutine( shotAnimation( curWeapon ) );
			}
		}
	}
	
	public void resetRefillCounter(){
		refillCounter = 0f;	
	}
	
	/// <summary>
	/// Needs at least one round, counted by getWeaponQuantity. The bullet always spawns at shotPos;
	/// the raycast decides where it flies and whether it carries damage.
	/// </summary>
	void shootBullet( int type ){

		if( getWeaponQuantity( curWeapon ) <= 0 ){
			return;	
		}
		
		resetRefillCounter();
		
		StartCoroutine( shotAnimation( type ) );
		
		if( weapons[type].gunFlash != null ){
			StartCoroutine( muzzleFlash( weapons[type].gunFlash ) );	
		}
		
		RaycastHit hit;
		float acc = weapons[curWeapon].curAccuracy;
		// Spread is a random offset in a cube of half-width curAccuracy; e.g. Laser at accuracy
		// level 2 has curAccuracy 2, so each axis varies within ±2 around a point 100 units out.
		Vector3 randomPoint = new Vector3( Random.Range( -1f * acc, 1f * acc ), Random.Range( -1f * acc, 1f * acc ), Random.Range( -1f * acc, 1f * acc ) );
		// Fallback destination when the ray hits nothing: 100 units ahead of the player along the
		// camera plus the same spread.
		Vector3 fromVec = this.transform.position + cam.forward * 100f + randomPoint;

		GameObject spawnBullet = (GameObject)Instantiate( weapons[type].bullet, shotPos.position, shotPos.rotation );
		if( Physics.Raycast( cam.position, targetForward * 100f + randomPoint, out hit, Mathf.Infinity, layerMask ) ){
			// Only hits closer than shotDistance pass a target and damage to the bullet; a farther
			// hit just sends a particle-less bullet to that point.
			if( hit.distance < weapons[curWeapon].shotDistance ){
				fromVec = hit.point;
				bulletManager manager = spawnBullet.GetComponent<bulletManager>();
				if( manager ){
					manager.setDestination( fromVec, hit.transform.gameObject );
					manager.setDamage( weapons[type].curDamage );
				}
			}else{
				fromVec = hit.point;
				spawnBullet.GetComponent<bulletManager>().cancelParticle();
				spawnBullet.GetComponent<bulletManager>().setDestination( fromVec, null );
			}
		}else{
			Debug.Log( "Shooting at nothing" );
			spawnBullet.GetComponent<bulletManager>().setDestination( fromVec, null );
		}
		
		playSound( weapons[type].sound );
		reduceWeaponQuantity( 1 );
		
		ControllerVibrationCurrentWeapon();
		
	}
	
	
	/// <summary>
	/// A throw first settles which weapon stays equipped: above one round, or with no quantity
	/// limit, the same weapon is re-equipped; at exactly one round the last throw still happens but
	/// the next weapon is equipped; at zero nothing is thrown.
	/// </summary>
	void throwBomb( int type ){
		Debug.Log( "throw called. quantity limit: " + weapons[curWeapon].quantityLimit );
		if( getWeaponQuantity( type ) > 1 || weapons[curWeapon].quantityLimit <= 0 ){
			//stay on this gun, still set current one
			Debug.Log( "should have switched to itself fine" );
			StartCoroutine( doSwitch( type ) );
		}else if( getWeaponQuantity( type ) == 1 ){
			Debug.Log ("switched at quantity 1");
			switchWeapon();
		}else{
			//no ammo, don't throw
			Debug.Log ("switched at quantity 0");
			switchWeapon();
			return;
		}
		
		StartCoroutine( doBomb( type ) );
	}
	
	/// <summary>
	/// The 0.375 s delay lets the switch animation begin before the object appears at the gun's
	/// position.
	/// </summary>
	IEnumerator doBomb( int type ){
		resetRefillCounter();
		yield return new WaitForSeconds( 0.375f );
		GameObject getBomb = (GameObject)Instantiate( weapons[type].bullet, weapons[curWeapon].gun.transform.position, Quaternion.Euler( 0, 0, 0 ) );
		if( weapons[type].name == "Beacon" ){
			beacon = getBomb;
			beaconActive = true;
			weapons[type].gun.GetComponent<beaconModel>().disableModel( 0.01f );
		}
		Vector3 newVelocity = new Vector3();
		// Force works out to camera forward × 480 plus up × 60 after the 0.6 scaling.
		newVelocity = cam.transform.forward * 800 + new Vector3( 0, 1f, 0 ) * 100;
		newVelocity *= 0.6f;
		getBomb.GetComponent<Rigidbody>().AddForce( newVelocity );
		
		reduceWeaponQuantity( 1 );
		
		ControllerVibrationCurrentWeapon();
	}
	
	/// <summary>
	/// Subtracts only while the stored count is above 0, so with amount 1 it cannot go negative;
	/// the gun is told to redraw either way.
	/// </summary>
	public void reduceWeaponQuantity( int amount ){
		int cur = saveManager.GetInt( weapons[curWeapon].quantityPref );
		if( cur > 0 ){
			cur -= amount;
			saveManager.SetInt( weapons[curWeapon].quantityPref, cur );
		}
		weapons[curWeapon].gun.SendMessage( "updateQuantity", SendMessageOptions.DontRequireReceiver );
	}

    /// <summary>
    /// Inspector settings for one weapon. The cur values are derived by updateWeaponStats from base
    /// values and the upgrade levels stored under the Pref keys, and the name string selects
    /// behaviour throughout.
    /// </summary>
    [System.Serializable]
    public class weapon
    {
        public string name;
        public GameObject bullet;
        public GameObject gun;
        public GameObject gunFlash;
        public AudioClip sound;
        public string playerPref;
        public float shotDistance = 75f;
        public float fireRate = 0.5f;
        public float alertAmount;
        public float ammoCost;

        public int quantityLimit = 10;
        public string quantityPref = string.Empty;
        public int refillLimit = 1; //if > 0, refills at rate below up to this value.
        public float refillTime = 1f;
        public Sprite buttonImage;


        internal float curFirerate;
        public string fireRatePref;
        internal int curCapacity;
        public string capacityPref;
        internal float curDamage;
        public string damagePref;
        internal float curAccuracy;
        public string accuracyPref;
        internal float curRadius;
        public string radiusPref;
        internal float curDistance;
        public string distancePref;

        public bool useHoloscope;

        //Vibrate
        public bool m_VibrateOnFire = true;
        public float m_VibrationStrength = 0.5f;
        public float m_VibrationLength = 0.2f;
    }

    /// <summary>
    /// Vibration strength and length come from the equipped weapon, and only when its
    /// m_VibrateOnFire flag is set.
    /// </summary>
    public void ControllerVibrationCurrentWeapon()
    {
        if (weapons[curWeapon].m_VibrateOnFire)
        {
            MonoBehaviourSingleton<ControllerVibrationHelper>.Instance.DoVibration(weapons[curWeapon].m_VibrationStrength, weapons[curWeapon].m_VibrationLength);
        }
    }
	
	/// <summary>
	/// Clamps the stored count to curCapacity for every weapon using this key, so a weapon whose
	/// curCapacity is 0 clamps its key to 0. Only the equipped gun is told to redraw.
	/// </summary>
	public void updateWeaponQuantity( string pref ){
		//Make sure designners didn't break this system
		for( int i = 0; i < weapons.Length; i++ ){
			if( weapons[i].quantityPref == pref ){
				if( saveManager.GetInt( pref ) > weapons[i].curCapacity ){
					saveManager.SetInt( pref, weapons[i].curCapacity );
				}
			}
		}
		
		weapons[curWeapon].gun.SendMessage( "updateQuantity", SendMessageOptions.DontRequireReceiver );
	}
	
	int getWeaponQuantity( int cw ){
		return saveManager.GetInt( weapons[cw].quantityPref );
	}

	/// <summary>
	/// Shows the flash object for 0.05 s.
	/// </summary>
	IEnumerator muzzleFlash( GameObject other ){
		other.SetActive( true );
		yield return new WaitForSeconds(0.05f);
		other.SetActive( false );
	}
	
	/// <summary>
	/// Holds the gun animator's shoot flag for 0.1 s so the animation has time to trigger.
	/// </summary>
	IEnumerator shotAnimation( int type ){
		weapons[type].gun.GetComponent<Animator>().SetBool( "shoot", true );
		yield return new WaitForSeconds(0.1f);
		weapons[type].gun.GetComponent<Animator>().SetBool( "shoot", false );
	}
	
	void playSound( AudioClip other ){
		GetComponent<AudioSource>().PlayOneShot( other );
	}
	
	/// <summary>
	/// Ignored when the number is already equipped, a switch is in progress, or the weapon is not
	/// unlocked.
	/// </summary>
	public void pressedWeaponNum( int num ){
		if( curWeapon != num ){
			if( !switchingWeapon ){
				if( canUseWeapon( num ) ){
					switchToWeapon( num );
				}
			}
		}
	}
	
	/// <summary>
	/// A weapon counts as available when its unlock key is above 0 or it has no unlock key. The
	/// search starts one past the current weapon and wraps, so it can land back on the current one.
	/// It stops with an error after more than weapons.Length steps.
	/// </summary>
	public void switchWeapon(){
		shooting = false;
		
		if( holstered ){
			return;	
		}

		int nextWeapon = curWeapon + 1;
		if( nextWeapon >= weapons.Length ){
			nextWeapon = 0;	
		}
		
		bool foundAvailable = false;
		int count = 0;
		while( !foundAvailable ){
			if( saveManager.GetInt( weapons[nextWeapon].playerPref ) > 0 || weapons[nextWeapon].playerPref == string.Empty ){
				foundAvailable = true;
				StartCoroutine ( doSwitch( nextWeapon ) );
			}
			
			if( !foundAvailable ){
				nextWeapon += 1;
				count += 1;
				if( nextWeapon >= weapons.Length ){
					nextWeapon = 0;	
				}
				if( count > weapons.Length ){
					Debug.LogError ("Weapons were not able to be switched!");
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Uses switchToWeapon, so the tunnel check and canEquip still apply.
	/// </summary>
	public void cycleLastWeapon(){
		if( lastWeapon != -1 ){
			switchToWeapon( lastWeapon );
		}
	}
	
	/// <summary>
	/// Walks backward with wrap-around, e.g. from index 0 with four weapons it tries 3, 2, 1 and
	/// gives up after more than weapons.Length misses.
	/// </summary>
	public void cycleWeaponsLeft(){
		if( isPaused ){
			return;	
		}

		playerControls player = playerControls.player.GetComponent<playerControls>();
		if( switchingWeapon || player.inVehicle  ){
			return;	
		}
		
		shooting = false;
		int nextWeapon = curWeapon - 1;
		if( nextWeapon < 0 ){
			nextWeapon = weapons.Length - 1;	
		}
		
		bool foundAvailable = false;
		int cnt = 0;
		while( !foundAvailable ){
			if( saveManager.GetInt( weapons[nextWeapon].playerPref ) > 0 || weapons[nextWeapon].playerPref == string.Empty ){
				foundAvailable = true;
				StartCoroutine ( doSwitch( nextWeapon ) );
			}
			
			if( !foundAvailable ){
				nextWeapon -= 1;
				cnt += 1;
				if( nextWeapon < 0 ){
					nextWeapon = weapons.Length - 1;	
				}
			}
			
			if( cnt > weapons.Length ){
				return;
			}
		}
	}
	
	/// <summary>
	/// Same unlock rule as the cycling loops: key above 0, or no key at all.
	/// </summary>
	bool canUseWeapon( int num ){
		if( saveManager.GetInt( weapons[num].playerPref ) > 0 || weapons[num].playerPref == string.Empty ){
			return true;
		}else{
			return false;	
		}
	}
	
	public void cycleWeaponsRight(){
		if( isPaused ){
			return;	
		}

		playerControls player = playerControls.player.GetComponent<playerControls>();
		if( switchingWeapon || player.inVehicle ){
			return;	
		}
		
		shooting = false;
		int nextWeapon = curWeapon + 1;
		if( nextWeapon >= weapons.Length ){
			nextWeapon = 0;	
		}
		
		bool foundAvailable = false;
		int count = 0;
		while( !foundAvailable ){
			if( saveManager.GetInt( weapons[nextWeapon].playerPref ) > 0 || weapons[nextWeapon].playerPref == string.Empty ){
				foundAvailable = true;
				StartCoroutine ( doSwitch( nextWeapon ) );
			}
			
			if( !foundAvailable ){
				nextWeapon += 1;
				count += 1;
				if( nextWeapon >= weapons.Length ){
					nextWeapon = 0;	
				}
				if( count > weapons.Length ){
					Debug.LogError ("Weapons were not able to be switched!");
					break;
				}
			
				if( count > weapons.Length ){
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Needs canEquip. Two keys are actions, not weapons: turretDog spawns the companion and
	/// morphiteBall changes player form. Any other key equips the first weapon with that unlock
	/// key.
	/// </summary>
	public void setPopupWeapon( string pref ){
		if( canEquip ){
			BroadcastMessage( "stopScan", SendMessageOptions.DontRequireReceiver );	
			if( pref == "turretDog" ){
				spawnPuggles();
			}else if( pref == "morphiteBall" ){
				GetComponent<playerControls>().setToMorphiteBall();
			}else{
				
				for( int i = 0; i < weapons.Length; i++ ){
					if( weapons[i].playerPref == pref ){
						switchToWeapon( i );
						return; //prevent doSwitch from being called multiple times
					}
				}
				Debug.LogError ("Didn't find matching weapon to: " + pref );
			}
			return;
		}
		
		Debug.LogError ("Didn't find matching weapon to: " + pref );
	}

	/// <summary>
	/// Spawns one unit in front of the player, only while no companion is tracked.
	/// </summary>
	public void spawnPuggles()
	{
		if( !activePuggles )
		{
			GameObject getPuggles = (GameObject)Instantiate( pugglesPrefab, transform.position + transform.forward, Quaternion.Euler( 0, transform.rotation.y, 0 ) );
			activePuggles = getPuggles;
		}

	}	

	public void setActivePuggles( GameObject other )
	{
		activePuggles = other;
	}

	public void removePuggles()
	{
		if( activePuggles )
		{
			GameObject.Destroy( activePuggles );
		}
	}
	
	/// <summary>
	/// Does nothing in a tunnel. Otherwise it stops any scan and leaves morphite form even when
	/// canEquip blocks the switch itself.
	/// </summary>
	public void switchToWeapon( int num ){
		if( playerControls.inTunnel ){
			return;	
		}
		
		BroadcastMessage( "stopScan", SendMessageOptions.DontRequireReceiver );
		
		GetComponent<playerControls>().setMorphiteFormState( false );
		
		if( canEquip ){	
			StartCoroutine( doSwitch( num ) );
		}
	}
	
	/// <summary>
	/// Detaches first, then droppedTemporaryWeapon clears the state and unholsters.
	/// </summary>
	public void dropTempWeapon(){
		if( usingTempWeapon ){
			tWeapon.detachFromPlayer();
			droppedTemporaryWeapon();
		}
	}
	
	/// <summary>
	/// switchingWeapon stays true for about 1.08 s (0.5 + 0.25 + 0.33), which locks out the cycle
	/// and number-key methods. A temporary weapon is detached first, and the fire button is
	/// released so no shot or charge carries over.
	/// </summary>
	IEnumerator doSwitch( int to ){
		
		BroadcastMessage( "stopScan", SendMessageOptions.DontRequireReceiver );
		
		switchingWeapon = true;
		resetRefillCounter();
		
		if( usingTempWeapon ){
			tWeapon.detachFromPlayer();
			tWeapon = null;
			usingTempWeapon = false;
            if (pickupButton.button)
            {
                pickupButton.button.setButtonState(false, string.Empty, null);
            }
        }
		
		
		mobileButtonUp();
		
		GetComponent<AudioSource>().PlayOneShot( weaponSwitchSound );
	
		animator.enabled = true;
		holstered = true;
		animator.SetBool( "holster", true );
		
		yield return new WaitForSeconds( 0.5f );
	
		animator.SetBool( "holster", false );
		
		// When to equals curWeapon, as in refreshCurrentWeapon, the gun is switched off and
		// straight back on.
		weapons[curWeapon].gun.SetActive( false );
		weapons[to].gun.SetActive( true );
		
		// Stats must be computed before updateWeaponQuantity, since the clamp uses the new
		// curCapacity.
		updateWeaponStats( to );
		updateWeaponQuantity( weapons[to].quantityPref );
		weapons[to].gun.SendMessage( "updateQuantity", SendMessageOptions.DontRequireReceiver );
		
			// Saved before curWeapon changes, so cycleLastWeapon returns to the weapon just left.
			lastWeapon = curWeapon;
		
		curWeapon = to;
		switchScript.updateButtonImage( weapons[to].buttonImage );
		
		yield return new WaitForSeconds( 0.25f );
		// holstered is forced false afterwards because unholsterWeapon returns early in a vehicle,
		// in morphite form or with a temporary weapon.
		unholsterWeapon();
		holstered = false;
		
		animator.enabled = false;
		
		yield return new WaitForSeconds( 0.33f );
		switchingWeapon = false;
	}
	
	/// <summary>
	/// The companion key is only marked owned. A weapon key is unlocked, filled to its new capacity
	/// and equipped.
	/// </summary>
	public void gotNewWeapon( string pref ){
		if( pref == "turretDog" ){
			saveManager.SetInt( pref, 1 );
			return;
		}
		
		for( int i = 0; i < weapons.Length; i++ ){
			if( weapons[i].playerPref == pref ){
				saveManager.SetInt( pref, 1 );
				updateWeaponStats( i );
				saveManager.SetInt( weapons[i].quantityPref, weapons[i].curCapacity );
				updateWeaponQuantity( weapons[i].quantityPref );
				switchToWeapon( i );
			}
		}
	}
	
	public bool weaponIsActive( int num ){
		if( curWeapon == num ){
			return true;	
		}else{
			return false;	
		}
	}
	
	public void cancelShot(){
		canceledShot = true;
	}
	
	/// <summary>
	/// While paused Update skips its gameplay work and scroll cycling is refused.
	/// </summary>
	public void setPause( bool state ){
		isPaused = state;
	}
	
	public void updateUpgrade(){
		for( int i = 0; i < weapons.Length; i++ ){
			updateWeaponStats( i );
		}
	}
	
	/// <summary>
	/// Indexes past the array are ignored. Each named weapon has its own formulas, and weapons not
	/// named here keep their cur values. As an example, Laser fire-rate level 2 gives 0.5 − 0.1 =
	/// 0.4 s between shots, and capacity level 1 gives 10 + 10 = 20 rounds.
	/// </summary>
	public void updateWeaponStats( int num ){
		if( num < weapons.Length ){
			if( weapons[num].name == "Laser" ){
				weapons[num].curFirerate = weapons[num].fireRate - saveManager.GetInt( weapons[num].fireRatePref ) * ( 0.05f );
				weapons[num].curDamage = 1f + saveManager.GetInt( weapons[num].damagePref ) * (0.2f );
				weapons[num].curAccuracy = 3f - saveManager.GetInt( weapons[num].accuracyPref ) * 0.5f;
				weapons[num].curCapacity = weapons[num].quantityLimit + saveManager.GetInt( weapons[num].capacityPref ) * 10;
				// longDistanceTargeting multiplies range: level 1 gives curDistance = 2 ×
				// shotDistance.
				weapons[num].curDistance = weapons[num].shotDistance + weapons[num].shotDistance * saveManager.GetInt( "longDistanceTargeting" );
			}
			if( weapons[num].name == "Scanner" ){
				weapons[num].curCapacity = 0;
				weapons[num].curFirerate = 0f;
				weapons[num].curDistance = scanChecker.currentScanDist;
			}
			if( weapons[num].name == "Bomb" ){
				weapons[num].curFirerate = weapons[num].fireRate;
				weapons[num].curDamage = 5f + saveManager.GetInt( weapons[num].damagePref ) * 1.0f;
				weapons[num].curAccuracy = 0;
				weapons[num].curCapacity = weapons[num].quantityLimit + saveManager.GetInt( weapons[num].capacityPref );
				weapons[num].curRadius = 5 + saveManager.GetInt( weapons[num].radiusPref );
			}
			if( weapons[num].name == "Missile" ){
				weapons[num].curFirerate = weapons[num].fireRate;
				weapons[num].curDamage = 5f + saveManager.GetInt( weapons[num].damagePref ) * 0.2f;
				weapons[num].curCapacity = weapons[num].quantityLimit + saveManager.GetInt( weapons[num].capacityPref ) * 2;
				weapons[num].curRadius = 5 + saveManager.GetInt( weapons[num].radiusPref );
				weapons[num].curAccuracy = 0f;
				weapons[num].curDistance = weapons[num].shotDistance + weapons[num].shotDistance * saveManager.GetInt( "longDistanceTargeting" );
			}
			if( weapons[num].name == "Beacon" ){
				weapons[num].curCapacity = 0;
				weapons[num].curFirerate = 1f;
				// Beacon quantityLimit is forced to 0, which makes throwBomb always re-equip it
				// and checkpoint ammo skip it.
				weapons[num].quantityLimit = 0;
			}
			if( weapons[num].name == "Charge Beam" ){
				weapons[num].curCapacity = 10 + saveManager.GetInt( weapons[num].capacityPref ) * 2;
				weapons[num].curFirerate = 0f;
				weapons[num].curDistance = weapons[num].shotDistance + weapons[num].shotDistance * saveManager.GetInt( "longDistanceTargeting" );
			}	
			if( weapons[num].name == "Grappling Hook" ){
				weapons[num].curCapacity = 0;
				weapons[num].curFirerate = 0f;
				// shotDistance is rebuilt from 50 on every call, so repeated calls do not
				// accumulate; grapplingDistance 2 gives shotDistance 70 and curDistance 90.
				weapons[num].shotDistance = 50f + saveManager.GetInt( "grapplingDistance" ) * 10f;
				weapons[num].curDistance = weapons[num].shotDistance + saveManager.GetInt( "grapplingDistance" ) * 10f;
			}
			if( weapons[num].name == "Auto Rifle" ){
				// Auto Rifle fire-rate level 10 gives 0.5 − 0.15 = 0.35 s with the default base.
				weapons[num].curFirerate = weapons[num].fireRate - saveManager.GetInt( weapons[num].fireRatePref ) * ( 0.015f );
				weapons[num].curDamage = 0.5f + saveManager.GetInt( weapons[num].damagePref ) * (0.2f );
				weapons[num].curAccuracy = 3f - saveManager.GetInt( weapons[num].accuracyPref ) * 0.25f;
				weapons[num].curCapacity = weapons[num].quantityLimit + saveManager.GetInt( weapons[num].capacityPref ) * 30;
				weapons[num].curDistance = weapons[num].shotDistance + weapons[num].shotDistance * saveManager.GetInt( "longDistanceTargeting" );
			}
			if( weapons[num].name == "Platform Gun" ){
				weapons[num].curCapacity = 0;
				weapons[num].curFirerate = 0f;
			}
		}
	}
	
	/// <summary>
	/// The first weapon with this key decides the answer; an unknown key logs a warning and counts
	/// as not full.
	/// </summary>
	public bool isAmmoFull( string pref ){
		for( int i = 0; i < weapons.Length; i++ ){
			if( weapons[i].quantityPref == pref ){
				if( saveManager.GetInt( weapons[i].quantityPref ) >= weapons[i].curCapacity ){
					return true;	
				}else{
					return false;
				}
			}
		}
		
		Debug.LogWarning( "Did not find ammo type in weapons for: " + pref );
		return false;
	}
	
	public void turnOffAllWeapons(){
		mobileButtonUp();
		animator.gameObject.SetActive( false );	
	}
	
	public void turnOnAllWeapons(){
		animator.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Stats are computed first so each key is set to the current upgraded capacity.
	/// </summary>
	public void refillAllWeaponAmmo(){
		for( int i = 0; i < weapons.Length; i++ ){
			updateWeaponStats( i );
			saveManager.SetInt( weapons[i].quantityPref, weapons[i].curCapacity );
			updateWeaponQuantity( weapons[i].quantityPref );
		}
	}
	
	/// <summary>
	/// Only the first weapon with a matching key is refilled.
	/// </summary>
	public void refillSpecificAmmo( string pref ){
		for( int i = 0; i < weapons.Length; i++ ){
			if( weapons[i].quantityPref == pref ){
				updateWeaponStats( i );
				saveManager.SetInt( weapons[i].quantityPref, weapons[i].curCapacity );
				updateWeaponQuantity( weapons[i].quantityPref );
				break;
			}
		}
	}
	
	/// <summary>
	/// Sums refill costs over unlocked weapons that are below capacity.
	/// </summary>
	public int getRefillCost(){
		int refillCost = 0;
		for( int i = 0; i < weapons.Length; i++ ){
			//if it's unlocked
			if( saveManager.GetInt( weapons[i].playerPref ) > 0 || weapons[i].playerPref == string.Empty ){
				int cap = weapons[i].curCapacity;
				int cur = saveManager.GetInt( weapons[i].quantityPref );
				int added = cap - cur;
				if( added > 0 ){
					// For example, capacity 20, stored 14 and ammoCost 0.25 gives floor(1.5) = 1,
					// then 2 after the add, clamped to 1000 per weapon.
					int addToCost = Mathf.FloorToInt( added * weapons[i].ammoCost );
					addToCost += 1;//round up
					addToCost = Mathf.Clamp( addToCost, 0, 1000 );
					refillCost += addToCost;
				}
			}
		}
		
		Debug.Log ("AMMO COSTS: " + refillCost );
		return refillCost;
	}

	/// <summary>
	/// Holstering hides the regular gun, and unholsterWeapon refuses until the temporary weapon is
	/// dropped.
	/// </summary>
	public void setTemporaryWeapon( temporaryWeapon tw ){
		mobileButtonUp();
		
		tWeapon = tw;
		usingTempWeapon = true;
		holsterWeapon();
	}
	
	public void droppedTemporaryWeapon(){
		tWeapon = null;
		usingTempWeapon = false;
        if (pickupButton.button)
        {
            pickupButton.button.setButtonState(false, string.Empty, null);
        }
        unholsterWeapon();
	}
	
	/// <summary>
	/// An object already being carried is kept; a second one is ignored until a drop.
	/// </summary>
	public void setCarryingObject( GameObject other ){
		if( !carryingObject ){
			carryingObject = other;
		}
	}
	
	public bool isCarryingObject(){
		return (carryingObject != null);	
	}
	
	public void dropCarryingObject(){
		if( carryingObject ){
			StartCoroutine( delayCarryDrop() );
		}
	}
	
	public void forceDropCarryingObject(){
		if( carryingObject ){
			StartCoroutine( delayForceCarryDrop() );
		}
	}
	
	/// <summary>
	/// The drop waits for the end of the frame, then broadcasts detachFromPlayer, clears the
	/// reference and resets the pickup button even if the object was destroyed meanwhile.
	/// </summary>
	IEnumerator delayCarryDrop(){
		yield return new WaitForEndOfFrame();
		if( carryingObject ){
			carryingObject.BroadcastMessage( "detachFromPlayer",SendMessageOptions.DontRequireReceiver );
		}
		carryingObject = null;
        if (pickupButton.button)
        {
            pickupButton.button.setButtonState(false, string.Empty, null);
        }
	}
	
	/// <summary>
	/// Same as delayCarryDrop but broadcasts forceDrop.
	/// </summary>
	IEnumerator delayForceCarryDrop(){
		yield return new WaitForEndOfFrame();
		if( carryingObject ){
			carryingObject.BroadcastMessage( "forceDrop", SendMessageOptions.DontRequireReceiver );
		}
		carryingObject = null;
        if (pickupButton.button)
        {
            pickupButton.button.setButtonState(false, string.Empty, null);
        }
	}
	
	public int getCapacity( int id ){
		return weapons[id].curCapacity;	
	}
	
	/// <summary>
	/// Only weapons with quantityLimit above 0 are restored, from the same key with Checkpoint
	/// appended; stats are computed first so the restored value is clamped to current capacity.
	/// </summary>
	public void loadCheckpointAmmo(){
		for( int i = 0; i < weapons.Length; i++ ){
			if( weapons[i].quantityLimit > 0 ){
				updateWeaponStats( i );
				saveManager.SetInt( weapons[i].quantityPref, saveManager.GetInt( weapons[i].quantityPref + "Checkpoint" ) );
				updateWeaponQuantity( weapons[i].quantityPref );
			}
		}
	}
	
	/// <summary>
	/// Copies each limited weapon's count to its Checkpoint key for loadCheckpointAmmo to read
	/// back.
	/// </summary>
	public void saveCheckpointAmmo(){
		for( int i = 0; i < weapons.Length; i++ ){
		    if( weapons[i].quantityLimit > 0 ){
				saveManager.SetInt( weapons[i].quantityPref + "Checkpoint", saveManager.GetInt( weapons[i].quantityPref ) );
			}
		}
	}
}
