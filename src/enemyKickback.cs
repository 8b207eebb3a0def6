/*
 * Stores a push velocity from addKickback. Each frame it decays that push and hands the horizontal
 * part to the basicGroundEnemy on this object, sending zero once the push falls to 0.5 or below.
 * It removes itself at Start when there is no CharacterController.
 */
using UnityEngine;

public class enemyKickback : MonoBehaviour
{
    public float strength = 1;
    CharacterController controller; //enemy
    Vector3 vel;
    basicGroundEnemy groundEnemy;

    void Start ()
    {
        controller = GetComponent<CharacterController>();
        groundEnemy = GetComponent<basicGroundEnemy>();
        if (!controller)
        {
            Destroy(this);
        }
    }

    void Update ()
    {
        if (vel.magnitude > 0.5f)
        {
            if (groundEnemy)
            {
                // Lerping by 3 times deltaTime removes about that fraction each frame, roughly 5
                // percent at 60 fps.
                vel = Vector3.Lerp(vel, Vector3.zero, Time.deltaTime * 3);
                //remove up / down velocity
                vel = new Vector3(vel.x, 0, vel.z);

                groundEnemy.setKickbackVelocity(vel);
            }
        }
        else { if (groundEnemy)
            {
                groundEnemy.setKickbackVelocity(Vector3.zero);
            } }
    }

    //direction, not target
    public void addKickback(Vector3 dir)
    {
        
        // Replaces any remaining push rather than adding to it. For example, dir (1,0,0) with
        // strength 1 gives (2,0,0); any y component is dropped later in Update.
        vel = dir * strength;
        vel = vel * 2; //boost it a bit
    }
}
