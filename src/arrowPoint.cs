using UnityEngine;

/// <summary>
/// Combat screen arrow pointing from the ship towards one enemy ship; removed when that enemy is
/// gone.
/// </summary>
public class arrowPoint : MonoBehaviour {

	Transform target;
	Transform origin;

	public void getTargets (Transform a_Target, Transform a_Origin) {
		target = a_Target;
		origin = a_Origin;
	}

	void Update () {
		if (!target) {
			Destroy (gameObject);
			return;
		}
		// The enemy's direction across the ship's view, with the arrow's art pointing right.
		Vector3 dir = origin.InverseTransformDirection (target.position - origin.position);
		transform.localRotation = Quaternion.Euler (0f, 0f, Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg);
	}
}
