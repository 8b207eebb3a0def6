/*
 * Fades to the star map scene the first time an object with targetTag enters this trigger. The
 * used flag stops any repeat fades.
 */
using UnityEngine;

public class endSceneTrigger : MonoBehaviour {

    public string targetTag = "Player";

    bool used;

    void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    void OnTriggerEnter(Collider other)
    {
        if (!used)
        {
            if (other.tag == targetTag)
            {
                used = true;
                endScene();
            }
        }
    }

    void endScene()
    {
        faderManager.fader.fadeToScene("starmap");
    }
}
