/*
 * Runs a multi-legged boss fight in which the only parts that take damage are the legs listed in
 * squidLegs. Update waits until the player comes within 22 units. startBoss then closes the doors,
 * spawns a health bar and sets fighting 6.25 seconds later. While fighting, a timer starts a
 * random swipe or area attack every attackSpeed seconds, and the body keeps turning and matching
 * the player's height. Hits arrive through legHit, which lowers one leg's health and refreshes the
 * bar from the sum of all legs. It also speeds the boss up once every swipe leg is dead and calls
 * doDeath when the sum reaches zero.
 */
using UnityEngine;
using System;
using System.Collections;

public class squidBoss : MonoBehaviour
{
    /// <summary>
    /// True from the end of delayFight until doDeath; it gates attack timing, the hint timer and
    /// the live branch of Update.
    /// </summary>
    private bool fighting;
    /// <summary>
    /// Set by doDeath; it stops the proximity check from restarting the fight and makes delayFight
    /// leave fighting false.
    /// </summary>
    private bool died;
    /// <summary>
    /// Each entry's index is the legNumber that hits pass to legHit, and the array's length also
    /// sizes aoeAngles.
    /// </summary>
    public squidLeg[] squidLegs;
    public Animator animator;
    private AudioSource audioSrc;
    private CharacterController controller;
    /// <summary>
    /// Added to the player's y to get the height the body eases toward in applyHeight.
    /// </summary>
    public float heightOffset;
    private Transform target;
    public GameObject bossBarPrefab;
    private GameObject bossBar;
    /// <summary>
    /// True while an attack coroutine runs, which pauses the attack timer and the turn toward the
    /// player.
    /// </summary>
    private bool attacking;
    /// <summary>
    /// Cleared by each accepted hit and restored by resetHurt 0.075 seconds later, so further hits
    /// inside that window are dropped.
    /// </summary>
    private bool canHurt = true;
    /// <summary>
    /// Seconds of idle time between attacks; checkSwipeLegs lowers it from 4 to 1 once no swipe leg
    /// is alive.
    /// </summary>
    private float attackSpeed = 4.0f;
    private float attackCounter;
    /// <summary>
    /// One yaw per leg, built in Start; doAoeAttack turns the body to a random one of them.
    /// </summary>
    private float[] aoeAngles;
    private float targetAngle;
    private Quaternion lookRot;
    /// <summary>
    /// Lerp factor per second used by rotateToTargetAngle; raised from 2 to 6 together with the
    /// faster attack speed.
    /// </summary>
    private float turnSpeed = 2.0f;
    private bool swipeAttack;
    private bool swipeLegsDead;
    public GameObject postCutscene;
    public GameObject hintDialogue;
    private bool firstAttack;
    private bool started;
    [Header( "Sounds" )]
    public AudioClip aoeAttackSound;
    public AudioClip swipeSound;
    public AudioClip hurtSound;
    public AudioClip legDeathSound;
    [Header( "Level Setup" )]
    public Animator[] doors;
    /// <summary>
    /// Set by the first accepted hit, or by showing the hint, so the hint appears at most once and
    /// never after the player has hurt a leg.
    /// </summary>
    private bool damaged;
    /// <summary>
    /// Seconds spent fighting, compared with 18 to decide when to show hintDialogue.
    /// </summary>
    private float hintCounter;

    /// <summary>
    /// Per-leg data edited in the Inspector; health starts at 10 and legHit keeps it between 0 and
    /// 1000.
    /// </summary>
    [System.Serializable]
    public class squidLeg
    {
        public GameObject legParent;
        public GameObject aoeCone;
        /// <summary>
        /// Marks legs whose survival keeps the swipe attack available.
        /// </summary>
        public bool swipeLeg;
        internal float health = 10.0f;
    }

    // Use this for initialization
    void Start()
    {
        controller = GetComponent<CharacterController>();

        aoeAngles = new float[squidLegs.Length];
        for ( int i=0; i<aoeAngles.Length; i++ )
        {
            // Spaces the yaws 90 degrees apart starting at 45, so four legs give 45, 135, 225 and
            // 315.
            aoeAngles[i] = (i * 90f) + 45f;
        }

        audioSrc = GetComponent<AudioSource>();
    }

    void doSound( AudioClip s )
    {
        // Null clips are skipped, so an unassigned Inspector sound stays silent.
        if ( s == null )
        {
            return;
        }

        // Fetches the AudioSource again if it has not been found yet, for calls that arrive before
        // Start.
        if ( !audioSrc )
        {
            audioSrc = GetComponent<AudioSource>();
        }
        audioSrc.PlayOneShot( s );
    }

    // Update is called once per frame
    void Update()
    {
        if ( this == null )
        {
            return;
        }

        // An exception in a frame is logged as a warning, and the boss keeps updating in later
        // frames.
        try
        {
            if ( fighting )
            {
                // The attack timer and the aim at the player run only between attacks, so an area
                // attack keeps its chosen diagonal yaw until it finishes.
                if ( !attacking )
                {
                    angleTowardsPlayer();

                    attackCounter += Time.deltaTime;
                    if ( !firstAttack )
                    {
                        // With attackSpeed at 4, an attack starts after about 4 seconds of idle
                        // time; the counter is reset to 0 first and does not grow during the
                        // attack.
                        if ( attackCounter > attackSpeed )
                        {
                            attackCounter = 0;
                            doAttack();
                        }
                    }
                    else
                    {
                        if ( attackCounter > 2 )
                        {
                            firstAttack = true;
                            attackCounter = 0;
                            doAttack();
                        }
                    }
                }

                // Height and rotation keep easing every frame, even during attacks, toward the
                // current targetAngle.
                applyHeight();
                rotateToTargetAngle();

                hintCounter += Time.deltaTime;
                if ( hintCounter > 18f && !damaged )
                {
                    damaged = true;
                    hintDialogue.SetActive( true );
                }
            }
            else
            {
                if ( !died )
                {
                    // Until a target is known, the player's transform is taken from
                    // playerControls; after that, coming within 22 units starts the fight, and
                    // startBoss lets it start only once.
                    if ( target )
                    {
                        float distance = Vector3.Distance( transform.position, target.position );
                        if ( distance < 22f )
                        {
                            startBoss();
                        }
                    }
                    else
                    {
                        target = playerControls.player.transform;
                    }
                }
                else
                {
                    // After death the body keeps facing the player and easing to height, with
                    // applyHeight using its slower rate.
                    angleTowardsPlayer();
                    rotateToTargetAngle();
                    applyHeight();
                }
            }

        }
        catch ( Exception excep )
        {
            Debug.LogWarning( "Exception in squidBoss update [" + excep + "]." );
        }
    }

    void applyHeight()
    {
        // Without a target, this frame only fetches one; movement begins on the next frame.
        if ( !target )
        {
            target = playerControls.player.transform;
        }
        else
        {
            // Only y moves, since x and z are kept. Each frame, Lerp covers deltaTime times 2 of
            // the gap (about 3% at 60 fps), and only deltaTime times 0.6 after death.
            Vector3 bossPos = transform.position;
            if ( !died )
            {
                transform.position = Vector3.Lerp( transform.position, new Vector3( bossPos.x, target.position.y + heightOffset, bossPos.z ), Time.deltaTime * 2f );
            }
            else
            {
                transform.position = Vector3.Lerp( transform.position, new Vector3( bossPos.x, target.position.y + heightOffset, bossPos.z ), Time.deltaTime * .6f );
            }
        }
    }

    void angleTowardsPlayer()
    {
        if ( !target )
        {
            target = playerControls.player.transform;
        }
        else
        {
            // The boss position is flattened to y 0 but the player's is not, so lookDir can tilt;
            // only the yaw of the result is kept.
            Vector3 fromPos = new Vector3( transform.position.x, 0, transform.position.z );
            // The vector runs from the player to the boss, so the resulting yaw faces away from
            // the player.
            Vector3 lookDir = ( fromPos - target.position ).normalized;
            lookRot = Quaternion.Euler( 0, 0, 0 );
            // A zero direction keeps the identity rotation, which gives a yaw of 0.
            if ( lookDir != Vector3.zero )
            {
                lookRot = Quaternion.LookRotation( lookDir );
            }
            targetAngle = lookRot.eulerAngles.y;
        }
    }

    void rotateToTargetAngle()
    {
        // Eases around y only; any x or z tilt is pulled back toward 0.
        transform.rotation = Quaternion.Lerp( transform.rotation, Quaternion.Euler( 0, targetAngle, 0 ), Time.deltaTime * turnSpeed );
    }

    public void startBoss()
    {
        // Update calls this every frame while the player is in range during the 6.25-second intro,
        // so the started flag keeps it one-shot.
        if ( started )
        {
            return;
        }

        // false closes each door through its Animator's Active bool; doDeath reopens them.
        setDoorState( false );
        musicManager.manager.setBossMusicState( true );
        doSound( legDeathSound );
        started = true;
        // resetStart lowers bossStart after half a second, so the animator sees a short pulse.
        animator.SetBool( "bossStart", true );
        StartCoroutine( resetStart() );
        cameraManager.Instance.doCameraShake( 4.5f );
        createBossBar();
        // The fight is armed 6.25 seconds later, so the intro plays out before any attack timer
        // runs.
        StartCoroutine( delayFight() );
    }

    IEnumerator delayFight()
    {
        yield return new WaitForSeconds( 6.25f );
        // If the boss died during the intro, fighting stays off.
        if ( !died )
        {
            fighting = true;
        }
        else
        {
            fighting = false;
        }

    }

    IEnumerator resetStart()
    {
        yield return new WaitForSeconds( .5f );
        animator.SetBool( "bossStart", false );
    }

    public void createBossBar()
    {
        canHurt = true;

        GameObject newBossBar = Instantiate( bossBarPrefab, Vector3.zero, Quaternion.Euler( 0, 0, 0 ) );
        bossBar = newBossBar;
        // The bar is told the starting total of all legs; for example, four legs at 10 health give
        // 40.
        float totalHealth = 0;
        for ( int i = 0; i < squidLegs.Length; i++ )
        {
            totalHealth += squidLegs[i].health;
        }
        // BroadcastMessage reaches every component on the bar and its children, and
        // DontRequireReceiver avoids an error when none handles it.
        bossBar.BroadcastMessage( "getTotalHealth", totalHealth, SendMessageOptions.DontRequireReceiver );
        bossBar.BroadcastMessage( "getBossName", "Mega Squid", SendMessageOptions.DontRequireReceiver );
    }

    public void legHit( float amount, int legNumber )
    {
        if ( !canHurt )
        {
            return;
        }

        // Marks that a leg has been hit, which suppresses the 18-second hint.
        damaged = true;
        doSound( hurtSound );

        canHurt = false;
        StartCoroutine( resetHurt() );

        // Example: a 3-point hit on a leg at 10 leaves 7, and a 12-point hit clamps to 0 instead
        // of -2, which keeps the summed health exact for checkBossDeath.
        squidLegs[legNumber].health -= amount;
        squidLegs[legNumber].health = Mathf.Clamp( squidLegs[legNumber].health, 0, 1000 );

        // A leg at 0 plays the death sound and broadcasts enemyDied through its hierarchy.
        if ( squidLegs[legNumber].health <= 0 )
        {
            doLegDeath( legNumber );
        }

        squidLegs[legNumber].legParent.BroadcastMessage( "enemyHurt", SendMessageOptions.DontRequireReceiver );

        // The bar gets the new total before checkBossDeath can destroy it; in the example above
        // the total falls from 40 to 37.
        if ( bossBar )
        {
            float tHealth = 0;
            for ( int i = 0; i < squidLegs.Length; i++ )
            {
                tHealth += squidLegs[i].health;
            }
            bossBar.BroadcastMessage( "updateHealth", tHealth, SendMessageOptions.DontRequireReceiver );
        }

        checkBossDeath();
        checkSwipeLegs();
    }

    IEnumerator resetHurt()
    {
        yield return new WaitForSeconds( .075f );
        canHurt = true;
    }

    void doAttack()
    {
        if ( !swipeLegsDead )
        {
            // The integer overload of Random.Range excludes the maximum, so choice is 0 or 1 with
            // equal chance.
            int choice = UnityEngine.Random.Range( 0, 2 );
            if ( choice == 0 )
            {
                StartCoroutine( doAoeAttack() );
            }
            if ( choice == 1 )
            {
                StartCoroutine( doSwipeAttack() );
            }
        }
        else
        {
            // Once the swipe legs are dead, only the area attack remains.
            StartCoroutine( doAoeAttack() );
        }
    }

    IEnumerator doSwipeAttack()
    {
        // Lasts 2.5 seconds: a 1-second wind-up, the swipe animation bool held for 0.5 seconds,
        // then 1 second of recovery before the timer resumes.
        attacking = true;
        swipeAttack = true;

        yield return new WaitForSeconds( 1f );

        doSound( swipeSound );

        animator.SetBool( "swipeAttack", true );

        yield return new WaitForSeconds( .5f );

        animator.SetBool( "swipeAttack", false );

        yield return new WaitForSeconds( 1f );

        swipeAttack = false;
        attacking = false;
    }

    IEnumerator doAoeAttack()
    {
        // The yaw is picked as the attack starts; because Update stops aiming while attacking is
        // set, the body settles on this diagonal.
        targetAngle = aoeAngles[UnityEngine.Random.Range( 0, aoeAngles.Length )];
        attacking = true;

        doSound( aoeAttackSound );

        animator.SetBool( "aoeAttack", true );

        // Timeline: 1 second of animation, a 1-second pause, then the cones open with a camera
        // shake; 1 second later they shrink and 0.5 seconds after that they are hidden, 3.5
        // seconds in all.
        yield return new WaitForSeconds( 1f );

        animator.SetBool( "aoeAttack", false );

        yield return new WaitForSeconds( 1f );

        cameraManager.Instance.doCameraShake( 1.25f );

        // Only living legs open a cone, and each later step checks health again.
        for ( int i = 0; i < squidLegs.Length; i++ )
        {
            if ( squidLegs[i].health > 0 )
            {
                squidLegs[i].aoeCone.SetActive( true );
            }
        }

        yield return new WaitForSeconds( 1f );

        for ( int i = 0; i < squidLegs.Length; i++ )
        {
            if ( squidLegs[i].health > 0 )
            {
                squidLegs[i].aoeCone.GetComponent<squidCone>().doAoeEnd();
            }
        }

        yield return new WaitForSeconds( .5f );

        for ( int i = 0; i < squidLegs.Length; i++ )
        {
            if ( squidLegs[i].health > 0 )
            {
                squidLegs[i].aoeCone.SetActive( false );
            }
        }

        attacking = false;
    }

    void checkSwipeLegs()
    {
        // Starts true, so a setup with no swipe legs counts as all swipe legs dead.
        bool swipeDead = true;
        for ( int i = 0; i < squidLegs.Length; i++ )
        {
            if ( squidLegs[i].swipeLeg && squidLegs[i].health > 0 )
            {
                swipeDead = false;
            }
        }

        swipeLegsDead = swipeDead;

        // Runs after every accepted hit, so once true it keeps assigning the same faster values.
        if ( swipeDead )
        {
            attackSpeed = 1.0f;
            turnSpeed = 6.0f;
            Debug.Log( "CHANGED SPEED" );
        }
    }

    void doLegDeath( int legNumber )
    {
        doSound( legDeathSound );
        squidLegs[legNumber].legParent.BroadcastMessage( "enemyDied", SendMessageOptions.DontRequireReceiver );
    }

    void checkBossDeath()
    {
        // Health never drops below 0, so the sum is exactly 0 only when every leg is at 0.
        float tHealth = 0;
        for ( int i = 0; i < squidLegs.Length; i++ )
        {
            tHealth += squidLegs[i].health;
        }

        if ( tHealth == 0 )
        {
            doDeath();
        }
    }

    void doDeath()
    {
        // Clearing fighting stops attack timing, and died keeps delayFight and the proximity check
        // from restarting anything.
        fighting = false;
        died = true;
        Destroy( bossBar );
        musicManager.manager.setBossMusicState( false );

        StartCoroutine( startPostCutscene() );

        setDoorState( true );
    }

    IEnumerator startPostCutscene()
    {
        // The post-fight cutscene object is shown 2 seconds after death.
        yield return new WaitForSeconds( 2 );
        postCutscene.SetActive( true );
    }

    void setDoorState( bool state )
    {
        for ( int i = 0; i < doors.Length; i++ )
        {
            doors[i].SetBool( "Active", state );
        }
    }
}
