/*
 * Publishes this object's position through a static reference as the place to recover the player
 * to.
 */
using UnityEngine;

public class staticRecoverPlayer : MonoBehaviour
{
    public static staticRecoverPlayer manager;

    void Start()
    {
        manager = this;
    }

    public Vector3 recoverPosition()
    {
        return transform.position;
    }
}
