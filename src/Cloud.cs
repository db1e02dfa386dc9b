/*
 * A pooled cloud obstacle that drifts sideways at a random speed, can pulse its scale, and returns
 * itself to the pool. Awake records the starting scale and the per-second growth rates. OnEnable
 * resets the scale, the grace timer and the speed each time the pool reuses the cloud. FixedUpdate
 * counts down a half-second grace period, moves and animates the cloud, and after the grace period
 * sends it back to the pool once it falls far enough below the camera.
 */
using UnityEngine;

public class Cloud : HummingObject
{
    public bool animate;
    
    private Vector3 originScale = Vector3.zero;
    public Vector3 targetScale = Vector3.zero;
    private float wSpeed;
    private float hSpeed;

    
    private bool goTarget = true;
   

    private float freezeTime = 0.5f;
    private bool freeze = true;

    public float Speed = 1f;


    public string keyName;

    public float aniTime = 2f;
    
    private void Awake()
    {
        originScale = transform.localScale;

        // Growth per second, so that each half of the pulse lasts aniTime: origin 1, target 2 and
        // aniTime 2 give 0.5 per second.
        wSpeed = targetScale.x - originScale.x;
        wSpeed = wSpeed / aniTime;

        hSpeed = targetScale.y- originScale.y;
        hSpeed = hSpeed / aniTime;

        goTarget = true;
    }

    private void OnEnable()
    {
        // Runs on every reuse from the pool, so scale, direction and grace timer start fresh; a
        // Speed from -5 to 5 makes the cloud drift left or right.
        freeze = true;
        freezeTime = 0.5f;

        transform.localScale = originScale;

        goTarget = true;

        Speed = Random.Range(-5f, 5f);

    }

    private void FixedUpdate()
    {
        // The cloud returns to the pool while the game is Ready, but it still moves and animates
        // in this step.
        if (PlayManager.instance.GetCurrentState() == EGameState.Ready)
        {
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }

        if(freeze)
        {
            freezeTime -= Time.deltaTime;
            if (freezeTime <= 0)
            {
                freeze = false;
            }
        }

        Move();

        Animate();
        if (freeze == false)
        {
            EnableCheck();
        }
    }

    private void Move()
    {
        Vector3 pos = transform.position;
        pos.x += Speed * Time.deltaTime;
        transform.position = pos;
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
                Vector3 scale = transform.localScale;
                scale.x += wSpeed * Time.deltaTime;
                scale.y += hSpeed * Time.deltaTime;
                // Direction flips on x alone and y is snapped along with it, so both axes finish
                // each half together.
                if (scale.x > targetScale.x)
                {
                    scale.x = targetScale.x;
                    scale.y = targetScale.y;
                    goTarget = false;
                }
                transform.localScale = scale;
            }
            else
            {
                Vector3 scale = transform.localScale;
                scale.x -= wSpeed * Time.deltaTime;
                scale.y -= hSpeed * Time.deltaTime;
                if (scale.x < originScale.x)
                {
                    scale.x = originScale.x;
                    scale.y = originScale.y;
                    goTarget = true;
                }
                transform.localScale = scale;
            }
        }
    }

    /// <summary>
    /// True when the cloud is more than xDist from the player horizontally; MoveHorizon then shifts
    /// it 5 xUnit toward the player's side.
    /// </summary>
    public bool HorizonCheck()
    {
        float dist = Mathf.Abs(StageData.instance.objPlayer.transform.position.x - transform.position.x);
        if (dist > StageData.instance.xDist)
        {
            return true;
        }
        return false;
    }

    public void MoveHorizon()
    {
        if (StageData.instance.objPlayer.transform.position.x > transform.position.x)
        {
            Vector3 pos = transform.position;
            pos.x += StageData.instance.xUnit*5;
            transform.position = pos;
        }
        else
        {
            Vector3 pos = transform.position;
            pos.x -= StageData.instance.xUnit*5;
            transform.position = pos;
        }
    }

    public void EnableCheck()
    {
        // Pools the cloud once it sits more than yDist below the camera, and re-arms the grace
        // timer for its next use.
        if (Camera.main.transform.position.y > transform.position.y + StageData.instance.yDist)
        {
            freeze = true;
            freezeTime = 0.5f;
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }
    }
}
