/*
 * Lazily finds the scene object of type T on first access and caches it in a static field, kept
 * separately for each T.
 */
using UnityEngine;

public class Singleton <T> : MonoBehaviour where T:MonoBehaviour
{
    protected static T instance;
    public Singleton()
    {
        
    }

    public static T GetInstance
    {
        get
        {
            // Unity's == also reports destroyed objects as null, so the search reruns then.
            if(instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
                if (instance ==null)
                    {
                    Debug.Log("Nothing" + typeof(T).ToString());
                    return null;
                }
            }
            return instance;
        }
    }
}
