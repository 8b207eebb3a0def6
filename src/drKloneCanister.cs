using UnityEngine;

/// <summary>
/// One of the klone spider's canisters, the target of its third stage: hits drain its health
/// and the boss adds up all canisters for its bar and its death.
/// </summary>
public class drKloneCanister : MonoBehaviour {

	public kloneSpiderBoss bossScript;
	public float health = 10f;

	bool canHurt;

	/// <summary>
	/// Called by the boss at the start of stage three; hits before that do nothing.
	/// </summary>
	public void setupCanister () {
		canHurt = true;
	}

	public void gotHit (float amount) {
		if (canHurt && health > 0f) {
			health = Mathf.Max (0f, health - amount);
			BroadcastMessage ("enemyHurt", SendMessageOptions.DontRequireReceiver);
			bossScript.updateCanisterHealth ();
		}
	}

	public void explosionHit (float amount) {
		gotHit (amount);
	}
}
