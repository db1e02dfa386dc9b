/*
 * Moves the object each frame along a direction fixed at Start, plus gravity if enabled.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{

    public float speed = 30;
    public Vector3 baseDir = Vector3.zero;
    public Vector3 axis = Vector3.forward;
    public bool gravity = false;
    Vector3 dir;

    void Start()
    {
        // Takes a random unit vector, masks it per component by axis and offsets it by baseDir, so
        // the final length can differ from one.
        dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
        dir.Scale(axis);
        dir = dir + baseDir;
    }

    void Update()
    {
        transform.Translate(dir * speed * Time.deltaTime);
        if (gravity)
            transform.Translate(Physics.gravity * Time.deltaTime);
    }
}
