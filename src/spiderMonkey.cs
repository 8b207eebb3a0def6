/*
 * Drives an enemy that starts dormant: it turns yChild toward the player and, within 30 units,
 * throws a projectile every 1.5 to 3 random seconds. The first gotHit sets activated and plays a
 * fall, moving the CharacterController by gravity and fallVelocity each frame; 3.5 s later
 * activateEnemy enables basicGroundEnemy, enemyHealth and enemyAnimator and clears canUse, which
 * stops this Update.
 */
using UnityEngine;
using System.Collections;

public class spiderMonkey : MonoBehaviour {

    public basicGroundEnemy bEnemy;
    public enemyHealth eHealth;
    public enemyAnimator eAnimator;

    public Animator animator;

    public Transform yChild;
    public Transform projectilePos;
    public GameObject projectile;

    bool activated = false;

    Transform target;

    public Vector3 fallVelocity = Vector3.zero;

    /// <summary>
    /// Grows downward at 16 units/s² once activated and is not reset here, so the fall speeds up
    /// until canUse clears.
    /// </summary>
    float gravity = 0;
    CharacterController controller;

    bool canUse = true;

    float attackCounter = 0;

    float turnSpeed = 3;

    bool attacking = false;

    float attackTime = 3;

    void Start() {
        controller = GetComponent<CharacterController>();

        BroadcastMessage("setEnemyParent", transform, SendMessageOptions.DontRequireReceiver);


    }

    void resetAttackTime() {
        attackTime = Random.Range(1.5f, 3f);
    }

    Quaternion lookRot;

    void Update() {

        if (canUse) {

            if (activated) {

                gravity -= Time.deltaTime * 16;


                // The horizontal push fades toward zero; at 60 fps each frame keeps about 93% of
                // it.
                fallVelocity = Vector3.Lerp(fallVelocity, Vector3.zero, Time.deltaTime * 4);

                controller.Move(new Vector3(fallVelocity.x, gravity, fallVelocity.z) * Time.deltaTime);

            } else {

                if (!target) {
                    target = playerControls.player.transform;
                    resetAttackTime();
                } else {


                    if (!attacking) {

                        // The timer advances only in range and between attacks; leaving range
                        // pauses it without resetting.
                        float playerDist = Vector3.Distance(target.position, transform.position);

                        if (playerDist < 30f) {

                            attackCounter += Time.deltaTime;

                            if (attackCounter > attackTime) {
                                attackCounter = 0;
                                setupAttack();
                            }

                        }

                    }

                    rotateToTarget();
                }

            }
        }

    }

    void rotateToTarget() {

        Vector3 targetPos = target.transform.position;

        Vector3 fromPosition = new Vector3(transform.position.x, 0, transform.position.z);
        // difference runs from the target to this object, so -forward of yChild aims at the
        // player, which spawnProjectile uses.
        Vector3 difference = (fromPosition - targetPos).normalized;

        lookRot = Quaternion.Euler(0, 0, 0);

        if (difference != Vector3.zero) {
            lookRot = Quaternion.LookRotation(difference);
        }

        yChild.localRotation =
        Quaternion.Slerp(yChild.localRotation, Quaternion.Euler(0, lookRot.eulerAngles.y, 0), Time.fixedDeltaTime * turnSpeed);
    }

    void activateEnemy() {

        bEnemy.enabled = true;
        eHealth.enabled = true;
        eAnimator.enabled = true;

        canUse = false;

    }

    public void gotHit(float amount) {
        // Only the first hit starts the fall; later calls do nothing here.
        if (!activated) {
            activated = true;
            StartCoroutine(doFallAndStart());
        }
    }

    IEnumerator doFallAndStart() {
        animator.SetBool("falling", true);

        yield return new WaitForSeconds(0.5f);

        animator.SetBool("falling", false);

        yield return new WaitForSeconds(3f);

        activateEnemy();

        yield break;
    }

    void setupAttack() {
        resetAttackTime();
        StartCoroutine(doAttack());
    }

    /// <summary>
    /// attacking stays set for 1 s, with the throw at 0.5 s.
    /// </summary>
    IEnumerator doAttack() {
        attacking = true;

        animator.SetBool("throwing", true);

        yield return new WaitForSeconds(0.1f);

        animator.SetBool("throwing", false);

        yield return new WaitForSeconds(0.4f);

        spawnProjectile();

        yield return new WaitForSeconds(0.5f);

        attacking = false;

        yield break;
    }

    void spawnProjectile() {
        GameObject p = Instantiate(projectile, projectilePos.position, Quaternion.Euler(0, 0, 0)) as GameObject;
        Rigidbody r = p.GetComponent<Rigidbody>();

        float dist = Vector3.Distance(target.transform.position, transform.position);

        // Speed is distance / 3: at 12 units the projectile leaves at 4 units/s. The prefab needs
        // a Rigidbody here.
        r.velocity = -yChild.transform.forward * dist / 3;
    }
}
