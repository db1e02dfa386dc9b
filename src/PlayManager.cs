/*
 * Stores the game state and runs each state's entry action in ChangeGameState: Init loads
 * PlayScene, Ready requests ads, and Play and End tell GameUI. Awake enters Init at once, so
 * creating this object loads PlayScene. Three flags record which ads have already been requested,
 * so each is requested at most once per instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayManager : MonoBehaviour {

    public static PlayManager instance = null;

    public EGameState currentState;
    [HideInInspector]
    public bool bannerOn;
    [HideInInspector]
    public bool mainAdsOn;
    [HideInInspector]
    public bool rewardAdsOn;

    private void Awake()
    {
        if (instance == null)
        {
            // 내자신을 연결
            instance = this;
        }

        bannerOn = false;
        mainAdsOn = false;
        rewardAdsOn = false;
        ChangeGameState(EGameState.Init);
    }

    void Start () {
		
	}
	
	void Update () {
		
	}

    public void GameInit()
    {
        // Resets UI, stage data, player, camera and background in that order, which needs all of
        // those objects present in the loaded scene.
        GameUI.instance.GameInit();
        StageData.instance.GameInit();
        StageData.instance.objPlayer.GetComponent<Player>().Init();
        Camera.main.GetComponent<GameCamera>().Init();
        StageData.instance.objBackGround.GetComponent<BackGround>().Init();
    }

    public EGameState GetCurrentState()
    {
        return currentState;
    }

    public void ChangeGameState(EGameState state)
    {
        // A state with no case here leaves currentState unchanged.
        switch(state)
        {
            case EGameState.Init:
                currentState = state;
                SceneManager.LoadScene("PlayScene");
                break;

            case EGameState.Ready:
                currentState = state;
                // With NOADS set, the banner and interstitial are skipped, but the reward video
                // below is still requested.
                if(StageData.instance.NOADS == false)
                {
                    if(bannerOn == false)
                    {
                        // The flag is set before the request so that later entries into Ready
                        // don't ask again.
                        bannerOn = true;
                        GoogleAdsManager.instance.RequestBanner();
                    }

                    if(mainAdsOn == false)
                    {
                        mainAdsOn = true;
                        GoogleAdsManager.instance.RequestInterstitial();
                    }
                }

                if(rewardAdsOn == false)
                {
                    rewardAdsOn = true;
                    GoogleAdsManager.instance.RequestRewardBasedVideo();
                }
                break;

            case EGameState.Play:
                currentState = state;
                GameUI.instance.StartGame();
                break;

            case EGameState.End:
                currentState = state;
                GameUI.instance.GameEnd();
                break;
        }
    }

    public void RainOn()
    {
    }
}
