/*
 * Destroys its game object after life seconds, counted down each frame.
 */
using UnityEngine;

public class objectLife : MonoBehaviour {

	public float life = 1;

	void Start () {
	
	}

	void Update () {
		life -= Time.deltaTime;
		if (life <= 0) {
			Destroy(gameObject);
		}
	}
}
