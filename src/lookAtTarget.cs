/*
 * Turns this object to face target by slerping its local rotation toward a look rotation built
 * from the direction to the target; forceInitialAngle snaps to that rotation once in Start.
 */
using UnityEngine;

public class lookAtTarget : MonoBehaviour
{
    public GameObject target;
    public bool forceInitialAngle;
    /// <summary>
    /// Last computed facing; it stays unchanged when the target sits exactly on this position,
    /// because a zero direction has no look rotation.
    /// </summary>
    Quaternion lookRot;
    public float lerpSpeed = 4;

    private void Start()
    {
        if (forceInitialAngle)
        {
            // fixLook reads target.transform, so target must be assigned by Start when
            // forceInitialAngle is set.
            fixLook();
        }
    }

    private void Update()
    {
        if (target)
        {
            rotateToTarget();
        }
    }

    private void rotateToTarget()
    {
        Vector3 origin = transform.position;

        Vector3 direction = (target.transform.position - origin).normalized;

        if (direction != Vector3.zero) lookRot = Quaternion.LookRotation(direction);


        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(lookRot.eulerAngles), Time.deltaTime * lerpSpeed);
    }

    private void fixLook()
    {
        Vector3 origin = transform.position;

        Vector3 direction = (target.transform.position - origin).normalized;

        if (direction != Vector3.zero) lookRot = Quaternion.LookRotation(direction);

        transform.localRotation = Quaternion.Euler(lookRot.eulerAngles);
    }
}
