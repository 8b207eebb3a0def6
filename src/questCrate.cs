/*
 * Breakable crate that drops loot for whichever side mission is active. Hits lower its health and
 * make it flash white; the final hit shakes it, waits, spawns the mission loot (or backupLoot), a
 * break effect and an optional event, then deactivates it.
 */
using UnityEngine;
using System.Collections;

public class questCrate : MonoBehaviour {

	public GameObject breakParticle;
	
	public float health = 1;
	
	public float shakeTime = 1;
	public float shakeIntensity = 0.05f;
	public float dropVelocity = 150;

	public questLoot[] loot;
	public GameObject backupLoot;
	public GameObject callEvent;

	private Material[] origMats;
	private bool use = false;

	/// <summary>
	/// Ignored once health reaches 0, so a crate that is already breaking cannot open twice.
	/// </summary>
	public void gotHit(float amount){

		//normal enemy hit
		if(health > 0){
			health -= amount;
			
			if(health <= 0){
				openCrate();
			}else{
				StartCoroutine(doFlash());
			}
		}
	}

	public void explosionHit(float amount){

		gotHit(amount);

	}

	void openCrate(){

		//tell the propId we are gone
		propId pId = GetComponent<propId>();

		//alert our prop that we are dead!
		if(pId){
			pId.propDestroyed();
		}

		StartCoroutine(doDestroy());
	}

	/// <summary>
	/// Changes the array in place when there are more than two names. With exactly two, it returns
	/// either the same array or a new swapped copy with 50% odds; with fewer than two, it returns
	/// the array unchanged.
	/// </summary>
	string[] shuffleNames(string[] n){

		if(n.Length > 2){
			//shuffle names
			for (int i = n.Length - 1; i > 0; i--) {
				int j = Random.Range(0, i);
				string temp = n[i];
				n[i] = n[j];
				n[j] = temp;
			}
		}else if(n.Length == 2){
			int chance = Random.Range(0, n.Length);
			if(chance == 0){
				return n;
			}else{
				string[] newn = new string[2];

				newn[0] = n[1];
				newn[1] = n[0];

				return newn;
			}
		}else{
			//just return he n
			return n;
		}

		return n;

	}

	IEnumerator doDestroy(){

		StartCoroutine(doFlash());
		StartCoroutine(doShake(shakeTime));

		// The extra 0.05 s lets the shake finish before the crate disappears.
		yield return new WaitForSeconds(shakeTime + 0.05f);

		GameObject targetSpawn = null;

		string[] activeNames = sideMissionManager.manager.getAllActiveMissionNames();

		if(activeNames.Length > 1){
			activeNames = shuffleNames(activeNames);

			if(activeNames.Length > 2){
				//if more than 2, shuffle again
				activeNames = shuffleNames(activeNames);
			}
		}

		if(activeNames != null){
			if(activeNames.Length > 0 && loot != null && loot.Length > 0){
				//look through active side missions
				for(int i = 0; i < activeNames.Length; i++){
					for(int j = 0; j < loot.Length; j++){
						if(loot[j].missionName == activeNames[i]){
							targetSpawn = loot[j].lootObject;
							break;
						}
					}
				}
			}

			if(!targetSpawn){
				targetSpawn = backupLoot;
			}
		}else{
			if(!targetSpawn){
				targetSpawn = backupLoot;
			}
		}

		//targetSpawn is the one we are spawning
		if(targetSpawn){
			GameObject tempLoot = Instantiate(targetSpawn,
			                                  transform.position,
			                                  Quaternion.Euler(0,0,0)) as GameObject;
			Rigidbody lootBody = tempLoot.GetComponent<Rigidbody>();
			if(lootBody != null){
				// Pushes the loot upward by 150–300 and sideways by up to ±150 on each axis at the
				// default dropVelocity.
				lootBody.AddForce(Random.Range(-dropVelocity, dropVelocity),
			                  Random.Range(dropVelocity, dropVelocity*2), Random.Range(-dropVelocity, dropVelocity));
			}
		}

		Instantiate(breakParticle,
		            transform.position,
		            Quaternion.Euler(0,0,0));

		if(callEvent){
			callEvent.SendMessage("callEvent", SendMessageOptions.DontRequireReceiver);
		}

		gameObject.SetActive(false);
	}

	IEnumerator doFlash(){
		
		// The guard stops an overlapping flash from saving the white materials as the originals.
		if(!use){
			use = true;

			origMats = GetComponent<Renderer>().materials;

			Material[] mats = new Material[GetComponent<Renderer>().materials.Length];
			Material temp = new Material(Shader.Find("Unlit/Color"));
			temp.color = Color.white;
			
			for(int i = 0; i < mats.Length; i++){
				mats[i] = temp;
			}
			
			GetComponent<Renderer>().materials = mats;
			yield return new WaitForSeconds(0.1f);
			GetComponent<Renderer>().materials = origMats;
			
			use = false;
		}
	}
	
	IEnumerator doShake(float time){
		
		Vector3 origPos = transform.position;
		int count = 0;
		
		// Moves the crate once every 0.025 s, 40 times per second of shake time; a shakeTime of 1
		// gives 40 random offsets of up to shakeIntensity.
		while(count < time * 40){
			transform.position = origPos + new Vector3(Random.Range(-shakeIntensity, shakeIntensity),
			                                           Random.Range(-shakeIntensity, shakeIntensity),
			                                           Random.Range(-shakeIntensity, shakeIntensity));
			yield return new WaitForSeconds(0.025f);
			count += 1;
		}
	}

	[System.Serializable]
	public class questLoot{
		public GameObject lootObject;
		public string missionName;
	}
}
