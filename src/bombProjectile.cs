using UnityEngine;
using System.Collections;

public class bombProjectile : MonoBehaviour {
	public float fuseTime = 2;
	public bool changeColors = true;
	public float damage = 5;
	public Vector3 explosionAngle = new Vector3(270,0,0);

	public bool canSwitchColor = true;

	public float explodeColliderSize = 1f;
	public string radiusUpgrade = "bombRadius";
	public string damageUpgrade = "bombDamage";

	private bool canFuse = true;

	/// <summary>
	///  A timer that is used to make the bomb projectile blink between colors as its about to explode
	/// </summary>
	public float colorTime;

	/// <summary>
	/// Explosion prefab that gets spawned no matter what when bomb explodes
	/// </summary>
	public GameObject explosionParticle;

	/// <summary>
	/// Defines whether the projectile would be standard or would it hurt the player if its close enough.
	/// </summary>
	public bool hurtsPlayer;
	/// <summary>
	/// Player Damage is dealt out when bomb explodes nearby
	/// </summary>
	public float playerDamage = 2f;
	/// <summary>
	/// Whether this is a missile & should notify what it hits
	/// </summary>
	public bool isMissile;

	private bool useColor;
	private Color origColor;

	bool exploded;
	// Use this for initialization
	void Start () {
		if(changeColors){
			// Needs a renderer with at least three materials when changeColors is set.
			origColor = GetComponent<Renderer>().materials[2].color;
		}

		// A zero fuse stops the countdown.
		if(fuseTime == 0){
			canFuse = false;
		}
	
	}
	
	// Update is called once per frame
	void Update () {
		if(!exploded){
			if(canFuse){
				fuseTime -= Time.deltaTime;
			}
			if(canSwitchColor){
				colorTime += Time.deltaTime;
				// The blink interval is a tenth of the remaining fuse, so blinking speeds up.
				// Example: 2 s left gives a swap every 0.2 s.
				if(colorTime > fuseTime/10){
					switchColor();
					colorTime = 0;
				}
			}
			// The fuse explosion is checked every frame; a zero fuse without colour switching waits for contact.
			if(fuseTime <= 0 && (canFuse || canSwitchColor)){
				exploded = true;
				doExplosion();
			}
		}
	
	}

	void switchColor(){
		if(changeColors){
			if(useColor){
				useColor = false;
				GetComponent<Renderer>().materials[2].color = Color.white;
			}else{
				useColor = true;
				GetComponent<Renderer>().materials[2].color = origColor;
			}
		}
	}

	public void doExplosion(){
		exploded = true;
		Instantiate(explosionParticle, transform.position, Quaternion.Euler(0,0,0));
		doExplosionDamage();
	}

	void doExplosionDamage(){
		// Damage is recomputed from the upgrade level, overriding the inspector value. Example:
		// level 3 gives 8.
		damage = 5 + (saveManager.GetInt(damageUpgrade) * 1);
		if(changeColors){
			GetComponent<Renderer>().enabled = false;
		}

		if(GetComponent<Rigidbody>()){
			GetComponent<Rigidbody>().isKinematic = true;
		}
		// The collider becomes an enlarged trigger, so OnTriggerEnter reaches everything in the
		// blast during the 0.025 s before destruction.
		GetComponent<SphereCollider>().isTrigger = true;
		GetComponent<SphereCollider>().radius = explodeColliderSize;
		// Example: with size 1 and level 2, a bomb radius is 1.6 and a missile radius is 1.2.
		if(radiusUpgrade == "bombRadius"){
			GetComponent<SphereCollider>().radius = explodeColliderSize + (explodeColliderSize * (saveManager.GetInt(radiusUpgrade) * .3f));
		}
		if(radiusUpgrade == "missileRadius"){
			GetComponent<SphereCollider>().radius = explodeColliderSize + (explodeColliderSize * (saveManager.GetInt(radiusUpgrade) * .1f));
		}
		
		GameObject player = GameObject.Find("Player");
		if(player){
			player.BroadcastMessage("doCameraShake", 0.5f, SendMessageOptions.DontRequireReceiver);
		}
		
		
		StartCoroutine(delayDestroy());
	}


	IEnumerator delayDestroy(){
		yield return new WaitForSeconds(0.025f);
		Destroy(this.gameObject);
	}

	void OnTriggerStay(Collider other){

	}

	void OnTriggerEnter(Collider other){
		// Contact before the fuse runs out also explodes the bomb. The exploded flag keeps the
		// explosion from repeating.
		if(!hurtsPlayer){
			if (other.tag == "Enemy" || other.tag == "Explodable")
			{
				other.SendMessage("explosionHit", damage, SendMessageOptions.DontRequireReceiver);
				other.SendMessage("alerted", SendMessageOptions.DontRequireReceiver);
				other.SendMessage("checkForHurtAggro", playerControls.player.transform, SendMessageOptions.DontRequireReceiver);

				if (isMissile){
					other.SendMessage("missileHit", SendMessageOptions.DontRequireReceiver);
				}
				if(!exploded){
					doExplosion();
				}
			}
		}else{
			if (other.tag == "Player")
			{
				other.GetComponent<playerHealth>().gotHit(playerDamage);
				if(!exploded){
					doExplosion();
				}
			}
		}
	}




}
