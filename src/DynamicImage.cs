/*
 * A background tile that wraps around the player. During play, a tile more than xDist away
 * sideways jumps 5 xUnit toward the player's side, and a tile more than yDist below the player
 * jumps 3 yUnit up. Each upward jump recomputes the tile's level from its height above its parent,
 * swaps its sprite for that level and reports the level for obstacles, weather and
 * BackGround.SetGameLevel. Init restores the position and sprite saved in Start.
 */
using UnityEngine;

public class DynamicImage : MonoBehaviour {
    
    private Vector3 originPos;
    private Sprite originSr;

    private int currentLevel;

    SpriteRenderer sr;
    // Use this for initialization
    void Start () {
        originPos = transform.position;
        sr= GetComponent<SpriteRenderer>();
        originSr = sr.sprite;

        currentLevel = Mathf.RoundToInt(transform.position.y/StageData.instance.yUnit);

    }

    public void Init()
    {
        transform.position = originPos;
        sr.sprite = originSr;
    }

    private void FixedUpdate()
    {
        if (PlayManager.instance.GetCurrentState() != EGameState.Play)
            return;
        if (HorizonCheck())
        {
            MoveHorizon();
        }
        if (VerticalCheck())
        {
            MoveVertical();
        }
    }

    public bool HorizonCheck()
    {
        float dist = Mathf.Abs(StageData.instance.objPlayer.transform.position.x - transform.position.x);
        if (dist > StageData.instance.xDist)
        {
            return true;
        }
        return false;
    }

    public bool VerticalCheck()
    {
        float dist = Mathf.Abs(StageData.instance.objPlayer.transform.position.y - transform.position.y);
        if (dist > StageData.instance.yDist)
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

    public void MoveVertical()
    {
        // Vertical moves only go up; a player below the tile never moves it down.
        if (StageData.instance.objPlayer.transform.position.y > transform.position.y)
        {
            Vector3 pos = transform.position;
            pos.y += StageData.instance.yUnit*3;
            transform.position = pos;
            // Both heights are rounded before subtracting; with yUnit 10, a tile at 130.4 above a
            // parent at 0 gets level 13.
            float heightMeter = Mathf.RoundToInt(transform.position.y) - Mathf.RoundToInt(transform.parent.transform.position.y);
            currentLevel = Mathf.RoundToInt(heightMeter / StageData.instance.yUnit);
            sr.sprite = StageData.instance.GetLevelSprite(currentLevel);
            StageData.instance.ObstacleRequest(currentLevel,transform.position);
            StageData.instance.WeatherRequest(currentLevel);
            BackGround.instance.SetGameLevel(currentLevel);
        }
    }
}
