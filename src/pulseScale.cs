using UnityEngine;

public class pulseScale : MonoBehaviour {

	float origScale;
	public float scale = 1.1f;
	public float speed = 3;

	// Use this for initialization
	void Start () {
		origScale = transform.localScale.x;
	}
	
	// Update is called once per frame
	void Update () {
		// Oscillates uniformly between origScale*(2-scale) and origScale*scale; with 1.1 that is
		// 0.9x to 1.1x. Only the x scale is sampled.
		transform.localScale = Vector3.one*origScale + Vector3.one*Mathf.Sin(Time.time*speed)*((1-scale)*origScale);
	}
}
