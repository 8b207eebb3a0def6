/*
 * Drives a wandering NPC on a CharacterController through three modes picked each frame in Update:
 * an idle/walk cycle around its spawn point, a timed conversation with another NPC met through the
 * trigger, and a work job given through setToWork. Walking, facing and the work approach all steer
 * toward the shared targetPos. yChild is turned so its back faces that point, and movement runs
 * along -yChild.forward. The interacting and working flags pick the mode.
 * setInteractiveTarget(null), forceStop and stopWorking each return the NPC to idle and start a
 * five-second cooldown on starting new conversations. Gestures are animator bools that a coroutine
 * switches on and then off.
 */
using UnityEngine;
using System.Collections;

public class interactiveNPC : MonoBehaviour
{
    /// <summary>
    /// Rotated child whose backward direction is both the facing set by rotateToTarget and the
    /// walking direction.
    /// </summary>
    public Transform yChild;
    public Animator targetAnimator;
    public string[] animatorGestures;
    public GameObject activateOnInteract;

    public float walkSpeed = 3f;
    public float turnSpeed = 2.5f;

    public float idleMin = 2f;
    public float idleMax = 5f;

    public float maxStrayDistance = 20f;
    public float randomDistanceRange = 15f;
    
    /// <summary>
    /// True during a conversation or a work job; other NPCs read it before pairing with this one.
    /// </summary>
    internal bool interacting = false;
    /// <summary>
    /// Cleared for five seconds by resetInteract, and only checked when starting a conversation
    /// from OnTriggerEnter.
    /// </summary>
    bool canInteract = true;

    float idleTime = 2f;

    CharacterController controller;

    Quaternion lookRot;

    Transform interactiveTarget;

    Vector3 origPos;
    Vector3 move;
    Vector3 targetPos;

    /// <summary>
    /// Countdown shared by the idle wait and the walk timeout; which one it holds depends on
    /// walking.
    /// </summary>
    float counter;
    /// <summary>
    /// Vertical speed in units per second, not scaled by walkSpeed.
    /// </summary>
    float gravity;

    float gestureDelay;
    float interactTime;

    bool walking = false;
    bool firstGesture = false;
    bool working = false;

    npcWorkObject curWorkObj;

    Transform workWalkPosition;
    Transform workRotPosition;

    string workAnimType = string.Empty;

    float rayCounter;

    void Start()
    {
        // Rotation is reset to identity so all turning happens on yChild.localRotation.
        transform.rotation = Quaternion.Euler(0, 0, 0);
        controller = GetComponent<CharacterController>();

        // Spawn point with y dropped; setNewDestination measures stray distance from here.
        origPos = flatVector3(transform.position);
       
        counter = idleTime;

        StartCoroutine(delayColliderResizing());
    }

    IEnumerator delayColliderResizing()
    {
        yield return new WaitForSeconds(1f);
        
        SphereCollider col = GetComponent<SphereCollider>();

        if (col)
        {
            // After a one-second wait, the trigger sphere gets a random radius between 2.25 and
            // 2.75, so NPCs detect each other at slightly different ranges.
            col.radius = Random.Range(2.25f, 2.75f);

        }
    }

    Vector3 flatVector3(Vector3 old)
    {
        return new Vector3(old.x, 0, old.z);
    }

    void Update()
    {
        // While airborne the fall speeds up by 3 units per second each second; on the ground a
        // small -0.5 keeps pushing down so the controller stays in contact.
        if (!controller.isGrounded)
            gravity -= Time.deltaTime * 3f;
        else
            gravity = -0.5f;

        if (!interacting)
        {
            if (!walking)
            {
                move = Vector3.zero;

                counter -= Time.deltaTime;


                if (counter <= 0)
                {
                    setWalkState(true);
                }
            }
            else
            {

                // Walks along the back of yChild, which rotateToTarget turns toward targetPos.
                move = -yChild.forward;

                rotateToTarget();


                counter -= Time.deltaTime;

                float dist = Vector3.Distance(flatVector3(transform.position), targetPos);

                // A walk ends on arrival within 1.25 units of flat distance, or when the 3–7
                // second walk timer runs out, so an unreachable target still ends the walk.
                if (dist <= 1.25f || counter <= 0)
                {
                    setWalkState(false);
                }

                rayCounter += Time.deltaTime;

                // Obstacle check runs four times a second rather than every frame.
                if (rayCounter > 0.25f)
                {
                    rayCounter = 0;
                    checkRay();
                }
            }
        }
        else
        {
            // In both conversation and work the NPC keeps turning toward targetPos.
            rotateToTarget();

            if (!working)
            {
                move = Vector3.zero;
                gestureDelay -= Time.deltaTime;

                if (gestureDelay <= 0f)
                {
                    doGesture();
                }

                interactTime -= Time.deltaTime;

                // Passing null ends the conversation here and calls forceStop on the partner.
                if (interactTime <= 0)
                {
                    setInteractiveTarget(null, 0f);
                }
            }
            else
            {
                // Work has two phases, keyed by which transform targetPos equals: walk to
                // workWalkPosition, then within 0.25 units switch targetPos to workRotPosition and
                // stand turning toward it, with a 1.5 second pause before the work gesture.
                if (workWalkPosition && targetPos == workWalkPosition.position)
                {
                    move = -yChild.forward;

                    float dist = Vector3.Distance(flatVector3(transform.position), flatVector3(targetPos));

                    if (dist <= 0.25f)
                    {
                        targetPos = workRotPosition.position;
                        gestureDelay = 1.5f;
                    }
                }

                if (workRotPosition && targetPos == workRotPosition.position)
                {
                    move = Vector3.zero;

                    gestureDelay -= Time.deltaTime;

                    if (gestureDelay <= 0f)
                    {
                        // doWorkGesture sets a 20 second delay, no shorter than the 20 second job,
                        // so the work gesture plays once per job.
                        doWorkGesture();
                    }
                }
             
                // The job's 20 seconds count from setToWork, including the walk to the work spot.
                interactTime -= Time.deltaTime;
                
                if (interactTime <= 0)
                {
                    stopWorking();
                }

            }


        }

        // Horizontal movement is scaled by walkSpeed, vertical by gravity alone; e.g. move
        // (0,0,-1), walkSpeed 3, gravity -0.5 and deltaTime 0.02 give a step of (0,-0.01,-0.06).
        // Move is skipped only when that step is zero.
        if ((new Vector3(move.x * walkSpeed, gravity, move.z * walkSpeed) * Time.deltaTime).sqrMagnitude > 0)
            controller.Move(new Vector3(move.x * walkSpeed, gravity, move.z * walkSpeed) * Time.deltaTime);



        if (targetAnimator)
        {
            // Speed comes from the controller's actual velocity, so blocked movement reads as
            // slower.
            targetAnimator.SetFloat("speed", controller.velocity.magnitude);
        }
    }

    /// <summary>
    /// Switching to walk gives a 3–7 second walk timer and a new destination; switching to idle
    /// waits a random idleMin–idleMax seconds, 2–5 by default, before the next walk.
    /// </summary>
    void setWalkState(bool state)
    {
        walking = state;

        if (state)
        {
            counter = Random.Range(3f, 7f);

            setNewDestination();
        }
        else
        {
            idleTime = Random.Range(idleMin, idleMax);
            counter = idleTime;
        }
    }

    void setNewDestination()
    {
        float dist = Vector3.Distance(flatVector3(transform.position), origPos);
       
        walking = true;

        // Within maxStrayDistance of spawn, the target is a random point up to randomDistanceRange
        // away from the current position on each axis; e.g. at (5,0,5) with range 15, x and z each
        // fall between -10 and 20. Farther out, the NPC heads back to spawn with a longer 12
        // second timer.
        if (dist < maxStrayDistance)
        {
            float range = randomDistanceRange;
            targetPos = new Vector3(Random.Range(-range, range) + transform.position.x, 0,
                Random.Range(-range, range) + transform.position.z);
        }
        else
        {
            counter = 12f;
            targetPos = origPos;
        }

    }

    void rotateToTarget()
    {
        Vector3 pos = new Vector3(transform.position.x, 0, transform.position.z);

        // Direction points from the target to the NPC, so LookRotation turns yChild's forward away
        // from the target and its back toward it; e.g. NPC at the origin and target at (10,0,0)
        // give forward (-1,0,0) and walking along +x.
        Vector3 _direction = (pos - targetPos).normalized;

        lookRot = Quaternion.Euler(0, 0, 0);

        // Standing exactly on the target gives a zero direction, and the identity rotation is
        // used.
        if (_direction != Vector3.zero)
        {
            lookRot = Quaternion.LookRotation(_direction);
        }

     
        // Only the yaw is kept, and Slerp by deltaTime*turnSpeed spreads the turn over several
        // frames.
        yChild.localRotation = Quaternion.Slerp(yChild.localRotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.deltaTime * turnSpeed);

    }

    void OnTriggerEnter(Collider other)
    {
        if (canInteract)
        {
            // Pairs only with another free NPC. Both get the same 15–45 second duration, the
            // partner 0.25 s less, so its timer ends first and its ending stops this one through
            // forceStop.
            if (other.tag == "NPC" && other.transform != transform && !interacting)
            {
                float timeToInteract = Random.Range(15f, 45f);

                interactiveNPC other_interact = other.GetComponent<interactiveNPC>();

                if (other_interact && !other_interact.interacting)
                {
   
                    setInteractiveTarget(other.transform, timeToInteract);

                    other_interact.setInteractiveTarget(transform, timeToInteract - .25f);
                }
            }
        }
        // Player contact only turns the head, via enemyAnimator if present, and only when not
        // already interacting.
        if (other.tag == "Player")
        {
            if (!interacting)
            {
                enemyAnimator enemy = GetComponent<enemyAnimator>();

                if (enemy)
                {
                    enemy.setHeadTarget(playerControls.player.transform);
                }
            }
        }
    }

    public void setInteractiveTarget(Transform other, float time)
    {
        // Ending with no current target does nothing, and an NPC cannot target itself.
        if (!interactiveTarget && other == null)
            return;

        if (other)
        {
            if (other == transform)
                return;

            // Reset so the first gesture of each conversation is a wave.
            firstGesture = false;

            interactiveTarget = other;

            if (activateOnInteract)
                activateOnInteract.SetActive(true);

            interacting = true;

            // First gesture comes after 0.5–3 seconds.
            gestureDelay = Random.Range(0.5f, 3f);
            
            interactTime = time;

            // Taken once from the partner's position at the start, so the NPC faces where the
            // partner stood then.
            targetPos = flatVector3(other.position);

            enemyAnimator enemy = GetComponent<enemyAnimator>();

            if (enemy)
            {
                enemy.setHeadTarget(interactiveTarget);
            }
        }
        else
        {
            // The partner is stopped through forceStop, which does not call back, so ending does
            // not loop between the two.
            if (interactiveTarget)
            {
                interactiveNPC other_interact = interactiveTarget.GetComponent<interactiveNPC>();

                if (other_interact)
                    other_interact.forceStop();
            }

            if (activateOnInteract)
                activateOnInteract.SetActive(false);

            interactiveTarget = null;

            interacting = false;

            setWalkState(false);

            StartCoroutine(resetInteract());
        }
    }

    /// <summary>
    /// Same reset as ending a conversation, but without notifying the partner; the partner whose
    /// timer ended first calls it.
    /// </summary>
    public void forceStop()
    {
        interactiveTarget = null;
    
        if (activateOnInteract)
            activateOnInteract.SetActive(false);

        interacting = false;

        setWalkState(false);

        StartCoroutine(resetInteract());
    }

    IEnumerator resetInteract()
    {
        canInteract = false;
        yield return new WaitForSeconds(5f);
        canInteract = true;
    }

    void doGesture()
    {
        // Conversation gestures come one per second.
        gestureDelay = 1f;

        // Needs at least one entry in animatorGestures, since an index is drawn before the wave
        // override.
        string which = animatorGestures[Random.Range(0, animatorGestures.Length)];

        if (!firstGesture)
        {
            which = "wave";
            firstGesture = true;
        }

        StartCoroutine(applyGesture(which));

    }

    void doWorkGesture()
    {
        gestureDelay = 20f;

        StartCoroutine(applyGesture(workAnimType));
    }

    IEnumerator applyGesture(string param)
    {
        if (targetAnimator)
        {
            targetAnimator.SetBool(param, true);

        }

        // A conversation gesture holds for half a second; a work gesture holds until half a second
        // before the job time runs out, e.g. 16.5 seconds with 17 left.
        if (!working)
        {
           yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(interactTime - 0.5f);
        }

        if (targetAnimator)
        {
            targetAnimator.SetBool(param, false);

        }
    }

    /// <summary>
    /// Accepts a job only when not interacting and returns whether it did; the local working
    /// mirrors the field for that result. Job time and animation name are written before the check.
    /// </summary>
    public bool setToWork(string workType, Transform walkPos, Transform rotPos, npcWorkObject w)
    {
        interactTime = 20f;

        workAnimType = workType;

        bool working = false;
        
        if (!interacting)
        {
            working = true;
            this.working = true;
            interacting = true;
            workWalkPosition = walkPos;
            workRotPosition = rotPos;
            targetPos = walkPos.position;

            curWorkObj = w;
        }

        return working;

    }

    /// <summary>
    /// Ends the job like forceStop and calls setWorkingState(false) on the work object. It then
    /// sets off at once for 3–7 seconds toward a point 4 units ahead in its walking direction,
    /// replacing the idle wait setWalkState just set.
    /// </summary>
    void stopWorking()
    {
        interactiveTarget = null;

        if (activateOnInteract)
            activateOnInteract.SetActive(false);

        interacting = false;

        setWalkState(false);

        StartCoroutine(resetInteract());

        working = false;
        workWalkPosition = null;
        workRotPosition = null;

        // curWorkObj was set by setToWork together with working, which is what leads Update here.
        curWorkObj.setWorkingState(false);

        curWorkObj = null;

        counter = Random.Range(3f, 7f);
        walking = true;
        targetPos = flatVector3(transform.position - yChild.forward * 4f);

    }

    /// <summary>
    /// Casts from the NPC along its walking direction; a hit closer than 2 units turns the walk
    /// toward a point 4 units behind, with 5 seconds to get there.
    /// </summary>
    void checkRay()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, -yChild.transform.forward, out hit))
        {
            if (hit.distance < 2)
            {
                targetPos = flatVector3(transform.position + yChild.transform.forward * 4);
                counter = 5f;
            }
        }
    }
}
