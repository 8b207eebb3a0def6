/*
 * Invisible marker that, 1.5 seconds after start, may spawn one loot object for an active side
 * mission. The roll passes with chance percent odds, and an entry matches by mission name and, if
 * it lists biomes, by the current biome.
 */
using UnityEngine;
using System.Collections;

public class questNode : MonoBehaviour {

	public questLoot[] loot;
	public float chance = 10;

	// Use this for initialization
	void Start () {
	
		Renderer ren = GetComponent<Renderer>();
		
		if(ren){
			//hide node
			ren.enabled = false;
		}
		
		StartCoroutine(delaySpawn());

	}

	IEnumerator delaySpawn(){

		yield return new WaitForSeconds(1.5f);

		// A chance of 10 spawns for roughly one roll in ten.
		float rand = Random.Range(0f, 100f);

		if(rand < chance){
			spawnItem();
		}
	}

	void spawnItem(){

		GameObject targetObject = null;
		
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

							//look for biome (if any)
							if(loot[j].biomeIds.Length > 0){
								for(int b = 0; b < loot[j].biomeIds.Length; b++){
									if(loot[j].biomeIds[b] == scenePropsManager.currentBiome){
										targetObject = loot[j].lootObject;
										break;
									}
								}
							}else{
								//no biome check
								targetObject = loot[j].lootObject;
								break;
							}
						}
					}
				}
			}
		}

		if(targetObject){
			Instantiate(targetObject, transform.position, 
			            Quaternion.Euler(0,0,0));
		}

	}

	[System.Serializable]
	public class questLoot{
		
		public GameObject lootObject;
		public string missionName;
		public int[] biomeIds;
		
	}
	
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
}
