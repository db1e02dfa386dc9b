/*
 * Blinks a Text by toggling its alpha between 1 and 0 every interval seconds, keeping its original
 * RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class GgamBbak : MonoBehaviour
{
    public Text uiText;
    Color uiColor;

    float counter;

    public float interval = 0.5f;

    bool on = true;

    void Awake()
    {
        uiColor = uiText.color;
    }

    void FixedUpdate()
    {
        counter += Time.deltaTime;

        // Checked on fixed steps; the reset to 0 drops any overshoot past interval.
        if(counter > interval)
        {
            counter = 0;
            on = !on;
            if(on)
            {
                Color col = uiColor;
                col.a = 1.0f;
                uiText.color = col;
            }
            else
            {
                Color col = uiColor;
                col.a = 0.0f;
                uiText.color = col;
            }
        }
    }
}
