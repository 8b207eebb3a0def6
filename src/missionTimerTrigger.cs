/*
 * Starts a side mission timer when a collider with targetTag enters or exits, or when the object
 * is enabled, depending on triggerType. The timer starts only if the side mission manager exists
 * and reports the mission for progressId as active.
 */
using UnityEngine;

public class missionTimerTrigger : MonoBehaviour {

    public enum triggerTypes {onEnter, onExit, onEnable}
    public enum endTypes {fail, succeed}

    public triggerTypes triggerType;
    public endTypes endType;
    public string missionName = string.Empty;
    public string progressId = string.Empty;
    public float timerAmount = 60;

    public string targetTag = "Player";

    void OnEnable () {
        if (triggerType == triggerTypes.onEnable) {
            checkEligibility();
        }
    }

    void OnTriggerEnter (Collider other) {
        if (triggerType == triggerTypes.onEnter) {
            if (other.tag == targetTag) {
                checkEligibility();
            }
        }
    }

    void OnTriggerExit (Collider other) {
        if (triggerType == triggerTypes.onExit) {
            if (other.tag == targetTag) {
                checkEligibility();
            }
        }
    }

    void checkEligibility () {
        Debug.Log("Player triggered timer!");
        // Every activation is logged, even when no timer starts.
        if (sideMissionManager.manager && sideMissionManager.manager.isMissionActiveById (progressId)) {
            Debug.Log("Timer should have started!");
            startTimer();
        }
    }

    void startTimer () {
        sideMissionTimer.timer.startTimer (timerAmount, progressId, missionName, endType);
    }

}
