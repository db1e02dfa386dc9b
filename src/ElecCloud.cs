/*
 * Drives a pooled cloud that drifts sideways at a random speed, can pulse its scale between its
 * prefab scale and targetScale, and returns itself to the pool. Each physics step it counts down a
 * short freeze, moves, animates, and checks whether the camera has climbed past it only once the
 * freeze is over. Awake captures the prefab scale and per-second scale rates once, and OnEnable
 * resets freeze, scale, direction and speed so each reuse starts the same way.
 */
using UnityEngine;

public class ElecCloud : HummingObject
{

    public bool animate;
    private Vector3 originScale = Vector3.zero;
    public Vector3 targetScale = Vector3.zero;
    private float wSpeed;
    private float hSpeed;
    public float aniTime = 2f;
    private bool goTarget = true;
    public string keyName;
    

    private float freezeTime = 0.5f;
    private bool freeze = true;


    //for Move
    public float Speed = 1f;

    private void Awake()
    {
        originScale = transform.localScale;

        // The rate is per second so growth covers the whole gap in aniTime. For example, scale 1
        // to 3 over 2 s gives 1 unit per second on that axis.
        wSpeed = targetScale.x - originScale.x;
        wSpeed = wSpeed / aniTime;

        hSpeed = targetScale.y - originScale.y;
        hSpeed = hSpeed / aniTime;

        goTarget = true;

    }

    private void OnEnable()
    {
        freeze = true;
        freezeTime = 0.5f;
        transform.localScale = originScale;
        goTarget = true;
        // The random sign sends clouds either left or right, at up to 2.5 units per second.
        Speed = Random.Range(-2.5f, 2.5f);
    }



    void FixedUpdate()
    {
        if (PlayManager.instance.GetCurrentState() == EGameState.Ready)
        {
            // Entering the Ready state sends every live cloud back to the pool.
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }
       

        // The freeze holds off EnableCheck for 0.5 s after each enable or return, so a cloud is
        // not recycled in its first steps.
        if (freeze)
        {
            freezeTime -= Time.deltaTime;

            if (freezeTime <= 0)
            {
                freeze = false;
            }
        }
        Move();
        Animate();

        if (!freeze)
        {
            EnableCheck();
        }
        
    }

    private void Move()
    {
        Vector3 temp = transform.position;
        temp.x += Speed * Time.deltaTime;
        transform.position = temp;
    }

    private void OnCollisionEnter(Collision collision)
    {
        
    }

    public void Animate()
    {
        if (animate)
        {

            if (goTarget)
            {
                Vector3 temp = transform.localScale;
                temp.x += wSpeed * Time.deltaTime;
                temp.y += hSpeed * Time.deltaTime;
                // Only x is tested against the limit. On overshoot both axes snap to the target,
                // which keeps them in step before shrinking back.
                if (temp.x > targetScale.x)
                {
                    temp.x = targetScale.x;
                    temp.y = targetScale.y;
                    goTarget = false;
                }

                transform.localScale = temp;
            }
            else
            {
                Vector3 temp = transform.localScale;
                temp.x -= wSpeed * Time.deltaTime;
                temp.y -= hSpeed * Time.deltaTime;
                if (temp.x < originScale.x)
                {
                    temp.x = originScale.x;
                    temp.y = originScale.y;
                    goTarget = true;
                }
                transform.localScale = temp;
            }


        }
    }

    public bool HorizonCheck()
    {
        float realDistance = Mathf.Abs(StageData.instance.objPlayer.transform.position.x - transform.position.x);

        if (realDistance > StageData.instance.xDist)
        {

            return true;
        }
        return false;

    }

    public void MoveHorizon()
    {
        if (StageData.instance.objPlayer.transform.position.x > transform.position.x)
        {
            Vector3 temp = transform.position;
            // Jumps 5 × xUnit toward the player using the shared StageData spacing, which is 275
            // with the default 55.
            temp.x += StageData.instance.xUnit * 5;
            transform.position = temp;
        }
        else
        {
            Vector3 temp = transform.position;
            temp.x -= StageData.instance.xUnit * 5;
            transform.position = temp;
        }
    }

    public void EnableCheck()
    {
        // Recycles the cloud once the camera is more than yDist above it. With the default 115, a
        // camera at y 300 recycles any cloud below 185.
        if(Camera.main.transform.position.y > transform.position.y + StageData.instance.yDist)
        {
            freeze = true;
            freezeTime = 0.5f;
            HummingObjectPoolManager.instance.SaveObject(keyName,gameObject);
        }
    }
}
