/*
 * Tracks pointer presses on a UI element. Pressing is true only between pointer down and up, while
 * PushState keeps the last Down or Up until another script sets it, for example back to None.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    [HideInInspector]
    public bool Pressing;

    private EPushState pushState= EPushState.None;
    public EPushState PushState
    {
        get {
            return pushState;
        }
        set
        {
            pushState = value;
        }
    }

    void Start()
    {
        pushState = EPushState.None;
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        pushState = EPushState.Down;
        Pressing = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pushState = EPushState.Up;
        Pressing = false;
    }
}
