/*
 * Holds the play-scene UI as a singleton that other scripts reach through GameUI.instance: the
 * thruster heat and power gauges, score and speed text, warnings, pause controls, and the end,
 * upgrade and pop-up panels. Awake sets the starting panel layout and flags, Start puts
 * PlayManager into Ready, and StartGame passes the current limits to the gauges before starting
 * them. GameEnd awards coins and may arm a reward offer. Restart either reloads PlayScene or shows
 * an ad through GoogleAdsManager, and the panel methods each leave exactly one of the end, upgrade
 * and pop-up panels active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GameUI : MonoBehaviour
{
    public static GameUI instance = null;

    /// <summary>
    /// Mobile thruster buttons; ForceLeft and ForceRight read and rewrite their PushState.
    /// </summary>
    public ButtonPress RightBt;
    public ButtonPress LeftBt;

    public Text uiScore;
    public Text uiMs;

    int gameScore;

    public GameObject objPlayPanel;
    public GameObject objEndPanel;
    public GameObject objUpgradePanel;
    public GameObject objPopUPPanel;

    public GameObject objLeftGage;
    public GameObject objRightGage;

    public GameObject objLeftPowerGage;
    public GameObject objRightPowerGage;

    bool gameClear;

    /// <summary>
    /// Blocks repeated restart clicks. Only Awake clears it, and Awake runs again on the new
    /// instance when the scene reloads.
    /// </summary>
    bool restartClick;

    [HideInInspector]
    public bool rewardOn;

    [HideInInspector]
    public bool gamePause;

    public GameObject objGamePause;
    public GameObject objGameResume;

    public GameObject objWarning;
    public GameObject objLeftWarning;
    public GameObject objRightWarning;

    int itemCoin;

    public GameObject objHacking;

    public AudioSource uiAudio;

    /// <summary>
    /// Threshold compared with a 0 to 10 value in GameEnd, so 3.5 gives about a 35 percent chance.
    /// </summary>
    float rewardChance = 3.5f;

    private void Awake()
    {
        // A second GameUI keeps the first as instance but still resets its own objects below.
        if(instance == null)
        {
            instance = this;
        }

        objPlayPanel.SetActive(true);
        objEndPanel.SetActive(false);
        objUpgradePanel.SetActive(false);
        objPopUPPanel.SetActive(false);

        gameClear = false;
        restartClick = false;
        gameScore = 0;
        rewardChance = 3.5f;

        rewardOn = false;
        gamePause = false;

        objGamePause.SetActive(true);
        objGameResume.SetActive(false);

        objWarning.SetActive(false);
        objLeftWarning.SetActive(false);
        objRightWarning.SetActive(false);

        itemCoin = 0;

        objHacking.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        PlayManager.instance.ChangeGameState(EGameState.Ready);
    }

    public void StartGame()
    {
        // Each gauge gets its limit before StartGame. Both power gauges start from the undamaged
        // total, GetOriginTotalPower.
        objLeftGage.GetComponent<HittingGage>().SetOverHitTime(StageData.instance.GetLeftTotalOverHitTime());
        objRightGage.GetComponent<HittingGage>().SetOverHitTime(StageData.instance.GetRightTotalOverHitTime());

        objLeftGage.GetComponent<HittingGage>().StartGame();
        objRightGage.GetComponent<HittingGage>().StartGame();

        objLeftPowerGage.GetComponent<PowerGage>().SetPowerGage(StageData.instance.GetOriginTotalPower());
        objRightPowerGage.GetComponent<PowerGage>().SetPowerGage(StageData.instance.GetOriginTotalPower());

        objLeftPowerGage.GetComponent<PowerGage>().StartGame();
        objRightPowerGage.GetComponent<PowerGage>().StartGame();
    }

    public void SetLeftPowerGage(float power)
    {
        objLeftPowerGage.GetComponent<PowerGage>().UpdatePowerGage(power);
    }

    public void SetRightPowerGage(float power)
    {
        objRightPowerGage.GetComponent<PowerGage>().UpdatePowerGage(power);
    }

    public void GameInit()
    {
        EndPanelOff();
    }

    public void AddBonusCoin(int coin)
    {
        itemCoin = itemCoin + coin;
    }

    public void SetScore(float score)
    {
        // The score is truncated, not rounded: 99.9 is stored and shown as 99 m.
        gameScore = (int)score;
        uiScore.text = ((int)score).ToString() + " m";
    }

    public void SetMs(float ms)
    {
        uiMs.text = ((int)ms).ToString()+" m/s";
    }

    public void SetGameClear()
    {
        gameClear = true;
    }

    public bool GetGameClear()
    {
        return gameClear;
    }

    public void GameEnd()
    {
        StageData.instance.ResetDamage();
        float rate = Random.Range(0.0f, 100.0f);
        // rate % 10 keeps the position within each ten-wide band, so 52.9 gives 2.9 and passes
        // while 47.2 gives 7.2 and fails. The offer is armed only if a rewarded ad is already
        // loaded.
        if(rate % 10 < rewardChance)
        {
            if(GoogleAdsManager.instance.IsRewardLoad())
            {
                rewardOn = true;
            }
        }

        // The end panel receives the score and item coins before the total below is added to
        // StageData.
        objEndPanel.GetComponent<EndPanel>().InitPanel(gameScore, itemCoin);
        objPlayPanel.SetActive(false);
        objEndPanel.SetActive(true);

        // Coin Add
        int coin = gameScore / 10;
        // Integer division: a score of 1234 gives 123 coins, plus itemCoin.
        coin += itemCoin;
        StageData.instance.AddTotalCoin(coin);
    }

    public void EndPanelOn()
    {
        objEndPanel.SetActive(true);
    }

    public void EndPanelOff()
    {
        objEndPanel.SetActive(false);
    }

    public void RestartBtnClick()
    {
        if(restartClick)
        {
            return;
        }

        restartClick = true;
        // With NOADS set, the scene reloads at once. Otherwise the restart count grows, and when
        // it is ad time the ad is shown and the count reset, without loading the scene in this
        // method.
        if (StageData.instance.NOADS)
        {
            ReloadPlayScene();
        }
        else
        {
            GoogleAdsManager.instance.AddRecount();
            if (GoogleAdsManager.instance.IsAdsTime())
            {
                PlayManager.instance.mainAdsOn = false;
                GoogleAdsManager.instance.AdsShow();
                GoogleAdsManager.instance.ResetRecount();
            }
            else
            {
                ReloadPlayScene();
            }
        }
    }

    public void ReloadPlayScene()
    {
        SceneManager.LoadScene("PlayScene");
    }

    public void UpdateLeftBoost(float time)
    {
        objLeftGage.GetComponent<HittingGage>().UpdateGage(time);
    }

    public void UpdateRightBoost(float time)
    {
        objRightGage.GetComponent<HittingGage>().UpdateGage(time);
    }

    public void UpdateOverHitTime()
    {
        objLeftGage.GetComponent<HittingGage>().ResetOverHitTime(StageData.instance.GetLeftTotalOverHitTime());
        objRightGage.GetComponent<HittingGage>().ResetOverHitTime(StageData.instance.GetRightTotalOverHitTime());
        
        // Only calls the player when objPlayer is set.
        if(StageData.instance.objPlayer != null)
        {
            StageData.instance.objPlayer.GetComponent<Player>().UpdateOverHitTime();
        }
    }

    public void UpdatePowerGage()
    {
        // The power gauges receive the power lost so far, the original total minus that side's
        // current total; for example, 100 and 80 give 20.
        objLeftPowerGage.GetComponent<PowerGage>().ResetPowerGage(StageData.instance.GetOriginTotalPower() - StageData.instance.GetLeftTotalPower());
        objRightPowerGage.GetComponent<PowerGage>().ResetPowerGage(StageData.instance.GetOriginTotalPower() - StageData.instance.GetRightTotalPower());
    }

    public void UpgradeBtnClick()
    {
        objUpgradePanel.GetComponent<UpgradePanel>().InitPanel();
        objUpgradePanel.SetActive(true);
        objEndPanel.SetActive(false);
        objPopUPPanel.SetActive(false);
    }

    public void UpgradeExitBtnClick()
    {
        objEndPanel.SetActive(true);
        objUpgradePanel.SetActive(false);
        objPopUPPanel.SetActive(false);
    }

    public void PopUpPanelOpen()
    {
        objPopUPPanel.SetActive(true);
        objUpgradePanel.SetActive(false);
        objEndPanel.SetActive(false);
    }

    public void PopUpPanelExitToEndPanel()
    {
        // Unlike UpgradeExitBtnClick, this path reinitializes the end panel with the current score
        // and item coins.
        objEndPanel.GetComponent<EndPanel>().InitPanel(gameScore, itemCoin);
        objEndPanel.SetActive(true);
        objUpgradePanel.SetActive(false);
        objPopUPPanel.SetActive(false);
    }

    public void PopUpPanelExitToUpgradePanel()
    {
        objUpgradePanel.GetComponent<UpgradePanel>().InitPanel();
        objUpgradePanel.SetActive(true);
        objEndPanel.SetActive(false);
        objPopUPPanel.SetActive(false);
    }
    
    public void RankBtnClick()
    {
        // Without a login, the pop-up opens in Login mode instead of the leaderboard.
        if(!GPSManager.GetInstance.LoginState())
        {
            objPopUPPanel.GetComponent<PopUpPanel>().InitPanel(EUpgradePart.Login);
            PopUpPanelOpen();
        }
        else
        {
            GPSManager.GetInstance.ShowLeaderBoard();
        }
    }

    public void SkipAdsBtnClick()
    {
    }    

    public void PowerCilck()
    {
        // Each upgrade button sets the pop-up to its part before PopUpPanelOpen hides the end and
        // upgrade panels.
        objPopUPPanel.GetComponent<PopUpPanel>().InitPanel(EUpgradePart.Power);
        PopUpPanelOpen();
    }

    public void CoolingCilck()
    {
        objPopUPPanel.GetComponent<PopUpPanel>().InitPanel(EUpgradePart.Cooling);
        PopUpPanelOpen();
    }

    public void DurabilityCilck()
    {
        objPopUPPanel.GetComponent<PopUpPanel>().InitPanel(EUpgradePart.Durability);
        PopUpPanelOpen();
    }

    public void MaximumSpeedCilck()
    {
        objPopUPPanel.GetComponent<PopUpPanel>().InitPanel(EUpgradePart.MaximumSpeed);
        PopUpPanelOpen();
    }

    public void BalancingCilck()
    {
        objPopUPPanel.GetComponent<PopUpPanel>().InitPanel(EUpgradePart.Balancing);
        PopUpPanelOpen();
    }
    public void ResetClick()
    {
        objPopUPPanel.GetComponent<PopUpPanel>().InitPanel(EUpgradePart.Reset);
        PopUpPanelOpen();
    }

    public void UpdateAfterReward(bool set)
    {
        objEndPanel.GetComponent<EndPanel>().UpdateAfterReward(set);
    }

    public void UpdateEndPanel()
    {
        objEndPanel.GetComponent<EndPanel>().InitPanel(gameScore, itemCoin);
    }

    public void GamePauseBtnClick()
    {
        // timeScale 0 also halts FixedUpdate, so the thrusters stop. The player receives false on
        // pause and true on resume.
        Time.timeScale = 0;
        gamePause = true;
        StageData.instance.objPlayer.GetComponent<Player>().GamePause(false);

        objGamePause.SetActive(false);
        objGameResume.SetActive(true);
    }

    public void GameResumBtnClick()
    {
        Time.timeScale = 1;
        gamePause = false;
        StageData.instance.objPlayer.GetComponent<Player>().GamePause(true);

        objGamePause.SetActive(true);
        objGameResume.SetActive(false);
    }

    public void PlayerWarningOn(int side)
    {
        objWarning.SetActive(true);
        // Side 0 lights the right warning and any other value lights the left one; both show the
        // shared objWarning.
        if(side == 0)
        {
            objRightWarning.SetActive(true);
        }
        else
        {
            objLeftWarning.SetActive(true);
        }
    }

    public void PlayerWarningOff()
    {
        objWarning.SetActive(false);
        objLeftWarning.SetActive(false);
        objRightWarning.SetActive(false);
    }

    public void HackingSignalOn()
    {
        objHacking.SetActive(true);
        // Plays the Digital effect through this object's uiAudio source.
        SoundManager.instance.PlayEffect(uiAudio, ESoundEffectType.Digital);
    }

    public void HackingSignalOff()
    {
        objHacking.SetActive(false);
    }
}
