using UnityEngine;

/// <summary>
/// Shockwave of the ground slam: the sphere collider grows from 0 to 2 over about a third of a
/// second, then collapses back to 0.
/// </summary>
public class pterosaurPound : MonoBehaviour {

	SphereCollider col;
	float goTime = 0;
	bool growing = false;

	// Use this for initialization
	void Start () {
	
		col = GetComponent<SphereCollider>();

	}
	
	// Update is called once per frame
	void Update () {
	
		if(growing){
			goTime += Time.deltaTime * 3;
			// goTime rises at 3 per second, so the radius reaches 2 after about 0.33 seconds.
			col.radius = Mathf.Lerp(0, 2, goTime);
			if(goTime >= 1){
				goTime = 0;
				growing = false;
				col.radius = 0;
			}
		}

	}

	public void doColliderGrow(){
		col.radius = 0;
		goTime = 0;
		growing = true;
	}
}
