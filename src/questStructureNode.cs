/*
 * Invisible marker that can spawn a mission structure. It registers itself with scenePropsManager
 * whenever it is enabled, then tries to spawn 1.5 seconds after start.
 */
using UnityEngine;
using System.Collections;

public class questStructureNode : MonoBehaviour {

	public questLoot[] structure;
	public float chance = 10;
	
	/// <summary>
	/// Readable by other classes in the assembly; once set, neither spawn path spawns anything more
	/// here.
	/// </summary>
	internal bool spawned = false;
	private bool used = false;

	// Use this for initialization
	void OnEnable () {

		if(scenePropsManager.props){
			scenePropsManager.props.addStructureNode(this);
		}

	}

	void Start(){

		Renderer ren = GetComponent<Renderer>();
		
		if(ren){
			//hide node
			ren.enabled = false;
		}
		
		StartCoroutine(delaySpawn());

	}

	/// <summary>
	/// Makes one attempt only: any result sets used, and later calls return false. It returns true
	/// only when a structure was created, rolling chance percent odds (10 gives about one in ten),
	/// then picking a structure matching an active mission name.
	/// </summary>
	public bool spawnItem(){

		if(!used){

			float rand = Random.Range(0f, 100f);
		
			if(rand > chance){
				//no chance, return false
				used = true;
				return false;
			}

			if(spawned){
				//something here already, return false
				used = true;
				return false;
			}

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
				if(activeNames.Length > 0 && structure != null && structure.Length > 0){
					//look through active side missions
					for(int i = 0; i < activeNames.Length; i++){
						for(int j = 0; j < structure.Length; j++){
							if(structure[j].missionName == activeNames[i]){
								
								targetObject = structure[j].structureObject;
								// The break leaves only the inner loop, so the last shuffled
								// mission name that has a structure decides what spawns.
								break;
							}
						}
					}
				}
			}

			if(targetObject){
				//spawn structure
				Instantiate(targetObject, transform.position, 
				            transform.rotation);
				spawned = true;
				used = true;
				return true;
			}

			used = true;
			return false;
		}else{
			//something called spawn more than once!
			return false;
		}

	}

	//for lesser druid mission
	public void spawnSpecificItem(string missionName){

		// Ignores used and chance; only an existing spawn blocks it, and it places the first entry
		// with the given mission name.
		if(spawned){
			//do nothing
			return;
		}

		for(int i = 0; i < structure.Length; i++){
			if(structure[i].missionName == missionName){
				Instantiate(structure[i].structureObject, transform.position,
				            transform.rotation);
				spawned = true;
				return;
			}
		}
	}

	IEnumerator delaySpawn(){
		
		yield return new WaitForSeconds(1.5f);
		
		spawnItem();
	}
	
	[System.Serializable]
	public class questLoot{
		
		public GameObject structureObject;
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
