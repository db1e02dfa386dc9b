/*
 * Keeps a UI element over a world object by placing it, each physics step, at the main camera's
 * screen projection of trackingTr and copying its rotation.
 */
using UnityEngine;

public class TrackingUI : MonoBehaviour
{
    public Transform trackingTr;
    RectTransform tr;

    void Start()
    {
        tr = GetComponent<RectTransform>();
    }

    void FixedUpdate()
    {
        tr.position = ConvertToScreen();
        tr.rotation = trackingTr.rotation;
    }
    Vector2 ConvertToScreen()
    {
        Vector2 screenPosition = Camera.main.WorldToScreenPoint(trackingTr.position);
        return screenPosition;

    }
}
