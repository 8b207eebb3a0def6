/*
 * Pins this object's world y to yPos every frame, leaving x and z free.
 */
using UnityEngine;

public class staticYPosition : MonoBehaviour
{
    public float yPos;

	void Update ()
    {
        transform.position = new Vector3( transform.position.x, yPos, transform.position.z );
	}
}
