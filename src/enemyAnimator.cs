/*
 * Turns an enemy's horizontal speed into animator idle, walk and run flags, turns a head bone
 * toward a target, and plays attack, hurt, death and see sounds. Start picks the speed source: a
 * basicGroundEnemy on this object, or else a CharacterController found under the root. Each Update
 * before death reads that speed, using the degrees turned since last frame when the speed is zero,
 * and switches state only when the speed enters a new range. Each state change re-sends all three
 * flags and queues resetSpeed, which sets animator speed back to 1 unless in water.
 */
using UnityEngine;
using System.Collections;

public class enemyAnimator : MonoBehaviour
{
    /// <summary>
    /// A speed inside both ranges ends the frame running, because the run check comes after the
    /// walk check.
    /// </summary>
    public floatRange walkSpeedRange; //min / max for ranges
    public floatRange runSpeedRange; //min / max for ranges
    public Animator animator; //animator for movement animations
    public Transform headHinge; //head that rotates (Bone from required skeleton)

    public AudioClip attackSound;
    public AudioClip hurtSound;
    public AudioClip deathSound;
    public AudioClip seeSound;
    public bool invertHeadLook; //flip the head forwards
    public bool autoUsePlayerForHead; //will set the target to the player without manual input
    public bool limitAttackSound = true;
    public bool interactiveNPC; //used for friendly NPC that prompts a dialog
    
    private bool walking; 
    private bool running;
    bool isDead;
    private bool inWater;

    /// <summary>
    /// Looked up only when no basicGroundEnemy is present: the first CharacterController found
    /// anywhere under the root object.
    /// </summary>
    CharacterController m_controller; //used to measure velocity out of basic ground enemy is missing
    basicGroundEnemy m_basicGroundEnemyAI;
     /// <summary>
     /// Inside this distance the head turns toward the target; beyond it the head eases back to
     /// rest, and beyond 50 the target is dropped.
     /// </summary>
     public float headTurnDistance = 30.0f; //if target distance is greater than this, reset head to default

    Transform headTarget; //position to aim head towards (Ignored if not set)
    /// <summary>
    /// Horizontal speed this frame, or degrees turned since the last frame when that speed is
    /// exactly zero.
    /// </summary>
    float vel; //stores velocity to measure to animate
    bool idle = true;
    bool canAttackSound = true;

    /// <summary>
    /// Rotation from the previous Update, compared with the current one to detect turning in place.
    /// </summary>
    Quaternion lastRot;
    public Vector3 velocity;
    /// <summary>
    /// Lets the see sound play only once per instance.
    /// </summary>
    bool usedSeeSound;
    

	void Start()
    {
        m_basicGroundEnemyAI = GetComponent<basicGroundEnemy>();
        if (m_basicGroundEnemyAI == null)
        {
            
            m_controller = transform.root.GetComponentInChildren<CharacterController>();
            if (m_controller == null)
            {
                Debug.LogError("Enemy animator on (" + name + ") neds either a charactercontroller or a basicgroundenemy component to update its velocity. this instance has neither");
            }
        }

        if (animator)
        {
            animator.logWarnings = false;
        }

        lastRot = transform.rotation;
	}


	void Update()
    {
        if (!isDead)
        {

            // Only fills an empty target, so a target set through setHeadTarget stays until it is
            // cleared.
            if (autoUsePlayerForHead && !headTarget && playerControls.player)
            {
                setHeadTarget(playerControls.player.transform);
            }

            if (m_basicGroundEnemyAI != null)
            {
                // Y is dropped so falling or jumping doesn't count toward walk or run speed.
                vel = new Vector3(m_basicGroundEnemyAI.m_velocity.x, 0, m_basicGroundEnemyAI.m_velocity.z).magnitude;
            }
            else if (m_controller != null)
            {
                vel = new Vector3(m_controller.velocity.x, 0, m_controller.velocity.z).magnitude;
            }
            else
            {
                Debug.LogError("enemyAnimator requires either a basicgroundenemy script or a charcter controller to determine its velocity. This doesn't have either");
                vel = 0;
            }

            // Example: no movement but a 3 degree turn since last frame gives vel 3, which is then
            // compared with the same walk and run ranges.
            if (vel == 0)
            {
                float angle = Quaternion.Angle(lastRot, transform.rotation);
                vel = angle;
            }
            

            lastRot = transform.rotation;

            // In water the swim state from setWaterState holds and the land states are left alone.
            if (!inWater)
            {
                // The !idle, !walking and !running guards make each setter run once on entering
                // its state, not every frame. A speed exactly on a boundary matches neither side:
                // with a walk min of 1, vel 1 is neither idle nor walking.
                if (!idle && vel < walkSpeedRange.min)
                {
                    setToIdle();
                }

                if (!walking && vel > walkSpeedRange.min && vel < walkSpeedRange.max)
                {
                    setToWalking();
                }

                if (!running && vel > runSpeedRange.min && vel < runSpeedRange.max)
                {
                    setToRunning();
                }
            }
            if (headTarget)
            {
                if (headHinge)
                {
                    

                    float distance = Vector3.Distance(headTarget.position, transform.position);
                    if (distance < headTurnDistance)
                    {
                        // Plays the see sound the first time the player comes within range of an
                        // interactive NPC.
                        if (headTarget == playerControls.player.transform && interactiveNPC && usedSeeSound == false)
                        {
                            usedSeeSound = true;
                            doSeeSound();
                        }

                        Vector3 direction;
                        if (!invertHeadLook)
                        {
                            // By default the direction points from the target toward this object;
                            // invertHeadLook reverses it to point at the target.
                            direction = (transform.position - headTarget.position).normalized;
                        }
                        else
                        {
                            direction = (headTarget.position - transform.position).normalized;
                        }

                        Quaternion rot = new Quaternion();
                        // LookRotation is skipped when the two positions coincide, since a zero
                        // direction has no rotation.
                        if (direction != Vector3.zero)
                        {
                            rot = Quaternion.LookRotation(direction);
                        }
                        // Slerping by 2.5 times deltaTime covers a fraction of the remaining angle
                        // each frame, so the head eases in rather than snapping.
                        headHinge.rotation = Quaternion.Slerp(headHinge.rotation, rot, Time.deltaTime * 2.5f);
                    }
                    else
                    {
                        headHinge.localRotation = Quaternion.Lerp(headHinge.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 1.5f);
                    }

                    //---- //clamp rotation to stop neck twisting too far

                    float xa = headHinge.localRotation.eulerAngles.x;
                    float ya = headHinge.localRotation.eulerAngles.y;

                    // Euler angles come back in the 0 to 360 range, so values under 180 are capped
                    // at 60 and values from 180 up are kept at 300 or above, which is -60. For
                    // example, 75 becomes 60 and 250 becomes 300. The z angle in the result comes
                    // from this object's own local rotation, not from the head.
                    if (xa < 180)
                    {
                        xa = Mathf.Clamp(xa, -0.01f, 60);
                    }
                    else
                    {
                        xa = Mathf.Clamp(xa, 300, 360.01f);
                    }

                    if (ya < 180)
                    {
                        ya = Mathf.Clamp(ya, -0.01f, 60);
                    }
                    else
                    {
                        ya = Mathf.Clamp(ya, 300, 360.01f);
                    }
                    //set clamped rotation
                    headHinge.localRotation = Quaternion.Euler(xa, ya, transform.localRotation.eulerAngles.z);

                    //reset
                    if (distance > 50.0f)
                    {
                        // Once the target is cleared, the head eases back in the else branch, or
                        // autoUsePlayerForHead picks the player again on the next Update.
                        headTarget = null;
                    }
                }
            }
            else
            {
                if (headHinge)
                {
                    
                   // With no target, the head eases back to zero local rotation at 1.5 times
                   // deltaTime.
                   headHinge.localRotation = Quaternion.Lerp(headHinge.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 1.5f);
                }
            }
        }
    }

    void setToIdle()
    {
        idle = true; walking = false; running = false;
        StartCoroutine(resetSpeed());
        applyToAnimator();
    }

    void setToWalking()
    {
        idle = false; walking = true; running = false;
        StartCoroutine(resetSpeed());
        applyToAnimator();
    }

    void setToRunning()
    {
        idle = false; walking = false; running = true;
        StartCoroutine(resetSpeed());
        applyToAnimator();
    }

    void setToSwimming()
    {
        // Swimming reuses the running flag but slows playback to 0.4; resetSpeed leaves that speed
        // alone while inWater is true.
        idle = false; walking = false; running = true;
        animator.speed = 0.4f;
        applyToAnimator();
    }

    //Warning messages happen if this animator is already switching to another setting within this timeframe.
    //To prevent spam with the warning, it's basically ignored during the transition period then reset back to normal speed
    IEnumerator resetSpeed()
    {
        // Several of these can be pending at once. Each checks inWater only when its 0.1 seconds
        // run out.
        yield return new WaitForSeconds(0.1f);
        if(!inWater)
        {
            animator.speed = 1.0f;
        }
    }
	
	void doDeathAnimation()
    {
        idle = false; walking = false; running = false;
        // Only the dead bool is sent to the animator. The idle, walk and run fields are cleared
        // without applyToAnimator, so those animator bools keep their last values.
        animator.SetBool("dead", true);
    }


    public void setWaterState(bool state)
    {
        inWater = state;
        if (state == true)
        {
            setToSwimming();
        }
        if (inWater == false)
        {
            // Leaving water restores speed after 0.1 seconds. The running flag set while swimming
            // stays until Update's speed checks choose idle or walking.
            StartCoroutine(resetSpeed());
        }
    }

    void applyToAnimator()
    {
        animator.SetBool("isIdle", idle);
        animator.SetBool("isWalking", walking);
        animator.SetBool("isRunning", running);
    }

    public void doAttackAnimation()
    {
        // With limitAttackSound, the sound is blocked for 2.5 seconds after it plays, while the
        // attack animation still runs on every call.
        if (canAttackSound)
        {
            doSound(attackSound);
            if (limitAttackSound)
            {
                StartCoroutine(resetAttackSound());
            }
        }
        StartCoroutine(doAttack());
    }

    IEnumerator resetAttackSound()
    {
        canAttackSound = false;
        yield return new WaitForSeconds(2.5f);
        canAttackSound = true;
    }

    IEnumerator doAttack()
    {
        // isAttacking stays true for 0.5 seconds; when calls overlap, each clears it 0.5 seconds
        // after it started.
        animator.SetBool("isAttacking", true);
        yield return new WaitForSeconds(0.5f);
        animator.SetBool("isAttacking", false);
    }

    public void setHeadTarget(Transform other)
    {
        bool isSet = false;
        if (headTarget)
        {
            if (headTarget.tag != "Player")
            {
                isSet = true;
            }
        }
        else { isSet = true; }
        headTarget = other;
        if(transform.name == "nativeAlienManNPC")
        {
            Debug.Log("SHOULD HAVE SET HEAD TARGET: " + other.name + " HEAD TARGET: " + headTarget.name);
        }
    }

    public void enemyDied()
    {
        isDead = true;
        doSound(deathSound);
        doDeathAnimation();
    }

    public void enemyHurt()
    {
        if (isDead == false)
        {
            doSound(hurtSound);
            // Adds a 30 degree tilt on x as a flinch. Update's easing and the 60 degree clamp then
            // bring it back over the following frames.
            headHinge.localRotation = Quaternion.Euler(headHinge.localEulerAngles + new Vector3(30, 0, 0));
        }
    }

    void doSound(AudioClip sound)
    {
        // The AudioSource is looked up on this object at every call, so this object must carry
        // one.
        AudioSource src = GetComponent<AudioSource>();
        src.PlayOneShot(sound);
    }

    public void doSeeSound()
    {
        // The see sound goes through the shared sfxManager rather than this object's AudioSource.
        sfxManager.sfx.PlaySingleSound(seeSound);
    }

    /// <summary>
    /// Serializable so each enemy's min and max can be set in the Inspector.
    /// </summary>
    [System.Serializable]
    public class floatRange
    {
        public float min;
        public float max;
    }

}
