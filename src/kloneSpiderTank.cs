/*
 * Passes explosion hits on the tank to the boss through glassTankHit and broadcasts enemyHurt down
 * the hierarchy, with a half-second cooldown held in canHurt.
 */
using System.Collections;
using UnityEngine;

public class kloneSpiderTank : MonoBehaviour
{
    public kloneSpiderBoss bossScript;

    bool canHurt = true;

    public void explosionHit(float amount)
    {
        if (canHurt)
        {
            // StartCoroutine runs resetHurt up to its first yield at once, so canHurt is already
            // false before the boss is told.
            StartCoroutine(resetHurt());
            bossScript.glassTankHit();
            BroadcastMessage("enemyHurt", SendMessageOptions.DontRequireReceiver);
        }
    }

    IEnumerator resetHurt()
    {
        canHurt = false;
        yield return new WaitForSeconds(0.5f);
        canHurt = true;
    }
}
