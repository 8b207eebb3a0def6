/*
 * Tracks whether the player object is inside this trigger collider; snailBoss reads playerHere to
 * force its shell-hide attack.
 */
using UnityEngine;

public class snailPlayerTrigger : MonoBehaviour {

    GameObject target;

    internal bool playerHere = false;

    void Update() {
        if (!target) {
            target = playerControls.player;
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject == target) {
            playerHere = true;
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.gameObject == target) {
            playerHere = false;
        }
    }
}
