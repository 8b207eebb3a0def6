/*
 * Water volume that reports to its sharkBoss. The boss's own collider entering calls enteredWater,
 * and a Player-tagged collider entering or leaving calls playerEnteredWater or playerExitedWater.
 */
using UnityEngine;

public class sharkWaterTrigger : MonoBehaviour
{

    public sharkBoss boss;
    // Use this for initialization

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if(boss != null)
        {
            // Compares transforms, so only a collider on the boss's own object counts.
            if (other.transform == boss.transform)
            {
                boss.enteredWater();
            }

            if (other.tag == "Player")
            {
                boss.playerEnteredWater();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (boss != null)
        {
            if (other.tag == "Player")
            {
                boss.playerExitedWater();
            }
        }
    }
}
