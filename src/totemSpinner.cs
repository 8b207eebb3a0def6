/*
 * Once callEvent has been called and startDelay seconds have passed, the object spins about the Y
 * axis and rises toward one unit above its start position. The spin speeds up gradually toward its
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class totemSpinner : MonoBehaviour
{
    public float speed;
    public bool invert;

    private float actualSpeed;

    public float startDelay = 1;

    private float angle;
    private Vector3 origPos;

    private bool doSpin;
    private float goTime;

    // Use this for initialization
    void Start()
    {
        origPos = transform.position;
        // The spin continues from the starting Y angle. Euler(0, angle, 0) in Update drops any X
        // or Z tilt.
        angle = transform.eulerAngles.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (doSpin)
        {
            if (!invert)
            {
                angle += actualSpeed * Time.deltaTime;
            }
            else
            {
                angle -= actualSpeed * Time.deltaTime;
            }

            transform.rotation = Quaternion.Euler(0, angle, 0);

            goTime += Time.deltaTime / 4;
            // goTime grows by a quarter per second and serves as the lerp factor from the current
            // position. After about 4 seconds it reaches 1 and the object sits exactly one unit
            // up.
            transform.position = Vector3.Lerp(transform.position, (origPos + new Vector3(0, 1, 0)), goTime);

            if (actualSpeed < speed)
            {
                // Adds speed/4 per second, so actualSpeed reaches speed in about 4 seconds. The
                // last frame can push it slightly past speed.
                actualSpeed += Time.deltaTime * speed / 4;
            }
        }
    }

    public void callEvent()
    {
        StartCoroutine(doDelay());
    }

    IEnumerator doDelay()
    {
        yield return new WaitForSeconds(startDelay);
        doSpin = true;
    }
}
