/*
 * Places pooled clouds, stars, supply pickups and enemies around the player's current position
 * through HummingObjectPoolManager keys. Each Auto method first fills the shared seven-slot
 * spawnPos array with MakePoints or MakePointsSpread, then spawns at every slot, so spawnPos is
 * only meaningful just after one of those calls. Clouds switch to their Elec prefabs when
 * BackGround reports electric weather. Clouds use z -5, while stars, pickups and enemies use -3.
 */
using UnityEngine;

public class ObstacleGenerator : MonoBehaviour {
    public static ObstacleGenerator instance = null;
    private float temp;
    public Vector3 offset = Vector3.zero;
    public float interval = 5f;
    /// <summary>
    /// Upper bound of the random height added to spawn points; the float overload of Random.Range
    /// is used, so values run from 0 to yOffset.
    /// </summary>
    public float yOffset = 75f;
    private Vector3[] spawnPos;

    private void Awake()
    {
        if (instance == null)
        {
            // 내자신을 연결
            instance = this;
        }

        // Seven slots, one for each point MakePoints and MakePointsSpread write.
        spawnPos = new Vector3[7];
    }

    void Start ()
    {
    }
	
	void FixedUpdate ()
    {
    }

    public void SpawnCloud(int per)
    {
    }

    public void SpawnSmallCloud(Vector3 pos)
    {
        pos.z = -5;
        // On the Auto path this jitter comes on top of the one MakePoints already added, so with
        // yOffset 75 a cloud lands between 120 and 270 above the player.
        pos.y += Random.Range(0, yOffset);
        if (BackGround.instance.GetCurrentWeather() == EWeatherState.Elec)
        {
            HummingObjectPoolManager.instance.SpawnObject("SmallElecCloud", pos, Quaternion.identity);
        }
        else
        {
            HummingObjectPoolManager.instance.SpawnObject("SmallCloud", pos, Quaternion.identity);
        }
    }

    public void SpawnSmallCloudAuto()
    {
        MakePoints(-5f);
        for (int i=0;i<spawnPos.Length;i++)
        {
            SpawnSmallCloud(spawnPos[i]);
        }
    }

    public void SpawnNormalCloud(Vector3 pos)
    {
        pos.z = -5;
        pos.y += Random.Range(0, yOffset);

        if (BackGround.instance.GetCurrentWeather() == EWeatherState.Elec)
        {
            HummingObjectPoolManager.instance.SpawnObject("NormalElecCloud", pos, Quaternion.identity);
        }
        else
        {
            HummingObjectPoolManager.instance.SpawnObject("NormalCloud", pos, Quaternion.identity);
        }
    }

    public void SpawnNormalCloudAuto()
    {
        MakePoints(-5f);
        for (int i = 0; i < spawnPos.Length; i++)
        {
            SpawnNormalCloud(spawnPos[i]);
        }
    }

    public void SpawnBigCloud(Vector3 pos)
    {
        pos.z = -5f;
        pos.y += Random.Range(0, yOffset);

        if (BackGround.instance.GetCurrentWeather() == EWeatherState.Elec)
        {
            HummingObjectPoolManager.instance.SpawnObject("BigElecCloud", pos, Quaternion.identity);
        }
        else
        {
            HummingObjectPoolManager.instance.SpawnObject("BigCloud", pos, Quaternion.identity);
        }
    }

    public void SpawnBigCloudAuto()
    {
        MakePoints(-5f);
        for (int i = 0; i < spawnPos.Length; i++)
        {
            SpawnBigCloud(spawnPos[i]);
        }
    }

    /// <summary>
    /// Three copies at x, x+20 and x-20: the second step of -40 undoes the +20 and goes 20 further
    /// left.
    /// </summary>
    public void SpawnStar(Vector3 pos, string key)
    {
        pos.z = -3f;
        pos.y += Random.Range(0, yOffset);
        HummingObjectPoolManager.instance.SpawnObject(key, pos, Quaternion.identity);
        pos.x += 20;
        HummingObjectPoolManager.instance.SpawnObject(key, pos, Quaternion.identity);
        pos.x -= 40;
        HummingObjectPoolManager.instance.SpawnObject(key, pos, Quaternion.identity);
    }

    /// <summary>
    /// Same as SpawnStar with a wider gap, giving x, x+25 and x-25.
    /// </summary>
    public void SpawnStarSpread(Vector3 pos, string key)
    {
        pos.z = -3f;
        pos.y += Random.Range(0, yOffset);
        HummingObjectPoolManager.instance.SpawnObject(key, pos, Quaternion.identity);
        pos.x += 25;
        HummingObjectPoolManager.instance.SpawnObject(key, pos, Quaternion.identity);
        pos.x -= 50;
        HummingObjectPoolManager.instance.SpawnObject(key, pos, Quaternion.identity);
    }

    public void SpawnStarAuto(string key)
    {
        // Seven points times three stars each spawns 21 stars per call.
        MakePointsSpread(-3f);
        for (int i = 0; i < spawnPos.Length; i++)
        {
            SpawnStarSpread(spawnPos[i], key);
        }
    }

    public void MakePoints(float z)
    {
        // Points sit 120 above the player, spaced 75 apart from 225 left to 225 right (player at x
        // 0 gives -225, -150, -75, 0, 75, 150, 225), each with its own height jitter.
        Vector3 pos = StageData.instance.objPlayer.transform.position;
        pos.z = z;
        pos.y += 120;
        float tempY = pos.y;
        float x = 75;

        pos.x -= x * 3;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[0] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[1] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[2] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[3] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[4] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[5] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[6] = pos;

        for (int i=0;i<spawnPos.Length;i++)
        {
            // A final shift of up to 15 either way so the columns don't line up exactly.
            spawnPos[i].x += Random.Range(-15f, 15f);
        }
    }
    
    /// <summary>
    /// Like MakePoints but 200 above the player and with no horizontal shift, so the x values stay
    /// exactly 75 apart.
    /// </summary>
    public void MakePointsSpread(float z)
    {
        Vector3 pos = StageData.instance.objPlayer.transform.position;
        pos.z = z;
        pos.y += 200;
        float tempY = pos.y;
        float x = 75;

        pos.x -= x * 3;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[0] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[1] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[2] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[3] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[4] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[5] = pos;
        pos.x += x;
        pos.y = tempY + Random.Range(0, yOffset);
        spawnPos[6] = pos;
    }

    //지원금 공중 생성
    public void SpawnSupportOil(string key)
    {
        // Three pickups at player x-50, x and x+50, 150 above the player.
        Vector3 pos = StageData.instance.objPlayer.transform.position;
        pos.x -= 50;
        pos.z = -3;
        pos.y += 150;
        RandomSupport("AirSOil", pos);
        pos.x += 50;
        RandomSupport("AirSOil", pos);
        pos.x += 50;
        RandomSupport("AirSOil", pos);
    }

    public void SpawnSupportIce(string key)
    {
        Vector3 pos = StageData.instance.objPlayer.transform.position;
        pos.x -= 50;
        pos.z = -3;
        pos.y += 150;
        RandomSupport("AirSIce", pos);
        pos.x += 50;
        RandomSupport("AirSIce", pos);
        pos.x += 50;
        RandomSupport("AirSIce", pos);
    }

    public void RandomSupport(string key, Vector3 pos)
    {
        // The int overload excludes 1000, so per runs from 0 to 999; per % 100 < 5 holds for 50 of
        // those 1000 values, so each pickup becomes a coin 5% of the time.
        int per = Random.Range(0, 1000);
        
        if (per % 100 < 5)
        {
            HummingObjectPoolManager.instance.SpawnObject("AirSCoin", pos, Quaternion.identity);
        }
        else
        {
            HummingObjectPoolManager.instance.SpawnObject(key, pos, Quaternion.identity);
        }
    }

    public void SpawnSupportCoin(string key)
    {
        // Two coins at player x-25 and x+25, 150 above.
        Vector3 pos = StageData.instance.objPlayer.transform.position;
        pos.x -= 25;
        pos.z = -3;
        pos.y += 150;
        HummingObjectPoolManager.instance.SpawnObject("AirSCoin", pos, Quaternion.identity);
        pos.x += 50;
        HummingObjectPoolManager.instance.SpawnObject("AirSCoin", pos, Quaternion.identity);
    }

    public void SpawnEnemy(string key)
    {
        Vector3 pos = StageData.instance.objPlayer.transform.position;
        pos.z = -3;
        // Enemies appear 60 below the player.
        pos.y -= 60;
        HummingObjectPoolManager.instance.SpawnObject(key, pos, Quaternion.identity);
    }
}
