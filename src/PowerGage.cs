/*
 * Displays a power gauge that slides horizontally to targetX after StartGame. It shows current
 * power plus a damage-based second bar, both measured against the maximum set by SetPowerGage.
 * Each fill uses only half of its image, so a full value reads as 0.5. SetPowerGage must be called
 * before either update, since both divide by maxPower.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerGage : MonoBehaviour
{
    private Vector3 originPos;
    private bool gameStart = false;
    private RectTransform rt;

    public Image uiGage;
    public Image uiDGage;

    private float selfGage;
    private float maxPower;

    public float targetX = 200f;
    private float moveTime = 0.5f;
    private float moveSpeed = 1f;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
        originPos = rt.anchoredPosition;

        // The speed is signed: a targetX left of the origin gives a negative speed, which the
        // second branch of FixedUpdate handles.
        moveSpeed = (targetX - originPos.x) / moveTime;
        gameStart = false;

        uiGage.fillAmount = 0;
        uiDGage.fillAmount = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        selfGage = 0f;
    }

    public void SetPowerGage(float originpower)
    {
        maxPower = originpower;
    }

    /// <summary>
    /// Zero or negative damage leaves the bar unchanged; e.g. maxPower 100 and damage 20 give (1 -
    /// 0.2) * 0.5 = 0.4.
    /// </summary>
    public void ResetPowerGage(float damage)
    {
        if (damage <= 0f)
        {
            return;
        }

        float ng = 1f - (damage / maxPower);

        uiDGage.fillAmount = ng * 0.5f;
    }

    void FixedUpdate()
    {
        if (gameStart == true)
        {
            // Picks the stop test by side: moving right stops at or past targetX, moving left
            // stops once below it.
            if(targetX > rt.anchoredPosition.x)
            {
                Vector3 nextPos = rt.anchoredPosition;
                nextPos.x += moveSpeed * Time.deltaTime;

                if (nextPos.x >= targetX)
                {
                    gameStart = false;
                    nextPos.x = targetX;
                }

                rt.anchoredPosition = nextPos;
            }
            else
            {
                Vector3 nextPos = rt.anchoredPosition;
                nextPos.x += moveSpeed * Time.deltaTime;

                if (nextPos.x < targetX)
                {
                    gameStart = false;
                    nextPos.x = targetX;
                }

                rt.anchoredPosition = nextPos;
            }
        }
    }

    public void StartGame()
    {
        gameStart = true;
    }

    public void UpdatePowerGage(float power)
    {
        selfGage = power;

        // Clamped only from above, so power 150 of 100 still fills 0.5.
        float value = power / maxPower;
        if (value > 1f)
        {
            value = 1f;
        }

        uiGage.fillAmount = value * 0.5f;
    }
}
