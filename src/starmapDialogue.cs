/*
 * When the scene starts, plays each dialogue tied to the current story step, once per save. Each
 * sDialogue's name doubles as its save key: 0 means unseen, and the key is set to 1 before the
 * dialogue object is activated after delayBeforeStart seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class starmapDialogue : MonoBehaviour
{
    [System.Serializable]
    public class sDialogue
    {
        public string name;
        public int storyId;
        public GameObject dialogueObject;
    }

    public sDialogue[] storyDialogues;
    public float delayBeforeStart = 2f;

	// Use this for initialization
	void Start ()
    {
        if ( storyManager.story )
        {
            checkForDialogue();
        }
    }

    void checkForDialogue()
    {
        // Every matching entry is started, so two entries with the same storyId both play, each
        // after the same delay.
        int currentStory = storyManager.story.getCurrentNumber();
        for (int i = 0; i < storyDialogues.Length; i++)
        {
            if ( storyDialogues[i].storyId == currentStory )
            {
                if ( saveManager.GetInt( storyDialogues[i].name ) == 0 )
                {
                    saveManager.SetInt( storyDialogues[i].name, 1 );
                    StartCoroutine( delayDialogue( storyDialogues[i].dialogueObject ) );
                }
            }
        }
    }

    IEnumerator delayDialogue( GameObject target )
    {
        yield return new WaitForSeconds( delayBeforeStart );
        target.SetActive( true );
    }
}
