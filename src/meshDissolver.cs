/*
 * Animates the _DissolvePower float on every material of this renderer between -0.5 and 0.65 at
 * half a unit per second, so a full pass takes about 2.3 seconds. It dissolves in on Start and can
 * also be started by other code or by the G and H keys.
 */
using System.Collections;
using UnityEngine;

public class meshDissolver : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(dissolveIn());
    }

    public void doDissolveIn()
    {
        StartCoroutine(dissolveIn());
    }
    public void doDissolveOut()
    {
        StartCoroutine(dissolveOut());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            doDissolveOut();
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            doDissolveIn();
        }
    }

    IEnumerator dissolveIn()
    {
        float counter = -0.5f;
        // The value is written before each step, so the last value set is the final one below
        // 0.65, not 0.65 itself.
        while (counter < 0.65f)
        {
            for (int i = 0; i < GetComponent<Renderer>().materials.Length; i++)
            {
                GetComponent<Renderer>().materials[i].SetFloat("_DissolvePower", counter);
            }
            counter += Time.deltaTime / 2;
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator dissolveOut()
    {
        float counter = 0.65f;
        while (counter > -0.5f)
        {
            for (int i = 0; i < GetComponent<Renderer>().materials.Length; i++)
            {
                GetComponent<Renderer>().materials[i].SetFloat("_DissolvePower", counter);
            }
            counter -= Time.deltaTime / 2;
            yield return new WaitForEndOfFrame();
        }
    }
}
