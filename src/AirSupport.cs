/*
 * Moves a pickup upward each physics step and hands it to the pool manager's SaveObject under
 * keyName when Hitting is called, when the game state is Ready, or when the camera rises past it.
 * A 0.5 second freeze after each enable or save holds off that camera check.
 */
using UnityEngine;

public class AirSupport : HummingObject
{
    private AudioSource ad;
    public string keyName;
    
    private float freezeTime = 0.5f;
    private bool freeze = true;

    public float speed = 5;
    
    private void Awake()
    {
        ad = GetComponent<AudioSource>();
        ad.clip = SoundManager.instance.GetClip(ESoundEffectType.Item);
        ad.Stop();
    }
    private void OnEnable()
    {
        freeze = true;
        freezeTime = 0.5f;
        
        // Each reuse draws a new climb rate between 2 and 7 units per second.
        speed = Random.Range(2f, 7.0f);
    }

    public void Hitting()
    {
        freeze = true;
        freezeTime = 0.5f;

        HummingObjectPoolManager.instance.SpawnObject("ItemGet", transform.position, Quaternion.identity);
        HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
    }

    private void FixedUpdate()
    {
        if (PlayManager.instance.GetCurrentState() == EGameState.Ready)
        {
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }

        if (freeze)
        {
            freezeTime -= Time.deltaTime;
            if (freezeTime <= 0f)
            {
                freeze = false;
            }
        }
        if (!freeze)
        {
            EnableCheck();
        }

        Vector3 vec = transform.position;
        vec.y += speed * Time.deltaTime;
        transform.position = vec;
    }

    public void EnableCheck()
    {
        // Saves the object once the camera is more than yDist above it. With camera y 20 and yDist
        // 5, an object at y 14 qualifies because 20 > 19.
        if (Camera.main.transform.position.y > transform.position.y + StageData.instance.yDist)
        {
            freeze = true;
            freezeTime = 0.5f;
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }
    }
}
