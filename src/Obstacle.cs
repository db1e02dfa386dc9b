/*
 * Keeps an object tied to the main camera during the physics step: either fully, keeping the
 * offset it had at Start, or along x only or y only. xTrace wins over yTrace when both are set,
 * and nothing moves unless CameraTrace is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class Obstacle : MonoBehaviour
{

    public bool CameraTrace;

    public bool xTrace;

    public bool yTrace;

    Transform cameraTr;

    Vector3 offset = Vector3.zero;

    public bool zoomOffestTrace;

    // Use this for initialization
    void Start()
    {
        cameraTr = Camera.main.transform;

        // The offset is captured once, so it reflects the layout at Start only.
        offset = transform.position - cameraTr.position;
    }

    void FixedUpdate()
    {
        if (CameraTrace == true)
        {
            if (xTrace == true)
            {
                TracingX();
            }
            else if (yTrace == true)
            {
                TracingY();
            }
            else
            {
                Tracing();
            }

        }

    }


    public void OnCollisionEnter(Collision collision)
    {
    }

    public void Tracing()
    {
        Vector3 cameraPos;
        cameraPos = cameraTr.position + offset;

        if (zoomOffestTrace == true)
        {
            // Raises the object as the orthographic size shrinks below 50, e.g. size 40 adds 10
            // units; a size above 50 lowers it instead.
            cameraPos.y +=  50f - cameraTr.gameObject.GetComponent<Camera>().orthographicSize;
        }

        transform.position = cameraPos;
    }

    public void TracingX()
    {
        Vector3 cameraPos;
        cameraPos = transform.position;

        cameraPos.x = cameraTr.position.x;

        transform.position = cameraPos;
    }

    public void TracingY()
    {
        Vector3 cameraPos;
        cameraPos = transform.position;

        cameraPos.y = cameraTr.position.y ;

        transform.position = cameraPos;
    }

}
