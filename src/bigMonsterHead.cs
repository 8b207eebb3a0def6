using UnityEngine;

public class bigMonsterHead : MonoBehaviour
{

    public bigMonsterBoss bossMonster;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Forwards to the boss so hits on the head count as head hits.
    /// </summary>
    public void ignoreStun()
    {
        bossMonster.ignoreStun();
    }
    public void gotHit(float amount)
    {
        bossMonster.headHit(amount);
    }
}
