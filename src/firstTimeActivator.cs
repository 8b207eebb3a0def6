/*
 * On the first menu load only, while the save key menuFirstLoaded is 0, stores 1 in it and
 * activates the dialogue object.
 */
using UnityEngine;

public class firstTimeActivator : MonoBehaviour
{
    public GameObject activateDialogue;

	// Use this for initialization
	void Start ()
    {
		if (saveManager.GetInt("menuFirstLoaded") == 0)
        {
            saveManager.SetInt("menuFirstLoaded", 1);
            activateDialogue.SetActive(true);
        }
	}
}
