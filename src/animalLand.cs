/*
 * Keeps an occupied flag behind getOccupied and setOccupied, and makes sure the object has a
 * Rigidbody.
 */
using UnityEngine;

public class animalLand : MonoBehaviour {
    bool occupied = false;

	// Use this for initialization
	void Start () {
        if (!GetComponent<Rigidbody>())
        {
            gameObject.AddComponent<Rigidbody>();
            // Kinematic, so gravity and physics forces never move the object.
            GetComponent<Rigidbody>().isKinematic = true;
        }
        
    }

    public bool getOccupied()
    {
        return occupied;
    }

    public void setOccupied(bool state)
    {
        occupied = state;
    }
}
