/*
 * Each frame moves a deltaTime × speed share of the remaining distance toward lerpTarget, which
 * must be assigned.
 */
using UnityEngine;

public class lerpToTarget : MonoBehaviour
{
    public Transform lerpTarget;
    public float speed = 1.0f;

    private void Update()
    {
        transform.position = Vector3.Lerp(transform.position, lerpTarget.position, Time.deltaTime * speed);
    }
}
