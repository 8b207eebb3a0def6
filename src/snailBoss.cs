/*
 * Runs a boss fight. startBoss shows jeylinModel, starts boss music, builds the health bar and,
 * after 2 seconds, sets fighting. While fighting, Update counts idle time and calls doAttack,
 * which cycles lasers, a bomber-snail spawn and a grenade-throwing shell hide, and picks the shell
 * hide when the player stands in a hiding spot. Each attack coroutine clears attacking to restart
 * the count, and Update eases turrets, shell and body toward poses set by those flags. At zero
 * health, doDeath stops attacks, destroys spawned extras and runs the death sequence.
 */
using UnityEngine;
using System.Collections;

public class snailBoss : MonoBehaviour {

    public float health = 30;

    public GameObject bossBarPrefab;
    GameObject bossBar;

    Transform target;
    public Transform missileShell;
    Vector3 missileShellDown = new Vector3(0, 1.7259240f, -0.154413f);
    Vector3 missileShellUp = new Vector3(0, 2.08f, -0.154413f);
    public Transform[] sideTurrets;

    Quaternion lookRot;
    public float turnSpeed = 4;
    Vector3 targetPos;

    /// <summary>
    /// Cleared for 0.1 s after each accepted hit by resetHurt, so damage in that window is ignored.
    /// </summary>
    bool canHurt = true;
    bool fighting = false;

    bool died = false;

    public AudioClip screechSpawnSound;
    public AudioClip hurtSound;
    public AudioClip deathSound;
    public AudioClip dissolveSound;
    public AudioClip laserSound;
    public AudioClip snailAlarm;
    AudioSource audioSrc;

    public GameObject[] activateOnDeath;

    //lasers
    public GameObject[] lasers;

    bool usingLasers = false;
    bool randomDir = false;
    bool slowlySpin = false;

    //shell hide
    bool hiding = false;

    //snail spawning
    public Transform[] snailSpawnPos;
    public GameObject snailBombEnemy;

    //grenades
    public Transform[] grenadeSpawnPos;
    public ParticleSystem[] grenadeParticle;
    public GameObject grenade;

    //animation
    public Animator animator;

    /// <summary>
    /// Counted only while attacking is false, so each value set in doAttack is the pause after that
    /// attack ends; the first attack comes 2 s after fighting starts.
    /// </summary>
    float attackTime = 2f;
    bool attacking = false;

    float attackCounter;

    /// <summary>
    /// Next attack in the cycle: 0 lasers, 1 bomber spawn, 2 shell hide.
    /// </summary>
    int attackType = 0;

    public snailPlayerTrigger[] hidingSpots;
    int grenadeInt = 0;

    public ParticleSystem[] vents;
    public ParticleSystem[] headVents;

    public GameObject jeylinModel;

    float laserCounter = 0;

    /// <summary>
    /// Grenades and snails spawned during the fight, grown by addExtraObject and destroyed on
    /// death.
    /// </summary>
    GameObject[] extraObjects;

    void Start() {
        audioSrc = GetComponent<AudioSource>();
    }

    public void callEvent() {
        startBoss();
    }

    public void startBoss() {
        StartCoroutine(doStartBoss());
    }

    /// <summary>
    /// Broadcasts setEnemyParent with this transform to children and starts turnOnBar alongside, so
    /// the bar and music appear 0.5 s in while attacks wait the full 2 s.
    /// </summary>
    IEnumerator doStartBoss() {
        animator.Play("cybersnail-idle");

        //set all Enemy Scripts to this script

        BroadcastMessage("setEnemyParent", transform, SendMessageOptions.DontRequireReceiver);

        StartCoroutine(turnOnBar());

        yield return new WaitForSeconds(2f);

        fighting = true;

        yield break;
    }

    void Update() {


        if (fighting) {

            if (!attacking) {
                attackCounter += Time.deltaTime;

                if (attackCounter > attackTime) {
                    doAttack();
                }
            }


            // The player is fetched lazily; rotateToTarget and throwGrenade both read target.
            if (!target) {
                target = playerControls.player.transform;
            }

            if (!usingLasers) {

                // Turrets ease toward -90° about X when idle and back to zero rotation while
                // lasers run; deltaTime × 3 closes about 5% of the gap per frame at 60 fps.
                for (int i = 0; i < sideTurrets.Length; i++) {
                    sideTurrets[i].localRotation = Quaternion.Lerp(sideTurrets[i].localRotation, Quaternion.Euler(-90, 0, 0), Time.deltaTime * 3f);
                }

            } else {

                for (int i = 0; i < sideTurrets.Length; i++) {
                    sideTurrets[i].localRotation = Quaternion.Lerp(sideTurrets[i].localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 3f);
                }

            }

            if (hiding) {
                missileShell.localPosition = Vector3.Lerp(missileShell.localPosition, missileShellUp, Time.deltaTime * 3f);
            } else {
                missileShell.localPosition = Vector3.Lerp(missileShell.localPosition, missileShellDown, Time.deltaTime * 3f);
            }

            // The laser spin overrides facing; during the laser wind-up, usingLasers alone holds
            // the current heading.
            if (slowlySpin) {
                slowSpin();
            } else {
                if (!usingLasers && target) {
                    rotateToTarget();
                }
            }

        }

    }
    
    /// <summary>
    /// The hiding check overrides the choice, but the cycle continues from it: if attackType is 0
    /// and the player hides, the shell hide runs and attackType wraps back to 0.
    /// </summary>
    void doAttack() {
        attackCounter = 0;
        attacking = true;

        //check if the player is hiding
        bool shellAttack = checkHiding();
        if (shellAttack) { attackType = 2; }

        if (attackType == 0) {
            StartCoroutine(doLaserAttack());
            attackTime = 3;
        }

        if (attackType == 1) {
            StartCoroutine(doBomberSpawn());
            attackTime = 2;
        }

        if (attackType == 2) {
            StartCoroutine(doShellHide());
            attackTime = 2;
        }

        attackType++;
        if (attackType > 2) {
            attackType = 0;
        }
    }

    /// <summary>
    /// Setting i past the end stops the loop at the first occupied spot.
    /// </summary>
    bool checkHiding() {
        bool hidingBool = false;

        for (int i = 0; i < hidingSpots.Length; i++) {
            if (hidingSpots[i].playerHere) {
                hidingBool = true;
                i = hidingSpots.Length;
            }
        }

        return hidingBool;
    }

    /// <summary>
    /// Shows jeylinModel at once; after 0.5 s switches to boss music and creates the health bar.
    /// </summary>
    IEnumerator turnOnBar() {

        jeylinModel.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        musicManager.manager.setBossMusicState(true);

        createBossBar();

        yield break;
    }


    //lasers
        
    IEnumerator doLaserAttack() {

        // About 6 s in total: 1.25 s wind-up, sound, 0.75 s, then 4 s of lasers while spinning,
        // then everything resets and attacking clears.
        animator.SetBool("hiding", true);

        // Integer Random.Range excludes the upper bound, so this is a 50/50 pick of spin
        // direction.
        randomDir = Random.Range(0, 2) == 1;

        usingLasers = true;

        if (died) { yield break; }

        yield return new WaitForSeconds(1.25f);

        if (died) { yield break; }

        doSound(laserSound);

        yield return new WaitForSeconds(0.75f);

        slowlySpin = true;

        for (int i = 0; i < lasers.Length; i++) {

            lasers[i].SetActive(true);

            lasers[i].transform.localScale = new Vector3(0.00815f, 0.00815f, 0.25f);
            // Each laser gets z scale 0.25 and is placed at half that, y = 0.125, in its parent's
            // space.
            lasers[i].transform.localPosition = new Vector3(lasers[i].transform.localPosition.x, (lasers[i].transform.localScale.z / 2), lasers[i].transform.localPosition.z);

        }

        if (died) { yield break; }

        yield return new WaitForSeconds(4f);


        for (int i = 0; i < lasers.Length; i++) {

            lasers[i].SetActive(false);

            lasers[i].transform.localScale = new Vector3(0.00815f, 0.00815f, 0.25f);
            lasers[i].transform.localPosition = new Vector3(lasers[i].transform.localPosition.x, (lasers[i].transform.localScale.z / 2), lasers[i].transform.localPosition.z);

        }

        animator.SetBool("hiding", false);
        slowlySpin = false;
        usingLasers = false;
        attacking = false;

        yield break;
    }

    /// <summary>
    /// About 7 s: hiding blocks damage and raises the shell, then after 1 s five grenades are
    /// thrown a second apart, and hiding clears 1 s after the animation lowers.
    /// </summary>
    IEnumerator doShellHide() {
        hiding = true;
        animator.SetBool("hiding", true);

        yield return new WaitForSeconds(1f);

        int t = 0;

        while (t < 5) {

            if (died) {
                yield break;
            }

            throwGrenade();

            yield return new WaitForSeconds(1f);

            t++;
        }

        animator.SetBool("hiding", false);

        yield return new WaitForSeconds(1f);

        hiding = false;
        attacking = false;


        yield break;
    }

    /// <summary>
    /// Spawn points are used in turn from index 1: with three points the order is 1, 2, 0, 1, 2.
    /// grenadeParticle shares that index.
    /// </summary>
    void throwGrenade() {
        grenadeInt++;

        if (grenadeInt >= grenadeSpawnPos.Length) {
            grenadeInt = 0;
        }


        GameObject g = Instantiate(grenade, grenadeSpawnPos[grenadeInt].position, Quaternion.Euler(0, 0, 0)) as GameObject;
        addExtraObject(g);

        Rigidbody r = g.GetComponent<Rigidbody>();

        if (r) {
            grenadeParticle[grenadeInt].Stop();

            // Speed scales with distance: at 15 units the grenade leaves at 6 units/s along
            // -forward and 5 units/s up. -forward faces the player after rotateToTarget.
            float distanceToPlayer = Vector3.Distance(target.position, transform.position);

            r.velocity =
            -transform.forward * (distanceToPlayer / 2.5f)
            + Vector3.up * (distanceToPlayer / 3);

            grenadeParticle[grenadeInt].Play();
        }
    }

    IEnumerator doBomberSpawn() {

        // Shuffles the three spawn indices; j is drawn from 0 to i-1, so each slot from the end
        // swaps with an earlier one.
        int[] spawns = { 0, 1 , 2 };

        for (int i = spawns.Length - 1; i > 0; i--) {
            int j = Random.Range(0, i);
            int tmp = spawns[i];
            spawns[i] = spawns[j];
            spawns[j] = tmp;
        }

        doSound(screechSpawnSound);

        cameraManager.Instance.doCameraShake(2.1f);

        for (int i = 0; i < headVents.Length; i++) {
            headVents[i].Play();
        }

        animator.SetBool("spawning", true);

        yield return new WaitForSeconds(0.1f);

        animator.SetBool("spawning", false);


        for (int i = 0; i < vents.Length - 1; i++) {
            vents[spawns[i]].Play();
            Debug.Log("SHOULD BE PLAYING VENT PARTICLE");
        }

        // Vents play through this 2 s warning before snails appear; a death during the wait stops
        // here.
        yield return new WaitForSeconds(2f);

        if (died) { yield break; }

        doSound(snailAlarm);

        for (int i = 0; i < snailSpawnPos.Length - 1; i++) {

            // Each snail takes the negated yaw of the player and is tracked in extraObjects so
            // death removes it.
            GameObject s = Instantiate(snailBombEnemy, snailSpawnPos[spawns[i]].position, Quaternion.Euler(0, -playerControls.player.transform.eulerAngles.y, 0)) as GameObject;
            addExtraObject(s);
            vents[spawns[i]].Stop();
        }

        for (int i = 0; i < headVents.Length; i++) {
            headVents[i].Stop();
        }

        attacking = false;

        yield break;
    }


    /// <summary>
    /// Sends the starting health to the bar as its total; gotHit later sends updateHealth.
    /// </summary>
    void createBossBar() {
        GameObject g = Instantiate(bossBarPrefab, Vector3.zero, Quaternion.Euler(0, 0, 0)) as GameObject;

        bossBar = g;

        bossBar.BroadcastMessage("getTotalHealth", health, SendMessageOptions.DontRequireReceiver);
        bossBar.BroadcastMessage("getBossName", "Cyber Snail", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Works on the XZ plane. difference runs from the target to this object, so the look rotation
    /// faces away from the player and -forward aims at it.
    /// </summary>
    void rotateToTarget() {
        targetPos = new Vector3(target.transform.position.x, 0, target.transform.position.z);

        Vector3 fromPosition = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 difference = (fromPosition - targetPos).normalized;

        lookRot = Quaternion.Euler(0, 0, 0);

        if (difference != Vector3.zero) {
            lookRot = Quaternion.LookRotation(difference);
        }

        // Eases yaw by fixedDeltaTime × turnSpeed of the remaining gap per call, independent of
        // frame time.
        transform.localRotation =
        Quaternion.Slerp(transform.localRotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.fixedDeltaTime * turnSpeed);
    }

    void slowSpin() {
        if (randomDir) {
            // 15 degrees per second in the direction picked at the start of the laser attack.
            transform.eulerAngles += Vector3.up * Time.deltaTime * 15;
        } else {
            transform.eulerAngles -= Vector3.up * Time.deltaTime * 15;
        }

    }

    /// <summary>
    /// Ignored while hiding, after death and within 0.1 s of the last accepted hit. Health clamps
    /// at 0, so 5 damage at 3 health leaves 0 and triggers doDeath after the bar and children are
    /// notified.
    /// </summary>
    public void gotHit(float amount) {

        if (hiding) { return; }

        if (!died && canHurt) {
            health -= amount;

            health = Mathf.Clamp(health, 0, float.PositiveInfinity);

            audioSrc.PlayOneShot(hurtSound);

            if (bossBar) {
                bossBar.BroadcastMessage("updateHealth", health, SendMessageOptions.DontRequireReceiver);
            }

            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

            if (health <= 0) {
                died = true;
                doDeath();
            }

            StartCoroutine(resetHurt());
        }
    }

    /// <summary>
    /// Explosions always deal 3, whatever amount is passed.
    /// </summary>
    public void explosionHit(float amount) {
        gotHit(3);
    }

    IEnumerator resetHurt() {
        canHurt = false;
        yield return new WaitForSeconds(0.1f);
        canHurt = true;
        yield break;
    }

    void doDeath() {
        jeylinModel.SetActive(false);

        stopAllAttacks();
        destroyAllExtras();


        GetComponent<AudioSource>().PlayOneShot(deathSound);

        musicManager.manager.setBossMusicState(false);
        died = true;
        fighting = false;
        StartCoroutine(deathAnimation());

        animator.SetBool("died", true);
    }

    /// <summary>
    /// About 4.2 s: six enemyHurt broadcasts 0.2 s apart; then the bar goes, enemyDied and the
    /// dissolve sound play; 1 s later activateOnDeath objects are enabled and sent callEvent; 2 s
    /// after that the boss destroys itself.
    /// </summary>
    IEnumerator deathAnimation() {

        int t = 0;
        while (t < 2) {
            yield return new WaitForSeconds(0.2f);

            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

            yield return new WaitForSeconds(0.2f);

            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);

            yield return new WaitForSeconds(0.2f);

            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
            t++;
        }

        Destroy(bossBar);

        BroadcastMessage("enemyDied", SendMessageOptions.DontRequireReceiver);

        GetComponent<AudioSource>().PlayOneShot(dissolveSound);

        yield return new WaitForSeconds(1f);

        for (int i = 0; i < activateOnDeath.Length; i++) {
            activateOnDeath[i].SetActive(true);
            activateOnDeath[i].SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
        }

        yield return new WaitForSeconds(2f);

        Destroy(gameObject);

        yield break;
    }

    void doSound(AudioClip sound) {
        if (audioSrc) {
            audioSrc.PlayOneShot(sound);
        }
    }

    /// <summary>
    /// Rebuilds the array one slot larger, dropping entries that compare null, destroyed objects
    /// included; e.g. [a, null, b] plus c becomes [a, b, c]. Nothing is added after death.
    /// </summary>
    void addExtraObject(GameObject other) {

        if (died) { return; }

        if (extraObjects == null) { extraObjects = new GameObject[0]; }

        int i = 1;
        for (int l = 0; l < extraObjects.Length; l++) {
            if (extraObjects[l] != null) {
                i++;
            }
        }

        GameObject[] tmpObjects = new GameObject[i];

        int m = 0;
        for (int k = 0; k < extraObjects.Length; k++) {
            if (extraObjects[k] != null) {
                tmpObjects[m] = extraObjects[k];
                m++;
            }
        }

        tmpObjects[tmpObjects.Length - 1] = other;

        extraObjects = tmpObjects;

    }

    //on snail killed
    void stopAllAttacks() {

        // Halts vent particles, switches off and resets the lasers, and clears the attack flags so
        // no spin, shell pose or damage block outlasts the death.
        for (int i = 0; i < vents.Length - 1; i++) {
            vents[i].Stop();
        }

        for (int i = 0; i < headVents.Length; i++) {
            headVents[i].Stop();
        }

        for (int i = 0; i < lasers.Length; i++) {

            lasers[i].SetActive(false);

            lasers[i].transform.localScale = new Vector3(0.00815f, 0.00815f, 0.25f);
            lasers[i].transform.localPosition = new Vector3(lasers[i].transform.localPosition.x, (lasers[i].transform.localScale.z / 2), lasers[i].transform.localPosition.z);

        }

        animator.SetBool("hiding", false);
        slowlySpin = false;
        usingLasers = false;
        attacking = false;
        hiding = false;

    }

    void destroyAllExtras() {

        if (extraObjects == null) { return; }

        for (int i = 0; i < extraObjects.Length; i++) {
            if (extraObjects[i] != null) {
                Destroy(extraObjects[i]);
            }
        }

    }
}
