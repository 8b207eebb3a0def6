using UnityEngine;

/// <summary>
/// Trigger on a melee temporary weapon: while the swing has it unlocked, whatever it touches
/// other than the player takes its damage through gotHit, as a bullet's target does.
/// </summary>
public class hitEnemy : MonoBehaviour {

	public float damage = 1f;

	/// <summary>
	/// Locked outside a swing, so carrying the weapon into something does no harm.
	/// </summary>
	public bool weaponLocked = true;

	void OnTriggerEnter (Collider other) {
		if (!weaponLocked && other.tag != "Player") {
			other.SendMessage ("gotHit", damage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
