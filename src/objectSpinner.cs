/*
 * Spins around the Y axis at speed degrees per second, using scaled or unscaled time in world or
 * local space. callEvent starts a spinner that is waiting for an event.
 */
using UnityEngine;

public class objectSpinner : MonoBehaviour {
	
	public float speed;
	public bool unscaled;
	public bool useLocalRotation;
	public bool lockXZ;
	public bool requiresEvent;
	
	float angle; 
	/// <summary>
	/// These stay zero unless lockXZ captures the initial tilt, so spinning otherwise flattens X
	/// and Z rotation.
	/// </summary>
	float x, z;
	
	void Start () {
		if (lockXZ) {
			if (!useLocalRotation) {
				x = transform.eulerAngles.x;
				z = transform.eulerAngles.z;
			} else {
				x = transform.localEulerAngles.x;
				z = transform.localEulerAngles.z;
			}
		}
	}
	
	void Update () {
		if (!requiresEvent) {
			if (!unscaled) {
				angle += speed * Time.deltaTime;
			} else {
				angle += speed * Time.unscaledDeltaTime;
			}
			if (!useLocalRotation) {
				transform.rotation = Quaternion.Euler(x,angle,z);
			} else {
				transform.localRotation = Quaternion.Euler(x,angle,z);
			}
		}
	}

	public void callEvent () {
		requiresEvent = false;
	}
}
