/*
 * Drives the scrolling background and the weather and obstacle pacing tied to climb height. Awake
 * gathers the DynamicImage children, hides the rain and star backdrop and starts the clear clouds.
 * Once play has left the Ready state, FixedUpdate raises the background by a fraction of the
 * player's height. DynamicImage tiles report each new height level through SetGameLevel, which
 * acts only on a higher level and hands it to LevelPlay. LevelPlay spawns obstacles through
 * ObstacleAuto and switches rain, storm clouds and backdrop at fixed levels; the resulting weather
 * is read back through GetCurrentWeather.
 */
using UnityEngine;

public class BackGround : MonoBehaviour {

    /// <summary>
    /// Global access point, set only by the first BackGround to wake; a later one keeps running
    /// without replacing it.
    /// </summary>
    public static BackGround instance = null;
    /// <summary>
    /// Active DynamicImage components under this object, collected once in Awake and reset together
    /// by Init.
    /// </summary>
    private DynamicImage[] gameBG;
    public GameObject objRain;

    public ParticleSystem[] psClearCloud;
    public ParticleSystem[] psRainCloud;

    /// <summary>
    /// Share of the player's height the background follows; 0.5 moves it half as far as the player.
    /// </summary>
    public float offsetRatio=0.5f;
    public GameObject objStarBack;

    private EWeatherState currentWeather;
    /// <summary>
    /// Highest level seen so far; it starts at 0, so the first positive level reported triggers
    /// LevelPlay.
    /// </summary>
    private int gameLevel;
    // Use this for initialization

    private void Awake()
    {
        // objRain, objStarBack and both particle arrays must be assigned in the scene, since each
        // is used below with no null check.
        gameBG = GetComponentsInChildren<DynamicImage>();

        if (instance == null)
        {
            instance = this;
        }

        objRain.SetActive(false);
        objStarBack.SetActive(false);

        currentWeather= EWeatherState.Clean;
        gameLevel = 0;

        // Stops both cloud sets, then starts only the clear clouds, so play begins in clear
        // weather matching currentWeather.
        OffCloudEffect();
        OnCleanCloud();
    }
    
    public void FixedUpdate()
    {
        if (PlayManager.instance.GetCurrentState() != EGameState.Ready)
        {
            Vector3 pos = transform.position;
            // Only y changes: a player at y 100 with offsetRatio 0.5 puts the background at y 50,
            // and x and z keep their scene values.
            pos.y = StageData.instance.objPlayer.transform.position.y * offsetRatio;
            transform.position = pos;
        }
    }

    public void Init()
    {
        for (int i = 0; i < gameBG.Length; i++)
        {
            gameBG[i].Init();
        }
    }

    public void SetBestScoreLine()
    {
    }

    /// <summary>
    /// set shows or hides the rain object. When set is true, level picks Elec if true and Rain if
    /// false; set false always gives Clean.
    /// </summary>
    public void SetRain(bool set, bool level = false)
    {
        objRain.SetActive(set);
        if (level == false)
        {
            if (set)
            {
                currentWeather = EWeatherState.Rain;
            }
            else
            {
                currentWeather = EWeatherState.Clean;
            }
        }
        else
        {
            if (set)
            {
                currentWeather = EWeatherState.Elec;
            }
            else
            {
                currentWeather = EWeatherState.Clean;
            }
        }
    }

 

    public EWeatherState GetCurrentWeather()
    {
        return currentWeather;
    }

    /// <summary>
    /// Plays the clear cloud particles and stops the rain cloud ones; OnRainCloud does the reverse.
    /// </summary>
    public void OnCleanCloud()
    {
        for (int i = 0; i < psClearCloud.Length; i++)
        {
            psClearCloud[i].Play();
        }
        for (int i = 0; i < psRainCloud.Length; i++)
        {
            psRainCloud[i].Stop();
        }
    }

    public void OnRainCloud()
    {
        for (int i = 0; i < psClearCloud.Length; i++)
        {
            psClearCloud[i].Stop();
        }
        for (int i = 0; i < psRainCloud.Length; i++)
        {
            psRainCloud[i].Play();
        }
    }

    public void OffCloudEffect()
    {
        for (int i = 0; i < psClearCloud.Length; i++)
        {
            psClearCloud[i].Stop();
        }
        for (int i = 0; i < psRainCloud.Length; i++)
        {
            psRainCloud[i].Stop();
        }
    }

    /// <summary>
    /// Acts only on a strictly higher level, so repeated or lower reports from the tiles are
    /// ignored. Levels can be skipped: going from 24 straight to 26 never runs case 25, because
    /// LevelPlay sees only the new value.
    /// </summary>
    public void SetGameLevel(int level)
    {
        if (gameLevel < level)
        {
            gameLevel = level;
            LevelPlay();
        }
    }

    /// <summary>
    /// Obstacles are spawned for every new level. The switch below changes the weather only on the
    /// listed levels and leaves it as it is on all others.
    /// </summary>
    private void LevelPlay()
    {
        ObstacleAuto(gameLevel);
        switch (gameLevel)
        {
            // Rain turns on at these levels and off again at 5, 8 and 15.
            case 3:
            case 6:
            case 12:
                {
                    SetRain(true);
                }
                break;
            case 5:
            case 8:
            case 15:
                {
                    SetRain(false);
                }
                break;
            // Storm phase: rain clouds replace clear ones, and SetRain with level true records
            // Elec.
            case 25:
            case 45:
            case 70:
                {
                    OnRainCloud();
                    SetRain(true, true);
                }
                break;
            // Storm ends: clear clouds return and the weather goes back to Clean.
            case 35:
            case 55:
            case 75:
                {
                    OnCleanCloud();
                    SetRain(false);
                }
                break;
            // From here no cloud particles play until OnCleanCloud or OnRainCloud is called again.
            case 80:
                {
                    OffCloudEffect();
                }
                break;
            // Shows the star backdrop; only Awake hides it.
            case 180:
                {
                    objStarBack.SetActive(true);
                }break;

        }
        
    }

    /// <summary>
    /// Spawns obstacles by level band, using the remainder to space them out. For example, 6 and 9
    /// give a small cloud in the first band, and 27 gives a normal cloud and 28 a big one in the 25
    /// to 39 band. Levels up to 3, level 10, levels 90 to 99 and levels from 390 up match no band
    /// and spawn nothing.
    /// </summary>
    public void ObstacleAuto(int level)
    {
        if (level > 3 && level < 10)
        {
            if (level % 3 == 0)
            {
                ObstacleGenerator.instance.SpawnSmallCloudAuto();
            }
        }
        else if (level > 10 && level < 25)
        {
            if (level % 2 == 0)
            {
                ObstacleGenerator.instance.SpawnSmallCloudAuto();
            }
        }
        else if (level >= 25 && level < 40)
        {
            if (level % 2 == 0)
            {
                ObstacleGenerator.instance.SpawnBigCloudAuto();
            }
            else
            {
                ObstacleGenerator.instance.SpawnNormalCloudAuto();
            }
        }
        else if (level >= 40 && level < 50)
        {
            if (level % 2 == 0)
            {
                ObstacleGenerator.instance.SpawnBigCloudAuto();
            }
        }
        else if (level >= 50 && level < 70)
        {
            if (level % 2 == 0)
            {
                ObstacleGenerator.instance.SpawnNormalCloudAuto();
            }
        }
        else if (level >= 70 && level < 90)
        {
            if (level % 2 == 0)
            {
                ObstacleGenerator.instance.SpawnBigCloudAuto();
            }
            else
            {
                ObstacleGenerator.instance.SpawnNormalCloudAuto();
            }
        }
        else if (level >= 100 && level < 150)
        {
            // From 100 upward, stars are spawned by prefab key. Here 100, 103, 106 and so on each
            // spawn a SmallStar.
            if (level % 3 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
            }
        }
        else if (level >= 150 && level < 180)
        {
            if (level % 2 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
            }
        }
        else if (level >= 180 && level < 230)
        {
            if (level % 3 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
            }
        }
        else if (level >= 230 && level < 270)
        {
            if (level % 2 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("Star");
            }
        }
        else if (level >= 270 && level < 320)
        {
            if (level % 2 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("BigStar");
            }
        }
        else if (level >= 320 && level < 390)
        {
            // Remainder 0 spawns a Star, 1 or 2 a BigStar, and 3 or 4 nothing; so 320 gives a Star
            // and 321 and 322 a BigStar.
            if (level % 5 == 0)
            {
                ObstacleGenerator.instance.SpawnStarAuto("Star");
            }
            else if(level % 5 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("BigStar");
            }
            else if (level % 5 == 2)
            {
                ObstacleGenerator.instance.SpawnStarAuto("BigStar");
            }
        }
    }

    /// <summary>
    /// A second spawn table with its own bands. Levels 7 to 49 spawn a small cloud when the
    /// remainder by 3 is 1, for example 7, 10 and 13. Levels between bands, such as 50 to 74 and
    /// 175 to 209, spawn nothing.
    /// </summary>
    public void PlayerLevelGenerator(int level)
    {
        if (level > 6 && level < 50)
        {
            if (level % 3 == 1)
            {
                ObstacleGenerator.instance.SpawnSmallCloudAuto();
            }
        }
        else if (level >= 75 && level < 100)
        {
            if (level % 2 == 1)
            {
                ObstacleGenerator.instance.SpawnNormalCloudAuto();
            }
        }
        else if (level >= 100 && level < 120)
        {
            // From 100 to 149 a normal cloud spawns on every call, with no remainder test.
            ObstacleGenerator.instance.SpawnNormalCloudAuto();
        }
        else if (level >= 120 && level < 150)
        {
            ObstacleGenerator.instance.SpawnNormalCloudAuto();
        }
        else if (level >= 150 && level < 175)
        {
            if (level % 2 == 1)
            {
                ObstacleGenerator.instance.SpawnSmallCloudAuto();
            }
            else
            {
                ObstacleGenerator.instance.SpawnBigCloudAuto();
            }
        }
        else if (level >= 210 && level < 270)
        {
            if (level % 3 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
            }
        }
        else if (level >= 320 && level < 380)
        {
            if (level % 2 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
            }
        }
        else if (level >= 430 && level < 500)
        {
            if (level % 3 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
            }
        }
        else if (level >= 550 && level < 600)
        {
            if (level % 2 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
            }
        }
        else if (level >= 620 && level < 630)
        {
            if (level % 2 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
            }
        }
        else if (level >= 650 && level < 780)
        {
            // Multiples of 5 spawn both a Star and a SmallStar, and remainders 1 and 2 spawn a
            // Star alone; so 650, 651 and 652 spawn and 653 and 654 do not.
            if (level % 5 == 0)
            {
                ObstacleGenerator.instance.SpawnStarAuto("Star");
                ObstacleGenerator.instance.SpawnStarAuto("SmallStar");
            }
            else if (level % 5 == 1)
            {
                ObstacleGenerator.instance.SpawnStarAuto("Star");
            }
            else if (level % 5 == 2)
            {
                ObstacleGenerator.instance.SpawnStarAuto("Star");
            }
        }
    }

    /// <summary>
    /// Alternates pickups on odd levels from 3 to 299. Remainder 3 by 4 spawns oil and remainder 1
    /// spawns ice, so 3 gives oil, 5 ice and 7 oil; even levels spawn neither.
    /// </summary>
    public void PlayerSupportGenerator(int level)
    {
        if (level > 2 && level < 300)
        {
            if (level % 4==3)
            {
                ObstacleGenerator.instance.SpawnSupportOil("AirSOil");
            }
            if (level % 4==1)
            {
                ObstacleGenerator.instance.SpawnSupportIce("AirSIce");
            }
        }
    }

    /// <summary>
    /// Spawns an enemy from the EnemyR key; PlayerFakeEnemyGenerator does the same with EnemyFR.
    /// </summary>
    public void PlayerEnemyGenerator()
    {
        ObstacleGenerator.instance.SpawnEnemy("EnemyR");
    }

    public void PlayerFakeEnemyGenerator()
    {
        ObstacleGenerator.instance.SpawnEnemy("EnemyFR");
    }

}
