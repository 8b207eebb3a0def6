/*
 * Grows an attack cone from nothing toward a fixed scale while it is enabled, and shrinks it
 * quickly once the attack is ending. Scale resets whenever the object is enabled or disabled, and
 * after enemyDied, enabling it no longer starts growth.
 */
using UnityEngine;

public class squidCone : MonoBehaviour
{
    private Vector3 endScale;
    private Vector3 shrinkScale;
    private bool starting;
    private bool ending;
    private bool canUse = true;

	// Use this for initialization
	void Start ()
    {
        // z stays at 0.04 in both targets, so the shrink flattens only x and y.
        endScale = new Vector3(.08f, .08f, .04f);
        shrinkScale = new Vector3(0, 0, .04f);
    }

    void OnEnable()
    {
        if ( canUse )
        {
            transform.localScale = Vector3.zero;
            starting = true;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if ( starting )
        {
            // Growth eases at deltaTime times 3 and shrinking at deltaTime times 12, so ending is
            // four times faster than growth.
            transform.localScale = Vector3.Lerp( transform.localScale, endScale, Time.deltaTime * 3 );
        }
        if ( ending )
        {
            transform.localScale = Vector3.Lerp( transform.localScale, shrinkScale, Time.deltaTime * 12 );
        }
    }

    void OnDisable()
    {
        transform.localScale = Vector3.zero;
        starting = false;
        ending = false;
    }

    public void doAoeEnd()
    {
        starting = false;
        ending = true;
    }

    public void enemyDied()
    {
        Debug.Log("LEG SHOULD STOP AOE");
        doAoeEnd();
        canUse = false;
    }
}
