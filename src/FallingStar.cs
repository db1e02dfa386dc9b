/*
 * Pooled falling hazard. Each time it is enabled, it picks a random speed and a downward direction
 * tilted by up to 25 degrees either way, then moves by MovePosition each physics step at a fixed
 * z. A half-second freeze delays its trail and its despawn checks. It returns itself to the pool
 * when the game is Ready, when it strays too far from the camera or the player, or when it hits
 * the player after pushing the player along its direction.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FallingStar : HummingObject
{
    public string keyName;

    float Speed = 1f;

    private Rigidbody rd;

    public GameObject trail;

    Vector3 moveDir = Vector3.zero;

    float freezeTime = 0.5f;

    bool freeze = true;

    /// <summary>
    /// Scales the impulse given to the player on contact.
    /// </summary>
    public float forceRatio = 1.0f;

    /// <summary>
    /// Multiplies the player's velocity right after that impulse, so values below 1 slow the player
    /// down.
    /// </summary>
    public float decreaseRatio = 1.0f;

    void Awake()
    {
        rd = GetComponent<Rigidbody>();

        trail.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {

        // Pooled objects are reused, so every field a previous life changed is reset here, before
        // the early returns below.
        freeze = true;
        freezeTime = 0.5f;
        trail.GetComponent<TrailRenderer>().Clear();
        trail.SetActive(false);

        moveDir = Vector3.zero;
        Speed = Random.Range(2f, 15f);
        if (StageData.instance == null)
        {
            return;
        }

        if (StageData.instance.objPlayer == null)
        {
            return;
        }

        moveDir = (Vector2)StageData.instance.objPlayer.transform.position - (Vector2)transform.position;

        moveDir = -Vector3.up;

        // Random.Range(0, 50) minus 25 gives a tilt in [-25, 25] degrees about z; for example a
        // roll of 40 becomes 15 degrees off straight down.
        float additionalDir = Random.Range(0f, 50f);

        additionalDir -= 25f;

        moveDir = Quaternion.Euler(0, 0, additionalDir) * moveDir;


        moveDir = moveDir.normalized;
    }

    void FixedUpdate()
    {
        if (moveDir.y > 0f)
        {
            Debug.Log(moveDir);
        }

        if (PlayManager.instance.GetCurrentState() == EGameState.Ready)
        {
            rd.velocity = Vector3.zero;
            rd.angularVelocity = Vector3.zero;
            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }

        if (freeze == true)
        {
            freezeTime -= Time.deltaTime;

            // The trail is cleared before it is shown again so it does not draw a streak from the
            // previous pooled position.
            if (freezeTime <= 0f)
            {
                trail.GetComponent<TrailRenderer>().Clear();
                trail.SetActive(true);
                freeze = false;
            }
        }

        Vector3 moveVector = transform.position;
        moveVector = moveVector + (Speed * moveDir) * Time.deltaTime;
        // Z is pinned to -3 on every step, the same plane the player's shake keeps.
        moveVector.z = -3f;
        rd.MovePosition(moveVector); 

        if (freeze == false)
        {
            EnableCheck();
        }
    }

    public void EnableCheck()
    {
        // Despawns once the star is more than yDist below the camera.
        if (Camera.main.transform.position.y > transform.position.y + StageData.instance.yDist)
        {
            moveDir = Vector3.zero;
            freeze = true;
            freezeTime = 0.5f;
            trail.GetComponent<TrailRenderer>().Clear();
            trail.SetActive(false);

            rd.velocity = Vector3.zero;
            rd.angularVelocity = Vector3.zero;

            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }

        // A second, independent test despawns the star when it is horizontally farther than xDist
        // from the player; both blocks can run in the same call.
        float XDis = Mathf.Abs(StageData.instance.objPlayer.transform.position.x - transform.position.x);

        if (XDis > StageData.instance.xDist)
        {
            freeze = true;
            freezeTime = 0.5f;
            trail.GetComponent<TrailRenderer>().Clear();
            trail.SetActive(false);

            rd.velocity = Vector3.zero;
            rd.angularVelocity = Vector3.zero;

            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }

    }


    public void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            if (collision.gameObject.GetComponent<Rigidbody>() != null)
            {
                // Speed in 2..15 maps to 0.1..0.75, e.g. speed 10 gives 0.5, then scaled by
                // forceRatio.
                float speedRatio = (Speed / 10.0f)* 0.5f;
                collision.gameObject.GetComponent<Rigidbody>().AddForce(moveDir * speedRatio * forceRatio, ForceMode.Impulse);
                collision.gameObject.GetComponent<Rigidbody>().velocity *= decreaseRatio;
            }
            freeze = true;
            freezeTime = 0.5f;
            trail.GetComponent<TrailRenderer>().Clear();
            trail.SetActive(false);

            rd.velocity = Vector3.zero;
            rd.angularVelocity = Vector3.zero;
            // The explosion is spawned at the star's position before the star goes back to the
            // pool.
            HummingObjectPoolManager.instance.SpawnObject("StoneEx", transform.position, Quaternion.identity);

            HummingObjectPoolManager.instance.SaveObject(keyName, gameObject);
        }
    }
}
