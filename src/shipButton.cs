/*
 * After a configurable delay, pressedButton calls uiManager's turnOnInventory with argument 1.
 */
using UnityEngine;
using System.Collections;

public class shipButton : MonoBehaviour
{

    public float delay = 0.5f;

    public void pressedButton()
    {
        StartCoroutine(doDelay());
    }

    IEnumerator doDelay()
    {
        yield return new WaitForSeconds(delay);

        uiManager.manager.turnOnInventory(1);
    }
}
