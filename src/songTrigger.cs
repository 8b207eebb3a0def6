/*
 * Switches the music manager to specificSong either when this component is enabled or when a
 * collider with triggerTag enters, as songTriggerType selects.
 */
using UnityEngine;

public class songTrigger : MonoBehaviour {

    public enum songTriggerTypes { triggerOnEnter, onEnable }
    public songTriggerTypes songTriggerType;

    public string triggerTag = "Player";
    public bool oneTimeUse = true;

    public AudioClip specificSong;


    bool used = false;

    void OnEnable() {
        if (songTriggerType == songTriggerTypes.onEnable) {
            doSongActivate();
        }
    }

    void OnTriggerEnter(Collider other) {

        if (songTriggerType == songTriggerTypes.triggerOnEnter) {

            if (other.tag == triggerTag) {
                doSongActivate();
            }
        }
    }

    void doSongActivate() {

        // With oneTimeUse, used is set before the song check, so a missing-song error still spends
        // the single use.
        if (used) { return; }

        if (oneTimeUse) {
            used = true;
        }

        if (specificSong != null) {
            musicManager.manager.setToSpecificSong(specificSong);
        } else {
            Debug.LogError("A specific song was not added to this script!", this.gameObject);
        }


    }

}
