/*
 * Drives a ground or hovering enemy frame by frame. Update either runs doBasicGroundEnemy directly
 * or goes through doTracker, which switches between that routine and NavMeshAgent pursuit of the
 * player depending on distance. doBasicGroundEnemy applies gravity and buoyancy and runs the
 * slower checkAIChangeState about once a second. It then picks one movement mode (wander, return
 * to origin, reposition after an attack, maneuver, chase and attack, or flee); each mode writes
 * the shared move, speed, targetPos and gravity fields, which feed a single
 * CharacterController.Move call. Outside calls such as alerted, checkForHurtAggro, enemyDied,
 * enteredWater and stunEnemy only set flags and timers for later frames to read, and coroutines
 * clear those flags after fixed delays.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

/// <summary>
/// Public fields are tuned per prefab in the Inspector; the private fields below are per-frame AI
/// state shared between Update, the coroutines and the public event methods.
/// </summary>
public class basicGroundEnemy : MonoBehaviour {
    public float walkSpeed = 2;
    public float runSpeed = 6;
    /// <summary>
    /// Child transform that carries the enemy's facing. All steering moves along its negative
    /// forward axis, so the rotate helpers point its forward away from where the enemy should go.
    /// </summary>
    public Transform yChild;
    /// <summary>
    /// Layers hit by the downward ground rays in rotateToSlope and by the look-ahead slope check in
    /// doBasicGroundEnemy.
    /// </summary>
    public LayerMask layerMask;
    public LayerMask wallMask;
    public aggressionType behaviorType;
    public attackType typeOfAttack;
    public maneuverTypes maneuverType;
    /// <summary>
    /// Compared with the full 3D distance to aggroTarget to decide when to attack, stop or dodge.
    /// </summary>
    public float attackDistance = 10;
    public float turnSpeed = 2.5f;
    /// <summary>
    /// Measured from the player, not from aggroTarget, so an enemy chasing a creature drops it once
    /// the player is this far away.
    /// </summary>
    public float loseAggroDistance = 80;
    public float checkWallDistance = 3;
    public bool forceDelayAttack = false;
    /// <summary>
    /// A dash attack sets dashAttackSpeed to attackMultiplier, which then falls by
    /// attackMultiplierLoss per second back to 1; with 3 and 1.5 the boost fades after about (3 -
    /// 1) / 1.5 = 1.33 s.
    /// </summary>
    public float attackMultiplier = 3;
    public float attackMultiplierLoss = 1.5f;
    /// <summary>
    /// Seconds one maneuver lasts, then seconds of plain aggro before the next one;
    /// setManeuverState reloads both timers.
    /// </summary>
    public float maneuverTime = 4.0f;
    public float maneuverReset = 6.0f;
    /// <summary>
    /// fall builds up downward speed, floatAbove eases the height toward ground plus
    /// floatAboveGround, and followTarget steers vertical speed toward aggroTarget's height plus
    /// gravityFollowOffset.
    /// </summary>
    public gravityType gravityBehavior;
    public float gravityFollowSpeed = 2;
    public float gravityFollowOffset = 0;
    public float floatAboveGround = 3;
    public buoyancy buoyancyType;
    public bool projNeedsDestination = false;
    public GameObject projectile;
    public bool setProjectileAsChild = false;
    public GameObject projectileFlash;
    public Transform projectilePos;
    /// <summary>
    /// Seconds between starting the attack animation and spawning the projectile.
    /// </summary>
    public float projectileDelay = 0.25f;
    public float projectileSpeed = 10;
    public float projectileAccuracy = 97;
    public float attackDelay = 1;
    /// <summary>
    /// Scales how long alerts make a non-aggressive enemy flee; alertOnlyMe and enemyAlert cause no
    /// fear when it is 0 or below. setupClone multiplies it by a random 0.5 to 2.
    /// </summary>
    public float fearMultiplier = 1;
    public bool aggroOnStart = false;
    public bool aggroOnHitOnly = false;
    public bool bCanAggroOnHit = false;
    /// <summary>
    /// Start also turns on aggroOnHitOnly when this is set, and callEvent clears both, so such an
    /// enemy ignores setAggroTarget until the event fires or it is hit.
    /// </summary>
    public bool puzzleTriggerAggro = false;
    public bool chaseCreatures = false;
    public bool needTargetVisibleToAttack = false;
    public bool canIncreasePcDifficulty = true;
    public bool autoAggroPlayer = false;
    /// <summary>
    /// danger accepts a point only when ground lies within this many units below it.
    /// </summary>
    public float cliffDistance = 4;
    public Transform aggroOnStartObject;
    /// <summary>
    /// x is the minimum and y the maximum distance of a new wander point from the current position.
    /// </summary>
    public Vector2 wanderRange = new Vector2(3, 15);
    /// <summary>
    /// When false, destroyEnemy only deactivates the object three seconds after death, so it can be
    /// reused; when true the object is destroyed.
    /// </summary>
    public bool forceDestroy = false;

    /// <summary>
    /// Point the enemy steers toward. Its y is often 0 because the rotate helpers only use the
    /// resulting yaw.
    /// </summary>
    Vector3 targetPos = Vector3.zero;
    enemyAnimator enemyAnim;
    CharacterController controller;
    [HideInInspector]
    internal Transform aggroTarget;
    Vector3 move;
    /// <summary>
    /// Horizontal move captured at death; it fades to zero over one second.
    /// </summary>
    Vector3 deathMoveSpeed;
    Vector3 resetPos;
    /// <summary>
    /// Kickback set from outside; it is scaled by speed and dashAttackSpeed and added to the move
    /// each frame.
    /// </summary>
    Vector3 kickbackVel;
    /// <summary>
    /// Multiplier on horizontal and kickback speed: 1 is normal, above 1 during a dash, and it
    /// decays toward 0 while speed is 0.
    /// </summary>
    float dashAttackSpeed = 1;
    /// <summary>
    /// Vertical velocity in units per second, fed straight into the y of the final move.
    /// </summary>
    float gravity;
    float speed;
    float deathTime;
    float fearTime;
    /// <summary>
    /// Seconds of idling before the first wander.
    /// </summary>
    float idleCounter = 4;
    /// <summary>
    /// Timeout in seconds for returning to origin (10) or for repositioning after an attack (5), so
    /// a blocked enemy does not try forever.
    /// </summary>
    float resetCounter;
    /// <summary>
    /// Cleared on each turnAround and set again two seconds later by resetTurnAround, so a wall
    /// does not trigger repeated turns.
    /// </summary>
    bool canTurnAround = true;
    bool isAggro;
    bool isMoving;
    bool isDead;
    bool isAttacking;
    [HideInInspector]
    internal bool isAggressive;
    bool usesProjectile;
    bool isInFear;
    /// <summary>
    /// First dodge comes after 5 s of in-range time; after that randomDodgeLimit picks 1.5 to 3 s.
    /// </summary>
    float dodgeLimit = 5;
    Quaternion lookRot;
    Quaternion normal;
    bool doRight;
    bool doLeft;
    bool stopped;
    bool stunned;
    bool inWater;
    bool resettingAttack;
    float dodgeCounter;
    bool dodging;
    float origAttackDelay;
    /// <summary>
    /// Seconds left before a creature chase or a navmesh pursuit is given up.
    /// </summary>
    float boredomCounter;
    bool targetVisible;
    Vector3 origPos = Vector3.zero;
    bool returningToOrigin;
    bool doingManeuver;
    maneuverTypes curManeuverType;
    float maneuverTimer;
    /// <summary>
    /// Countdown in seconds before the next maneuver; it starts at 4 until setManeuverState reloads
    /// it from maneuverReset.
    /// </summary>
    float resetManeuver = 4;

    /// <summary>
    /// checkAIChangeState runs once the accumulated time passes this many seconds, not every frame.
    /// </summary>
    const float timeTweenAiChecks = 1.0f;
    float timeSinceLastAiCheck = 0f;

    private Renderer[] rend;
    private bool m_bVisible = false;

    /// <summary>
    /// Last velocity in units per second, taken from the controller move or from the nav agent;
    /// public so other components can read it.
    /// </summary>
    public Vector3 m_velocity;

    private NavMeshAgent m_navAgentAI = null;

    public NavMeshUsageType m_navAiType = NavMeshUsageType.basicGroundEnemy;
    /// <summary>
    /// Until timeSinceStart passes this, rotateToTarget and rotateToSlope leave the rotation alone
    /// and the navmesh fallback stays off.
    /// </summary>
    public float delayBeforeNavMeshCanBeUsed;
    float timeSinceStart;

    public float trackerRange;
    /// <summary>
    /// Which mover owns the transform: basicGroundEnemyState and wandering use the
    /// CharacterController, while trackerState and usingNavMeshForAgro use the NavMeshAgent and
    /// zero the controller move.
    /// </summary>
    TrackerAIState m_trackerState = TrackerAIState.basicGroundEnemyState;
    float m_trackerStateCheckTime;
    float m_trackerstateChangeTime;

    /// <summary>
    /// addedVelocity is set by velocity triggers; realtimeAddedVel eases toward it each frame so
    /// entering or leaving a trigger does not jerk the enemy.
    /// </summary>
    Vector3 addedVelocity = Vector3.zero;
    Vector3 realtimeAddedVel = Vector3.zero;

    /// <summary>
    /// alertFriends only alerts enemies whose team matches this one.
    /// </summary>
    public Team m_team;

    /// <summary>
    /// Radius of the physics sphere query alertFriends uses to find allies.
    /// </summary>
    public float m_alertRadius = 20;
    // Use this for initialization
    void Start() {
        // Keeps the Inspector delay so that resetAttack can randomize around it each time without
        // drifting.
        origAttackDelay = attackDelay;
        // Spawn point that returnToOrigin sends the enemy back to.
        origPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        controller = GetComponent<CharacterController>();
        enemyAnim = GetComponent<enemyAnimator>();
        // The random behavior type sets nothing here; setupClone chooses for it, and until then
        // isAggressive stays false.
        if (behaviorType == aggressionType.aggressive) {
            isAggressive = true;
        }
        if (behaviorType == aggressionType.tame) {
            isAggressive = false;
        }
        if (behaviorType == aggressionType.projectile) {
            isAggressive = true;
            usesProjectile = true;
        }
        // With a start object the enemy targets and aggroes on it directly; without one, alerted
        // targets the player and alerts nearby allies too.
        if (aggroOnStart) {
            if (aggroOnStartObject) {
                forceSetAggroTarget(aggroOnStartObject);
                isAggro = true;
                aggroTarget = aggroOnStartObject;
            } else {
                alerted();
            }
        }
        if (puzzleTriggerAggro) {
            aggroOnHitOnly = true;
        }
        // Tells child components which transform is the enemy root; children without a handler are
        // ignored.
        BroadcastMessage("setEnemyParent", transform, SendMessageOptions.DontRequireReceiver);
        // Aggressive enemies never use the creature-chasing behavior.
        if (isAggressive) {
            chaseCreatures = false;
        }

        timeSinceLastAiCheck = 0;
        // Renderers are collected once. doBasicGroundEnemy uses only the first one to decide
        // visibility.
        rend = gameObject.GetComponentsInChildren<Renderer>();
        m_bVisible = false;

        // The agent may sit on a child. It stays null for enemies without one, and the navmesh
        // branches check for that, except in doTracker.
        m_navAgentAI = GetComponentInChildren<NavMeshAgent>();
        m_velocity = new Vector3(0, 0, 0);
        m_trackerState = TrackerAIState.basicGroundEnemyState;
        timeSinceStart = 0.0f;
    }

    /// <summary>
    /// Gives the next dodge a delay between 1.5 and 3 seconds.
    /// </summary>
    void randomDodgeLimit() {
        dodgeLimit = Random.Range(1.5f, 3);
    }

    /// <summary>
    /// Random.Range(0, 2) on ints returns 0 or 1, so a random-type clone is aggressive half the
    /// time.
    /// </summary>
    public void setupClone() {
        if (behaviorType == aggressionType.random) {
            int i = Random.Range(0, 2);
            if (i == 0) {
                isAggressive = true;
            }
            else {
                isAggressive = false;
            }
        }
        fearMultiplier *= Random.Range(0.5f, 2);
    }

    /// <summary>
    /// Slower AI pass, run about once a second: drops targets that are too far or dead, turns a
    /// heard target into aggro, checks visibility, and casts short rays that turn a wandering enemy
    /// away from walls or steer a fleeing one sideways. Stunned enemies and frames without a player
    /// skip all of it.
    /// </summary>
    void checkAIChangeState() {
        if (!stunned) {
            float dist = 0;
            if (playerControls.player) {
                dist = Vector3.Distance(transform.position, playerControls.player.transform.position);
                if (aggroTarget) {
                    // enemyDied retags the enemy as Untagged, so any enemy targeting a dead one
                    // drops it here.
                    if (dist > loseAggroDistance || aggroTarget.tag == "Untagged") {
                        isAggro = false;
                        aggroTarget = null;
                    }
                }
                // Past 200 units from the player the state is frozen rather than updated.
                if (dist < 200) {
                    //past a certain distance the AI may no longer visible, or even at all being run (even if nearest to the player)
                    if (!isAggro && aggroTarget && !returningToOrigin)//if we aren't aggro but have an aggroTarget, we have seen a sound check
                    {
                        if (isAggressive || (chaseCreatures && aggroTarget.transform.tag == "Creature")) {
                            float dist2 = Vector3.Distance(transform.position, aggroTarget.position);
                            // A target set earlier by setAggroTarget becomes real aggro only
                            // within 15 units; farther away it is just remembered.
                            if (dist2 < 15) {
                                //play see sound
                                isAggro = true;
                                doSeeSound();
                                doRight = false;
                                doLeft = false;
                            }
                        }
                    }

                    if ((isAggro || isInFear) && !isDead) {
                        // While repositioning after an attack, visibility is not rechecked and the
                        // target is kept.
                        if (!resettingAttack && isAggro) {
                            if (needTargetVisibleToAttack) {
                                checkVisibility();
                            }
                            else {
                                targetVisible = true;
                            }
                            if (!aggroTarget) {
                                isAggro = false;
                                return;
                            }
                            if (!aggroTarget.gameObject.activeInHierarchy) {
                                isAggro = false;
                                aggroTarget = null;
                                return;
                            }
                            if (autoAggroPlayer && !aggroTarget) {
                                alerted();
                            }
                        }//if( isAggro )
                    }

                    if (!isAggro) {
                        int hitLayers = int.MaxValue;
                        if (!isAggro && !isInFear && canTurnAround) {
                            // The ray follows the travel direction (negative forward) for 4 units.
                            // A surface normal whose dot with up is below 0.7 is steeper than
                            // about 45.6 degrees and counts as a wall.
                            Ray ray = new Ray(transform.position, -yChild.transform.forward);
                            RaycastHit[] hits;
                            hits = Physics.RaycastAll(ray, 4, hitLayers, QueryTriggerInteraction.Ignore);
                            if (hits.Length > 0) {
                                for (int i = 0; i < hits.Length; i++) {
                                    RaycastHit hit = hits[i];
                                    if (hit.distance < 4 && Vector3.Dot(Vector3.up, hit.normal) < 0.7f) {
                                        canTurnAround = false;
                                        turnAround();
                                        break;
                                    }
                                }//for i
                            }
                        }
                        // A fleeing enemy probes two back-diagonals for walls steeper than 60
                        // degrees (dot below 0.5) within 3 units, and rotateAwayFromTarget uses
                        // the doLeft and doRight flags to veer off.
                        if (isInFear) {
                            //to the left
                            bool left = false;
                            Ray ray = new Ray(transform.position, -yChild.transform.forward + yChild.transform.right);
                            RaycastHit[] hits;
                            hits = Physics.RaycastAll(ray, 4, hitLayers, QueryTriggerInteraction.Ignore);
                            if (hits.Length > 0) {
                                for (int i = 0; i < hits.Length; i++) {
                                    RaycastHit hit = hits[i];
                                    if (hit.distance < 3 && Vector3.Dot(Vector3.up, hit.normal) < 0.5f) {
                                        doLeft = true;
                                        left = true;
                                        break;
                                    }
                                }//for i
                            }
                            if (!left) {
                                doLeft = false;
                            }
                            //to the right
                            bool right = false;
                            ray = new Ray(transform.position, -yChild.transform.forward - yChild.transform.right);
                            hits = Physics.RaycastAll(ray, 4, hitLayers, QueryTriggerInteraction.Ignore);
                            if (hits.Length > 0) {
                                for (int i = 0; i < hits.Length; i++) {
                                    RaycastHit hit = hits[i];
                                    if (hit.distance < 3 && Vector3.Dot(Vector3.up, hit.normal) < 0.5f) {
                                        // A hit on this side clears doLeft, so at most one of the
                                        // two flags is set, and this side wins when both rays hit.
                                        doLeft = false;
                                        doRight = true;
                                        right = true;
                                        break;
                                    }
                                }//for i
                            }
                            if (!right) {
                                doRight = false;
                            }
                        }
                        else {
                            // Outside fear both veer flags are cleared so they cannot bend later
                            // turns.
                            doLeft = false;
                            doRight = false;
                        }
                    }//if( !isAggro )
                }
            }//( playerControls.player )
        }//if not stunned
    }

    /// <summary>
    /// Absolute difference test, for example withinRange(2, 5, 3) gives |2 - 5| = 3 &lt;= 3, which
    /// is true.
    /// </summary>
    public bool withinRange(float a, float b, float range) {
        return ((a < b) ? (b - a) : (a - b)) <= range;
    }

    /// <summary>
    /// Used when agent.isOnNavMesh is false. It samples the navmesh within 6 units and accepts the
    /// point only if x and z are each within 6 units and the object is not below the sampled
    /// surface.
    /// </summary>
    public bool IsAgentOnNavMesh(GameObject agentObject) {
        Vector3 agentPosition = agentObject.transform.position;
        NavMeshHit hit;

        // Check for nearest point on navmesh to agent, within onMeshThreshold
        bool b = NavMesh.SamplePosition(agentPosition, out hit, 6, NavMesh.AllAreas);
        if (b == true) {
            if (withinRange(agentPosition.x, hit.position.x, 6.0f)) {
                if (withinRange(agentPosition.z, hit.position.z, 6.0f)) {
                    return (agentPosition.y >= hit.position.y);
                }
            }
        }

        return false;
    }


    /// <summary>
    /// One frame of the controller-driven AI. It updates visibility, gravity and buoyancy, maybe
    /// runs the once-a-second check, chooses a movement mode, handles the slope look-ahead and
    /// hover height, then moves the CharacterController once. On the nav branches it hands movement
    /// to the NavMeshAgent instead.
    /// </summary>
    void doBasicGroundEnemy() {
        try
        {
            rotateToSlope();
            // Visibility comes only from the first child renderer found in Start.
            if (rend == null || rend[0] == null) {
                m_bVisible = false;
            }
            else {
                if (rend[0].isVisible) {
                    m_bVisible = true;
                }
                else {
                    m_bVisible = false;
                }
            }
            //apply gravity
            if (gravityBehavior == gravityType.fall) {
                if (inWater == false) {
                    if (controller != null && !controller.isGrounded) {
                        // Falling speed grows by 16 units per second each second; after 0.5 s
                        // airborne gravity is -8.
                        gravity -= Time.deltaTime * 16;
                    }
                    else {
                        // A small constant downward push keeps the controller pressed to the
                        // ground so isGrounded stays true.
                        gravity = -.5f;
                    }
                }
            }
            else if (gravityBehavior == gravityType.floatAbove) {
                // Hovering enemies get no vertical speed here; their height is eased toward the
                // ground later in the frame.
                gravity = 0;
            }
            //apply water stuff
            if (inWater) {
                if (buoyancyType == buoyancy.float_) {
                    // Floating adds 0.5 per second of upward speed, capped at 1 either way, so a
                    // body entering at -0.25 starts rising after half a second.
                    gravity += Time.deltaTime / 2;
                    gravity = Mathf.Clamp(gravity, -1, 1);
                }
                if (buoyancyType == buoyancy.matchTarget && aggroTarget && isAggro) {
                    float height = aggroTarget.position.y - transform.position.y;
                    // Unclamped: a target 4 units higher adds 4 units per second to the vertical
                    // speed for each second this runs.
                    gravity += height * Time.deltaTime;
                }
                if (buoyancyType == buoyancy.sink) {
                    gravity -= Time.deltaTime / 2;
                    gravity = Mathf.Clamp(gravity, -1, 1);
                }
            }

            timeSinceLastAiCheck += Time.deltaTime;
            if (timeSinceLastAiCheck > timeTweenAiChecks) {
                timeSinceLastAiCheck = 0;
                checkAIChangeState();
            }

            if (!stunned) {
                float dist2 = 0;
                if (playerControls.player) {
                    dist2 = Vector3.Distance(transform.position, playerControls.player.transform.position);

                    // The AI runs while the first renderer is on screen or the player is within
                    // 200 units; otherwise only gravity and the final move apply.
                    if (m_bVisible || dist2 < 200) {
                        if (isDead) {
                            deathTime += Time.deltaTime;
                            // deathTime is the Lerp factor, so the death slide reaches zero one
                            // second after death and stays there.
                            move = Vector3.Lerp(deathMoveSpeed, Vector3.zero, deathTime);
                        }
                        else {
                            if (!isAggro && !isInFear && !returningToOrigin)//handle wandering
                            {
                                speed = walkSpeed;
                                if (!isMoving) {
                                    idleCounter -= Time.deltaTime;
                                    // When idling runs out, a new wander point is picked. move is
                                    // still zeroed this frame and walking starts next frame, when
                                    // isMoving is true.
                                    if (idleCounter < 0) {
                                        m_trackerState = TrackerAIState.wandering;
                                        doWanderMovement();
                                    }
                                    move = Vector3.zero;
                                }
                                else {
                                    //are we close to our spot?
                                    float dist = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(targetPos.x, 0, targetPos.z));
                                    // The arrival test ignores height, so a wander point on a
                                    // ledge above still counts as reached.
                                    if (dist <= 1.25f) {
                                        isMoving = false;
                                    }
                                    move = -yChild.forward;
                                    rotateToTarget(targetPos);
                                }
                            }
                            else {
                                // Ends within 3 units of the spawn point or after the 10 s
                                // resetCounter set by returnToOrigin, whichever comes first.
                                if (returningToOrigin)//handle returning to origin point
                                {
                                    speed = runSpeed;
                                    targetPos = origPos;
                                    move = -yChild.forward;
                                    rotateToTarget(targetPos);
                                    float dist = Vector3.Distance(new Vector3(transform.position.x, transform.position.y, transform.position.z), origPos);
                                    if (dist < 3) {
                                        returningToOrigin = false;
                                    }
                                    //fix for getting stuck and not being able to return
                                    resetCounter -= Time.deltaTime;
                                    if (resetCounter < 0) {
                                        returningToOrigin = false;
                                    }
                                }
                                else if (resettingAttack) {
                                    speed = runSpeed;
                                    targetPos = resetPos;
                                    move = -yChild.forward;
                                    rotateToTarget(targetPos);
                                    float dist = Vector3.Distance(new Vector3(transform.position.x, transform.position.y, transform.position.z), resetPos);
                                    if (dist < 3) {
                                        resettingAttack = false;
                                        dodging = false;
                                    }
                                    //fix for getting stuck and not being able to reset
                                    resetCounter -= Time.deltaTime;
                                    if (resetCounter < 0) {
                                        resettingAttack = false;
                                        dodging = false;
                                    }
                                }
                                else if (isAggro && doingManeuver) {
                                    // The circling maneuvers blend move toward the side axis at
                                    // rate 4 per second while still facing the target, so the
                                    // enemy orbits it.
                                    if (curManeuverType == maneuverTypes.circleLeft) {
                                        speed = runSpeed;
                                        targetPos = new Vector3(aggroTarget.position.x, 0, aggroTarget.position.z);
                                        move = Vector3.Lerp(move, -yChild.transform.right, Time.deltaTime * 4);
                                        rotateToTarget(targetPos);
                                    }
                                    if (curManeuverType == maneuverTypes.circleRight) {
                                        speed = runSpeed;
                                        targetPos = new Vector3(aggroTarget.position.x, 0, aggroTarget.position.z);
                                        move = Vector3.Lerp(move, yChild.transform.right, Time.deltaTime * 4);
                                        rotateToTarget(targetPos);
                                    }
                                    // Going along positive forward moves away from the target. The
                                    // enemy backs off inside 15 units, closes in beyond 20, and
                                    // holds still in between.
                                    if (curManeuverType == maneuverTypes.keepDistance) {
                                        speed = runSpeed;
                                        targetPos = new Vector3(aggroTarget.position.x, 0, aggroTarget.position.z);
                                        float dist = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(aggroTarget.position.x, 0, aggroTarget.position.z));
                                        if (dist < 15) {
                                            move = Vector3.Lerp(move, yChild.transform.forward, Time.deltaTime * 4);
                                        }
                                        else if (dist > 20) {
                                            move = Vector3.Lerp(move, -yChild.transform.forward, Time.deltaTime * 4);
                                        }
                                        else {
                                            move = Vector3.zero;
                                        }
                                        rotateToTarget(targetPos);
                                    }
                                    if (curManeuverType == maneuverTypes.flyUp) {
                                        speed = runSpeed;
                                        // Aims 20 units above the target: with the target at y 0,
                                        // the enemy at y 5 and a gravityFollowSpeed of 2, the
                                        // blend heads toward 30 units of vertical speed per second
                                        // times deltaTime.
                                        float height = aggroTarget.position.y - transform.position.y + 20;
                                        gravity = Mathf.Lerp(gravity, height * Time.deltaTime * gravityFollowSpeed, Time.deltaTime * 4);
                                        move = Vector3.Lerp(move, -yChild.transform.forward, Time.deltaTime * 4);
                                    }
                                    maneuverTimer -= Time.deltaTime;
                                    // When the timer runs out, setManeuverState(false) clears the
                                    // maneuver and reloads the wait until the next one.
                                    if (maneuverTimer <= 0) {
                                        setManeuverState(false);
                                    }
                                }
                                else if (isAggro) {
                                    //reset maneuver wait timer
                                    if (gravityBehavior != gravityType.fall) {
                                        resetManeuver -= Time.deltaTime;
                                        if (resetManeuver <= 0) {
                                            setManeuverState(true);
                                        }
                                    }
                                    // The huge default keeps every in-range check false when there
                                    // is no target.
                                    float dist = 1000000;
                                    if (aggroTarget) {
                                        dist = Vector3.Distance(transform.position, aggroTarget.position);
                                    }
                                    if (dist < attackDistance && !chaseCreatures) {
                                        // Stop-and-dodge and dash enemies collect time while in
                                        // range; after dodgeLimit seconds doDodgeAttack sends them
                                        // to a new spot. This is skipped while on the navmesh.
                                        if (typeOfAttack == attackType.stopAndDodge || typeOfAttack == attackType.dash) {
                                            //dodge
                                            if (m_trackerState != TrackerAIState.usingNavMeshForAgro) {
                                                dodgeCounter += Time.deltaTime;
                                                if (dodgeCounter > dodgeLimit) {
                                                    dodging = true;
                                                    dodgeCounter = 0;
                                                    doDodgeAttack();
                                                }
                                            }
                                        }
                                    }
                                    speed = runSpeed;
                                    if (aggroTarget) {
                                        targetPos = new Vector3(aggroTarget.position.x, 0, aggroTarget.position.z);
                                    }
                                    // An enemy that needs sight stands still while the target is
                                    // hidden, though it keeps turning toward it.
                                    if (aggroTarget && needTargetVisibleToAttack && !targetVisible) {
                                        move = Vector3.zero;
                                    }
                                    else {
                                        move = -yChild.forward;
                                    }
                                    // Creature chasers only follow. They halt within 4 horizontal
                                    // units and give up when the boredom time from setAggroTarget
                                    // runs out.
                                    if (chaseCreatures) {
                                        rotateToTarget(targetPos);
                                        //dont get too close
                                        float dist3 = Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(aggroTarget.position.x, 0, aggroTarget.position.z));
                                        if (dist3 < 4) {
                                            move = Vector3.zero;
                                        }

                                        //eventually stop chasing
                                        boredomCounter -= Time.deltaTime;
                                        if (boredomCounter <= 0) {
                                            isAggro = false;
                                            aggroTarget = null;
                                            m_trackerState = TrackerAIState.wandering;
                                        }

                                        if (m_navAiType == NavMeshUsageType.basicGroundEnemyCanUseNavmeshForAggro && m_trackerState == TrackerAIState.usingNavMeshForAgro) {
                                            m_trackerState = TrackerAIState.basicGroundEnemyState;
                                        }
                                    }
                                    else if (isAttacking) {
                                        rotateToTarget(targetPos);
                                        if (dist < attackDistance && !dodging) {
                                            if (typeOfAttack == attackType.stop || typeOfAttack == attackType.stopAndDodge) {
                                                stopped = true;
                                                StartCoroutine(resetStop());
                                            }
                                        }

                                        if (m_navAiType == NavMeshUsageType.basicGroundEnemyCanUseNavmeshForAggro && m_trackerState == TrackerAIState.usingNavMeshForAgro) {
                                            m_trackerState = TrackerAIState.basicGroundEnemyState;
                                        }
                                    }
                                    else {

                                        // Chooses between attacking, navmesh pursuit and giving
                                        // up. When sight is not required the result is always
                                        // attacking; a hidden target leads to navmesh pursuit only
                                        // if a full path exists, and to wandering otherwise.
                                        TrackerAIState tempTrackerState = TrackerAIState.wandering;

                                        if (needTargetVisibleToAttack) {
                                            if ( targetVisible ) {
                                                tempTrackerState = TrackerAIState.attacking;
                                            }
                                            //check line of site to object; if no line of site then we should consider using a nav mesh if possible
                                            else if (m_navAiType == NavMeshUsageType.basicGroundEnemyCanUseNavmeshForAggro && m_navAgentAI != null && timeSinceStart > delayBeforeNavMeshCanBeUsed) {


                                                // The agent is switched on before its navmesh
                                                // queries, which act on an active agent.
                                                if (m_navAgentAI.isActiveAndEnabled == false) {
                                                    m_navAgentAI.enabled = true;
                                                }

                                                if (m_navAgentAI.isOnNavMesh == true || IsAgentOnNavMesh(this.gameObject) == true) {
                                                    NavMeshPath navPath = new NavMeshPath();
                                                    // Only a complete path counts; partial or invalid
                                                    // paths fall through to wandering, which drops
                                                    // aggro.
                                                    if (m_navAgentAI.CalculatePath(aggroTarget.transform.position, navPath) == true
                                                        && navPath.status == NavMeshPathStatus.PathComplete) {
                                                            tempTrackerState = TrackerAIState.usingNavMeshForAgro;
                                                    }
                                                }
                                            }
                                        }
                                        else {
                                            tempTrackerState = TrackerAIState.attacking;
                                        }

                                        // Outside navmesh pursuit the agent is switched off so it
                                        // does not fight the CharacterController for the
                                        // transform.
                                        if (tempTrackerState != TrackerAIState.usingNavMeshForAgro && m_navAgentAI && m_navAgentAI.enabled == true) {
                                            m_navAgentAI.enabled = false;
                                        }

                                        if (tempTrackerState == TrackerAIState.usingNavMeshForAgro) {
                                            //check bored counter
                                            if (m_trackerState != TrackerAIState.usingNavMeshForAgro) {
                                                m_trackerState = TrackerAIState.usingNavMeshForAgro;
                                                if (m_navAgentAI.enabled == false) {
                                                    m_navAgentAI.enabled = true;
                                                }
                                                controller.enabled = false;
                                                boredomCounter = 20.0f;
                                            }
                                            // decrement the counter on boredomCounter which is reset when we attack
                                            boredomCounter -= Time.deltaTime;

                                            if (boredomCounter <= 0.0f) // at 0.0f we stop using the navmesh and go into an idle state.
                                            {
                                                isAggro = false;
                                                aggroTarget = null;
                                                m_trackerState = TrackerAIState.wandering;
                                                // The agent is re-enabled here, but the wandering
                                                // state set just above makes the block after the
                                                // mode choice disable it again in this same frame.
                                                m_navAgentAI.enabled = true;
                                                controller.enabled = true;
                                            }
                                            else {
                                                followNavMeshToTarget(aggroTarget.transform.position);
                                                // The agent does not rotate the enemy.
                                                // rotateToTarget faces yChild forward away from a
                                                // point one unit along the desired velocity, which
                                                // matches the negative-forward travel convention.
                                                m_navAgentAI.updateRotation = false;
                                                Vector3 vel = m_navAgentAI.desiredVelocity.normalized;
                                                Vector3 offset = transform.position + vel;
                                                rotateToTarget(offset);
                                            }

                                        }
                                        else if (tempTrackerState == TrackerAIState.wandering) {
                                            // Target hidden and no usable path: aggro is dropped,
                                            // the agent is switched off and the controller takes
                                            // over again.
                                            isAggro = false;
                                            aggroTarget = null;
                                            m_trackerState = TrackerAIState.wandering;
                                            if (m_navAgentAI != null) {
                                                m_navAgentAI.enabled = false;
                                            }
                                            controller.enabled = true;
                                        }
                                        else {
                                            rotateToTarget(targetPos);
                                            if (m_navAiType == NavMeshUsageType.basicGroundEnemyCanUseNavmeshForAggro && m_trackerState == TrackerAIState.usingNavMeshForAgro) {
                                                m_trackerState = TrackerAIState.basicGroundEnemyState;
                                                m_navAgentAI.enabled = false;
                                                controller.enabled = true;
                                            }
                                            // forceDelayAttack attacks at any range. isAttacking
                                            // then routes the following frames to the cooldown
                                            // branch until resetAttack clears it.
                                            if (dist < attackDistance || forceDelayAttack) {
                                                if (typeOfAttack == attackType.dash) {
                                                    dashAttackSpeed = attackMultiplier;
                                                }
                                                if (!dodging) {
                                                    if (typeOfAttack == attackType.stop || typeOfAttack == attackType.stopAndDodge) {
                                                        stopped = true;
                                                        StartCoroutine(resetStop());
                                                    }
                                                }
                                                isAttacking = true;
                                                enemyAnim.doAttackAnimation();
                                                StartCoroutine(resetAttack());
                                                if (usesProjectile) {
                                                    StartCoroutine(shootProjectile());
                                                }
                                            }
                                        }
                                    }
                                }
                                // Fleeing runs after the aggro logic and overrides its move and
                                // facing. It needs a target to run from and ends when fearTime
                                // reaches zero.
                                if (isInFear && aggroTarget) {
                                    fearTime -= Time.deltaTime;
                                    if (fearTime <= 0) {
                                        isInFear = false;
                                    }
                                    speed = runSpeed;
                                    targetPos = new Vector3(aggroTarget.position.x, 0, aggroTarget.position.z);
                                    move = -yChild.forward;
                                    rotateAwayFromTarget(targetPos);
                                }
                            }
                            // In controller-driven states the controller must be on and the agent
                            // off before the Move below.
                            if (m_trackerState == TrackerAIState.basicGroundEnemyState || m_trackerState == TrackerAIState.wandering) {
                                if (m_navAgentAI && m_navAgentAI.enabled == true) {
                                    m_navAgentAI.enabled = false;
                                }
                                if (controller.enabled == false) {
                                    controller.enabled = true;
                                }
                                //deal with dash attack speed
                                if (speed > 0) {
                                    if (dashAttackSpeed > 1) {
                                        dashAttackSpeed -= Time.deltaTime * attackMultiplierLoss;
                                    }
                                    else {
                                        dashAttackSpeed = 1;
                                    }
                                }
                                else {
                                    if (dashAttackSpeed > 0) {
                                        dashAttackSpeed -= Time.deltaTime * attackMultiplierLoss;
                                    }
                                    else {
                                        dashAttackSpeed = 0;
                                    }
                                }
                            }
                        }
                        RaycastHit hit;
                        // Casts down from 3 units ahead along the travel direction, so the enemy
                        // turns around before stepping onto ground steeper than 60 degrees.
                        if (Physics.Raycast(yChild.transform.position - yChild.transform.forward * 3, -Vector3.up, out hit, Mathf.Infinity, layerMask)) {
                            float slopeAngle = Vector3.Angle(Vector3.up, hit.normal);
                            if (slopeAngle >= 60) {
                                if (canTurnAround) {
                                    canTurnAround = false;
                                    turnAround();
                                }
                            }
                            if (gravityBehavior == gravityType.floatAbove) {
                                if (!inWater && !doingManeuver && curManeuverType != maneuverTypes.flyUp)//height float
                                {
                                    // Height moves toward ground plus floatAboveGround at rate 3
                                    // per second, except during maneuvers.
                                    transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, hit.point.y + floatAboveGround, transform.position.z), Time.deltaTime * 3);
                                }
                            }
                            if (gravityBehavior == gravityType.followTarget) {
                                if (isAggro) {
                                    if (!doingManeuver && curManeuverType != maneuverTypes.flyUp) {
                                        float height = aggroTarget.position.y - transform.position.y + gravityFollowOffset;
                                        // Vertical speed proportional to the height gap: a gap of
                                        // 5 with gravityFollowSpeed 2 at 60 fps gives 5 * 0.0167 *
                                        // 2 = 0.167 units per second.
                                        gravity = height * Time.deltaTime * gravityFollowSpeed;
                                    }
                                }
                            }
                        }
                    }//if within range to be visible or to count against nearest position of this enemy
                }//if playerControls.player
            }//if !stunned

            // Stops, stuns and both navmesh states remove horizontal movement; gravity and added
            // velocity still apply through the controller when it is enabled.
            if (stopped || stunned || (m_trackerState == TrackerAIState.trackerState) || (m_trackerState == TrackerAIState.usingNavMeshForAgro)) {
                move = Vector3.zero;
            }

            // Navmesh states disable the controller, so the agent is the only mover there.
            if (controller.enabled) {
                if (speed != 0) {
                    realtimeAddedVel = Vector3.Lerp(realtimeAddedVel, addedVelocity, Time.deltaTime * 3);
                    // Example: move (0, 0, -1), speed 6, dashAttackSpeed 3 and nothing else gives
                    // -18 units per second on z; m_velocity stores that per-second value.
                    Vector3 moveSpeed = (new Vector3((move.x * speed) * (dashAttackSpeed), gravity, (move.z * speed) * (dashAttackSpeed)) + ((kickbackVel * speed) * (dashAttackSpeed)) + realtimeAddedVel) * Time.deltaTime;
                    if (moveSpeed.sqrMagnitude > 0) {
                        controller.Move(moveSpeed);
                        m_velocity = moveSpeed / Time.deltaTime;
                    }
                }
                else {
                    realtimeAddedVel = Vector3.Lerp(realtimeAddedVel, addedVelocity, Time.deltaTime * 3);
                    // With speed 0 the unit move direction is not scaled by speed, and kickback is
                    // only multiplied by the dash factor.
                    Vector3 moveSpeed = (new Vector3((move.x) * dashAttackSpeed, gravity, (move.z) * dashAttackSpeed) + (kickbackVel * dashAttackSpeed) + realtimeAddedVel) * Time.deltaTime;
                    if (moveSpeed.sqrMagnitude > 0) {
                        controller.Move(moveSpeed);
                        m_velocity = moveSpeed / Time.deltaTime;
                    }
                }
            }
        }
        catch( System.Exception e )
        {
            // Any exception is logged with the object name, and the rest of that frame's update is
            // skipped.
            Debug.LogError( "Exception in basicGroundEnemy update loop for ["+this+"] - ["+e+"]." );
        }
    }//doBasicGroundEnemy()

    /// <summary>
    /// Points the agent at the destination and uses the current move speed. m_velocity reads the
    /// agent velocity before the new speed takes effect.
    /// </summary>
    void followNavMeshToTarget(Vector3 destination) {
        if (m_navAgentAI.enabled == false) {
            m_navAgentAI.enabled = true;
        }
        m_navAgentAI.destination = destination;
        m_velocity = m_navAgentAI.velocity;
        m_navAgentAI.speed = speed;
    }
    /// <summary>
    /// Tracker mode rechecks its state every 3 seconds. Beyond 10 units from the player, a
    /// non-aggro enemy hands movement to the NavMeshAgent and homes in on the player; within 10
    /// units control returns to doBasicGroundEnemy. It uses m_navAgentAI without a null check, so
    /// this mode needs an agent.
    /// </summary>
    void doTracker() {
        float dist2 = 0;
        if (playerControls.player) {
            float timeToApply = Time.time - m_trackerStateCheckTime;
            if (timeToApply > 3) {
                dist2 = Vector3.Distance(transform.position, playerControls.player.transform.position);

                if (dist2 > 10) {
                    if ((m_trackerState == TrackerAIState.basicGroundEnemyState) || (m_trackerState == TrackerAIState.wandering)) {
                        if (isAggro == false) {
                            m_trackerstateChangeTime = Time.time;
                            m_navAgentAI.enabled = true;
                            controller.enabled = false;
                            m_trackerState = TrackerAIState.trackerState;
                        }
                    }
                }
                else {
                    if (m_trackerState == TrackerAIState.trackerState) {
                        m_trackerstateChangeTime = Time.time;
                        m_navAgentAI.enabled = false;
                        controller.enabled = true;
                        m_trackerState = TrackerAIState.basicGroundEnemyState;
                    }
                }
                m_trackerStateCheckTime = Time.time;
            }
            timeToApply = Time.time - m_trackerstateChangeTime;
            if (m_trackerState == TrackerAIState.basicGroundEnemyState) {
                doBasicGroundEnemy();
            }
            else {
                followNavMeshToTarget(playerControls.player.transform.position);
            }
        }
    }
    void Update() {
        // Counted from Start; it gates turning, slope alignment and the navmesh fallback through
        // delayBeforeNavMeshCanBeUsed.
        timeSinceStart += Time.deltaTime;
        if (m_navAiType == NavMeshUsageType.tracker) {
            doTracker();
        }
        else if (m_navAiType == NavMeshUsageType.basicGroundEnemy) {
            doBasicGroundEnemy();
        }
        else {
            // The remaining types, including the one that may use the navmesh for aggro, run the
            // same routine, which checks m_navAiType itself.
            doBasicGroundEnemy();
        }
    }

    /// <summary>
    /// Velocity triggers set and clear the extra velocity; doBasicGroundEnemy eases toward it
    /// rather than applying it at once.
    /// </summary>
    public void enteredVelocityTrigger(Vector3 v) {
        addedVelocity = v;
    }

    public void exitedVelocityTrigger() {
        addedVelocity = Vector3.zero;
    }

    /// <summary>
    /// Sets targetVisible from a single ray cast from the enemy's position toward the target.
    /// </summary>
    void checkVisibility() {
        if (aggroTarget == null) {
            targetVisible = false;
        }
        else {
            RaycastHit hit;
            Vector3 direction = aggroTarget.position - transform.position;
            // Within one unit the target counts as visible without a ray.
            if (direction.magnitude < 1) {
                targetVisible = true;
            }
            else {
                //check to see vector
                direction = direction.normalized * 100;
                // This overload uses all default layers and has no distance limit. Only a first
                // hit on aggroTarget's own transform counts as visible; if the ray hits nothing,
                // targetVisible keeps its previous value.
                if (Physics.Raycast(transform.position, direction, out hit)) {
                    if (hit.transform == aggroTarget) {
                        targetVisible = true;
                    }
                    else {
                        targetVisible = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false only when a downward ray from the point finds ground within cliffDistance and
    /// that ground has no enemyBite component. No ground within 100 units, or farther ground, also
    /// counts as danger.
    /// </summary>
    bool danger(Vector3 a_newPosition) {
        //check the location for rapid direction changes, or danger like a cliff
        Vector3 cliffCheckDir = Vector3.down;
        RaycastHit hit;
        if (Physics.Raycast(a_newPosition, cliffCheckDir, out hit, 100)) {
            if (hit.distance < cliffDistance) {
                enemyBite eb = hit.transform.gameObject.GetComponent<enemyBite>();
                if (eb == null) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Makes up to three tries at a random horizontal point between the two distances. It returns
    /// the first clear and undangerous point, or a fallback near an obstacle; if every try fails it
    /// returns the current position, so the enemy stays put.
    /// </summary>
    Vector3 pickNewPosition(float a_minRange, float a_maxRange) {
        Vector3 newPosition = transform.position;
        Vector3 searchPosition;
        searchPosition = new Vector3();

        for (int i = 0; i < 3; i++) {
            //pick a random direction, in the x/z direction ( not up)
            searchPosition.Set(Random.Range(-1.0f, 1.0f), 0.0f, Random.Range(-1.0f, 1.0f));
            searchPosition = searchPosition.normalized * Random.Range(a_minRange, a_maxRange);
            searchPosition.x = transform.position.x + searchPosition.x;
            searchPosition.y = transform.position.y + searchPosition.y;
            searchPosition.z = transform.position.z + searchPosition.z;

            RaycastHit hit;
            Vector3 offset = searchPosition - transform.position;
            // A clear line to the candidate leaves only the ground check.
            if (!Physics.Raycast(transform.position, offset, out hit, offset.magnitude)) {
                if (!danger(searchPosition)) {
                    newPosition = searchPosition;
                    break;
                }
            }
            else {
                //what did we hit
                if (Vector3.Dot(Vector3.up, hit.normal) > Mathf.Cos(controller.slopeLimit))//do a sphere cast and see if it is still discoverable
                {
                    if (hit.distance > 2) {
                        Vector3 tryNewDir = hit.point + Vector3.up;
                        if (!danger(tryNewDir)) {
                            newPosition = hit.point;
                            break;
                        }
                    }
                }
                else {
                    if (hit.distance > 2) {
                        // Against steeper surfaces the enemy stops one unit short of the hit along
                        // the search direction and one unit up; either fallback needs the hit to
                        // be more than 2 units away.
                        Vector3 tryNewDir = hit.point - offset.normalized + Vector3.up;
                        if (!danger(tryNewDir)) {
                            newPosition = tryNewDir;
                            break;
                        }
                    }
                }
            }
        }
        return newPosition;
    }

    /// <summary>
    /// A Random.Range(0, 3) of 0 is a one in three chance of running to a new spot 3 to 12 units
    /// away, with 5 seconds to get there, unless a reposition is already running.
    /// </summary>
    public void doResetAttack() {
        //if target is destroyed stop
        if (!aggroTarget) {
            resettingAttack = false;
            dodging = false;
            return;
        }
        //get random chance of resetting attack
        int chance = Random.Range(0, 3);
        if (chance == 0) {
            if (!resettingAttack) {
                resettingAttack = true;
                resetPos = pickNewPosition(3, 12);
                resetCounter = 5;
            }
        }
    }

    /// <summary>
    /// Marks dodging and picks the next dodge delay, then starts a reposition to a point 3 to 12
    /// units away. Without a target both flags are cleared instead.
    /// </summary>
    public void doDodgeAttack() {
        dodging = true;
        randomDodgeLimit();
        //if target is destroyed stop
        if (!aggroTarget) {
            resettingAttack = false;
            dodging = false;
            return;
        }
        if (!resettingAttack) {
            resettingAttack = true;
            resetPos = pickNewPosition(3, 12);
            targetPos = resetPos;
            resetCounter = 5;
        }
    }

    IEnumerator resetStop() {
        // Each stop lasts 0.3 seconds after its coroutine starts.
        yield return new WaitForSeconds(0.3f);
        stopped = false;
    }

    IEnumerator resetAttack() {
        // With a base delay of 1, the cooldown is between 0.75 and 1.25 seconds.
        attackDelay = origAttackDelay * Random.Range(0.75f, 1.25f);
        yield return new WaitForSeconds(attackDelay);
        isAttacking = false;
    }

    /// <summary>
    /// After projectileDelay it spawns the projectile at projectilePos facing its yaw, aims it at
    /// the target with a small random offset, and gives it velocity and a destination when those
    /// components exist.
    /// </summary>
    IEnumerator shootProjectile() {
        yield return new WaitForSeconds(projectileDelay);
        if (projectile != null && aggroTarget != null) {
            if (projectileFlash) {
                StartCoroutine(resetFlash());
            }//if projectile flash   
            GameObject clone = Instantiate(projectile, projectilePos.transform.position, Quaternion.Euler(0, projectilePos.eulerAngles.y, 0));
            if (setProjectileAsChild == true) {
                clone.transform.parent = yChild.transform;
            }

            // dest is 100 units beyond projectilePos on the side away from the target. With the
            // muzzle at the origin and the target at (0, 0, 10), dest is (0, 0, -100) plus up to 3
            // units of jitter per axis, and dir points back through the muzzle toward the target,
            // off by under about 2.5 degrees.
            Vector3 dest = projectilePos.position + (projectilePos.position - aggroTarget.position).normalized * 100;
            dest += new Vector3(Random.Range(-3.0f, 3.0f), Random.Range(-3.0f, 3.0f), Random.Range(-3.0f, 3.0f));
            Vector3 dir = (projectilePos.position - dest).normalized;
            clone.transform.LookAt(clone.transform.position + dir * 10);

            Rigidbody rigbod = clone.GetComponent<Rigidbody>();
            if (rigbod) {
                // The projectile gets its velocity only if it has a Rigidbody.
                rigbod.velocity = dir * projectileSpeed;
            }

            //set destination if needed
            if (projNeedsDestination) {
                bulletManager bm = clone.GetComponent<bulletManager>();
                if (bm) {
                    // The destination is the target's position when the shot is fired, not a later
                    // one.
                    bm.setDestination(aggroTarget.position, null);
                }
            }

        }//if projectile
    }

    IEnumerator resetFlash() {
        // The muzzle flash shows for 0.1 seconds per shot.
        projectileFlash.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        projectileFlash.SetActive(false);
    }

    /// <summary>
    /// Turns yChild about y so its forward points from targetLocation toward the enemy, which makes
    /// negative-forward travel head to the target. It does nothing while speed is 0 or during the
    /// start delay.
    /// </summary>
    void rotateToTarget(Vector3 targetLocation) {
        if (speed == 0) {
            return;
        }
        // rotate to look at the player
        if (timeSinceStart > delayBeforeNavMeshCanBeUsed)
        {
            Vector3 curLoc = new Vector3(transform.position.x, 0, transform.position.z);
            Vector3 destLoc = (curLoc - targetLocation).normalized;
            lookRot = Quaternion.Euler(0, 0, 0);
            // When standing exactly on the target the direction is zero, so the identity rotation
            // is used instead of LookRotation.
            if (destLoc != Vector3.zero)
            {
                lookRot = Quaternion.LookRotation(destLoc);
            }
            // Turning eases toward the goal at turnSpeed per second, so the enemy swings round
            // gradually.
            yChild.localRotation = Quaternion.Slerp(yChild.localRotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.deltaTime * turnSpeed);
        }
    }

    /// <summary>
    /// The opposite of rotateToTarget: forward points at the target, so travel leads away. A set
    /// doLeft or doRight flag replaces that with a back-diagonal. lookRot is blended at rate 4 and
    /// the facing at rate 2.5.
    /// </summary>
    void rotateAwayFromTarget(Vector3 targetLocation) {
        // rotate to look away from the player
        Vector3 curLoc = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 destLoc = (targetLocation - curLoc).normalized;
        if (doLeft) {
            destLoc = yChild.transform.right - yChild.transform.forward;
        }
        if (doRight) {
            destLoc = -yChild.transform.right - yChild.transform.forward;
        }
        if (destLoc != Vector3.zero) {
            lookRot = Quaternion.Lerp(lookRot, Quaternion.LookRotation(destLoc), Time.deltaTime * 4);
        }
        else {
            lookRot = Quaternion.Euler(0, 0, 0);
        }
        yChild.localRotation = Quaternion.Slerp(yChild.localRotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.deltaTime * 2.5f);
    }

    /// <summary>
    /// Tilts the root to the ground normal under it, keeping the last normal when the ray misses,
    /// then clamps pitch and roll to 45 degrees either way.
    /// </summary>
    void rotateToSlope() {
        if (!isDead) {
            if( timeSinceStart > delayBeforeNavMeshCanBeUsed )
            {
                RaycastHit newHit;
                if (Physics.Raycast(transform.position, -Vector3.up, out newHit, Mathf.Infinity, layerMask)) {
                    normal = Quaternion.FromToRotation(transform.up, newHit.normal);
                }
                transform.rotation = Quaternion.Slerp(transform.rotation, normal, Time.deltaTime * 3);
                float x = transform.rotation.eulerAngles.x;
                float z = transform.rotation.eulerAngles.z;
                // Euler angles come back in the 0 to 360 range: 60 clamps to 45, 300 clamps to
                // 315, and values from 315 to 360 are kept.
                if (x < 180) {
                    x = Mathf.Clamp(x, -0.01f, 45);
                }
                else {
                    x = Mathf.Clamp(x, 315, 360.01f);
                }
                if (z < 180) {
                    z = Mathf.Clamp(z, -0.01f, 45);
                }
                else {
                    z = Mathf.Clamp(z, 315, 360.01f);
                }

                transform.rotation = Quaternion.Euler(x, transform.rotation.eulerAngles.y, z);
            }
        }
    }

    /// <summary>
    /// Starts a wander walk to a new point and loads 3 to 7 seconds of idling for after arrival.
    /// </summary>
    void doWanderMovement() {
        float max = wanderRange.y;
        idleCounter = Random.Range(3f, 7f);
        isMoving = true;
        targetPos = pickNewPosition(wanderRange.x, max);
    }

    /// <summary>
    /// Only for non-aggro enemies: walks 6 units along positive forward, which is opposite the
    /// current travel direction, with up to 4 units of sideways offset. Further turns are blocked
    /// for 2 seconds.
    /// </summary>
    void turnAround() {
        //displace movement to go away from wall
        if (!isAggro) {
            isAggro = false;
            aggroTarget = null;
            idleCounter = Random.Range(3f, 7f);
            isMoving = true;
            targetPos = transform.position + (yChild.transform.forward) * 6 + (yChild.transform.right) * Random.Range(-4f, 4f);
            targetPos = new Vector3(targetPos.x, targetPos.y, targetPos.z);
            StartCoroutine(resetTurnAround());
        }
    }

    IEnumerator resetTurnAround() {
        yield return new WaitForSeconds(2);
        canTurnAround = true;
    }

    /// <summary>
    /// Only records a candidate target; isAggro is set later by checkAIChangeState once the target
    /// is within 15 units. It is ignored while puzzle or hit-only gating is on, when the player is
    /// 50 or more units away, when the player is already the target, or when other is this enemy.
    /// </summary>
    void setAggroTarget(Transform other) {
        if (!puzzleTriggerAggro && !aggroOnHitOnly) {
            // Non-chasers ignore creatures completely.
            if (!chaseCreatures && other.transform.tag == "Creature") {
                return;
            }
            if (playerControls.player && other != aggroTarget && aggroTarget != playerControls.player.transform) {
                float dist = Vector3.Distance(playerControls.player.transform.position, transform.position);
                if (dist < 50 && other != transform)//50 = 30 + 10 + 10
                {
                    if (!isAggro || !aggroTarget) {
                        //check to make sure target is not ourselves
                        if (transform.name != other.transform.name) {
                            if (chaseCreatures) {
                                // A chaser keeps an existing creature target and does not switch
                                // while fleeing.
                                if (aggroTarget && aggroTarget.tag == "Creature") {
                                    return;
                                }
                                if (isInFear) {
                                    return;
                                }
                                //creatures dont chase their own kind
                                if (other.transform.tag == "Creature") {
                                    // A creature target gets a 10 to 20 second chase before
                                    // boredom ends it.
                                    boredomCounter = Random.Range(10f, 20f);
                                }
                            }
                            Debug.Log("Should have set aggro target!");
                            aggroTarget = other;
                            enemyAnim.setHeadTarget(aggroTarget);
                        }
                    }
                }
            }
        }
    }

    public Transform getAggroObject() {
        return aggroTarget;
    }

    /// <summary>
    /// Sets the target without the gating in setAggroTarget, but never replaces a creature target a
    /// chaser already holds. It refreshes visibility immediately, and it does not set isAggro.
    /// </summary>
    public void forceSetAggroTarget(Transform other) {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so calls
        // that arrive after destruction are ignored.
        if (this == null) {
            return;
        }
        if (!enemyAnim) {
            enemyAnim = GetComponent<enemyAnimator>();
        }
        if (other != aggroTarget) {
            if (chaseCreatures) {
                if (aggroTarget && aggroTarget.tag == "Creature") {
                    return;
                }
            }
            aggroTarget = other;
            enemyAnim.setHeadTarget(aggroTarget);
            checkVisibility();
        }
    }

    /// <summary>
    /// Marks the enemy dead and untags it so others drop it as a target. It keeps sliding with its
    /// last move, stops hovering, and is removed after 3 seconds.
    /// </summary>
    public void enemyDied() {
        isDead = true;
        transform.tag = "Untagged";
        deathMoveSpeed = move;
        floatAboveGround = 0;
        StartCoroutine(destroyEnemy());
    }

    public void enteredWater() {
        inWater = true;
        // Vertical speed restarts at a slight sink, which the buoyancy modes then adjust each
        // frame.
        gravity = -0.25f;
        if (enemyAnim) {
            enemyAnim.setWaterState(true);
        }
    }

    public void exitedWater() {
        inWater = false;
        if (enemyAnim) {
            enemyAnim.setWaterState(false);
        }
    }

    IEnumerator destroyEnemy() {
        yield return new WaitForSeconds(3);
        if (!forceDestroy) {
            this.gameObject.SetActive(false);
        }
        else {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Releases a puzzle-gated enemy: clears both gates, sets the player as a candidate target,
    /// then alerts this enemy and its same-team neighbors.
    /// </summary>
    public void callEvent() {
        if (puzzleTriggerAggro) {
            puzzleTriggerAggro = false;
            aggroOnHitOnly = false;
            //force all enemies to be aware
            setAggroTarget(playerControls.player.transform);
            alerted();
        }
    }

    /// <summary>
    /// Being hurt causes aggro when either flag is set, and both flags lead to the same forced
    /// target, aggro and see sound.
    /// </summary>
    public void checkForHurtAggro(Transform other) {
        if (aggroOnHitOnly) {
            forceSetAggroTarget(other);
            isAggro = true;
            doSeeSound();
        }
        else if (bCanAggroOnHit) {
            forceSetAggroTarget(other);
            isAggro = true;
            doSeeSound();
        }
    }

    /// <summary>
    /// Aggressive enemies target the player and aggro; the see sound plays only when aggro is first
    /// gained. Other enemies target the player and flee for a while if fearMultiplier is positive.
    /// Nothing happens while returning to origin, without a player, or under hit-only gating.
    /// </summary>
    void alertOnlyMe(GameObject other) {
        if (returningToOrigin) {
            return;
        }
        if (playerControls.player && !aggroOnHitOnly) {
            if (isAggressive) {
                forceSetAggroTarget(playerControls.player.transform);
                if (isAggro == false) {
                    doSeeSound();
                }
                isAggro = true;
                doLeft = false;
                doRight = false;
            }
            else {
                forceSetAggroTarget(playerControls.player.transform);
                if (fearMultiplier > 0) {
                    if (isInFear == false) {
                        doSeeSound();
                    }
                    isInFear = true;
                    boredomCounter = 0;
                    // With fearMultiplier 2 the flee time is between 3 and 6 seconds.
                    fearTime = Random.Range(1.5f, 3) * fearMultiplier;
                }
            }
        }
    }

    /// <summary>
    /// Runs on the alerting enemy and calls the ally's private alertOnlyMe after the random delay.
    /// </summary>
    IEnumerator delayThenAlert(basicGroundEnemy bge, GameObject other, float delay) {
        yield return new WaitForSeconds(delay);
        bge.alertOnlyMe(other);
    }

    /// <summary>
    /// Each collider in the sphere that has this component, belongs to another enemy on the same
    /// team, starts a delayed alert of 0 to 1 seconds, so allies react in a staggered way.
    /// </summary>
    void alertFriends(GameObject other) {
        Collider[] aHitColliders = Physics.OverlapSphere(transform.position, m_alertRadius);
        if (aHitColliders.Length > 0) {
            basicGroundEnemy bge = null;
            for (int iIndex = 0; iIndex < aHitColliders.Length; iIndex++) {
                bge = aHitColliders[iIndex].transform.GetComponent<basicGroundEnemy>();
                if (bge && bge != this && bge.m_team == m_team) {
                    StartCoroutine(delayThenAlert(bge, other, Random.Range(0, 1.0f)));
                }
            }
        }
    }

    /// <summary>
    /// Alerts allies before this enemy itself; both use the player object as the source.
    /// </summary>
    public void alerted() {
        alertFriends(playerControls.player);
        alertOnlyMe(playerControls.player);
    }

    /// <summary>
    /// Like alertOnlyMe but without setting a target, so it relies on the one already held.
    /// </summary>
    public void enemyAlert() {
        if (returningToOrigin) {
            return;
        }
        if (isAggressive) {
            isAggro = true;
            doSeeSound();
            doLeft = false;
            doRight = false;
        }
        else if (fearMultiplier > 0) {
            isInFear = true;
            boredomCounter = 0;
            doSeeSound();
            fearTime = Random.Range(1.5f, 3) * fearMultiplier;
        }
    }

    public void stunEnemy() {
        // Stuns last 8 seconds. While stunned the AI is skipped and horizontal movement is zeroed,
        // but gravity still applies.
        StartCoroutine(doDelayedStun());
    }

    IEnumerator doDelayedStun() {
        stunned = true;
        yield return new WaitForSeconds(8);
        stunned = false;
    }

    public void healthReduced() {
        //run away
        if (!isAggressive && fearMultiplier == 0) {
            isInFear = true;
            boredomCounter = 0;
            doSeeSound();
            //run away for 3 seconds when she gets hit
            fearTime = 3;
        }
    }

    public void setKickbackVelocity(Vector3 v) {
        // Stays in effect until set again; doBasicGroundEnemy adds it to the move every frame.
        kickbackVel = v;
    }

    /// <summary>
    /// Looks up the animator on demand because it can be called before Start has cached it.
    /// </summary>
    void doSeeSound() {
        if (!enemyAnim) {
            enemyAnim = GetComponent<enemyAnimator>();
            if (!enemyAnim) {
                return;
            }
        }
        enemyAnim.doSeeSound();
    }

    /// <summary>
    /// Sends the enemy walking to a horizontal point as if wandering; the 3 to 7 seconds of idling
    /// apply after it arrives.
    /// </summary>
    public void forceIdlePosition(Vector3 pos) {
        targetPos = new Vector3(pos.x, 0, pos.z);
        idleCounter = Random.Range(3f, 7f);
        isMoving = true;
    }

    /// <summary>
    /// Drops aggro and walks back to the spawn point with up to 10 seconds to get there.
    /// alertOnlyMe and enemyAlert ignore alerts until it finishes.
    /// </summary>
    public void returnToOrigin() {
        returningToOrigin = true;
        isAggro = false;
        aggroTarget = null;
        resetCounter = 10;
    }

    /// <summary>
    /// Any call reloads both maneuver timers. true picks a maneuver, either the configured one or,
    /// for random, one of four chosen by Random.Range(0, 4); false clears it to none.
    /// </summary>
    public void setManeuverState(bool state) {
        resetManeuver = maneuverReset;
        maneuverTimer = maneuverTime;
        doingManeuver = state;
        if (state) {
            if (maneuverType == maneuverTypes.random) {
                int i = Random.Range(0, 4);
                if (i == 0) {
                    curManeuverType = maneuverTypes.circleLeft;
                }
                else if (i == 1) {
                    curManeuverType = maneuverTypes.circleRight;
                }
                else if (i == 2) {
                    curManeuverType = maneuverTypes.keepDistance;
                }
                else if (i == 3) {
                    curManeuverType = maneuverTypes.flyUp;
                }
            }
            else {
                curManeuverType = maneuverType;
            }
        }
        else {
            curManeuverType = maneuverTypes.none;
        }
    }
}//class basicGroundEnemy
