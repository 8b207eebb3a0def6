/*
 * Each time the object is enabled, gives its Rigidbody a random velocity with each axis between
 * -strength and strength; without one, it does nothing.
 */
using UnityEngine;

public class randomRigVelocity : MonoBehaviour
{
	public float strength = 1;
	
	void OnEnable ()
	{
		Rigidbody r = GetComponent<Rigidbody>();
		
		if(r)
		{
			r.velocity = new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), Random.Range(-strength, strength));
		}
	}
}
