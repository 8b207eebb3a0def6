/*
 * Holds a scanner reference and targeting state; Update does nothing.
 */
using UnityEngine;

public class scanTrigger : MonoBehaviour
{
    public playerScanner scan;
    private GameObject scanTarget;

    private bool targeting;




	void Update () 
	{
	}
}
