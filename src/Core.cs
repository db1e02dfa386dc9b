using UnityEngine;

public class Core : MonoBehaviour {
    
    public static Core instance = null;
    

    public string errMsg;

    private static float _deltaTime;

    public static float FPS
    {
        get; private set;
    }

    /// <summary>
    /// Survives scene loads and caps the game at 60 frames per second. A later copy is destroyed.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this);

        Application.targetFrameRate = 60;
    }
    
    void Start () {
        // The object pool is built and Play Games is activated once, at startup.
        HummingObjectPoolManager.instance.MakeObjectPool();
        GPSManager.GetInstance.InitializeGPGS();
     
    }
}
