/*
 * Drives a two-stage heat gauge in the UI. Once StartGame is called, the gauge slides up to
 * targetY. Each UpdateGage call fills the main gauge toward the over-hit threshold. Past that
 * threshold, it shows a warning image and fills a second gauge toward the destroy time read from
 * StageData. SetOverHitTime must run before UpdateGage, since both fills divide by the values it
 * sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class HittingGage : MonoBehaviour
{
    private Vector3 originPos;
    private bool gameStart = false;
    private RectTransform rt;

    public Image uiGage;
    public Image uiNG;
    public Image uiDGage;

    private float overhitTime;
    private float destroyTime;
    private bool warningOn;

    public float targetY = 200f;
    private float moveTime = 0.5f;
    private float moveSpeed = 1f;

    private float selfTime;


    void Awake()
    {
        rt = GetComponent<RectTransform>();
        originPos = rt.anchoredPosition;

        // Speed that covers the distance in moveTime; e.g. origin y 0 and targetY 200 give 400
        // units per second, arriving in 0.5 s.
        moveSpeed = (targetY - originPos.y) / moveTime;
        gameStart = false;
        warningOn = false;

        uiGage.fillAmount = 0;
        uiNG.gameObject.SetActive(false);
        uiDGage.fillAmount = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        selfTime = 0f;
    }

    /// <summary>
    /// Also caches the destroy window from StageData; ResetOverHitTime later changes only the
    /// threshold.
    /// </summary>
    public void SetOverHitTime(float time)
    {
        overhitTime = time;
        destroyTime = StageData.instance.GetTotalDestroyTime();
    }

    public void ResetOverHitTime(float time)
    {
        overhitTime = time;
    }

    void FixedUpdate()
    {
        if(gameStart == true)
        {
            Vector3 nextPos = rt.anchoredPosition;
            nextPos.y += moveSpeed * Time.deltaTime;

            // Passing targetY stops the slide and snaps the gauge to it, so it never overshoots.
            if (nextPos.y > targetY)
            {
                gameStart = false;
                nextPos.y = targetY;
            }

            rt.anchoredPosition = nextPos;
        }
    }

    public void StartGame()
    {
        gameStart = true;
    }

    public void UpdateGage(float time)
    {
        selfTime = time;

        float value = 0f;
        if (time == 0f)
        {
            value = 0f;
        }
        else
        {
            value = time / overhitTime;
        }

        // The warning starts only when time strictly exceeds overhitTime; exactly at the threshold
        // the gauge is full but no warning shows.
        if (value > 1f)
        {
            value = 1f;
            warningOn = true;
        }
        else
        {
            warningOn = false;
        }

        uiGage.fillAmount = value;


        if (warningOn)
        {
            uiNG.gameObject.SetActive(true);

            float destroyValue = 0f;
            if (selfTime - overhitTime == 0f)
            {
                destroyValue = 0f;
            }
            else
            {
                // Time spent past the threshold as a share of the destroy window; e.g. overhitTime
                // 2, time 3 and destroyTime 4 give 0.25.
                destroyValue = (selfTime - overhitTime) / destroyTime;
            }

            if (destroyValue > 1f)
            {
                destroyValue = 1f;
            }

            uiDGage.fillAmount = destroyValue;
        }
        else
        {
            uiNG.gameObject.SetActive(false);
            uiDGage.fillAmount = 0f;
        }
    }
}
