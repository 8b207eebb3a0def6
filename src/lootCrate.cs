/*
 * Breakable crate where gotHit and explosionHit subtract from health, flashing white on each
 * non-lethal hit. At zero health it notifies propId, shakes and flashes, then spawns random loot
 * and a break particle. It then sends callEvent to an optional object and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class lootCrate : MonoBehaviour {

	public float health = 1;
	public float shakeTime = 1;
	public float shakeIntensity = 0.05f;

	public GameObject breakParticle;
	public GameObject[] loot;
	public GameObject callEvent;

	Material[] origMats;
	bool use;

	void Start () {
	
	}

	void Update () {
	
	}

	public void gotHit (float amount) {
		// Hits after health reaches zero are ignored, so openCrate runs only once.
		if (health > 0) {
			health -= amount;
			if (health <= 0) {
				openCrate();
			} else {
				StartCoroutine(doFlash());
			}
		}
	}

	public void explosionHit (float amount) {
		gotHit(amount);
	}

	void openCrate () {
		propId propScript = GetComponent<propId>();
		if (propScript) {
			propScript.propDestroyed();
		}
		StartCoroutine(doDestroy());
	}

	IEnumerator doDestroy () {
		StartCoroutine(doFlash());
		StartCoroutine(doShake(shakeTime));
		// Waits out the shake plus a small margin before spawning loot.
		yield return new WaitForSeconds(shakeTime + 0.05f);
		if (loot.Length > 0) {
			// Integer Range excludes its maximum, giving one to three items. Each item is picked
			// independently, so duplicates can occur.
			int amount = Random.Range(1, 4);
			for (int i = 0; i < amount; i ++) {
				int which = Random.Range(0, loot.Length);
				GameObject obj = Instantiate(loot[which], transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
				Rigidbody rb = obj.GetComponent<Rigidbody>();
				if (rb) {
					// Integer ranges give a sideways force from -300 to 299 and an upward force
					// from 200 to 399.
					rb.AddForce(Random.Range(-300, 300), Random.Range(200, 400), Random.Range(-300, 300));
				}
			}
		}
		Instantiate(breakParticle, transform.position, Quaternion.Euler(0, 0, 0));
		if (callEvent) {
			callEvent.SendMessage("callEvent",SendMessageOptions.DontRequireReceiver);
		}
		gameObject.SetActive(false);
	}

	IEnumerator doFlash () {
		// The use flag blocks overlapping flashes, so origMats is never overwritten with the white
		// materials.
		if (!use) {
			use = true;
			origMats = GetComponent<Renderer>().materials;
			Material mat = new Material(Shader.Find("Unlit/Color"));
			mat.color = Color.white;
			Material[] mats = new Material[GetComponent<Renderer>().materials.Length];
			for (int i = 0; i < mats.Length; i ++) {
				mats[i] = mat;
			}
			GetComponent<Renderer>().materials = mats;
			yield return new WaitForSeconds(0.1f);
			GetComponent<Renderer>().materials = origMats;
			use = false;
		}
	}

	IEnumerator doShake (float time) {
		Vector3 origPos = transform.position;
		int count = 0;
		// At 0.025 seconds per step, time * 40 steps lasts about time seconds, so a shakeTime of 1
		// gives 40 jitters.
		while (count < time * 40) {
			transform.position = origPos + new Vector3(Random.Range(-shakeIntensity, shakeIntensity), Random.Range(-shakeIntensity, shakeIntensity), Random.Range(-shakeIntensity, shakeIntensity));
			yield return new WaitForSeconds(0.025f);
			count ++;
		}
	}
}
