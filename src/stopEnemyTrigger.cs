using UnityEngine;

public class stopEnemyTrigger : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    void OnTriggerEnter( Collider other )
    {
        if ( other.tag == "Enemy" )
        {
            // Only Enemy-tagged colliders are told to return. Objects without the handler are
            // ignored.
            other.SendMessage( "returnToOrigin", SendMessageOptions.DontRequireReceiver );
        }
    }
}
