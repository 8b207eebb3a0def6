/*
 * Plays a named Animator state each time the object is enabled, either at once or after a delay.
 * If no Animator is assigned, it takes the one on the same object, and with none it does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class setAnimation : MonoBehaviour
{
    public Animator targetAnimator;
    public string animationName = "player-idle2";
    public float delay;
    public bool forceReset;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        if (!targetAnimator)
        {
            targetAnimator = GetComponent<Animator>();
        }

        if (!targetAnimator)
        {
            return;
        }

        // Only an exact zero plays in the same call; any other delay goes through the coroutine.
        if (delay == 0)
        {
            playAnimation();
        }
        else
        {
            StartCoroutine(delayAnimation());
        }
    }

    IEnumerator delayAnimation()
    {
        yield return new WaitForSeconds(delay);
        playAnimation();
    }

    void playAnimation()
    {
        if (forceReset)
        {
            // When forceReset is set, StopPlayback is called on the animator before Play.
            targetAnimator.StopPlayback();
        }
        targetAnimator.Play(animationName);
    }
}
