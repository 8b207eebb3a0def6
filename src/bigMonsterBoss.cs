/*
 * Runs a boss fight as a loop of phases driven by flags that Update reads each frame. startBoss
 * plays a short intro, then jumpFlip launches the boss, spins it half a turn and starts the shell
 * phase, in which the boss turns to face the player until a timer or a stun ends it. Either way
 * the boss then sucks for four seconds, turning toward the player and swiping when close, and
 * stopSucking calls jumpFlip again. Damage arrives through specialHit, explosionHit and headHit,
 * updates the boss bar and ends in doDeath, after which Update does nothing and deathAnimation
 * finishes the fight.
 */
using UnityEngine;
using System.Collections;

public class bigMonsterBoss : MonoBehaviour
{

    public float health = 20f;
    public float jumpSpeed = 8f;
    public float gravityMultiplier = 16f;

    public float turnSpeed;

    /// <summary>
    /// Cleared for 0.05 seconds after each accepted hit, so any further hit in that window is
    /// dropped.
    /// </summary>
    bool canHurt = true;

    public GameObject bossBarPrefab;

    public AudioClip hurtSound;
    public AudioClip dieSound;
    public AudioClip swipeSound;
    public AudioClip dissolveSound;
    public AudioClip shootSound;

    public Animator targetAnimator;

    public Transform[] spikePoints;
    public GameObject iceSpike;
    public GameObject stunParticle;

    public GameObject doorTrigger;
    public int shotInt;

    public ParticleSystem windParticle;
    public ParticleSystem junkParticle;
    public AudioSource windSound;

    public GameObject velocityTrigger;

    public float spikeSpeed = 30f;

    CharacterController controller;

    GameObject target;
    GameObject bossBar;

    Quaternion lookRot;

    bool died = false;

    /// <summary>
    /// Vertical velocity: jumpFlip sets it to jumpSpeed and Update lowers it by gravityMultiplier
    /// per second, so with the defaults of 8 and 16 the rise ends after 0.5 seconds.
    /// </summary>
    float gravity;

    bool shellAttack = false;

    /// <summary>
    /// ignoreStun clears this; the next doStun then skips the stun and sets it back, so one ignore
    /// cancels exactly one stun.
    /// </summary>
    bool canStun = true;

    bool stunned = false;

    bool sucking = false;
    float suckCounter = 0f;

    bool swiping = false;

    bool swipingOut;
    bool swipingIn;

    float swipeCounter;

    /// <summary>
    /// Set once in Start and used as the resting end of every swipe lerp.
    /// </summary>
    Vector3 origPos;
    Vector3 swipePos;

    bool followTarget;

    float spikeCounter = 0f;
    bool didShot = false;

    float shellCounter;

    internal bool canUseSpikes;

    // Use this for initialization
    void Start()
    {
        origPos = transform.position;

        controller = GetComponent<CharacterController>();

    }

    /// <summary>
    /// Called from outside to begin the fight; the intro coroutine leads into the first jumpFlip.
    /// </summary>
    public void startBoss()
    {
        canUseSpikes = true;

        if (!target)
        {
            target = playerControls.player;
        }

        musicManager.manager.setBossMusicState(true);

        StartCoroutine(introBoss());
    }

    void Update()
    {
        if (!target)
        {
            target = playerControls.player;
        }

        if (!died)
        {
            if (shellAttack)
            {
                shellRotate();
                shellCounter += Time.deltaTime;

                // The shell phase lasts 20 seconds, less when hits land because specialHit adds 5
                // each time; stopShellAttack clears shellAttack at once, so it starts only once
                // per phase.
                if (shellCounter > 20f)
                {
                    StartCoroutine(stopShellAttack());
                }
            }

            if (followTarget)
            {
                rotateToTarget();
            }

            if (swipingOut)
            {
                // At 2.5 per second, each half of the swipe takes 0.4 seconds.
                swipeCounter += Time.deltaTime * 2.5f;
                transform.position = Vector3.Lerp(origPos, swipePos, swipeCounter);

                if (swipeCounter >= 1f)
                {
                    swipingOut = false;
                    swipingIn = true;
                    swipeCounter = 0f;
                }
            }
            if (swipingIn)
            {
                swipeCounter += Time.deltaTime * 2.5f;
                transform.position = Vector3.Lerp(swipePos, origPos, swipeCounter);
                if (swipeCounter >= 1f)
                {
                    swipingIn = false;
                }
            }


            if (sucking)
            {
                if (!swiping)
                {
                    followTarget = true;
                }
                else
                {
                    followTarget = false;
                }

                suckCounter += Time.deltaTime;

                // Once 4 seconds pass, stopSucking ends the phase and starts the next jump.
                if (suckCounter > 4f)
                {
                    stopSucking();
                }

                float dist = Vector3.Distance(transform.position, target.transform.position);

                // Within 12 units during the first 3 seconds, a swipe is requested every frame;
                // doSwipe's own check lets only one run, and swiping stays set for 1.9 seconds.
                if (dist < 12f)
                {
                    if (suckCounter < 3f)
                    {
                        StartCoroutine(doSwipe());
                    }
                }
            }

            gravity -= Time.deltaTime * gravityMultiplier;
            controller.Move(new Vector3(0f, gravity, 0f) * Time.deltaTime);
        }

    }


    /// <summary>
    /// Pulses the attack animation for 0.3 seconds, then starts the jump cycle 1 second later.
    /// </summary>
    IEnumerator introBoss()
    {
        Debug.Log("INTRO BOSS ENUM CALLED");

        yield return new WaitForSeconds(0.25f);

        targetAnimator.SetBool("isAttacking", true);

        Debug.Log("Should do attack animation!");

        yield return new WaitForSeconds(0.3f);

        targetAnimator.SetBool("isAttacking", false);

        yield return new WaitForSeconds(1f);

        StartCoroutine(jumpFlip());
    }


    IEnumerator doSwipe()
    {
        // Checked on entry so the repeated calls from Update return at once while a swipe runs or
        // after sucking ends.
        if (sucking && !swiping)
        {
            swipeCounter = 0f;

            swiping = true;
            followTarget = false;

            targetAnimator.SetBool("isAttacking", true);

            yield return new WaitForSeconds(0.3f);

            GetComponent<AudioSource>().PlayOneShot(swipeSound);
            // Four units behind the boss; rotateToTarget points the forward axis away from the
            // target, so backward leads toward the player.
            swipePos = transform.position + (-transform.forward * 4f);
            swipingOut = true;

            yield return new WaitForSeconds(0.1f);

            targetAnimator.SetBool("isAttacking", false);

            yield return new WaitForSeconds(1.5f);
            swiping = false;
        }
    }




    /// <summary>
    /// After 2 seconds, pulses the jump animation, launches the boss through gravity and turns it
    /// 180 degrees about Y over 0.5 seconds, since t rises by 2 per second; only then does the
    /// shell phase start with its counters reset.
    /// </summary>
    IEnumerator jumpFlip()
    {

        yield return new WaitForSeconds(2f);

        if (!target)
        {
            target = playerControls.player;
        }

        float origY = transform.eulerAngles.y;

        StartCoroutine(jumpShake());

        targetAnimator.SetBool("jumping", true);

        yield return new WaitForSeconds(0.25f);

        targetAnimator.SetBool("jumping", false);

        gravity = jumpSpeed;

        float t = 0f;
        // Both ends are built from the yaw read before the jump, so the turn is exactly half a
        // circle from that heading.
        Quaternion start = Quaternion.Euler(transform.eulerAngles.x, origY, transform.eulerAngles.z);
        Quaternion end = Quaternion.Euler(transform.eulerAngles.x, origY + 180f, transform.eulerAngles.z);

        while (t < 1f)
        {
            t += Time.deltaTime * 2f;
            transform.rotation = Quaternion.Lerp(start, end, t);
            yield return new WaitForEndOfFrame();
        }

        shellCounter = 0f;

        shellAttack = true;

        spikeCounter = 0f;

    }


    /// <summary>
    /// Ends the shell phase on timeout: one second later it pulses the stunned animation, hides the
    /// stun particle and starts sucking.
    /// </summary>
    IEnumerator stopShellAttack()
    {
        shellAttack = false;
        shellCounter = 0f;

        yield return new WaitForSeconds(1f);

        stunned = false;
        targetAnimator.SetBool("stunned", true);

        yield return new WaitForSeconds(0.01f);

        targetAnimator.SetBool("stunned", false);

        stunParticle.SetActive(false);

        startSucking();

    }


    IEnumerator jumpShake()
    {
        yield return new WaitForSeconds(0.75f);

        cameraManager.Instance.doCameraShake(0.25f);

    }

    /// <summary>
    /// Spawns one spike at each spike point, pushed along that point's negative up axis with force
    /// spikeSpeed.
    /// </summary>
    public void shootSpikes()
    {
        Debug.Log("shoot sound went off");
        GetComponent<AudioSource>().PlayOneShot(shootSound);

        for (int i = 0; i < spikePoints.Length; i++)
        {
            GameObject curSpike = Instantiate(iceSpike, spikePoints[i].position, spikePoints[i].rotation) as GameObject;

            curSpike.GetComponent<Rigidbody>().AddForce(-spikePoints[i].up * spikeSpeed);
        }
    }

    /// <summary>
    /// Reached through explosionHit during the shell phase; ends the shell early and recovers after
    /// 4 seconds.
    /// </summary>
    void doStun()
    {
        if (canStun)
        {
            stunned = true;
            shellAttack = false;

            targetAnimator.SetBool("stunned", true);
            stunParticle.SetActive(true);

            StartCoroutine(recoverStun());
        }
        else
        {
            canStun = true;
        }
    }

    IEnumerator recoverStun()
    {

        yield return new WaitForSeconds(4f);

        stunned = false;
        targetAnimator.SetBool("stunned", false);
        stunParticle.SetActive(false);

        startSucking();

    }

    /// <summary>
    /// Resets the 4-second suck timer and turns on the wind effects, the sound and the velocity
    /// trigger's scaled state; stopSucking undoes each of these.
    /// </summary>
    void startSucking()
    {
        suckCounter = 0f;
        sucking = true;
        windParticle.Play();
        junkParticle.Play();
        windSound.Play();
        velocityTrigger.GetComponent<velocityTrigger>().setScaleState(true);
    }
    void stopSucking()
    {
        sucking = false;
        windParticle.Stop();
        junkParticle.Stop();
        windSound.Stop();
        velocityTrigger.GetComponent<velocityTrigger>().setScaleState(false);
        followTarget = false;

        StartCoroutine(jumpFlip());
    }

    /// <summary>
    /// Positions are flattened to y = 0 so only yaw changes. The vector from target to boss is used
    /// as forward, so the back faces the player; if both are at the same point, the last lookRot is
    /// kept, because a zero vector gives no direction.
    /// </summary>
    void rotateToTarget()
    {
        Vector3 source = new Vector3(transform.position.x, 0f, transform.position.z);
        Vector3 dest = new Vector3(target.transform.position.x, 0f, target.transform.position.z);

        var lookPos = (source - dest).normalized;

        if (lookPos != Vector3.zero)
        {
            lookRot = Quaternion.LookRotation(lookPos);
        }

        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(lookRot.eulerAngles), Time.deltaTime * turnSpeed);
    }


    /// <summary>
    /// Same flattening as rotateToTarget but with the direction reversed, so the front faces the
    /// player, and with a fixed slow rate of 0.6.
    /// </summary>
    void shellRotate()
    {
        Vector3 source = new Vector3(transform.position.x, 0f, transform.position.z);
        Vector3 dest = new Vector3(target.transform.position.x, 0f, target.transform.position.z);

        var lookPos = (source - dest).normalized;

        if (lookPos != Vector3.zero)
        {
            lookRot = Quaternion.LookRotation(-lookPos);
        }

        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(lookRot.eulerAngles), Time.deltaTime * 0.6f);
    }

    /// <summary>
    /// Common damage path, skipped after death or within 0.05 seconds of the last hit. Health is
    /// clamped at 0 and sent to the boss bar; reaching 0 calls doDeath.
    /// </summary>
    public void specialHit(float amount)
    {
        if (!died)
        {
            if (canHurt)
            {

                // Each hit brings the 20-second shell timeout 5 seconds closer.
                shellCounter += 5f;

                canHurt = false;

                health -= amount;

                health = Mathf.Clamp(health, 0f, Mathf.Infinity);

                GetComponent<AudioSource>().PlayOneShot(hurtSound);

                if (bossBar)
                {
                    bossBar.BroadcastMessage("updateHealth", health, SendMessageOptions.DontRequireReceiver);
                }

                BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

                if (health <= 0f)
                {
                    doDeath();
                }

                StartCoroutine(resetCanHurt());
            }
        }
    }


    IEnumerator resetCanHurt()
    {
        yield return new WaitForSeconds(0.05f);

        canHurt = true;
    }

    public void ignoreStun()
    {
        canStun = false;
    }
    /// <summary>
    /// Full damage while stunned, half otherwise (for example, 6 becomes 3); a blast during the
    /// shell phase also tries to stun.
    /// </summary>
    public void explosionHit(float amount)
    {
        if (stunned)
        {
            specialHit(amount);
        }
        else
        {
            specialHit(amount / 2f);
        }

        if (shellAttack)
        {
            doStun();
        }
    }


    public void headHit(float amount)
    {
        specialHit(amount);
    }

    /// <summary>
    /// Spawns the health bar and passes it the starting health and display name; specialHit updates
    /// it later.
    /// </summary>
    public void createBossBar()
    {
        GameObject curBar = Instantiate(bossBarPrefab, Vector3.zero, Quaternion.Euler(0f, 0f, 0f)) as GameObject;

        bossBar = curBar;

        bossBar.BroadcastMessage("getTotalHealth", health, SendMessageOptions.DontRequireReceiver);
        bossBar.BroadcastMessage("getBossName", "Junk Beast", SendMessageOptions.DontRequireReceiver);
    }


    void doDeath()
    {

        GetComponent<AudioSource>().PlayOneShot(dieSound);

        musicManager.manager.setBossMusicState(false);

        died = true;

        StartCoroutine(deathAnimation());

        targetAnimator.SetBool("dead", true);

    }

    /// <summary>
    /// Sends six hurt broadcasts 0.2 seconds apart, then removes the bar, plays the dissolve and,
    /// after 3 more seconds, fires the door trigger and destroys the boss.
    /// </summary>
    IEnumerator deathAnimation()
    {
        yield return new WaitForSeconds(0.2f);
        BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(0.2f);
        BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(0.2f);
        BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(0.2f);
        BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(0.2f);
        BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(0.2f);
        BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

        Destroy(bossBar);

        BroadcastMessage("enemyDied", SendMessageOptions.DontRequireReceiver);
        GetComponent<AudioSource>().PlayOneShot(dissolveSound);
        yield return new WaitForSeconds(3f);

        doorTrigger.BroadcastMessage("callEvent", SendMessageOptions.DontRequireReceiver);

        Destroy(this.gameObject);
    }
}
