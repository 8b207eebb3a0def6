using UnityEngine;

/// <summary>
/// Gives the player the turretDog weapon and spawns the pet at this position as soon as the object
/// starts. playerControls.player must already exist.
/// </summary>
public class pugglesUnlock : MonoBehaviour {

	public GameObject pugglesPrefab;

	// Use this for initialization
	void Start () {
	
		//unlock turret dog
		playerControls.player.GetComponent<playerWeapons>().gotNewWeapon("turretDog");
		GameObject tempPugs = Instantiate(pugglesPrefab, transform.position, Quaternion.Euler(0,0,0)) as GameObject;
		
		playerControls.player.GetComponent<playerWeapons>().setActivePuggles(tempPugs);//poggles are turret dog

	}

}
