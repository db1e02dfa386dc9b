/*
 * Blinks the Image on this object by toggling it whenever the accumulated time exceeds
 * twinkleTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwinkleUI : MonoBehaviour
{
    private Image uiImage;
    private float selfTime;

    public float twinkleTime = 0.5f;
    bool imageOn = true;

    // Start is called before the first frame update
    void Start()
    {
        uiImage = GetComponent<Image>();
    }

    void FixedUpdate()
    {
        selfTime += Time.deltaTime;

        if(selfTime > twinkleTime)
        {
            imageOn = !imageOn;
            uiImage.enabled = imageOn;

            // Resetting to zero drops the excess, so each phase lasts a little over twinkleTime.
            selfTime = 0f;
        }
    }
}
