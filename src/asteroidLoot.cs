using UnityEngine;

/// <summary>
/// Pickup that, when the player touches it, randomly grants either chunks or an amount of one
/// resource, shows a notification, plays a sound and destroys itself. It also destroys itself,
/// without the particle, once it has existed for lifeTime seconds.
/// </summary>
public class asteroidLoot : MonoBehaviour
{
	public string[] resources;
	public int resourceMin = 1;
	public int resourceMax = 5;
	public int chunksMin = 5;
	public int chunksMax = 10;

	public GameObject destroyParticle;
	public float lifeTime = 10f;

	private float counter;

	// Update is called once per frame
	void Update()
	{
		counter += Time.deltaTime;
		if (counter >= lifeTime)
		{
			doDestroy(false);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			applyRewards();
			doDestroy(true);
		}
	}

	private void applyRewards()
	{
		// The int overload of Random.Range excludes its maximum, so this gives 0 or 1, an even
		// split between chunks and a resource.
		int rand = Random.Range(0, 2);
		if (rand == 0)
		{
			// The maximum is excluded here too: with the defaults 5 and 10, the player gets 5–9
			// chunks. The resource amount below likewise gives 1–4.
			int amount = Random.Range(chunksMin, chunksMax);
			chunksManager.chunks += amount;
			notificationManager.notify.showNotification("+" + amount + " Chunks", 1.5f);
		}
		else
		{
			// Each name in resources has an equal chance. The array needs at least one entry, or
			// the index below is out of range.
			int resourceRand = Random.Range(0, resources.Length);
			int amount = Random.Range(resourceMin, resourceMax);
			// The resource is added only if the resources page exists, but the notification below
			// is shown either way.
			if (resourcesPage.resource)
			{
				resourcesPage.resource.addResource(resources[resourceRand], amount);
			}
			notificationManager.notify.showNotification("+" + amount + " " + resources[resourceRand], 1.5f);
		}
		sfxManager.sfx.PlaySingleSoundName("pickup2");
	}

	private void doDestroy(bool useParticle){
		if (useParticle && destroyParticle){
			Instantiate(destroyParticle, transform.position, Quaternion.Euler(0,0,0));
		}
		Destroy(gameObject);
	}
}
