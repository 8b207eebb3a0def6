using UnityEngine;

public class randomMovement : MonoBehaviour {

    public Vector2 xRange = new Vector2(-10, 10);
    public Vector2 yRange = new Vector2(0, 0);
    public Vector2 zRange = new Vector2(-10, 10);

    public float speed = 4.0f;
    public float turnSpeed = 2.5f;

    public float destinationWaitTime = 10;

    public float idleTime;
    public bool usingGravity;
    public Transform yChild;

    CharacterController controller;
    Quaternion lookRot;
    Vector3 targetPos;
    Vector3 origPos;
    Vector3 move;
    bool died;
    float gravity;
    float counter;
    bool moving = true;

	// Use this for initialization
	void Start () {
        //flat pos allows for gravity movement
        origPos = flatVector3(transform.position);

        controller = GetComponent<CharacterController>();
        //start moving towards forward facing direction
        targetPos = origPos + yChild.transform.forward * 5;
        
        // Resets the root rotation; only yChild is turned afterwards.
        transform.rotation = Quaternion.Euler(Vector3.zero);
	}
	
	Vector3 flatVector3(Vector3 v3)
	{
		if(!usingGravity)
		{
			return v3;
		}
		
		return new Vector3(v3.x, 0, v3.z);
	}
	
	// Update is called once per frame
	void Update () {
		if(usingGravity)
		{
			if(!controller.isGrounded)
			{
				// Falling speed grows by 3 units per second each second while airborne and resets
				// once grounded.
				gravity -= Time.deltaTime * 3.0f;
			}
			else
			{
				gravity = 0;
			}
		}
		
		if(!died)
		{
			//if doing idle loop
			if(moving)
			{
				rotateToTarget();
		    
		        //forward movement
		        move = -yChild.forward;
		        
		        // Skips Move when the step is zero.
		        if((new Vector3(move.x * speed, gravity, move.z * speed) * Time.deltaTime).sqrMagnitude > 0)
		        {
		        	if(usingGravity)
		        	{
		                controller.Move(new Vector3(move.x * speed, gravity, move.z * speed) * Time.deltaTime);
		            }
		            else
		            {
				        controller.Move(move * speed * Time.deltaTime);
			        }
		        }
		        
		        
		        counter = counter - Time.deltaTime;
		        
		        float dist = Vector3.Distance(flatVector3(transform.position), targetPos);
		        
		        //if we're at our destination or we haven't made it in time, move to a new destination
		        if(dist < 0.5f || counter <= 0)
		        {
					// With idleTime, the creature waits that long before choosing the next
					// destination.
					if(idleTime > 0) //if we have an idle loop, stop moving when we reach our destination
					{
						moving = false;
				        
				        counter = idleTime;
					}
					else //if no idle loop, continuously move
					{
						chooseNewDestination();
					}
		        }
		    }
			else //if we're doing an idle loop, idle until the idle timer is up, then choose a new loop
			{
				counter -= Time.deltaTime;
				
				if(counter <= 0)
				{
					chooseNewDestination();
				}
			} 
    	}
	}
	
	void rotateToTarget()
	{
		Vector3 v1;
		
		if(usingGravity)
		{
			v1 = new Vector3(transform.position.x, 0, transform.position.z);
		}
		else
		{
			v1 = transform.position;
		}
		Vector3 v2 = targetPos;
        
        Vector3 dir = (v1 - v2).normalized;
        
        //with our direction, use look rotation
        //if we don't supply a direction, our look rotation will be 0, 0, 0 which would stop the sub from rotating
        lookRot = Quaternion.Euler(0, 0, 0);
        
        if(dir != Vector3.zero)
        {
            lookRot = Quaternion.LookRotation(dir);
        }
        
        yChild.localRotation = Quaternion.Slerp(yChild.localRotation, lookRot, Time.deltaTime * turnSpeed);
	}
	
	//this will be different for robots because they want to stay on the ground
	public void chooseNewDestination()
	{
		moving = true;
		
		if(!usingGravity)
		{
			// Targets are random offsets within the ranges around the start point, not the current
			// position.
			targetPos = new Vector3(origPos.x + Random.Range(xRange.x, xRange.y), origPos.y + Random.Range(yRange.x, yRange.y), origPos.z + Random.Range(zRange.x, zRange.y));
		}
		else
		{
			targetPos = new Vector3(origPos.x + Random.Range(xRange.x, xRange.y), 0, origPos.z + Random.Range(zRange.x, zRange.y));
		}
		
		counter = destinationWaitTime;
	}
	
	/// <summary>
	/// Once died is set, Update does no movement or turning; only gravity still builds up.
	/// </summary>
	public void enemyDied()
	{
		moving = false;
		died = true;
	}
}
