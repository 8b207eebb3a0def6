/*
 * Holds a spawn object plus options for a random Y value and parenting.
 */
using UnityEngine;

public class paintObject : MonoBehaviour {

	public GameObject spawnObject;
	public bool randomY;
	public bool parentOnSpawn = true;
}
