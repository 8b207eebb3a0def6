/*
 * Forwards trigger entries to a flyingInsect, taken from the parent if unassigned, when the
 * entering object's name equals the insect's land tag; an empty tag disables forwarding.
 */
using UnityEngine;

public class specialLandTrigger : MonoBehaviour {

    public flyingInsect insectScript;

    string landTag = string.Empty;

    void Start() {

        if (!insectScript) {
            insectScript = transform.parent.GetComponent<flyingInsect>();
        }

        if (insectScript) {
            landTag = insectScript.getLandTag();
        }

    }

    void OnTriggerEnter(Collider other) {

        if (landTag != string.Empty) {

            if (other.name == landTag) {
                insectScript.checkLandTrigger(other.transform);
            }



        }

    }
}
