/*
 * Pickup that grows from zero to full scale, gives the player ring health on contact, and removes
 * itself, either on contact (with a particle) or when lifeTime runs out (without one).
 */
using UnityEngine;

public class asteroidHealthRing : MonoBehaviour {
	public GameObject ringParticle;
	public float lifeTime = 10f;

	void Awake () {
		// Starting at zero lets the Lerp in Update grow the ring in. Each frame closes about 3 ×
		// deltaTime of the remaining gap.
		transform.localScale = Vector3.zero;
	}

	// Update is called once per frame
	void Update () {
		// lifeTime is counted down in place, so the public value holds the remaining time and not
		// the original setting.
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0)
		{
			doDestroy(false);
		}

		transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * 3);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			// Sends addRingHealth to the player's hierarchy, with no error if nothing receives it.
			other.BroadcastMessage("addRingHealth", SendMessageOptions.DontRequireReceiver);
			doDestroy(true);
		}
	}

	private void doDestroy(bool useParticle){
		if (useParticle && ringParticle){
			Instantiate(ringParticle, transform.position, Quaternion.Euler(0,0,0));
		}
		Destroy(gameObject);
	}
}
