/*
 * Enemy projectile that destroys itself when its lifetime runs out. On trigger contact with the
 * player, ground or walls, and with enemies or creatures only when hitEnemies is set, it spawns a
 * hit effect and sends gotHit with its damage.
 */
using UnityEngine;
using Rewired;

public class enemyProjectile : MonoBehaviour
{
    public GameObject impactParticle;
	public GameObject hitPlayerParticle;
	public float lifeTime = 4;
	public float damage = 1;
	public bool destroyOnHit = true;

    public bool hitEnemies;

	public bool useBroadcastMessage = true;

    public bool canIncreasePcDifficulty = true;

	void Awake (){

	}

	void Update ()
    {
		// Counts the lifetime down in scaled seconds. The default of 4 removes the projectile
		// after about four seconds.
		lifeTime = lifeTime - Time.deltaTime;
		
		if (lifeTime < 0)
        {
			lifeTime = 10;
			doDestroy();
		}
	}

	void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Ground" || other.tag == "Wall" || (other.tag == "Enemy" && hitEnemies) || (other.tag == "Creature" && hitEnemies))
        {
            Instantiate(hitPlayerParticle, transform.position, Quaternion.Euler(0, 0, 0));

            // BroadcastMessage reaches gotHit receivers on the hit object and its children, while
            // SendMessage reaches only the hit object. DontRequireReceiver keeps a missing
            // receiver from raising an error.
            if (useBroadcastMessage)
            {
                other.BroadcastMessage("gotHit", damage, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                other.SendMessage("gotHit", damage, SendMessageOptions.DontRequireReceiver);
            }

            if (destroyOnHit)
            {
                doDestroy();
            }
        }
	}

	void OnCollisionEnter (Collision other)
    {
        // On solid collisions, anything not tagged Enemy destroys the projectile, including
        // creature-tagged objects. An Enemy-tagged object destroys it only when hitEnemies is set.
        if (other.transform.tag != "Enemy" || (other.transform.tag == "Enemy" && hitEnemies) || (other.transform.tag == "Creature" && hitEnemies))
        {
            if (destroyOnHit)
            {
                doDestroy();
            }
        }
	}

	void doDestroy ()
    {
		Destroy (this.gameObject);
	}
}
