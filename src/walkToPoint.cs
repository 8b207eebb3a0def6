/*
 * Walks a CharacterController toward a target until it is within 1.5 units, then stops for good
 * because following is never set back to true. yChild is turned to face away from the target,
 * which is why movement uses its negative forward.
 */
using UnityEngine;

public class walkToPoint : MonoBehaviour{
public Transform target;
public Transform yChild;

CharacterController controller;

public float speed = 4;

public float turnSpeed = 2.5f;

bool following = true;

	void Start () {
		controller = GetComponent<CharacterController> ();
	}

Vector3 move;

float gravity = 0;

Quaternion lookRot;

	void Update () {

		if (target) {
		rotateToTarget ();
		}


		// Falling speed grows by 3 per second in the air, and -0.5 keeps the controller pressed to
		// the ground. speed also scales this vertical part.
		if (!controller.isGrounded){
			gravity -= Time.deltaTime*3;
		}else{
			gravity = -0.5f;
		}

			if (following) {
				move = -yChild.forward;

			float dist = Vector3.Distance (transform.position, target.position);

			if (dist < 1.5f) {
				following = false;
			}

			} else {
			move = Vector3.zero;
			}



		controller.Move (new Vector3(move.x,gravity,move.z)*Time.deltaTime*speed);
	}


	void rotateToTarget(){
		// Only the target keeps its height here, and only the yaw of the result is applied.
		Vector3 targetPos = new Vector3 (transform.position.x,0, transform.position.z);

		Vector3 targetDir = (targetPos - target.position).normalized;

		lookRot = Quaternion.Euler (0, 0, 0);

		if (targetDir != Vector3.zero) {
			lookRot = Quaternion.LookRotation (targetDir);
		}

		yChild.localRotation = Quaternion.Slerp (yChild.localRotation, Quaternion.Euler(0,lookRot.eulerAngles.y,0), Time.deltaTime * turnSpeed);
	}
}
