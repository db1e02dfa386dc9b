/*
 * Fills the end-of-run panel from a final score and bonus coins, choosing which ad-related objects
 * are visible and saving a new best score through StageData before showing it. The two button
 * handlers pass control to the ad and in-app purchase managers.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndPanel : MonoBehaviour
{
    public Text BestScore;

    public Text Score;

    public Text Coin;
    public GameObject objAdsOn;
    public GameObject objAdsOff;
    public GameObject objRewardAds;
    public void InitPanel(int score,int bonusCoin)
    {
        if(GameUI.instance.rewardOn == true)
        {
            objRewardAds.SetActive(true);
        }
        else
        {
            objRewardAds.SetActive(false);
        }
        // Both ad objects are hidden first, so exactly one of them ends up active, chosen by the
        // NOADS flag.
        objAdsOn.SetActive(false);
        objAdsOff.SetActive(false);

        if (StageData.instance.NOADS==true)
        {
            objAdsOff.SetActive(true);
        }
        else
        {
            objAdsOn.SetActive(true);
        }

        int bestScore = StageData.instance.BESTSCORE;

        // Only a strictly higher score is saved; a tie keeps the stored value.
        if ( score > bestScore)
        {
            StageData.instance.SaveBestScore(score);
            BestScore.text = score.ToString() + " m";
        }
        else
        {
            BestScore.text = bestScore.ToString() + " m";
        }

        Score.text = score.ToString() + " m";

        // Integer division drops the remainder, e.g. score 257 with bonus 3 gives 25 + 3 = 28
        // coins.
        int coin = score / 10;
        coin += bonusCoin;

        Coin.text = coin.ToString() + " c";
    }
    public void RewardBtClick()
    {
        PlayManager.instance.rewardAdsOn = false;
        GoogleAdsManager.instance.RewardAdsShow();
    }

    public void InAppBtClick()
    {
        
        InAppManager.instance.InAppBt2000();
    }

    public void UpdateAfterReward(bool set)
    {
        if (set==true)
        {
            objRewardAds.SetActive(false);
        }
        else
        {
            objRewardAds.SetActive(false);
        }
    }
}
