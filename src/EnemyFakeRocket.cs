/*
 * Runs a pooled rocket's lifetime. It waits until the player comes within 40 units, then sets its
 * tracking speed to 8 above the player's speed and counts down flyTime. When the countdown passes
 * zero or play leaves the Play state, it spawns "EnemyEx" at its position and returns to the pool.
 * Touching the player returns it without that spawn.
 */
using UnityEngine;

public class EnemyFakeRocket : HummingObject {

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
        
        if(!insight)
        {
            float dist = Vector3.Distance(StageData.instance.objPlayer.transform.position, transform.position);
            if(dist < 40)
            {               
                insight = true;
            }
            Debug.Log(realFlyTime);
        }

        if(insight)
        {
            if ((gameObject.GetComponent<TrackingPlayer>() != null))
            {
                // The speed is refreshed every step while in sight, so the rocket stays 8 ahead of
                // the player's speed as the player accelerates.
                gameObject.GetComponent<TrackingPlayer>().ChangeSpeed(StageData.instance.GetPlayerCurrentSpeed() + 8);
            }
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
