/*
 * Drives a temporary companion dog with a gun. It follows the player, fights a target it is given,
 * and removes itself after a time limit or a number of hits. Each FixedUpdate counts lifetime,
 * then either fights aggroTarget or follows the player. When fighting, it stands and fires within
 * 18 units and chases until the target is beyond 28. When following, it trails a four-slot ring of
 * recorded player positions once line of sight is lost, and teleports behind the player when the
 * trail runs out or stalls. Each branch only sets a direction in move and a speed; the end of
 * FixedUpdate scales them, adds gravity and moves the CharacterController, while Update separately
 * tilts the body to the ground below.
 */
using UnityEngine;
using System.Collections;

public class robotPug : MonoBehaviour {

    public float walkSpeed = 2f;
    public float runSpeed = 6f;
    public float turnSpeed = 2.5f;
    public float timeAlive = 60f;
	/// <summary>
	/// Static handle to the most recently started instance, set in Start.
	/// </summary>
	public static GameObject pug;
    /// <summary>
    /// yChild carries the facing: movement uses -yChild.forward, and the rotate methods turn
    /// yChild's back toward the goal so that this direction points at it.
    /// </summary>
    public Transform yChild;
    public Animator animator;
    public Transform gun;
    public Transform bulletPos;
    public GameObject bullet;
    public LayerMask layerMask;
    public AudioClip barkSound;
    public AudioClip bowWowSound;

    /// <summary>
    /// Cleared when a bark plays and set again by resetBark two seconds later, which limits barks
    /// to one per two seconds.
    /// </summary>
    private bool canBark = true;
    private CharacterController controller;
    /// <summary>
    /// Vertical speed carried between physics steps; unlike the horizontal direction, it is not
    /// multiplied by speed when applied.
    /// </summary>
    private float gravity;
	/// <summary>
	/// Target rotation for rotateToSlope; it keeps the value from the last ground hit when the
	/// downward ray misses.
	/// </summary>
	private Quaternion normal;
	private float speed;
	private Quaternion lookRot;
	private GameObject aggroTarget;
	/// <summary>
	/// Holds a direction while a step decides what to do, then is overwritten with the final
	/// displacement just before controller.Move.
	/// </summary>
	private Vector3 move;
    /// <summary>
    /// Whether the dog stands to shoot. It changes only below 18 or beyond 28 units from the
    /// target, so between those distances it keeps its last state.
    /// </summary>
    private bool attackIdle = false;
    private float shootCounter = 0f;
    /// <summary>
    /// Makes the bow-wow sound play once per stop near the player; it is cleared on every step that
    /// has a combat target.
    /// </summary>
    private bool usedBowWow = false;
    /// <summary>
    /// doneUsing stops all decision making; doneCounter counts seconds of life against timeAlive.
    /// </summary>
    private bool doneUsing = false;
    private float doneCounter = 0f;
    private int hitCounter = 0;

    private bool bCanSeePlayer;

    /// <summary>
    /// Ring buffer of player positions. playerPosSampleLastVis is the slot the dog is heading to
    /// and playerPosSampleNewest the slot written most recently; both wrap at numPlayerPosSamples.
    /// </summary>
    private const int numPlayerPosSamples = 4;
    private Vector3[] playerPositions;
    int playerPosSampleLastVis;
    int playerPosSampleNewest;

    /// <summary>
    /// Seconds since the last trail sample while the player is hidden; a new sample is taken after
    /// each playerPosSampleInterval.
    /// </summary>
    float timeSinceLastPlayerPosSample;
    const float playerPosSampleInterval = 1.0f;

    /// <summary>
    /// Seconds spent failing to reach the current trail point; after timeToWaitToGetToNextPlayerPos
    /// the dog teleports to the player.
    /// </summary>
    float timeSinceLastPlayerPosReached;
    const float timeToWaitToGetToNextPlayerPos = 10.0f;
    
    /// <summary>
    /// Casts a ray from the dog toward the player to set bCanSeePlayer and maintain the trail.
    /// While the player is visible, the heading slot holds the live player position and newest is
    /// pulled back to it, collapsing the trail to one point. On the first hidden call only the
    /// timer is reset, since the heading slot already holds the last seen position; after that, a
    /// sample goes into the next slot about every second.
    /// </summary>
    private void updatePlayerPosition()
    {
        if(playerControls.player != null)
        {
            RaycastHit hit;

            Vector3 toPlayer = playerControls.player.transform.position - transform.position;
            Ray checkRay = new Ray(transform.position, toPlayer);

            // The ray has no layer mask or length limit; if it hits nothing at all, the player is
            // treated as visible.
            if (Physics.Raycast(checkRay, out hit))
            {
                if (hit.transform.gameObject == playerControls.player)
                {
                    bCanSeePlayer = true;
                    playerPositions[playerPosSampleLastVis] = playerControls.player.transform.position;
                    playerPosSampleNewest = playerPosSampleLastVis;
                }
                else 
                {
                    if(bCanSeePlayer)
                    {
                        timeSinceLastPlayerPosSample = 0.0f; // Just sampled last vis
                        bCanSeePlayer = false;
                    }
                    else
                    {
                        timeSinceLastPlayerPosSample += Time.deltaTime;

                        if (timeSinceLastPlayerPosSample > playerPosSampleInterval)
                        {
                            timeSinceLastPlayerPosSample = 0.0f;
                            // Example with heading slot 0: samples go into slots 1, 2 and 3 about
                            // a second apart. The fourth would wrap to 0, so newest stays at 3 and
                            // sampling pauses until the dog moves on from slot 0, which keeps its
                            // current goal from being overwritten.
                            int prevNewestSample = playerPosSampleNewest;
                            playerPosSampleNewest = playerPosSampleNewest + 1;

                            // Clamp back to 0 if max is reached
                            if (playerPosSampleNewest >= numPlayerPosSamples)
                            {
                                playerPosSampleNewest = 0;
                            }

                            // If have reached LastVis Sample, then don't update this sample, and also decrement so LastVis won't be next to update
                            if(playerPosSampleNewest == playerPosSampleLastVis)
                            {
                                playerPosSampleNewest = prevNewestSample;
                            }
                            else
                            {
                                playerPositions[playerPosSampleNewest] = playerControls.player.transform.position;
                                bCanSeePlayer = false;
                            }
                        }
                        else
                        {
                            bCanSeePlayer = false;
                        }
                    }
                }
            }
            else
            {
                bCanSeePlayer = true;
                playerPositions[playerPosSampleLastVis] = playerControls.player.transform.position;
                playerPosSampleNewest = playerPosSampleLastVis;
            }
        }
    }

	private void Start(){

		pug = this.gameObject;
		controller = GetComponent<CharacterController>();

        // Each trinketCollar level adds 15% of the base lifetime; with the default 60 seconds and
        // a level of 2, timeAlive becomes 60 + 60 * 0.3 = 78.
        timeAlive = timeAlive + (timeAlive * (saveManager.GetInt("trinketCollar") * 0.15f));

        // The trail buffer is allocated only when a player exists, and every slot starts at the
        // player's position so that any slot is a valid goal.
        if (playerControls.player)
        {
            playerPosSampleLastVis = 0;
            playerPosSampleNewest = 0;

            playerPositions = new Vector3[numPlayerPosSamples];

            for (int i = 0; i < numPlayerPosSamples; i++)
            {
                playerPositions[i] = playerControls.player.transform.position;
            }
        }

        updatePlayerPosition();
    }

    /// <summary>
    /// Sets move and speed to approach a point, choosing by distance and by whether the player is
    /// seen or in a vehicle. Beyond 12 units it always runs. Closer in, an unseen player means
    /// running on unless the player is in a vehicle; a seen player means walking between 6 and 12
    /// units and stopping under 6. Each stop plays the bow-wow sound once until usedBowWow is
    /// cleared.
    /// </summary>
    void moveTowards(Vector3 destination)
    {
        float dist = Vector3.Distance(transform.position, destination);

        if(dist > 12.0f)
        {
            speed = runSpeed;
            move = -yChild.transform.forward;
            rotateToDestination(destination);
        }
        else 
        {
            if(!bCanSeePlayer)
            {
                if (playerControls.m_bInsideVehicle)
                {
                    if(!usedBowWow)
                    {
                        usedBowWow = true;
                        GetComponent<AudioSource>().PlayOneShot(bowWowSound);
                    }
                    move = Vector3.zero;
                }
                else 
                {
                    speed = runSpeed;
                    move = -yChild.transform.forward;
                    rotateToDestination(destination);
                }
            }
            else         
            {

                if(playerControls.m_bInsideVehicle)
                {
                    if(!usedBowWow)
                    {
                        usedBowWow = true;
                        GetComponent<AudioSource>().PlayOneShot(bowWowSound);
                    }
                    move = Vector3.zero;
                }
                else
                {
                    if(dist>6.0f && dist<12.0f)
                    {
                        if (playerControls.m_bInsideVehicle)
                        {
                            if(!usedBowWow)
                            {
                                usedBowWow = true;
                                GetComponent<AudioSource>().PlayOneShot(bowWowSound);
                            }
                            move = Vector3.zero;
                        }
                        else 
                        {

                            speed = walkSpeed;
                            move = -yChild.transform.forward;
                            rotateToDestination(destination);
                        }
                    }
                    else if(dist<6.0f)
                    {
                        if(!usedBowWow)
                        {
                            usedBowWow = true;
                            GetComponent<AudioSource>().PlayOneShot(bowWowSound);
                        }
                        move = Vector3.zero;
                    }
                }
            }
        }
    }

	private void FixedUpdate(){

        // The animator's speed follows the controller's actual velocity, so it reads zero when the
        // dog is blocked even while it is trying to move.
        animator.SetFloat("speed", controller.velocity.magnitude);

        // Logic code for how pug should act:
        if (!doneUsing)
        {
            // Lifetime counts only while active; when stopUsingPug fires here, the rest of this
            // branch still runs for that one step.
            doneCounter += Time.deltaTime;

            if(doneCounter > timeAlive)
            {
                stopUsingPug();
            }

            if (aggroTarget)
            {
                usedBowWow = false;

                // Example of the two thresholds: a target first seen at 20 units is chased until
                // it is under 18, then fired at even if it backs off to 25, and chased again only
                // beyond 28.
                float dist = Vector3.Distance(transform.position, aggroTarget.transform.position);

                // Loss distance from target logic
                if(dist > 28.0f)
                {
                    attackIdle = false;
                }

                // Pick distance to target logic
                if(dist < 18.0f)
                {
                    attackIdle = true;
                }

                // Calculate current action
                if (attackIdle)
                {
                    move = Vector3.zero;
                    rotateGun();
                    // shootCounter accumulates seconds, so a shot fires each time it passes 0.5,
                    // roughly two shots a second while standing.
                    shootCounter += 1f * Time.deltaTime;
                    if(shootCounter > 0.5f)
                    {
                        shootCounter = 0;
                        shootBullet();
                    }
                }
                else
                {
                    speed = runSpeed;
                    rotateToTarget();
                    move = -yChild.transform.forward;
                    rotateGunZero();
                }

                // AND THEN, if this target is already death, then remove target
                if (aggroTarget.transform.tag == "Untagged")
                {
                    // The tag is checked after this step's action, so a target that has become
                    // Untagged is acted on once more before the dog returns to following on the
                    // next step.
                    aggroTarget = null;
                }
            }
            else
            {
                if (playerControls.player != null)
                {
                    updatePlayerPosition();

                    // Approaches the player directly while seen, and always while the player is in
                    // a vehicle; in that case moveTowards stops the dog within 12 units instead of
                    // trailing.
                    if (bCanSeePlayer || playerControls.m_bInsideVehicle)
                    {
                        moveTowards(playerControls.player.transform.position);
                    }
                    else
                    {
                        // Otherwise the dog walks the trail. Within 1 unit of the heading slot it
                        // either moves on to the next slot or, if that slot was the newest sample,
                        // snaps one unit behind the player facing the player's yaw and collapses
                        // the trail onto the player's position.
                        if ((playerPositions[playerPosSampleLastVis] - transform.position).magnitude < 1.0f)
                        {
                            timeSinceLastPlayerPosReached = 0.0f;

                            // We temporarily close enough to save pos, so update LastVis to be Newest, so we stop pathfinding now
                            if (playerPosSampleLastVis == playerPosSampleNewest)
                            {
                                transform.position = playerControls.player.transform.position + playerControls.player.transform.forward * -1.0f;
                                transform.rotation = Quaternion.Euler(0.0f, playerControls.player.transform.rotation.eulerAngles.y, 0.0f);
                                // Update LastVis Pos to current player pos, and then also update lastVis index pos, so we now have caught up
                                playerPosSampleLastVis = playerPosSampleNewest;
                                playerPositions[playerPosSampleLastVis] = playerControls.player.transform.position;
                            }
                            else
                            {
                                // Advancing with wrap follows the samples in the order they were
                                // written, since they were also written in increasing slot order
                                // from the heading slot.
                                playerPosSampleLastVis = playerPosSampleLastVis + 1;

                                // Clamp back to 0 if max is reached
                                if (playerPosSampleLastVis >= numPlayerPosSamples)
                                {
                                    playerPosSampleLastVis = 0;
                                }

                                moveTowards(playerPositions[playerPosSampleLastVis]);
                            }
                    
                        }
                        else
                        {
                            // Time spent short of the current trail point; after 10 seconds the
                            // dog teleports behind the player as above and restarts from the
                            // newest slot.
                            timeSinceLastPlayerPosReached += Time.deltaTime;

                            if(timeSinceLastPlayerPosReached > timeToWaitToGetToNextPlayerPos)
                            {
                                // Do Teleport here!
                                transform.position = playerControls.player.transform.position + playerControls.player.transform.forward * -1.0f;
                                transform.rotation = Quaternion.Euler(0.0f, playerControls.player.transform.rotation.eulerAngles.y, 0.0f);
                                // Update LastVis Pos to current player pos, and then also update lastVis index pos, so we now have caught up
                                playerPosSampleLastVis = playerPosSampleNewest;
                                playerPositions[playerPosSampleLastVis] = playerControls.player.transform.position;
                                
                                timeSinceLastPlayerPosReached = 0.0f;
                            }
                            else 
                            {
                                moveTowards(playerPositions[playerPosSampleLastVis]);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // A finished dog no longer moves sideways but still falls under gravity below.
            move = Vector3.zero;
        }

        // Calculate gravity, and then move the pug
        if (controller.isGrounded)
        {
            // Grounded steps reset to a small downward value so the controller stays pressed to
            // the ground. In the air the value falls by 3 per second, e.g. -0.5 becomes about -3.5
            // after one second of falling.
            gravity = -0.5f;
        }
        else
        {
            gravity -= Time.deltaTime * 3;
        }

        // The horizontal direction is scaled by speed and the vertical part is not, then
        // everything by the step time; on steps that only zero move, speed keeps its last set
        // value.
        move = new Vector3(move.x * speed, gravity, move.z * speed) * Time.deltaTime;
        controller.Move(move);
		
	}

    /// <summary>
    /// Counts hits reported by other code; the twentieth ends the dog's service.
    /// </summary>
    public void hitEnemy()
    {
        hitCounter++;

        if(hitCounter >= 20)
        {
            stopUsingPug();
        }
    }

    private void Update()
    {
        // Tilting runs every frame, separately from the physics-step steering that turns yChild.
        rotateToSlope();
    }

    /// <summary>
    /// Turns yChild about the world up axis so its back faces the destination, using only the yaw
    /// of the look rotation and easing in at turnSpeed per physics step. When the direction is
    /// zero, the target yaw falls back to 0.
    /// </summary>
    void rotateToDestination(Vector3 destination)
    {
        Vector3 currentPos = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 direction = (currentPos - destination).normalized;
        lookRot = Quaternion.Euler(0, 0, 0);

        if (direction != Vector3.zero)
        {
            lookRot = Quaternion.LookRotation(direction);
        }

        yChild.localRotation = Quaternion.Slerp(yChild.localRotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.fixedDeltaTime * turnSpeed);
    }

    /// <summary>
    /// Same turn as rotateToDestination, aimed at aggroTarget.
    /// </summary>
    void rotateToTarget()
    {
        Vector3 currentPos = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 direction = (currentPos - aggroTarget.transform.position).normalized;
        lookRot = Quaternion.Euler(0, 0, 0);

        if (direction != Vector3.zero)
        {
            lookRot = Quaternion.LookRotation(direction);
        }

        yChild.localRotation = Quaternion.Slerp(yChild.localRotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.fixedDeltaTime * turnSpeed);
    }

    void rotateToPlayer()
    {
        Vector3 currentPos = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 direction = (currentPos - playerControls.player.transform.position).normalized;
        lookRot = Quaternion.Euler(0, 0, 0);

        if (direction != Vector3.zero)
        {
            lookRot = Quaternion.LookRotation(direction);
        }

        yChild.localRotation = Quaternion.Slerp(yChild.localRotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.fixedDeltaTime * turnSpeed);
    }

    /// <summary>
    /// Turns the gun in world space toward the target's yaw at a fixed rate of 5. Pitch is dropped,
    /// so the gun stays level.
    /// </summary>
    void rotateGun()
    {
        Vector3 currentPos = new Vector3(gun.position.x, gun.position.y, gun.position.z);
        Vector3 direction = (aggroTarget.transform.position - currentPos).normalized;
        lookRot = Quaternion.Euler(0, 0, 0);

        if (direction != Vector3.zero)
        {
            lookRot = Quaternion.LookRotation(direction);
        }

        gun.rotation = Quaternion.Slerp(gun.rotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.fixedDeltaTime * 5f);
    }

    /// <summary>
    /// Eases the gun back to its rest orientation relative to the dog while it chases.
    /// </summary>
    void rotateGunZero()
    {
        gun.localRotation = Quaternion.Slerp(gun.localRotation, Quaternion.Euler(0, 0, 0), Time.fixedDeltaTime * 5f);
    }

    /// <summary>
    /// Eases the body toward the ground slope, then limits pitch and roll to 45 degrees either way.
    /// Unity reports Euler angles from 0 to 360, so values under 180 are clamped to [0, 45] and the
    /// rest to [315, 360]; for example, a pitch of 60 becomes 45 and one of 300 becomes 315.
    /// </summary>
    void rotateToSlope()
    {
        RaycastHit hit;
        // The ray uses layerMask and has no length limit; on a miss the previous target rotation
        // is kept.
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, Mathf.Infinity, layerMask))
        {
            normal = Quaternion.FromToRotation(transform.up, hit.normal);
        }

        transform.rotation = Quaternion.Slerp(transform.rotation, normal, Time.deltaTime * 3);

        float xRot = transform.rotation.eulerAngles.x;
        float zRot = transform.rotation.eulerAngles.z;

        if (xRot < 180f)
        {
            xRot = Mathf.Clamp(xRot, -0.01f, 45f);
        }
        else
        {
            xRot = Mathf.Clamp(xRot, 315f, 360.01f);
        }

        if (zRot < 180f)
        {
            zRot = Mathf.Clamp(zRot, -0.01f, 45f);
        }
        else
        {
            zRot = Mathf.Clamp(zRot, 315f, 360.01f);
        }

        transform.rotation = Quaternion.Euler(xRot, transform.rotation.eulerAngles.y, zRot);
    }

    /// <summary>
    /// Only the first target offered is taken; later calls are ignored until the current one is
    /// cleared.
    /// </summary>
    public void getAggroTarget(GameObject other)
    {
        if(!aggroTarget)
        {
            aggroTarget = other;

            if(canBark)
            {
                canBark = false;
                GetComponent<AudioSource>().PlayOneShot(barkSound);
                StartCoroutine(resetBark());
            }
        }
    }

    IEnumerator shootAnimation()
    {
        animator.SetBool("shooting", true);
        yield return new WaitForSeconds(0.1f);
        animator.SetBool("shooting", false);
    }

    IEnumerator resetBark()
    {
        yield return new WaitForSeconds(2);
        canBark = true;
    }

    /// <summary>
    /// Spawns a bullet and tells its bulletManager where to go, using a masked ray toward a point
    /// one unit below the target's position. The ray starts at bulletPos, but its direction is
    /// measured from the dog's own position. A hit within 100 units sends the bullet to the hit
    /// point with the hit object, if a bulletManager exists. A farther hit cancels its particle and
    /// sends it to the point with no object. A miss keeps the bulletPos.forward * 1000 fallback.
    /// </summary>
    void shootBullet()
    {
        StartCoroutine(shootAnimation());

        RaycastHit hit;
        Vector3 shootTargetPos = bulletPos.forward * 1000;
        GameObject newBullet = Instantiate(bullet, bulletPos.position, bulletPos.rotation);

        Vector3 direction = (aggroTarget.transform.position - Vector3.up - transform.position).normalized;

        if (Physics.Raycast(bulletPos.transform.position, direction, out hit, Mathf.Infinity, layerMask))
        {
            if (hit.distance < 100f)
            {
                Debug.Log("Pug gun tag: " + hit.collider.tag);
                shootTargetPos = hit.point;
                bulletManager manager = newBullet.GetComponent<bulletManager>();

                if (manager)
                {
                    manager.setDestination(shootTargetPos, hit.transform.gameObject);
                }
            }
            else
            {
                shootTargetPos = hit.point;
                newBullet.GetComponent<bulletManager>().cancelParticle();
                newBullet.GetComponent<bulletManager>().setDestination(shootTargetPos, null);
            }
        }
        else
        {
            newBullet.GetComponent<bulletManager>().setDestination(shootTargetPos, null);
        }
    }

    /// <summary>
    /// Sets doneUsing to freeze decisions, sits the dog and starts the removal sequence.
    /// </summary>
    void stopUsingPug()
    {
        doneUsing = true;
        animator.SetBool("sitting", true);
        StartCoroutine(doDestroy());
    }

    /// <summary>
    /// Sits for one second, broadcasts doDissolveOut to this object and its children without
    /// requiring a receiver, then destroys the object 1.5 seconds later.
    /// </summary>
    IEnumerator doDestroy()
    {
        yield return new WaitForSeconds(1f);
        this.BroadcastMessage("doDissolveOut", SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(1.5f);
        Destroy(this.gameObject);
    }
}
