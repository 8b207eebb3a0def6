/*
 * Enemy turret that takes the player as its target and turns toward them inside attackDistance.
 * After attackDelay seconds of clear line of sight, it fires a burst of bulletsPerAttack
 * projectiles with random spread. Outside that range, it turns back to its rest rotation. Update
 * drives the state. doAttack sets shooting so bursts cannot overlap. gotHit lowers health until
 * doDestroy removes the rotating part.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemyTurret : MonoBehaviour
{
    public float       health        = 15;
    public int         bulletsPerAttack = 10;
    public float       attackSpeed   = 0.1f;
    public float       bulletSpeed   = 20;
    public float       attackDelay   = 3;
    /// <summary>
    /// Percent accuracy. The spread used in doAttack is 100 minus this value, clamped to 0 to 100.
    /// </summary>
    public float       accuracy      = 98;
    public float       rotateSpeed   = 4;
    public float attackDistance = 30.0f;

    public Transform turretRotate;
    public bool      useForwardAim;
    public Transform bulletPos;
    public GameObject bullet;

    public AudioClip shootSound;
    public AudioClip startAttackSound;

    public GameObject explosionParticle;

    /// <summary>
    /// Filled from playerControls on any frame where it is not set, so the turret takes no action
    /// until then.
    /// </summary>
    Transform target;
    AudioSource   audioSrc;
    
    bool          attacking;
    float         attackCounter;
    bool          shooting;


    void Start ()
    {
        audioSrc    = GetComponent<AudioSource>();
    }

    void Update ()
    {
        if (target)
        {
            float dist = Vector3.Distance(target.position, transform.position);

            if (dist < attackDistance)
            {
                lookAtTarget();
                if (!attacking)
                {
                    attacking = true;
                    doSound(startAttackSound);
                }
                
                // The delay builds up only while the target is visible and no burst is running.
                // With attackDelay 3, a burst starts after about three seconds in view.
                if (!shooting && attacking && canSee())
                {
                attackCounter = attackCounter + Time.deltaTime;
                if (attackCounter > attackDelay)
                {
                        StartCoroutine(doAttack());
                        attackCounter = 0;
                }
                }
            }
            else
            {
                rotateToZero();
            }

            // Attacking is cleared only beyond attackDistance + 30, which is 60 with the defaults.
            // Between 30 and 60 the turret turns back to rest but keeps the flag, so coming back
            // into range does not replay the start sound.
            if (attacking && dist > (attackDistance + 30.0f))
            {
                attacking = false;
            }
        }
        else
        {
            target = playerControls.player.transform;
        }
    }

    /// <summary>
    /// Casts a ray with no length limit from bulletPos toward the target. The result is false only
    /// when something other than the target's transform is hit first; a ray that hits nothing
    /// counts as visible.
    /// </summary>
    bool canSee ()
    {
        bool result = true;

        RaycastHit hit;

        Vector3 dir = ((target.transform.position) - (bulletPos.transform.position));
        dir = dir.normalized;

        if (Physics.Raycast(bulletPos.position, dir * 100, out hit))
        {
            if (hit.transform == target)
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }

        if (result)
        {
            Debug.Log("Can see!");
        }
        else
        {
            Debug.Log("Can't see!");
        }

        return result;
    }

    /// <summary>
    /// Builds a rotation whose forward points from the target toward the turret, and slerps toward
    /// it each frame by fixedDeltaTime × rotateSpeed. If the two positions coincide, the fallback
    /// is an all-zero quaternion.
    /// </summary>
    void lookAtTarget ()
    {
        float dist = Vector3.Distance(target.position, transform.position);
        Vector3 dir = ( transform.position - target.position ).normalized;

        Quaternion targetRot = new Quaternion();

        if (dir != Vector3.zero)
        {
            targetRot = Quaternion.LookRotation(dir);
        }

        turretRotate.rotation = Quaternion.Slerp(turretRotate.rotation, targetRot, Time.fixedDeltaTime * rotateSpeed);
    }

    /// <summary>
    /// Slerps the local rotation back to zero at the same rate used for aiming.
    /// </summary>
    void rotateToZero ()
    {
        turretRotate.localRotation = Quaternion.Slerp(turretRotate.localRotation, Quaternion.Euler(0, 0, 0), Time.fixedDeltaTime * rotateSpeed);
    }

    /// <summary>
    /// Waits for the end of the frame, then fires one projectile every attackSpeed seconds until
    /// the burst is done.
    /// </summary>
    IEnumerator doAttack ()
    {
        shooting = true;

        yield return new WaitForEndOfFrame();

        for (int i = 0; i < bulletsPerAttack; i++)
        {
            // Resetting the counter on each shot means the next attackDelay only starts counting
            // once the burst ends.
            attackCounter = 0;

            GameObject attack = Instantiate(bullet, bulletPos.position, bulletPos.rotation) as GameObject;
            Rigidbody rig = attack.GetComponent<Rigidbody>();

            Vector3 dir = new Vector3();
            
            if (!useForwardAim)
            {
                dir = (target.transform.position) - (bulletPos.transform.position);
            }
            else
            {
                dir = bulletPos.transform.forward;
            }


            float acc = 100 - accuracy;
            acc = Mathf.Clamp(acc, 0 , 100);
            // The aim is scaled to length 100 and then each axis is offset by up to ±spread. For
            // example, accuracy 98 gives a spread of 2, so each axis shifts by up to 2 against 100
            // before the direction is normalized again.
            dir = dir.normalized * 100 + new Vector3(Random.Range(-acc, acc), Random.Range(-acc, acc), Random.Range(-acc, acc));
            dir = dir.normalized;

            rig.velocity = dir * bulletSpeed;

            doSound(shootSound);
            
            yield return new WaitForSeconds(attackSpeed);
        }

        shooting = false;
    }

    void doSound (AudioClip s)
    {
        if (audioSrc)
        {
            audioSrc.PlayOneShot(s);
        }
    }

    /// <summary>
    /// Subtracts the damage. At zero health or below the turret is destroyed; otherwise enemyHurt
    /// is broadcast to this object and its children.
    /// </summary>
    public void gotHit (float amount)
    {
        health = health - amount;

        if (health <= 0)
        {
            doDestroy();
        }
        else
        {
            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void explosionHit (float amount)
    {
        gotHit(amount);
    }

    /// <summary>
    /// Spawns the explosion and destroys the rotating part and this component only. The rest of the
    /// GameObject stays in the scene, and Update stops running.
    /// </summary>
    void doDestroy ()
    {
        Instantiate(explosionParticle, turretRotate.position, Quaternion.Euler(0, 0, 0));
        Destroy(turretRotate.gameObject);
        Destroy(this);
    }
}
