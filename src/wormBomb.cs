/*
 * When an object named projectileTrigger enters, spawns shieldObject here, one unit below that
 * object's height, then destroys itself; canUse blocks a second spawn.
 */
using UnityEngine;

public class wormBomb : MonoBehaviour
{
		public GameObject shieldObject;

		bool canUse = true;

		float yPos;
	
		void Start ()
		{
	
		}
	
		void Update ()
		{
	
		}

		void OnTriggerEnter (Collider other)
		{
				if (canUse && other.transform.name == "projectileTrigger") {
						yPos = other.transform.position.y;
						canUse = false;
						spawnShield ();
				}
		}

		void spawnShield ()
		{
				Instantiate (shieldObject, new Vector3 (transform.position.x, yPos - 1, transform.position.z), Quaternion.Euler (270, 0, 0));
				Destroy (gameObject);
		}
}
