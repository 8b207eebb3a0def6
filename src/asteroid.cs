/*
 * Asteroid that fades in through its material's _DissolvePower, takes damage, and spawns an
 * explosion and deactivates itself when its health runs out. Health and dissolve are reset on
 * every enable, so a disabled asteroid can be enabled again and start fresh. Hitting the player
 * passes hitDamage to the player's hierarchy and destroys the asteroid.
 */
using UnityEngine;

public class asteroid : MonoBehaviour {
	public float health = 1f;
	public float hitDamage = 1f;
	public GameObject explodeParticle;

	private float curHealth = 1f;
	private Renderer rend;
	private float dissolve = -.5f;

	void Start () {
		getRenderer();
	}

	void getRenderer(){
		rend = GetComponent<Renderer>();
	}

	/// <summary>
	/// Resets the per-life state, because doDestroy only deactivates the object.
	/// </summary>
	void OnEnable (){
		curHealth = health;
		dissolve = -.5f;
	}

	/// <summary>
	/// OnDisable can run before Start has cached the renderer, so the renderer is fetched here if
	/// it is missing. The reset keeps a re-enabled asteroid from appearing already dissolved in.
	/// </summary>
	void OnDisable(){
		dissolve = -.5f;
		if (!rend){
			getRenderer();
		}
		rend.materials[0].SetFloat("_DissolvePower", dissolve);
	}

	void Update () {
		//lerp dissolve
		if (dissolve < .65f){
			dissolve += Time.deltaTime;
			rend.materials[0].SetFloat("_DissolvePower", dissolve);		
		}
	}

	public void gotHit(float amount) {
		curHealth -= amount;
		if (curHealth <= 0){
			doDestroy();
		}
	}

	private void doDestroy(){
		Instantiate(explodeParticle, transform.position, Quaternion.Euler(0,0,0));
		gameObject.SetActive(false);
	}

	void OnCollisionEnter (Collision other) {
		if (other.collider.transform.tag == "Player")
		{
			other.collider.transform.BroadcastMessage("asteroidHit", hitDamage, SendMessageOptions.DontRequireReceiver);
			// Passing the current health brings it to exactly 0, so a player collision always
			// triggers doDestroy.
			gotHit(curHealth);
		}
	}
}
