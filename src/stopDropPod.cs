/*
 * A tenth of a second after the scene starts, calls checkpointOverride on the pod manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class stopDropPod : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(delayStop());
    }

    IEnumerator delayStop()
    {
        yield return new WaitForSeconds( .1f );

        podManager.pod.checkpointOverride();
    }
}
