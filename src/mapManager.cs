/*
 * Keeps a camera 30 units above a target, optionally turned to the target's heading. It disables
 * the camera while the target is missing or inactive and re-enables it when the target returns.
 */
using UnityEngine;

public class mapManager : MonoBehaviour {

	public Transform followTarget;
	private Camera cam;
	public bool doRotation = true;

	public bool globalMap;

	private bool active = true;

	// Use this for initialization
	void Start () {
		cam = GetComponent<Camera> ();

		if (!globalMap) {
			if (isIphoneX ()) {
				var r = cam.rect;
				// Shifts the viewport of a non-global map when the aspect check passes.
				r.center = new Vector2 (1.283f, 1.2f);
				cam.rect = r;
			}
		}
	}

	private bool isIphoneX(){
		// Width over height times 9, rounded to one decimal: 1950×900 gives 19.5 and passes, while
		// 1920×1080 gives 16.0.
		float aspect = (Screen.width * 1.0f / Screen.height * 1.0f) * 9;
		aspect = Mathf.Round (aspect * 10) / 10;

		return aspect == 19.5f;
	}
	
	// Update is called once per frame
	void Update () {

		if (this == null) {
			return;
		}

		if (followTarget != null) {
			transform.position = new Vector3(followTarget.position.x, followTarget.position.y + 30, followTarget.position.z);
		
			if (doRotation) {
				transform.rotation = Quaternion.Euler (90, followTarget.eulerAngles.y, 0);
			}
		}

		if (active) {
			if (followTarget == null || !followTarget.gameObject.activeInHierarchy) {
				if (cam) {
					cam.enabled = false;
				}
				active = false;
			}
		} else {
			
			if (followTarget != null && followTarget.gameObject.activeInHierarchy) {
				if (cam) {
					cam.enabled = true;
				}
				active = true;
			}
		}
	}

	public void updateSize(int scale){
		
		Camera cam = GetComponent<Camera> ();

		if (cam) {
			// Orthographic size grows 3.3 units per scale step, so scale 3 gives 9.9.
			cam.orthographicSize = scale * 3.3f;
		}
	}

	public void setCameraState(bool state){
		// Uses the camera cached in Start, so Start must have run first.
		cam.enabled = state;
	}
}
