/*
 * Homing projectile. When enabled, it aims at the registered player, or straight up if there is
 * none, and moves at 1.5 times StageData's maximum speed. Each physics step it turns its heading
 * toward the player's current position and moves along it. The hard flag only changes how fast it
 * turns.
 */
using UnityEngine;

public class TrackingPlayer : MonoBehaviour
{
    Vector3 moveDir = Vector3.zero;

    float moveSpeed = 30;

    public bool hard;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        if (StageData.instance != null)
        {
            if (hard == true)
            {
                moveSpeed = StageData.instance.GetTotalMaximumSpeed()*1.5f;
            }
            else
            {
                moveSpeed = StageData.instance.GetTotalMaximumSpeed()*1.5f;
            }

            if (StageData.instance.objPlayer != null)
            {
                moveDir = StageData.instance.objPlayer.transform.position - transform.position;
            }
            else
            {
                moveDir = Vector3.up;
            }
        }
        else
        {
            moveDir = Vector3.up;
        }


        // With no player available, the heading stays straight up until a player is registered.
        moveDir = moveDir.normalized;
    }

    void FixedUpdate()
    {

        Vector3 targetDir = moveDir;
        if (StageData.instance.objPlayer != null)
        {
            targetDir = StageData.instance.objPlayer.transform.position - transform.position;
        }

        if (hard == true)
        {
            // Slerp by deltaTime * 0.3 (or 0.2) turns only a small share of the remaining angle
            // each step; at a 0.02 s step that is 0.6% or 0.4%, so the path curves wide.
            moveDir = Vector3.Slerp(moveDir, targetDir.normalized, Time.deltaTime * 0.3f);
        }
        else
        {
            moveDir = Vector3.Slerp(moveDir, targetDir.normalized, Time.deltaTime * 0.2f);
        }

        // The rotation keeps the current forward axis and points up along moveDir, so the movement
        // along transform.up follows the new heading.
        transform.rotation = Quaternion.LookRotation(transform.forward, moveDir);

        Vector3 moveVector = transform.position;
        moveVector = moveVector + (transform.up * moveSpeed) * Time.deltaTime;

        transform.position = moveVector;
        transform.up = moveDir.normalized;
    }

    public void ChangeSpeed(float speed)
    {
        // Overrides the speed set in OnEnable until the next time the object is enabled.
        moveSpeed = speed;
    }
}
