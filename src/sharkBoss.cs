/*
 * Drives a boss enemy through a CharacterController. It swims from waypoint to waypoint, and after
 * a random number of waypoints, only while the player is on land, it runs a chained attack: a jump
 * toward the nearest land point, then a laser beam, then a jet dash that ends when
 * sharkWaterTrigger reports it is back in the water. Coroutines set the shared flags (attacking,
 * jumping, shooting, jetting, died), and Update turns them into a desired velocity.
 * sharkWaterTrigger switches the boss to chasing the player while the player is in water. gotHit
 * lowers health and updates the boss bar, and at zero health a timed death sequence runs before
 * the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class sharkBoss : MonoBehaviour
{
    private Vector3 targetPos = Vector3.zero;

    public Transform[] waypoints;
    public Transform[] landpoints;

    public Transform beamPos;
    public GameObject beam;
    public Transform yChild;
    public Animator animator;

    public ParticleSystem jetParticle;

    public float health = 30.0f;
    public GameObject bossBarPrefab;

    public AudioClip hurtSound;
    public AudioClip dieSound;
    public AudioClip dissolveSound;
    public AudioClip sharkJump;
    public AudioClip sharkLaser;
    public AudioClip sharkSplash;
    public AudioClip sharkJet;

    private GameObject bossBar;

    public float turnSpeed = 4.0f;
    public float swimSpeed = 10.0f;
    public float requiredDistance = 1.0f;
    public GameObject[] activateOnDeath;

    public GameObject activateDialogue;
    public GameObject splashParticle;

    private CharacterController controller;

    private Transform target;
    private Quaternion lookRot;

    private bool usingWaypoints;
    private bool attacking;
    private bool jumping;
    private bool shooting;
    private bool jetting;
    private bool landed;
    private bool playerInWater;

    private Vector3 targetLandPos;

    private Vector3 velocity;
    private int curWaypoint;
    private int swimCount;

    private float gravity;
    private float beamAngle;
    private float jetSpeed;

    private bool died;

    private bool canHurt = true;
    private bool canGetHurt = true;

    /// <summary>
    /// Scales swim speed and turn rate. It is set to 3 when the player enters water and to 4 on
    /// each hit, and it decays back to 1 only while the player is out of water.
    /// </summary>
    private float swimMultiplier = 1.0f;


    // Use this for initialization
    void Start()
    {
        controller = GetComponent<CharacterController>();

        // Starting at -1 makes the first setNextWaypoint target index 0. swimCount 8 drops to 7
        // there, so with the player on land the first attack starts on the seventh waypoint
        // arrival.
        curWaypoint = -1;
        swimCount = 8;

        setNextWaypoint();

        StartCoroutine(turnOnBar());      
    }

    IEnumerator turnOnBar()
    {
        yield return new WaitForSeconds(3.0f);

        musicManager.manager.setBossMusicState(true);
        createBossBar();
    }

    // Update is called once per frame
    void Update()
    {
        // Decays at 3 per second and then snaps to exactly 1. From a hit value of 4 this takes
        // about one second.
        if (!playerInWater)
        {
            if (swimMultiplier > 1.0f)
                swimMultiplier -= Time.deltaTime * 3.0f;
            else
                swimMultiplier = 1.0f;
        }

        if (!died)
        {
            if (!attacking)
            {

                if (target)
                {

                    float playerDist = Vector3.Distance(transform.position, playerControls.player.transform.position);

                    // The boss keeps following waypoints unless the player is in the water and
                    // within 18 units.
                    if (!playerInWater || (playerInWater && playerDist > 18.0f)) //swim towards waypoints
                    {

                        // rotateToTarget points yChild's forward away from the target, so negative
                        // forward moves the boss toward it.
                        velocity = -yChild.transform.forward * swimSpeed * swimMultiplier;

                        //check to end movement
                        if (usingWaypoints)
                        {
                            float dist = Vector3.Distance(transform.position, target.position);

                            if (dist < requiredDistance)
                            {
                                setNextWaypoint();
                            }
                        }

                        rotateToTarget();
                        animator.SetBool("attacking", false);
                    }
                    else //player is in water, don't turn towards waypoints. slowly move towards player
                    {
                        animator.SetBool("attacking", true);
                        animator.SetFloat("speed", 0.0f);

                        // playerExitedWater compares target with the player's transform to decide
                        // whether to return to waypoints.
                        target = playerControls.player.transform;

                        // The boss closes in until it is within 5 units, then holds still while it
                        // keeps turning to face the player.
                        if (playerDist > 5.0f)
                        {
                            velocity = -yChild.transform.forward * swimSpeed * swimMultiplier;
                        }
                        else
                        {
                            velocity = Vector3.zero;
                        }

                        rotateToTarget();
                    }

                }

                // Animator speed comes from the controller's actual velocity, not the desired one,
                // so the blend in Move shows up as gradual speed changes.
                float speed = controller.velocity.magnitude;
                animator.SetFloat("speed", speed);

            }
            else //attacking
            {
                animator.SetFloat("speed", 0.0f);

                if (jumping)
                {
                    // Only x and z are eased toward the landing point, at rate 2 per second; the
                    // vertical motion comes from gravity below.
                    transform.position = Vector3.Lerp(transform.position, new Vector3(targetLandPos.x, transform.position.y, targetLandPos.z), Time.deltaTime * 2.0f);

                    // The landed flag makes the camera shake fire once per jump; doJump clears it.
                    if (controller.velocity.y <= 0.0f && controller.isGrounded && !landed)
                    {
                        cameraManager.Instance.doCameraShake(0.3f);
                        landed = true;
                    }
                }

                // gravity is a vertical speed here. It is set to 15 at the jump and falls by 16
                // per second, so it crosses 0 after about 0.94 s and reaches the -50 clamp after
                // about 4.06 s.
                gravity -= Time.deltaTime * 16.0f;
                gravity = Mathf.Clamp(gravity, -50.0f, 50.0f);

                velocity = new Vector3(0.0f, gravity, 0.0f);

                if (target && !jetting)
                {
                    rotateToTarget();
                }

                if (shooting)
                {
                    RaycastHit hit;
                    
                    // If the ray hits nothing, the beam keeps its last placement for that frame.
                    if (Physics.Raycast(beamPos.position, beamPos.forward, out hit))
                    {
                        // The beam sits midway between emitter and hit point, and its z scale
                        // grows with distance: a hit at 35 units gives 0.5.
                        beam.transform.position = (hit.point + beamPos.position) / 2.0f;
                        beam.transform.localScale = new Vector3(0.003f, 0.003f, hit.distance / 70.0f);

                        beamAngle += Time.deltaTime * 360.0f;
                        beam.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, beamAngle);
                    }
                }
                if (jetting)
                {
                    jetSpeed = Mathf.Lerp(jetSpeed, 40.0f, Time.deltaTime * 6.0f);
                    // The gravity term is multiplied by jetSpeed as well. The jet starts about 4.6
                    // s after the jump, past the 4.06 s needed to reach the clamp, so the downward
                    // part is about 50 times jetSpeed against a unit forward part.
                    velocity = (-yChild.transform.forward + new Vector3(0.0f, gravity, 0.0f)) * jetSpeed;
                }

            }
        }
        else
        {
            animator.SetFloat("speed", 0.0f);
            animator.SetBool("attacking", false);
            animator.SetBool("shooting", false);

            // doDeath resets gravity to 0, so the body falls from rest, and this branch applies no
            // clamp.
            gravity -= Time.deltaTime * 16.0f;
            
            velocity = new Vector3(0.0f, gravity, 0.0f);
        }

        // Each frame moves by a blend of current and desired velocity at rate 8 per second, times
        // deltaTime, which turns velocity into displacement and smooths sudden changes.
        controller.Move(Vector3.Lerp(controller.velocity, velocity, Time.deltaTime * 8.0f) * Time.deltaTime);
    }

    void rotateToTarget()
    {
        float offset = 0.0f;
        Vector3 dir = Vector3.zero;
        if(target.name == "Player" && attacking)
        {
            offset = -1.0f;
        }

        Vector3 pos = transform.position;

        // While airborne during an attack on the player, the direction is flattened so the shark
        // only turns horizontally; otherwise it pitches toward the full 3D direction.
        if (target.name == "Player" && attacking && !controller.isGrounded)
        {
            dir = new Vector3(pos.x - target.position.x, 0.0f, pos.z - target.position.z).normalized;
        }
        else
        {
            dir = (pos - target.position).normalized;
        }

        lookRot = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        // Skips LookRotation when the positions coincide, which would give a zero direction, and
        // keeps the identity rotation instead.
        if(dir != Vector3.zero)
            lookRot = Quaternion.LookRotation(dir);
        yChild.localRotation = Quaternion.Slerp(yChild.localRotation, Quaternion.Euler(lookRot.eulerAngles), Time.fixedDeltaTime * turnSpeed * swimMultiplier);
    }

    void OnTriggerStay(Collider other)
    {
        // Contact deals 2 damage, or 6 while the player is in water, then blocks further contact
        // damage for one second.
        if(canHurt && other.tag == "Player")
        {
            canHurt = false;
            float dmg = 2;
            if (playerInWater) dmg = 6;
            other.GetComponent<playerHealth>().gotHit(dmg);
            other.GetComponent<playerControls>().cancelFreeze();
            StartCoroutine(resetCanHurt());
        }
    }

    IEnumerator resetCanHurt()
    {
        yield return new WaitForSeconds(1.0f);
        canHurt = true;
    }

    void setNextWaypoint()
    {
        // Re-rolls 4 to 10 waypoints only when the count is 0 or below and the player is on land.
        if (!playerInWater && swimCount <= 0) swimCount = Random.Range(4, 11);

        usingWaypoints = true;

        curWaypoint++;
        // Wraps past the last waypoint back to index 0.
        if (curWaypoint >= waypoints.Length) curWaypoint = 0;

        target = waypoints[curWaypoint];

        swimCount--;

        // An attack never starts while the player is in water; swimCount keeps falling below zero,
        // and the next re-roll happens once the player is back on land.
        if(playerInWater == false && swimCount <= 0)
        {
            startAttack();
        }
    }

    void startAttack()
    {
        attacking = true;
        StartCoroutine(doJump());
    }

    /// <summary>
    /// The attack chain runs from here: 0.1 s jump wind-up, 2.5 s airborne, then doLaserAttack,
    /// then doJet. The attack stays active until enteredWater ends it.
    /// </summary>
    IEnumerator doJump()
    {
        if (!died)
        {
            target = playerControls.player.transform;
            gravity = 15.0f;

            doWaterSplash();

            GetComponent<AudioSource>().PlayOneShot(sharkJump);
            // Applies an immediate upward step on the jump frame, before Update starts its blended
            // movement.
            controller.Move(new Vector3(0.0f, gravity, 0.0f) * Time.deltaTime);

            animator.SetBool("jumping", true);
            yield return new WaitForSeconds(0.1f);
            animator.SetBool("jumping", false);

            jumping = true;
            landed = false;

            // The landing point is fixed once per jump, from the boss's position after the
            // wind-up.
            targetLandPos = getNearestLandPoint();

            yield return new WaitForSeconds(2.5f);

            jumping = false;

            StartCoroutine(doLaserAttack());
        }
    }

    IEnumerator doLaserAttack()
    {
        if (!died)
        {
            animator.SetBool("shooting", true);
            yield return new WaitForSeconds(0.1f);
            animator.SetBool("shooting", false);
            GetComponent<AudioSource>().PlayOneShot(sharkLaser);

            shooting = true;

            yield return new WaitForSeconds(1.4f);

            // If the boss died during the 1.4 s beam, the reset and the pause are skipped. doJet
            // is still called but does nothing once died is set.
            if (!died)
            {
                // Returns the beam to its resting scale, position and spin so the next attack
                // starts from zero.
                beam.transform.localScale = Vector3.one * 0.003f;
                beam.transform.localPosition = Vector3.zero;
                beamAngle = 0.0f;

                shooting = false;

                yield return new WaitForSeconds(0.5f);
            }

            doJet();
            
        }
    }

    void doJet()
    {
        if (!died)
        {
            GetComponent<AudioSource>().PlayOneShot(sharkJet);
            animator.SetBool("attacking", true);
            jetting = true;
            // jetSpeed starts at 0 and Update eases it toward 40.
            jetSpeed = 0.0f;
            jetParticle.Play();
        }
    }

    void stopJet()
    {
        animator.SetBool("attacking", false);
        jetting = false;
        jetParticle.Stop();
    }

    public void enteredWater()
    {
        // Only a jetting boss ends its attack on entering water, so a splash-down during the jump
        // phase does not end it.
        if (jetting)
        {
            doWaterSplash();
            stopJet();
            endAttack();
        }
    }

    void doWaterSplash()
    {
        GetComponent<AudioSource>().PlayOneShot(sharkSplash);
        // The splash spawns under the boss's x and z at a fixed height of -75.7.
        Instantiate(splashParticle, new Vector3(transform.position.x, -75.7f, transform.position.z), Quaternion.Euler(0.0f, 0.0f, 0.0f));
    }

    /// <summary>
    /// Resumes waypoints through setToNearestWaypoint. At this point swimCount is 0 or below, so
    /// with the player on land it is re-rolled to 4–10 and then drops to 3–9, which prevents an
    /// immediate second attack.
    /// </summary>
    void endAttack()
    {
        attacking = false;
        //waypointing
        setToNearestWaypoint();
    }

    /// <summary>
    /// Linear search for the closest land point; points 10000 or more units away are never picked.
    /// </summary>
    Vector3 getNearestLandPoint()
    {
        int closestPoint = -1;
        float nearestDist = 10000.0f;

        for (int i = 0; i < landpoints.Length; i++)
        {
            float dist = Vector3.Distance(transform.position, landpoints[i].transform.position);

            if (dist < nearestDist)
            {
                closestPoint = i;
                nearestDist = dist;
            }
        }

        return landpoints[closestPoint].position;
    }

	void setToNearestWaypoint()
	{

		int closestPoint = -1;
		float nearestDist = 10000.0f;

		for (int i = 0; i < waypoints.Length; i++)
		{
			float dist = Vector3.Distance(transform.position, waypoints[i].transform.position);

			if (dist < nearestDist)
			{
				closestPoint = i;
				nearestDist = dist;
			}
		}

		// setNextWaypoint increments curWaypoint, so the boss heads to the waypoint after the
		// nearest one, not to the nearest one itself.
		curWaypoint = closestPoint;

		setNextWaypoint();
	}

    public void playerEnteredWater() //called from sharkWaterTrigger
    {
        playerInWater = true;
        swimMultiplier = 3.0f;
    }

    public void playerExitedWater()
    {
        playerInWater = false;
        swimMultiplier = 1.0f;
        // Returns to waypoints only if the boss was chasing the player.
        if(target == playerControls.player.transform)
        {
		    setToNearestWaypoint();
        }
    }

    public void explosionHit(float amount)
    {
        // Explosions get a 0.4 s window during which further explosion hits are ignored; direct
        // gotHit calls have no such window.
        if (canGetHurt == true)
        {
            canGetHurt = false;
            StartCoroutine(resetGetHurt());
            gotHit(amount);
        }
    }

    IEnumerator resetGetHurt()
    {
        yield return new WaitForSeconds(0.4f);
        canGetHurt = true;
    }

    public void gotHit(float amount)
    {
        // Set before the died check, so hits also speed the boss up after death.
        swimMultiplier = 4.0f;

        if (!died)
        {
            health -= amount;
            // Health is clamped at 0 before the boss bar sees it.
            health = Mathf.Clamp(health, 0.0f, float.PositiveInfinity);

            GetComponent<AudioSource>().PlayOneShot(hurtSound);

            if (bossBar)
            {
                bossBar.BroadcastMessage("updateHealth", health, SendMessageOptions.DontRequireReceiver);
            }

            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

            if (health <= 0.0f)
            {
                doDeath();
            }
        }
    }

    /// <summary>
    /// Called once, from gotHit, when health first reaches 0; died blocks later calls.
    /// </summary>
    void doDeath()
    {
        gravity = 0.0f;

        GetComponent<AudioSource>().PlayOneShot(dieSound);
        musicManager.manager.setBossMusicState(false);

        died = true;

        StartCoroutine(deathAnimation());
        animator.SetBool("died", true);
    }

    public void createBossBar()
    {
        
        GameObject bar = Instantiate(bossBarPrefab, Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        
        bossBar = bar;
        // The boss bar receives the starting health as its total, so later updateHealth values are
        // measured against it.
        bossBar.BroadcastMessage("getTotalHealth", health, SendMessageOptions.DontRequireReceiver);
        bossBar.BroadcastMessage("getBossName", "Cryoshark", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Two loops of three enemyHurt broadcasts 0.2 s apart give six flashes over 1.2 s. Then the
    /// bar is removed, enemyDied is sent, and after 1 s the dialogue and death events fire, with
    /// the object destroyed 2 s later.
    /// </summary>
    IEnumerator deathAnimation()
    {
        int counter = 0;

        while(counter < 2)
        {
            yield return new WaitForSeconds(0.2f);
            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

            yield return new WaitForSeconds(0.2f);
            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

            yield return new WaitForSeconds(0.2f);
            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

            counter++;
        }

        Destroy(bossBar);

        BroadcastMessage("enemyDied", SendMessageOptions.DontRequireReceiver);

        GetComponent<AudioSource>().PlayOneShot(dissolveSound);

        yield return new WaitForSeconds(1.0f);

        activateDialogue.SetActive(true);

        for (int i = 0; i < activateOnDeath.Length; i++)
        {
            activateOnDeath[i].SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
        }

        yield return new WaitForSeconds(2.0f);
        Destroy(gameObject);
    }
}
