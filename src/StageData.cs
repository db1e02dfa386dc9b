/*
 * Holds the stage's tuning numbers and the player's saved upgrades as a scene-wide singleton, and
 * turns them into effective stats that shrink as damage counters grow. Awake builds the sprite
 * lookup and calls StageInit, which loads PlayerPrefs first and then caches the cooling and
 * overtime totals. RegisterPlayer repeats this once a player exists, resets damage and recomputes
 * the caches. Upgrades, coins and best score are written straight back to PlayerPrefs. It also
 * picks background sprites by level and turns the Escape key into pause or resume during play.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageData : MonoBehaviour {

	public static StageData instance = null;
	public float xUnit = 55.0f;            //배경넓이
	public float yUnit = 95.0f;            //배경 높이
	/// <summary>
	/// The cloud checks read these: xDist is the horizontal gap that triggers a jump, and yDist is
	/// how far the camera must rise above a cloud before it is recycled.
	/// </summary>
	public float xDist = 80.0f;
	public float yDist = 115.0f;
    public float Power = 8f;
    public float OverHitTime = 5f;
    public float CoolTime = 3f;
    public float DestroyTime = 3f;
    public float MaximumSpeed = 30f;
    public float FreezeTime = 1f;
    public float ExternalForce = 10.0f;
    public float OverHitSpeed = 1f;
    /// <summary>
    /// StageInit recomputes this as 1 / Power, which is 0.125 with the default Power of 8, so the
    /// 0.1 here only lasts until then.
    /// </summary>
    private float overHitSpeedRatio = 0.1f;
    public float AccelTime = 3f;
    /// <summary>
    /// StageInit sets this to AccelTime / Power, which is 3 / 8 = 0.375 with defaults.
    /// </summary>
    private float accelSpeedRatio = 1f;
    public float EndingHeight = 80000f;
    public int costRatio = 100;
    /// <summary>
    /// Indexed by the integer value of ECloudType, so it needs an entry for every cloud type passed
    /// to GetCloudSpeedRatio.
    /// </summary>
    public float[] cloudSpeedDownRatio;
    public float limitX = 500.0f;
    [HideInInspector]
    public float CoolSpeed=0;       //total cooling speed
    [HideInInspector]
    public float LeftCoolSpeed=0;
    [HideInInspector]
    public float RightCoolSpeed=0;
    [HideInInspector]
    public float TotalOverTime = 0;
    [HideInInspector]
    public float LeftTotalOverTime = 0;
    [HideInInspector]
    public float RightTotalOverTime = 0;

    //BestScore
    private int BestScore;
    public int BESTSCORE
    { get { return BestScore; } }

    private int TotalCoin;
    public int TOTALCOIN
    { get { return TotalCoin; } }
    



    /// <summary>
    /// Upgrade levels are read from PlayerPrefs as ints and held as floats. Overhit time, destroy
    /// time and overhit speed are derived from other levels rather than saved on their own.
    /// </summary>
    private float addPower = 0;                         //추가 power
    private float addDurability = 0;                    //추가 durability
    private float addOverHitTime = 0;                   //추가 overhittime
    private float addCoolTime = 0;                      //추가 cooltime
    private float addDestroyTime = 0;                   //추가 destroytime
    private float addMaximumSpeed = 0;
    private float addBalancing = 0;                        //밸런싱 보정(배경의존)
    private float addOverHitSpeed = 0;                  //과열시 속도감소

    [HideInInspector]
    public GameObject objPlayer;
    public GameObject objBackGround;
    public List<Sprite> SpriteList;
    /// <summary>
    /// Built from SpriteList and keyed by each sprite's name, which is what GetLevelSprite looks
    /// up.
    /// </summary>
    private Dictionary<string, Sprite> bgSprite;
    

    //Who am I?
    [HideInInspector]
    public bool NOADS = false; //무광고 이용자 확인

    //Combo
    int leftPowerDamage = 0;
    /// <summary>
    /// Per-side hit counters. Each hit scales the matching stat by a fixed factor, and ResetDamage
    /// and RegisterPlayer clear them all.
    /// </summary>
    int rightPowerDamage = 0;
    int durabilityDamage = 0;
    int leftDurabilityDamage = 0;
    int rightDurabilityDamage = 0;
    int elecDamage = 0;
    

    // Use this for initialization
	public void Awake () {
		// Only the first instance becomes the singleton, but every instance still builds its
		// sprite table and loads saved data.
		if (instance == null) {
			instance = this;
		}
        StageDataInit();
        StageInit();
	}

    void Start()
    {
       
    }

    public void RegisterPlayer(GameObject player)
    {
        objPlayer = player;
        // StageInit runs before the counters are cleared, so its totals can still include the last
        // run's damage. They are recomputed below, after the reset.
        StageInit();
        if (objPlayer.GetComponent<Player>() != null)
        {
            // Durability feeds into mass at one hundredth per level, so level 5 passes 0.05.
            objPlayer.GetComponent<Player>().ChangeMass(addDurability * 0.01f);
        }

        leftPowerDamage = 0;
        rightPowerDamage = 0;
        durabilityDamage = 0;
        leftDurabilityDamage = 0;
        rightDurabilityDamage = 0;
        elecDamage = 0;

        CoolSpeed = GetTotalCooling();
        LeftCoolSpeed = GetLeftTotalCooling();
        RightCoolSpeed = GetRightTotalCooling();

        TotalOverTime = GetTotalOverHitTime() + GetTotalDestroyTime();
        LeftTotalOverTime = GetLeftTotalOverHitTime() + GetTotalDestroyTime();
        RightTotalOverTime = GetRightTotalOverHitTime() + GetTotalDestroyTime();
    }

    public void StageDataInit()
    {
        bgSprite = new Dictionary<string, Sprite>();
        SetSpriteList();
    }

    public void StageInit()
    {
        // Loading must come first, because every derived value below reads the add fields it
        // fills.
        LoadGameData();
        CoolSpeed = GetTotalCooling();
        LeftCoolSpeed = GetLeftTotalCooling();
        RightCoolSpeed = GetRightTotalCooling();
        overHitSpeedRatio = 1.0f / Power;
        TotalOverTime = GetTotalOverHitTime() + GetTotalDestroyTime();
        LeftTotalOverTime = GetLeftTotalOverHitTime()+ GetTotalDestroyTime();
        RightTotalOverTime = GetRightTotalOverHitTime() + GetTotalDestroyTime();
        accelSpeedRatio = AccelTime / Power;
    }

    /// <summary>
    /// Call this after durability damage changes so the overtime caches match the new counters. The
    /// cooling caches are not touched here.
    /// </summary>
    public void UpdateTotalOverTime()
    {
        TotalOverTime = GetTotalOverHitTime() + GetTotalDestroyTime();
        LeftTotalOverTime = GetLeftTotalOverHitTime() + GetTotalDestroyTime();
        RightTotalOverTime = GetRightTotalOverHitTime() + GetTotalDestroyTime();
    }

    public void GameInit()
    {
        objPlayer.SetActive(true);
    }

    public void SetSpriteList()
    {       
        bgSprite.Clear();
        for (int i=0; i<SpriteList.Count; i++)
        {           
            // Dictionary.Add throws on a repeated key, so sprite names in SpriteList must be
            // unique.
            bgSprite.Add(SpriteList[i].name, SpriteList[i]);
        }
    }

    public void LoadGameData()
    {
        addPower = PlayerPrefs.GetInt("Power", 0);
        addCoolTime = PlayerPrefs.GetInt("Cooling", 0);
        addDurability = PlayerPrefs.GetInt("Durability", 0);
        // Each durability level adds one second of overhit time and a tenth of a second of destroy
        // time, so level 10 adds 10 s and 1 s.
        addOverHitTime = addDurability;
        addDestroyTime = addDurability * 0.1f;
        addMaximumSpeed = PlayerPrefs.GetInt("MaximumSpeed", 0);
        addBalancing = PlayerPrefs.GetInt("Balancing", 0);
        addOverHitSpeed = addPower;
        BestScore = PlayerPrefs.GetInt("BestScore", 0);
        TotalCoin = PlayerPrefs.GetInt("TotalCoin", 0);
    }

    /// <summary>
    /// This overwrites the stored best unconditionally, so callers decide whether the score is
    /// higher. The leaderboard submit happens only while logged in.
    /// </summary>
    public void SaveBestScore(int score)
    {
        BestScore = score;
        PlayerPrefs.SetInt("BestScore", score);
        PlayerPrefs.Save();

        if(Singleton<GPSManager>.GetInstance.LoginState())
        {
            Singleton<GPSManager>.GetInstance.SaveBestScore(BestScore);
        }
    }

    public void AddTotalCoin(int coin)
    {
        TotalCoin += coin;
        PlayerPrefs.SetInt("TotalCoin", TotalCoin);
        PlayerPrefs.Save();
    }

    public void GotLeftPowerDamage()
    {
        leftPowerDamage++;
    }

    public void GotRightPowerDamage()
    {
        rightPowerDamage++;
    }

    /// <summary>
    /// A general durability hit counts against both sides.
    /// </summary>
    public void GotDurabilityDamage()
    {
        leftDurabilityDamage++;
        rightDurabilityDamage++;
    }

    public void GotLeftDurabilityDamage()
    {
        leftDurabilityDamage++;
    }

    public void GotRightDurabilityDamage()
    {
        rightDurabilityDamage++;
    }

    public void GotElecDamage()
    {
        elecDamage++;
    }
    public void ResetDamage()
    {
        leftPowerDamage = 0;
        rightPowerDamage = 0;
        durabilityDamage = 0;
        leftDurabilityDamage = 0;
        rightDurabilityDamage = 0;
        elecDamage = 0;
    }



    //Player's Power
    public int GetAddPower()
    {
        return (int) addPower;
    }

    public int GetAddCooling()
    {
        return (int)addCoolTime;
    }
    public int GetAddDurability()
    {
        return(int) addDurability;
    }
    public int GetAddMaximumSpeed()
    {
        return (int)addMaximumSpeed;
    }
    public int GetAddBalancing()
    {
        return (int) addBalancing;
    }

    /// <summary>
    /// Electric clouds ignore the per-type table and always return 0.7. Otherwise the result is 1
    /// minus the type's ratio, so a ratio of 0.3 also gives 0.7.
    /// </summary>
    public float GetCloudSpeedRatio(ECloudType type,  bool elec = false)
    {
        if(elec)
        {
            return 0.7f;
        }
        return 1.0f - cloudSpeedDownRatio[(int)type];
    }

    
    //Upgrade
    public void SetUpgradePart(EUpgradePart part, EUpgradeSet set)
    {
        // Dispatches to one per-part setter, then saves PlayerPrefs once, even when the part
        // matches no case.
        switch (part)
        {
            case EUpgradePart.Power:
                PowerSet(set);
                
                break;
            case EUpgradePart.Cooling:
                CoolingSet(set);
                break;
            case EUpgradePart.Durability:
                DurabilitySet(set);
                break;
            case EUpgradePart.MaximumSpeed:
                MaximumSpeedSet(set);
                break;
            case EUpgradePart.Balancing:
                BalancingSet(set);
                break;
        }
        PlayerPrefs.Save();
    }

    private void PowerSet(EUpgradeSet set)
    {
        switch (set)
        {
            case EUpgradeSet.Upgrade:
                // Downgrade does nothing for every part. An upgrade changes only the add value and
                // its saved key. Cached totals and values derived in LoadGameData, such as
                // addOverHitSpeed, keep their old values until the next StageInit.
                addPower++;
                PlayerPrefs.SetInt("Power", (int)addPower);
                break;
            case EUpgradeSet.Downgrade:
                break;
        }
    }

    private void CoolingSet(EUpgradeSet set)
    {
        switch (set)
        {
            case EUpgradeSet.Upgrade:
                addCoolTime++;
                PlayerPrefs.SetInt("Cooling", (int)addCoolTime);
                break;
            case EUpgradeSet.Downgrade:
                break;
        }
    }

    private void DurabilitySet(EUpgradeSet set)
    {
        switch (set)
        {
            case EUpgradeSet.Upgrade:
                addDurability++;
                PlayerPrefs.SetInt("Durability", (int)addDurability);
                break;
            case EUpgradeSet.Downgrade:
                break;
        }
    }
    private void MaximumSpeedSet(EUpgradeSet set)
    {
        switch (set)
        {
            case EUpgradeSet.Upgrade:
                addMaximumSpeed++;
                PlayerPrefs.SetInt("MaximumSpeed", (int)addMaximumSpeed);
                break;
            case EUpgradeSet.Downgrade:
                break;
        }
    }
    private void BalancingSet(EUpgradeSet set)
    {
        switch (set)
        {
            case EUpgradeSet.Upgrade:
                addBalancing++;
                PlayerPrefs.SetInt("Balancing", (int)addBalancing);
                break;
            case EUpgradeSet.Downgrade:
                break;
        }
    }

    /// <summary>
    /// Clears the five saved upgrade levels but leaves coins and best score alone. It does not
    /// refresh the derived fields or cached totals.
    /// </summary>
    public void ResetAllUpgrade()
    {
        addPower = 0;
        PlayerPrefs.SetInt("Power", 0);
        addCoolTime = 0;
        PlayerPrefs.SetInt("Cooling", 0);
        addDurability = 0;
        PlayerPrefs.SetInt("Durability", 0);
        addMaximumSpeed = 0;
        PlayerPrefs.SetInt("MaximumSpeed", 0);
        addBalancing = 0;
        PlayerPrefs.SetInt("Balancing", 0);

        PlayerPrefs.Save();
    }

    public void SpendCoin(int cost)
    {
        // Subtracts without checking the balance, so callers must confirm TotalCoin covers the
        // cost first.
        TotalCoin -= cost;
        PlayerPrefs.SetInt("TotalCoin", TotalCoin);
        PlayerPrefs.Save();
    }

    public float GetOriginTotalPower()
    {
        return Power + addPower;
    }

	public float GetLeftTotalPower(){ 
        if (leftPowerDamage > 0)
        {
            // Each recorded hit keeps 98% of the power. For example, base 8 plus 2 upgrade levels
            // with 3 hits gives 10 × 0.98³ ≈ 9.41.
            float temp = Power + addPower;
            for(int i=0; i<leftPowerDamage; i++)
            {
                temp *= 0.98f;
            }
            return temp;
        }

        return (Power + addPower); 
    }
    public float GetRightTotalPower()
    {
        if (rightPowerDamage > 0)
        {
            float temp = Power + addPower;
            for (int i = 0; i < rightPowerDamage; i++)
            {
                temp *= 0.98f;
            }
            return temp;
        }

        return (Power + addPower);
    }

	public float GetTotalOverHitTime(){
        if(durabilityDamage > 0)
        {
            // Overhit time decays by the same 98% per hit, so 5 s with 2 hits becomes 4.802 s.
            float temp = OverHitTime + addOverHitTime;
            for (int i = 0; i < durabilityDamage; i++)
            {
                temp *= 0.98f;
            }
            return temp;
        }
        return (OverHitTime + addOverHitTime);
    }

    public float GetLeftTotalOverHitTime()
    {
        if (leftDurabilityDamage > 0)
        {
            float temp = OverHitTime + addOverHitTime;
            for (int i = 0; i < leftDurabilityDamage; i++)
            {
                temp *= 0.98f;
            }
            return temp;
        }
        return (OverHitTime+ addOverHitTime);
    }

    public float GetRightTotalOverHitTime()
    {
        if (rightDurabilityDamage > 0)
        {
            float temp = OverHitTime + addOverHitTime;
            for (int i = 0; i < rightDurabilityDamage; i++)
            {
                temp *= 0.98f;
            }
            return temp;
        }
        return (OverHitTime + addOverHitTime);
    }


    public float GetTotalDestroyTime()
    {
        // Base destroy time plus a tenth of the durability level, so 3 + 0.5 at level 5.
        return (DestroyTime + addDestroyTime);
    }

    public float GetLeftTotalAccelTime()
    {
        // This is zero until that side takes power damage. With 5 s of overhit time and 2 hits it
        // is 5 × 0.02 = 0.1.
        return (GetLeftTotalOverHitTime() * (leftPowerDamage * 0.01f));
    }
    public float GetRightTotalAccelTime()
    {
        return (GetRightTotalOverHitTime() * (rightPowerDamage * 0.01f));
    }


    public float GetTotalCooling()
    {
        // Cooling time is capped at one second below overhit time. Defaults give 3, since 5 − 3 =
        // 2 > 1. With cooling level 4, 3 + 2 = 5 leaves no gap, so 5 − 1 = 4 is returned instead.
        if((GetTotalOverHitTime() - (CoolTime + addCoolTime * 0.5f)) <= 1.0f)
        {
            return (GetTotalOverHitTime()-1.0f);
        }
        return (CoolTime + addCoolTime * 0.5f);
    }

    public float GetLeftTotalCooling()
    {
        if ((GetLeftTotalOverHitTime() - (CoolTime + addCoolTime * 0.5f)) <= 1.0f)
        {
            return (GetLeftTotalOverHitTime() - 1.0f);
        }
        return (CoolTime + addCoolTime*0.5f);
    }

    public float GetRightTotalCooling()
    {
        if ((GetRightTotalOverHitTime() - (CoolTime + addCoolTime * 0.5f)) <= 1.0f)
        {
            return (GetRightTotalOverHitTime() - 1.0f);
        }
        return (CoolTime + addCoolTime * 0.5f);
    }

    public float GetTotalMaximumSpeed()
    {
        if (elecDamage > 0)
        {
            float temp = MaximumSpeed + addMaximumSpeed;
            for (int i = 0; i < elecDamage; i++)
            {
                // Each electric hit keeps 95% of top speed, so 30 with 2 hits becomes 27.075.
                temp *= 0.95f;
            }
            return temp;
        }
        return (MaximumSpeed + addMaximumSpeed);
    }
    public float GetTotalExternalForce()
    {
        // Zero balancing skips the division, so levels 0 and 1 give the same force. Power level 5
        // with balancing 2 gives (10 + 0.5) / 2 = 5.25.
        if (addBalancing == 0)
        {
            return (ExternalForce + (addPower * 0.1f));
        }
        return ((ExternalForce + (addPower * 0.1f)) / addBalancing);
    }

    public float GetTotalOverHitSpeed()
    {
        // With Power 8 and power level 4, this gives 1 + 4 × 0.125 = 1.5. The ratio uses base
        // Power only, as set in StageInit.
        return OverHitSpeed + (addOverHitSpeed * overHitSpeedRatio);
    }

    public float GetTotalAngleVelocity()
    {
        return 0f;
    }

    public Sprite GetLevelSprite(int level)
    {
        // Maps a level to a sprite key from N1 to N34. Checks for single levels come before the
        // ranges that would otherwise cover them, and a key missing from bgSprite throws
        // KeyNotFoundException.
        if (level<90)
        {
            
            // Levels 22–24, 42–44 and 67–69 use N5 to N7, and 35–36, 55–56 and 75–76 use N11 and
            // N12.
            if (level == 22 || level == 42 || level == 67)
            {
                return bgSprite["N5"];
            }
            else if (level == 23 || level == 43 || level == 68)
            {
                return bgSprite["N6"];
            }
            else if(level == 24 || level == 44 || level == 69)
            {
                return bgSprite["N7"];
            }else if(level == 35 || level == 55 || level == 75)
            {
                return bgSprite["N11"];
            }
            else if (level == 36 || level == 56 || level == 76)
            {
                return bgSprite["N12"];
            }
            else if ((level >= 25 && level < 35) || (level >= 45 && level < 55) || (level >= 70 && level < 75))
            {
                // Levels in these bands cycle through N8 to N10. For example, 30 gives 30 % 3 + 8
                // = N8, and 31 gives N9.
                int num = (level % 3) + 8;
                string sName = "N" + num.ToString();
                return bgSprite[sName];
            }
            else
            {
                // All other levels under 90 cycle through N1 to N4, so level 10 gives 10 % 4 + 1 =
                // N3.
                int num = (level % 4) + 1;
                string sName = "N" + num.ToString();
                return bgSprite[sName];
            }
            
        }
        else if(level >= 90 && level< 175)
        {
            if(level == 100)
            {
                return bgSprite["N15"];
            }
            else if(level >= 90 && level < 100)
            {
                // Levels 90–99 alternate between N13 and N14, so 95 gives N14.
                int num = (level % 2) + 13;
                string sName = "N" + num.ToString();
                return bgSprite[sName];
            }
            else
            {
                // Levels 101 to 174 cycle through N16 to N18, so 150 gives 150 % 3 + 16 = N16.
                int num = (level % 3) + 16;
                string sName = "N" + num.ToString();
                return bgSprite[sName];
            }
        }
        else if(level >= 175)
        {
            if(level == 178)
            {
                return bgSprite["N20"];
            }
            if (level == 179)
            {
                return bgSprite["N21"];
            }
            if (level == 200)
            {
                return bgSprite["N24"];
            }
            if (level == 201)
            {
                return bgSprite["N25"];
            }
            if (level == 230)
            {
                return bgSprite["N28"];
            }
            if (level == 231)
            {
                return bgSprite["N29"];
            }
            // Level 270 matches here before the 270–319 range, so it gets N32 while 271 gets N33.
            if (level == 270)
            {
                return bgSprite["N32"];
            }

            if (level >= 175 && level < 178)
            {
                // Levels 175–177 share N19, while 178 and 179 were matched above.
                return bgSprite["N19"];
            }
            else if(level >= 180 && level < 200)
            {
                // Levels 180–199 alternate between N22 and N23, so 185 gives N23.
                int num = (level % 2) + 22;
                string sName = "N" + num.ToString();
                return bgSprite[sName];
            }
            else if(level >=202 && level < 230)
            {
                int num = (level % 2) + 26;
                string sName = "N" + num.ToString();
                return bgSprite[sName];
            }
            else if (level >= 232 && level < 270)
            {
                int num = (level % 2) + 30;
                string sName = "N" + num.ToString();
                return bgSprite[sName];
            }
            else if(level >= 270 && level < 320)
            {
                return bgSprite["N33"];
            }
            else
            {
                // Every level from 320 up shares N34.
                return bgSprite["N34"];
            }
        }
        else
        {
            return bgSprite["N1"];
        }


        
    }

    public void WeatherRequest(int level)
    {
        
    }

    public void ObstacleRequest(int level, Vector3 pos)
    {

    }

    public void Update()
    {
        // GetKeyDown is true only in the frame of the press, so the check has to run from Update
        // rather than a physics step.
        BackBtnProcess();
    }

    //안드로이드 뒤로가기버튼
    public void BackBtnProcess()
    {
        // Unity also reports the Android back button as Escape. Scenes without a PlayManager skip
        // handling. During play the press toggles pause through GameUI, and End or any other state
        // ignores it.
        if (PlayManager.instance == null)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //인게임 일때의 백버튼의 처리
            switch (PlayManager.instance.currentState)
            {
                case EGameState.Play:
                    if (GameUI.instance != null)
                    {
                        if (GameUI.instance.gamePause)
                        {
                            GameUI.instance.GameResumBtnClick();
                        }
                        else
                        {
                           GameUI.instance.GamePauseBtnClick();
                        }
                    }
                    break;
                case EGameState.End:

                    break;
       
            }

        }
    }

    public float GetPlayerCurrentSpeed()
    {
        // Speed is the length of the Rigidbody velocity, so objPlayer must be registered and carry
        // a Rigidbody. Rockets add 8 to this value to set their chase speed.
        return Vector3.Magnitude(objPlayer.GetComponent<Rigidbody>().velocity);
    }
}
