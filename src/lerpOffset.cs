/*
 * Eases toward target's position plus offset, covering deltaTime × lerpSpeed of the gap each
 * frame, e.g. 5% per frame at 60 fps with speed 3.
 */
using UnityEngine;

public class lerpOffset : MonoBehaviour
{
    public Transform target;
    public Vector3 offset = Vector3.zero;
    public float lerpSpeed = 3;

    private void Update()
    {
        if (target)
        {
            transform.position = Vector3.Lerp(transform.position, target.position + offset, Time.deltaTime * lerpSpeed);
        }
    }
}
