/*
 * Unity component holding effect and sound object arrays and movement settings; Spawn(string)
 * writes its value into a Text component on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
public class HummingObject : MonoBehaviour
{
    public GameObject[] HummingEffects;
    public GameObject[] HummingSounds;
    protected string uiValue;
    protected bool hasValue;
    public float MoveSpeed = 1f;
    public Vector3 MoveDirection = Vector3.up;

    public void Spawn()
    {
    }
    public void Spawn(string value)
    {
        // Throws if no Text component is attached.
        GetComponent<Text>().text = value;
    }

    public void HitObject()
    {
    }
}
