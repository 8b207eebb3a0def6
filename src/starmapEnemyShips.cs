/*
 * Shows one chosen ship and slides this object from its start position to endPos.
 */
using UnityEngine;

public class starmapEnemyShips : MonoBehaviour
{
    public float speed = 1;
    public Vector3 endPos;
    private float goTime;
    private Vector3 startPos;
    public GameObject[] ships;
    private bool use;

	// Use this for initialization
	void Start ()
    {
        startPos = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if ( use )
        {
            goTime += Time.deltaTime * speed;
            // Lerp clamps goTime above 1, so the move ends at endPos after 1/speed seconds; for
            // example, 2 seconds at speed 0.5.
            transform.position = Vector3.Lerp( startPos, endPos, goTime );
        }
	}

    public void startEnemyShip( int num )
    {
        ships[num].SetActive( true );
        use = true;
    }
}
