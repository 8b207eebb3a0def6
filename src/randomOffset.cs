/*
 * Shifts the object once at Start by a random amount between min and max on each axis; by default
 * this moves it 1 to 10 units down.
 */
using UnityEngine;

public class randomOffset : MonoBehaviour {

	public Vector3 min = new Vector3(0, -10, 0);
	public Vector3 max = new Vector3(0, -1, 0);

	void Start () {
		float _x = Random.Range(min.x, max.x);
		float _y = Random.Range(min.y, max.y);
		float _z = Random.Range(min.z, max.z);
		transform.position +=(new Vector3(_x, _y, _z));
	}
}
