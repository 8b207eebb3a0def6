using UnityEngine;

public class aggroTrigger : MonoBehaviour
{
    float counter = 0;
    bool canCheck = false;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
        counter += Time.deltaTime;

        // Checks open at most every 0.1 seconds; at 60 fps that is about every sixth frame.
        if (counter > 0.1f)
        {
            canCheck = true;
            counter = 0;
        }
	}

    void resetCheck()
    {
        counter = 0;
        canCheck = false;
    }

    void OnTriggerStay(Collider other)
    {
                         
        if (canCheck)  //use a timed delay to try to alleviate the checks happening too fast
        {
            if (other.transform.tag == "Player")
            {
                // Closing the window before sending stops one contact from firing on every physics
                // step.
                resetCheck();
                // DontRequireReceiver lets a parent without setAggroTarget ignore the message
                // instead of logging an error.
                transform.parent.SendMessage("setAggroTarget", other.transform, SendMessageOptions.DontRequireReceiver);
            }

            if (other.transform.tag == "Enemy" || other.transform.tag == "Creature")
            {
                resetCheck();
                basicGroundEnemy bgnScript = other.GetComponent<basicGroundEnemy>();
				bool whaleIgnore = false;
				if(bgnScript){
					// Tame creatures never become aggro targets.
					if(bgnScript.behaviorType == aggressionType.tame){
						whaleIgnore = true;
					}
				}

                if(!whaleIgnore){
                	transform.parent.SendMessage("setAggroTarget", other.transform, SendMessageOptions.DontRequireReceiver);
				}
            }
        }
    }
}
