using UnityEngine;
using System.Collections;

public class wormForcefield : MonoBehaviour {

	private bool scaleUp = true; // Scale up when true, sit there when false
	private bool scaleDown; // Scale down
	public float scaleMax = 1.5f; // Scale to
	private float scale = 0.1f; // Actual used scale
	public float damage = 2f; // Damage the forcefield does
	private float angle; // Angle of the forcefield
	
	void Start () {
	
	}
	
	/// <summary>
	/// Grows from 0.1 by 3 per second to scaleMax (about 0.47 s for 1.5). It then holds 4 s,
	/// shrinks by 4 per second, and is destroyed at 0.
	/// </summary>
	void Update () {
		
		// Scale up to max
		if(scaleUp == true) {
			scale += Time.deltaTime * 3;
			
			if(scale >= scaleMax) { // Stop growing and wait to scale down
				scaleUp = false;
				StartCoroutine(delayScaleDown());
			}
		}
		
		if(scaleDown == true) {
			scale -= Time.deltaTime * 4;
			
			if(scale <= 0) { // Life off the forcefield
				scaleDown = false;
				doDestroy();
			}
		}
		
		// Apply the scales we got earlier
		transform.localScale = new Vector3(scale, scale, scale);
		
		// Rotate the effect (choppy forcefield look.. with ;))
		angle += Time.deltaTime * 30;
		transform.eulerAngles = new Vector3(270, angle, 0);
	}
	
	// Wait to scale down
	IEnumerator delayScaleDown() {
		yield return new WaitForSeconds(4);
		scaleDown = true;
	}
	
	// Destroy forcefield
	void doDestroy() {
		Destroy(gameObject);
	}
	
	// Send message (damage player)
	void OnTriggerStay(Collider other) {
		if(other.tag == "Player") {
			// Sent on every physics step the player stays inside, so damage adds up with time
			// spent in the field, not once per contact.
			other.SendMessage("gotHit", damage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
