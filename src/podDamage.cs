using UnityEngine;

public class podDamage : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Enemy")
		{
			// Sends 100 damage to the enemy and its children; receivers without gotHit are
			// ignored.
			other.BroadcastMessage("gotHit", 100f, SendMessageOptions.DontRequireReceiver);
		}
	}
}
