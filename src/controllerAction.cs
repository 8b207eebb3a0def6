/*
 * Sends the configured message to the target when an outside raycast reports a distance below the
 * threshold, and can be limited to one use.
 */
using UnityEngine;

public class controllerAction : MonoBehaviour {
	
	public GameObject target;
	public float distance = 5f;
	public bool oneTimeUse = false;
	public string message = "callEvent";
	private bool used = false;
	
	public void doRaycastEvent (float dist) {
		if (dist < this.distance) {
			this.doActivation();
		}
	}
	
	private void doActivation () {
		if (!this.used) {
			if (this.oneTimeUse) {
				// Marked before sending, so every later call returns without sending anything.
				this.used = true;
			}
			
			this.target.SendMessage (this.message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
