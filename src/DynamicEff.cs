/*
 * Keeps an effect object inside a horizontal band around the player during play: each physics
 * step, once the x gap exceeds xDist, the object jumps a fixed 3 × xUnit toward the player rather
 * than following smoothly.
 */
using UnityEngine;

public class DynamicEff : MonoBehaviour
{
    public float xUnit = 100.0f;

    public float xDist = 150f;
    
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
        if (HorizonCheck())
        {
            MoveHorizon();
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
            // With defaults, an object at 0 and a player at 200 gives a gap of 200, which is more
            // than 150. The object lands at 300, 100 past the player and back inside the band.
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
}
