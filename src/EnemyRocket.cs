/*
 * Uses the same sight-then-countdown lifetime as the fake rocket, with one extra exit. While
 * playing, the rocket spawns "EnemyEx" and returns to the pool in any step where the player
 * reports no warning. Sight starts within 40 units, after which the tracking speed follows the
 * player's and flyTime counts down. A hit on the player returns the rocket without the "EnemyEx"
 * spawn.
 */
using UnityEngine;

public class EnemyRocket : HummingObject {

    public float flyTime = 10f;
    private float realFlyTime;
    public string keyName;
    private bool insight;

	// Use this for initialization
	void Start () {
        insight = false;
        realFlyTime = flyTime;
    }

    void OnEnable()
    {
        // Pooled instances are reused, so the sight flag and countdown must be reset on every
        // enable, not only in Start.
        insight = false;
        realFlyTime = flyTime;
    }

    void FixedUpdate () {
        if (PlayManager.instance.GetCurrentState() != EGameState.Play)
        {
            insight = false;
            realFlyTime = flyTime;
            HummingObjectPoolManager.instance.SpawnObject("EnemyEx", transform.position, transform.rotation);
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }
        // A rocket only lives while the player shows a warning; one exit fires per step.
        else if(!StageData.instance.objPlayer.GetComponent<Player>().GetWarning())
        {
            insight = false;
            realFlyTime = flyTime;
            HummingObjectPoolManager.instance.SpawnObject("EnemyEx", transform.position, transform.rotation);
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }
        
        if(!insight)
        {
            float dist = Vector3.Distance(StageData.instance.objPlayer.transform.position, transform.position);
            if(dist < 40)
            {               
                insight = true;
            }
        }

        if(insight)
        {
            if ((gameObject.GetComponent<TrackingPlayer>() != null))
            {
                gameObject.GetComponent<TrackingPlayer>().ChangeSpeed(StageData.instance.GetPlayerCurrentSpeed() + 8);
            }
            // Time counts only while in sight. With flyTime 10, a rocket that sees the player at t
            // = 2 expires just after t = 12.
            realFlyTime -= Time.deltaTime;
        }


        if (realFlyTime < 0f)
        {
            insight = false;
            realFlyTime = flyTime;
            HummingObjectPoolManager.instance.SpawnObject("EnemyEx", transform.position, transform.rotation);
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            insight = false;
            realFlyTime = flyTime;
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }
    }
}
