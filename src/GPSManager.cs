/*
 * Wraps Google Play Games sign-in and leaderboard reporting. InitializeGPGS activates the platform
 * and seeds bLogin from the current sign-in. LoginGPGS authenticates only when bLogin is false,
 * and its callback stores the result and, on success, reports StageData's best score.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GPSManager : Singleton<GPSManager>
{
    

    public bool bSuccess = false;

    public bool bLogin
    {
        get; set;
    }

    public void InitializeGPGS()
    {
        bLogin = false;

        PlayGamesPlatform.Activate();

        if (Social.localUser.authenticated)
        {
            bLogin = true;
        }
    }
    
    public void LoginGPGS()
    {
        if (!bLogin)
        {
            Social.localUser.Authenticate(LoginCallBackGPGS);
        }
    }

    public bool LoginState()
    {
        return bLogin;
    }

    
    public void LoginCallBackGPGS(bool result)
    {
        bLogin = result;

        if (bLogin)
        {
            SaveBestScore(StageData.instance.BESTSCORE);
        }
    }

    public void LogoutGPGS()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform plm = (PlayGamesPlatform)Social.Active;
            plm.SignOut();

            bLogin = false;
        }
    }

    public void ShowLeaderBoard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    public void ShowAchievement()
    {

    }

  
    public void SaveBestScore(int score)
    {
        if (Social.localUser.authenticated)
        {
            // bSuccess is cleared before each report and set only when SaveScoreCallBack runs, so
            // it reads false while a report is pending or after one fails.
            bSuccess = false;
            Social.ReportScore(score, "YOUR_LEADERBOARD_ID", SaveScoreCallBack);  
        }
    }
    public void SaveAchievementLevel3(float score)
    {
        if (Social.localUser.authenticated)
        {
            bSuccess = false;
            
        }
    }


    public void SaveScoreCallBack(bool result)
    {
        bSuccess = result;
    }

}
