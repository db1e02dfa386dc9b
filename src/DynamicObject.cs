/*
 * Repositions an object in fixed jumps so it stays near the player during play. It uses the same x
 * rule as the effect version and can also work on y. Each axis is gated by its own tracking flag
 * and distance check, and both axes can move in the same physics step.
 */
using UnityEngine;

public class DynamicObject : MonoBehaviour
{
    public float xUnit = 100.0f;
    public float yUnit = 100.0f;
    public float xDist = 150f;
    public float yDist = 150f;

    public bool xTracking = false;
    public bool yTracking = false;
    // Use this for initialization
    void Start()
    {
    }

    void FixedUpdate()
    {
        if (PlayManager.instance.GetCurrentState() != EGameState.Play)
        {
            return;
        }
        //X축 트래킹
        if (xTracking && HorizonCheck())
        {
            MoveHorizon();
        }

        //Y축 트래킹
        if (yTracking && VerticalCheck())
        {
            MoveVertical();
        }
    }

    public bool HorizonCheck()
    {
        float realDistance = Mathf.Abs(StageData.instance.objPlayer.transform.position.x - transform.position.x);

        if (realDistance > xDist)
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
            temp.x += xUnit * 3;
            transform.position = temp;
        }
        else
        {
            Vector3 temp = transform.position;
            temp.x -= xUnit * 3;
            transform.position = temp;
        }
    }

    public bool VerticalCheck()
    {
        float realDistance = Mathf.Abs(StageData.instance.objPlayer.transform.position.y - transform.position.y);

        if (realDistance > yDist)
        {


            return true;
        }
        return false;

    }

    public void MoveVertical()
    {

        // Only an upward step exists. When the player is more than yDist below, the check passes
        // but the object does not move. With defaults, a gap of 151 with the player above moves
        // the object up 300.
        if (StageData.instance.objPlayer.transform.position.y > transform.position.y)
        {
            Vector3 temp = transform.position;
            temp.y += yUnit * 3;
            transform.position = temp;
        }


    }
}
