/*
 * Finds a target near a tapped point by sweeping a growing trigger box from the camera toward that
 * point for 0.15 seconds. The first tagged collider inside the box and within a 20 degree cone of
 * the camera's forward direction is passed to targetingTrigger.setTapTarget, and the sweep stops.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// This handles the node and input for the auto targeting on controller and mobile
/// </summary>
public class targetNode : MonoBehaviour {
	public static targetNode node;
	public string[] tags;
	public playerWeapons weapons;
	public Transform cam;
	bool canCheck;
	float goTime;

	Vector3 startPos;
	Vector3 targetPos;
	
	Transform[] transforms;

	BoxCollider col;

	const float weaponLockOnConeDegrees = 20.0f;
	float weaponLockOnCos = 0.0f;

	// Use this for initialization
	void Start () {
		if(!node){
			node = this;
		}
		col = GetComponent<BoxCollider>();

		// Cosine of the cone half-angle, about 0.94; onScreen accepts directions whose dot product
		// with the camera forward exceeds it.
		weaponLockOnCos = Mathf.Cos(weaponLockOnConeDegrees * Mathf.Deg2Rad);
	}

	// Update is called once per frame
	void Update () {
		if(canCheck){
			// goTime reaches 1 after 0.15 seconds, which matches the wait in doCheck. Example at
			// goTime 0.75: length 225 and width Lerp(4, 60, 0.5) = 32, so the box widens only in
			// the second half of the sweep.
			goTime += Time.deltaTime * 6.6666665f;
			col.size = Vector3.Lerp(new Vector3(0,0,0), new Vector3(0,0, 300), goTime);
			col.size = Vector3.Lerp(new Vector3(4,4, col.size.z), new Vector3(60,60, col.size.z), Mathf.Clamp((goTime-0.5f)*2, 0,1));
			// Putting the centre at half the length keeps the near face at the node, so the box
			// extends forward only.
			col.center = new Vector3(0,0, col.size.z/2);

		}else{
			col.size = Vector3.zero;
			col.center = Vector3.zero;
		}
	}

	public void checkForTarget(Vector3 pos){

		StartCoroutine(doCheck(pos));
	}

	IEnumerator doCheck(Vector3 pos){

		GetComponent<Rigidbody>().isKinematic = false;
		transforms = new Transform[0];
		canCheck = true;
		goTime = 0;

		transform.position = cam.position;
		startPos = cam.transform.position;
		targetPos = pos;

		transform.rotation = cam.transform.rotation;
		// Facing the point makes the box's local forward axis run from the camera to the tap.
		transform.LookAt(pos);
		
		yield return new WaitForSeconds(.15f);
		canCheck = false;
		getClosestObject();
		GetComponent<Rigidbody>().isKinematic = true;
	}

	bool onScreen(GameObject objectInQuestion)
	{

		Vector3 delta = objectInQuestion.transform.position - cameraManager.Instance.cam.transform.position;

		Vector3 dir = delta.normalized;
		float deltaDotProduct = Vector3.Dot(cameraManager.Instance.cam.transform.forward, dir);
		if (deltaDotProduct > weaponLockOnCos)
		{
			return true;
		}

		return false;
	}
	void OnTriggerStay(Collider other){
		if(canCheck){
			for(int x = 0;x<tags.Length;x++){
				if(other.tag == tags[x]){
					// Grapple tags count only while weaponIsActive(6) returns true; every other
					// listed tag always counts.
					if(tags[x] == "GrapplePoint" && weapons.weaponIsActive(6) || tags[x] == "GrappleSwing" && weapons.weaponIsActive(6) || tags[x] != "GrapplePoint" && tags[x] != "GrappleSwing"){
						if (onScreen(other.gameObject))
						{
							canCheck = false;
							targetingTrigger.trigger.setTapTarget(other.transform);
						}
					}
				}
			}
		}
	}

	void addToList(Transform other){
		Transform[] temp = transforms;
		transforms = new Transform[temp.Length + 1];
		for(int x = 0;x<temp.Length;x++){
			transforms[x] = temp[x];
		}
		transforms[temp.Length] = other;

	}

	void getClosestObject(){
		float dist = 1000;
		int obj = -1;
		for(int x = 0;x<transforms.Length;x++){
			if(transforms[x]){
				float newDist = Vector3.Distance(transform.position, transforms[x].position);
				if(newDist < dist){	
					dist = newDist;
					obj = x;
				}
			}
		}
		if(obj != -1){
			targetingTrigger.trigger.setTapTarget(transforms[obj]);
		}
	}

}
