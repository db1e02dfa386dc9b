/*
 * Follows the target ptr, widens the view when the player climbs fast, and can shake briefly. Each
 * physics step updates position, then zoom, then any running shake.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

    public Vector3 originPos;
    public Transform ptr;
    public float offsetX=12;
    public float limitY;
    
    private float offsetY;
    private float currentOffsetX;
    
    private Transform tr;

    [HideInInspector]
    public bool shaking;
    private float power = 0.2f;
    private float duration = 0.15f;
    private float slowDownRate = 1f;
    private Vector3 startPos;

    private bool zoomIn;
    private float minimumSize = 45f;
    private float maximumSize = 50f;
    private float baseSpeed = 10f;
    private float zoomSpeed = 5f;
    public float zoomTime = 0.5f;           



    void Start() {
        tr = transform;

        originPos = transform.position;
        limitY = ptr.position.y;

        offsetY = transform.position.y - limitY;

        baseSpeed = 10f;
        // The rate that covers the 5-unit span between minimum and maximum size in zoomTime
        // seconds; a zoomTime of 0.5 gives 10 units per second.
        zoomSpeed = 5f/zoomTime;
        zoomIn = false;
    }

    public void Init()
    {
        transform.position = originPos;
    }


    private void FixedUpdate()
    {
        PositionUpdate();
        ZoomUpdate();

        if (shaking == true)
        {
            UpdateShaking();
        }
    }

    public void PositionUpdate()
    {
        Vector3 pos = transform.position;
        currentOffsetX = ptr.position.x - transform.position.x;
        // Horizontal dead zone: the camera moves only when the target is more than offsetX away,
        // and then sits exactly offsetX behind it. For example, target x 30, camera x 10 and
        // offsetX 12 give an offset of 20, so the camera x becomes 18.
        if (Mathf.Abs(currentOffsetX) - offsetX > 0)
        {
            if (currentOffsetX < 0)
            {
                pos.x = ptr.position.x + offsetX;
            }
            if (currentOffsetX >= 0)
            {
                pos.x = ptr.position.x - offsetX;
            }
        }
        // The vertical follow only goes up, so the camera never drops when the target falls.
        if (ptr.position.y > transform.position.y)
        {
            pos.y = ptr.position.y;
        }
        transform.position = pos;
    }

    public void ZoomUpdate()
    {
        if(StageData.instance.objPlayer != null)
        {
            // An upward speed of 10 or more grows orthographicSize toward 50; anything slower
            // shrinks it back toward 45.
            if (StageData.instance.objPlayer.GetComponent<Rigidbody>().velocity.y >= baseSpeed)
            {
                zoomIn = true;
            }
            else
            {
                zoomIn = false;
            }
        }
        
        
        if(zoomIn)
        {
            float size = GetComponent<Camera>().orthographicSize;
            size += Time.deltaTime * zoomSpeed;
            if (size > maximumSize)
            {
                size = maximumSize;
            }
            GetComponent<Camera>().orthographicSize = size;  
        }
        else
        {
            float size = GetComponent<Camera>().orthographicSize;
            size -= Time.deltaTime * zoomSpeed;
            if(size < minimumSize)
            {
                size = minimumSize;
            }
            GetComponent<Camera>().orthographicSize = size;
        }
    }

    public void StartShaking()
    {
        shaking = true;
        // The shake is centred on the local position at this call, lasts 0.15 seconds, and ends
        // back at that position.
        startPos = transform.localPosition;
    }
    public virtual void UpdateShaking()
    {
        tr.localPosition = startPos + Random.insideUnitSphere * power;
        duration -= Time.deltaTime * slowDownRate;
        if (duration <= 0)
        {
            tr.localPosition = startPos;
            duration = 0.15f;
            shaking = false;
        }
    }
}
