/*
 * Rotates each frame by rotation degrees per second about world axes.
 */
using UnityEngine;

public class MC_AutoRotate : MonoBehaviour
{
    public Vector3 rotation;

    void Update()
    {
        transform.Rotate(rotation * Time.deltaTime, Space.World);
    }
}
