/*
 * Passes hits on a mesh part to the enemy root given through setEnemyParent: to its enemyHealth
 * normally, or as a SendMessage when noEnemyHealth is set.
 */
using UnityEngine;

public class meshHitCollider : MonoBehaviour
{
    Transform rootParent;

    public bool noEnemyHealth;

    public void setEnemyParent(Transform other)
    {
        rootParent = other;
    }


    public void gotHit(float amount)
    {
        if (!noEnemyHealth)
        {
            if (rootParent)
            {
                rootParent.GetComponent<enemyHealth>().gotHit(amount);
            }
        }
        else
        {
            // DontRequireReceiver lets a root without a gotHit method ignore the message.
            rootParent.SendMessage("gotHit", amount, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void explosionHit(float amount)
    {
        Debug.LogError("Explosion Hit");
        if (!noEnemyHealth)
        {
            if (rootParent)
            {
                rootParent.GetComponent<enemyHealth>().explosionHit(amount);
            }
        }
        else
        {
            rootParent.SendMessage("explosionHit", amount, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Disabling this collider stops the part from taking further hits once the enemy is dead.
    /// </summary>
    public void enemyDied()
    {
        Collider useCollider = GetComponent<Collider>();
        if (useCollider)
        {
            useCollider.enabled = false;
        }
    }
}
