/*
 * Damages a Player-tagged collider inside this trigger each physics step with gotHit, unless
 * toxinResistance is nonzero.
 */
using UnityEngine;

public class hazardDamage : MonoBehaviour
{
		public float damagePerSecond = 1;

		void OnTriggerStay (Collider other)
		{
				if (other.tag == "Player") {
						if (saveManager.GetInt ("toxinResistance") == 0) {
								other.SendMessage ("gotHit",damagePerSecond,SendMessageOptions.DontRequireReceiver);
						}

				}
		}
}
