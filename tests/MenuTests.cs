/*
 * Exercises the menus around a run through the Game helpers: each test starts on an empty prefs
 * file, climbs, crashes into a planted trigger obstacle, then clicks buttons by their handler
 * names and checks panels, texts, saved prefs and the static counters on the ad, leaderboard and
 * store classes. Those counters and PlayerPrefs carry over from earlier tests, so tests record a
 * value first and compare differences. Crash needs a running craft, so it follows a climb;
 * ReloadedToReady must follow a restart click. Escape is held and released through Host key calls,
 * so a second press needs a KeyUp and a frame in between.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The menus around a run: restart and ads, upgrades, leaderboard, reward, no-ads, pause, sound, pool, saves, reset.</summary>
public class MenuTests
{
    /// <summary>
    /// Key under which PlayGamesPlatform.Leaderboards keeps the posted score; Job16 checks it is
    /// absent before sign-in and holds the best afterwards.
    /// </summary>
    const string Board = "YOUR_LEADERBOARD_ID";

    /// <summary>
    /// Read anew on each use instead of cached, so it always asks the PlayManager instance that is
    /// current after a scene reload.
    /// </summary>
    static EGameState State => PlayManager.instance.GetCurrentState();

    /// <summary>Lets go of both keys and puts an obstacle where the craft is; returns on the end panel.</summary>
    static void Crash()
    {
        // Keys are released first so the craft stops climbing away from the rock placed at its
        // current position.
        Game.Release();
        var rock = new GameObject("Rock");
        rock.tag = "Obstacle";
        rock.transform.position = Game.Craft.transform.position;
        // A trigger box 10 units wide, centred on the craft, overlaps it at once and reports
        // contact without pushing it aside.
        var box = rock.AddComponent<BoxCollider>();
        box.size = new Vector3(10f, 10f, 10f);
        box.isTrigger = true;
        // Polls one frame at a time and stops as soon as the state is End; after 200 frames the
        // asserts below fail the test instead of hanging.
        for (int i = 0; i < 200 && State != EGameState.End; i++) Game.Frames(1);
        Assert.Equal(EGameState.End, State);
        Assert.True(Game.Shown("EndPanel"));
    }

    /// <summary>The restart reloaded PlayScene (a new GameUI) and the new run is Ready.</summary>
    static void ReloadedToReady(GameUI before)
    {
        // Two frames let the reload finish; a different GameUI instance proves PlayScene was
        // reloaded rather than reset in place.
        Game.Frames(2);
        Assert.NotSame(before, GameUI.instance);
        Assert.Equal(EGameState.Ready, State);
    }

    /// <summary>Seeds the engine's random numbers so that the next ad draw (IsAdsTime) is below that many tenths.</summary>
    static void SeedAdsDraw(int below)
    {
        // Tries seeds 0, 1, 2 and so on until the first Range(0, 1000) draw ends in a digit below
        // the bound; with below = 2, draws such as 430 or 71 are accepted.
        int seed = 0;
        while (true)
        {
            UnityEngine.Random.InitState(seed);
            if (UnityEngine.Random.Range(0, 1000) % 10 < below) break;
            seed++;
        }
        // Seeding again is needed because the trial draw used up the value; after this the next
        // Range(0, 1000) call repeats the accepted draw.
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>What the game logs (Debug.Log) while the action runs.</summary>
    static string Log(Action action)
    {
        // The game's log lines are read from Console.Error; the finally puts the old writer back
        // even if the action throws, so later tests still report errors normally.
        var old = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { action(); }
        finally { Console.SetError(old); }
        return log.ToString();
    }

    static AudioSource Audio(string name) => GameObject.Find(name).GetComponent<AudioSource>();

    /// <summary>
    /// Compared with BESTSCORE, so the best line stands at a height equal to the best score.
    /// </summary>
    static float LineHeight => GameObject.Find("MainLine").transform.position.y;

    // ---- one test per job ----

    [Fact]
    public void Job14_RestartReloadsPlaySceneWithBestLineAndInterstitialByAdCount()
    {
        Game.Start();
        Game.Climb(150);
        Crash();
        int best = StageData.instance.BESTSCORE;
        Assert.True(best > 0);
        // Shown is a count kept across tests, so only its change is checked.
        int shown = InterstitialAd.Shown;
        var ui = GameUI.instance;

        // The draw is not seeded here; the first restart is expected not to show an ad, as
        // AdsTimeIsNeverAtCountOne shows for count one.
        Game.Click("GameUI.RestartBtnClick");
        ReloadedToReady(ui);
        Assert.Equal(shown, InterstitialAd.Shown);
        Assert.True(Game.Shown("PlayPanel"));
        Assert.False(Game.Shown("EndPanel"));
        Assert.True(Game.Shown("BestLine"));
        Assert.Equal(best, LineHeight);
        // The record label repeats the same best score with a metre suffix.
        Assert.Equal(best + " m", GameObject.Find("RecordLeft").GetComponent<TextMesh>().text);

        Game.Climb(150);
        Crash();
        ui = GameUI.instance;
        // Seeded below 2 tenths so the second restart shows the interstitial.
        SeedAdsDraw(2);
        Game.Click("GameUI.RestartBtnClick");
        // Checked before ReloadedToReady: the ad is counted at the click itself, before any frame
        // runs.
        Assert.Equal(shown + 1, InterstitialAd.Shown);
        ReloadedToReady(ui);
        // The second run may have raised the best score, so the line is compared with the current
        // value.
        Assert.Equal(StageData.instance.BESTSCORE, LineHeight);
        Game.NoErrors();
    }

    [Fact]
    public void Job15_UpgradePanelShowsCoinsAndLevelsAndAnUpgradeChangesTheNextRun()
    {
        Game.Start();
        Game.Climb(50);
        // Heat fill after 50 frames at upgrade level 0, the baseline for the final check.
        float heat = Game.Fill("LeftGageHeat");
        Crash();
        // 1000 coins make the 100-coin first upgrade affordable whatever the run earned.
        StageData.instance.AddTotalCoin(1000);
        int coins = StageData.instance.TOTALCOIN;

        Game.Click("GameUI.UpgradeBtnClick");
        Assert.True(Game.Shown("UpgradePanel"));
        Assert.False(Game.Shown("EndPanel"));
        Assert.Equal(coins + " c", Game.Text("UpgradeCoin"));
        foreach (var part in new[] { "Power", "Cooling", "Durability", "MaximumSpeed", "Balancing" })
            Assert.Equal("0", Game.Text(part + "Level"));

        Game.Click("GameUI.DurabilityCilck");
        Assert.True(Game.Shown("DurabilityPop"));
        Assert.False(Game.Shown("UpgradePanel"));
        Assert.Equal(coins + " c", Game.Text("DurabilityTotal"));
        Assert.Equal("100 c", Game.Text("DurabilityCost"));

        // One click both saves the level and the reduced total to prefs and returns to the upgrade
        // panel.
        Game.Click("PopUpPanel.UpgradeBtClick");
        Assert.True(Game.Shown("UpgradePanel"));
        Assert.False(Game.Shown("PopUpPanel"));
        Assert.Equal(coins - 100 + " c", Game.Text("UpgradeCoin"));
        Assert.Equal("1", Game.Text("DurabilityLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("Durability"));
        Assert.Equal(coins - 100, PlayerPrefs.GetInt("TotalCoin"));

        // The next run: one more second before overheating, so the same hold heats the gauge 5/6 as much.
        Game.Click("GameUI.UpgradeExitBtnClick");
        Game.Click("GameUI.RestartBtnClick");
        Game.Frames(2);
        Game.Climb(50);
        // For example a fill of 0.6 before the upgrade expects 0.5 now, compared to four decimal
        // places.
        Assert.Equal(heat * 5f / 6f, Game.Fill("LeftGageHeat"), 4);
        Game.NoErrors();
    }

    [Fact]
    public void Job16_RankLogsInPostsBestScoresShowsBoardAndLogsOut()
    {
        // Leaderboards is static and shared with earlier tests, so it is cleared to make the
        // absence check below meaningful.
        PlayGamesPlatform.Leaderboards.Clear();
        Game.Start();
        Game.Climb(100);
        Crash();
        int best = StageData.instance.BESTSCORE;

        Game.Click("GameUI.RankBtnClick");
        Assert.True(Game.Shown("LoginPop"));
        Assert.False(Game.Shown("EndPanel"));
        // A rank click while signed out only opens the login pop-up and posts nothing.
        Assert.False(PlayGamesPlatform.Leaderboards.ContainsKey(Board));

        Game.Click("PopUpPanel.LoginGps");
        Assert.True(Social.localUser.authenticated);
        // Signing in posts the current best at once and returns to the end panel.
        Assert.Equal(best, PlayGamesPlatform.Leaderboards[Board]);
        Assert.True(Game.Shown("EndPanel"));
        Assert.False(Game.Shown("PopUpPanel"));

        // While signed in, the rank click writes the board to Console.Out instead of opening a
        // pop-up; it is captured and restored in a finally.
        var screen = new StringWriter();
        var old = Console.Out;
        Console.SetOut(screen);
        try { Game.Click("GameUI.RankBtnClick"); }
        finally { Console.SetOut(old); }
        Assert.Contains("local player " + best + " m", screen.ToString());
        Assert.False(Game.Shown("PopUpPanel"));

        // A new best while signed in is posted at the end of the run.
        Game.Click("GameUI.RestartBtnClick");
        Game.Frames(2);
        Game.Climb(200);
        Crash();
        // A 200-frame climb is expected to beat the earlier 100-frame best, so a new score is
        // posted at the end.
        Assert.True(StageData.instance.BESTSCORE > best);
        Assert.Equal(StageData.instance.BESTSCORE, PlayGamesPlatform.Leaderboards[Board]);

        // After logout the rank button falls back to the login pop-up.
        Game.Click("GPSManager.LogoutGPGS");
        Assert.False(Social.localUser.authenticated);
        Game.Click("GameUI.RankBtnClick");
        Assert.True(Game.Shown("LoginPop"));
        Game.NoErrors();
    }

    [Fact]
    public void Job17_RewardButtonAdds200CoinsAndHides()
    {
        Game.Start();
        Game.Climb(20);
        Crash();
        // The offer comes with about one end in three.
        for (int i = 0; i < 30 && !Game.Shown("RewardBtn"); i++)
        {
            Game.Click("GameUI.RestartBtnClick");
            Game.Frames(2);
            Game.Climb(20);
            Crash();
        }
        // If the offer never shows within the first end and 30 retries, this fails.
        Assert.True(Game.Shown("RewardBtn"));
        int coins = StageData.instance.TOTALCOIN;

        // The reward adds 200 to both the live total and prefs, hides only the button and leaves
        // the end panel up.
        Game.Click("EndPanel.RewardBtClick");
        Assert.Equal(coins + 200, StageData.instance.TOTALCOIN);
        Assert.Equal(coins + 200, PlayerPrefs.GetInt("TotalCoin"));
        Assert.False(Game.Shown("RewardBtn"));
        Assert.True(Game.Shown("EndPanel"));
        Game.NoErrors();
    }

    [Fact]
    public void Job18_InAppButtonBuysNoAdsUnpaidAndAFailedReceiptClearsNoAds()
    {
        Game.Start();
        Game.Climb(20);
        Crash();
        Assert.True(Game.Shown("InAppBtn"));
        Assert.False(Game.Shown("NoAdsMark"));

        // The click ends in a purchase failure that is logged with the product id; nothing is
        // saved.
        string log = Log(() => Game.Click("EndPanel.InAppBtClick"));
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'no_ads_2000'", log);
        Assert.False(StageData.instance.NOADS);
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.True(Game.Shown("InAppBtn"));

        // No-ads bought earlier; then the store delivers a purchase whose receipt fails validation.
        PlayerPrefs.SetInt("NoAds", 1);
        PlayerPrefs.Save();
        // Restart loads the saved NoAds flag into StageData.
        Game.Restart();
        Assert.True(StageData.instance.NOADS);
        // The store reports the purchase as Complete even though its receipt fails validation, and
        // the flag is cleared in memory and in prefs.
        Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.DeliverPurchase("no_ads_2000", "forged"));
        Assert.False(StageData.instance.NOADS);
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Game.NoErrors();
    }

    [Fact]
    public void Job19_EscapePausesTimeAndMutesThrustersThenResumes()
    {
        Game.Start();
        Game.Climb(20);
        var left = Audio("LeftThruster");
        var right = Audio("RightThruster");

        // Escape is handled within one frame of the press.
        Host.KeyDown(KeyCode.Escape);
        Game.Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Shown("ResumeBtn"));
        Assert.False(Game.Shown("PauseBtn"));
        Assert.False(left.enabled);
        Assert.False(right.enabled);
        var pos = Game.Craft.transform.position;
        // With timeScale 0 the craft does not move for 10 frames, although A and L are still held
        // from Climb.
        Game.Frames(10);
        Assert.Equal(pos, Game.Craft.transform.position);

        // Releasing Escape and running a frame first makes the next KeyDown a new press rather
        // than a held key.
        Host.KeyUp(KeyCode.Escape);
        Game.Frames(1);
        Host.KeyDown(KeyCode.Escape);
        Game.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.Shown("ResumeBtn"));
        Assert.True(Game.Shown("PauseBtn"));
        Assert.True(left.enabled);
        Assert.True(right.enabled);
        Game.Frames(10);
        // The thruster keys were never released, so the craft climbs again once time runs.
        Assert.True(Game.Craft.transform.position.y > pos.y);
        Game.NoErrors();
    }

    [Fact]
    public void Job21_SoundsPlayTheirClipsAtTheSetVolumes()
    {
        Game.Start();
        var left = Audio("LeftThruster");
        var right = Audio("RightThruster");
        var core = Audio("Core");
        var ui = Audio("UIAudio");
        var body = Game.Craft.GetComponent<AudioSource>();
        // Core plays the Music clip once, looping, from the first frame.
        Assert.Equal("Music", core.played.Single().name);
        Assert.True(core.loop && core.isPlaying);

        Game.Climb(10);
        foreach (var thruster in new[] { left, right })
        {
            // Each thruster starts its Boost loop within ten frames of holding the keys.
            Assert.Equal("Boost", thruster.played.Single().name);
            Assert.True(thruster.loop && thruster.isPlaying);
        }

        // Each oil pickup boosts (main boost loop) and plays either the item sound or, with a hacking attack, the digital one.
        SoundManager.instance.ChangeEffectVolume(0.5f);
        // Effect volume 0.5 is set before the pickups so UIAudio's volume can be checked
        // afterwards.
        bool item = false, digital = false;
        for (int i = 0; i < 60 && !(item && digital); i++)
        {
            // Counts are taken before each pickup, so each spawn plus two frames must add exactly
            // one clip across Core and UIAudio; which source got it decides whether this pickup
            // was a hacking attack.
            int heardCore = core.played.Count, heardUi = ui.played.Count;
            Game.SpawnAtCraft("AirSOil");
            Game.Frames(2);
            var sounds = core.played.Skip(heardCore).Concat(ui.played.Skip(heardUi)).Select(c => c.name).ToList();
            Assert.Single(sounds);
            bool hacked = ui.played.Count > heardUi;
            Assert.Equal(hacked ? "Digital" : "Item", sounds[0]);
            if (hacked) Assert.True(Game.Shown("Hacking"));
            item |= !hacked;
            digital |= hacked;
        }
        // Up to 60 pickups are tried until both outcomes have been heard at least once.
        Assert.True(item && digital);
        Assert.Equal(0.5f, ui.volume);
        Assert.Equal("MainBoost", body.played.First().name);
        Assert.True(body.loop);

        // Volume and pitch are applied to Core while its Music clip keeps playing.
        SoundManager.instance.ChangeBGMVolume(0.3f);
        SoundManager.instance.ChangeBGMPitch(1.5f);
        Assert.Equal(0.3f, core.volume);
        Assert.Equal(1.5f, core.pitch);
        Assert.True(core.isPlaying && core.clip.name == "Music");
        Game.NoErrors();
    }

    [Fact]
    public void Job23_PoolSpawnsAndSavesByKeyAndSpawnsValueLabels()
    {
        Game.Start();
        var pool = HummingObjectPoolManager.instance;
        // A 30-degree z rotation is applied on spawn and checked to three decimals.
        var star = pool.SpawnObject("Star", new Vector3(3f, 60f, 0f), Quaternion.Euler(0f, 0f, 30f));
        Assert.True(star.activeInHierarchy);
        Assert.NotNull(star.GetComponent<FallingStar>());
        Assert.Equal(new Vector3(3f, 60f, 0f), star.transform.position);
        Assert.Equal(30f, star.transform.eulerAngles.z, 3);

        // Saving deactivates the star and moves it to the origin; as the only saved star it is the
        // one the next spawn returns.
        pool.SaveObject("Star", star);
        Assert.False(star.activeSelf);
        Assert.Equal(Vector3.zero, star.transform.position);
        Assert.Same(star, pool.SpawnObject("Star", Vector3.one, Quaternion.identity));

        // SpawnValueUI writes the given string into the label's Text.
        var label = pool.SpawnValueUI("ValueLabel", new Vector3(10f, 20f, 0f), Quaternion.identity, "+100");
        Assert.True(label.activeInHierarchy);
        Assert.Equal("+100", label.GetComponent<Text>().text);
        Assert.Equal(new Vector3(10f, 20f, 0f), label.transform.position);
        // SpawnUI spawns the same label key without setting a value.
        Assert.True(pool.SpawnUI("ValueLabel", Vector3.zero, Quaternion.identity).activeInHierarchy);
        Game.NoErrors();
    }

    [Fact]
    public void Job24_ProgressSurvivesARestartOfTheProgram()
    {
        Game.Start();
        Game.Climb(150);
        Crash();
        int best = StageData.instance.BESTSCORE;
        Assert.True(best > 0);
        // 500 coins cover the Cooling upgrade bought below; coins are read after the purchase.
        StageData.instance.AddTotalCoin(500);
        Game.Click("GameUI.UpgradeBtnClick");
        Game.Click("GameUI.CoolingCilck");
        Game.Click("PopUpPanel.UpgradeBtClick");
        int coins = StageData.instance.TOTALCOIN;
        // The flag that a validated no-ads purchase keeps.
        PlayerPrefs.SetInt("NoAds", 1);
        PlayerPrefs.Save();
        // After a restart with NoAds saved, these request counters must stay unchanged, so no
        // banner or interstitial is requested.
        int banners = BannerView.Requests, interstitials = InterstitialAd.Requests;

        Game.Restart();
        Assert.Equal(best, StageData.instance.BESTSCORE);
        Assert.Equal(coins, StageData.instance.TOTALCOIN);
        Assert.Equal(1, StageData.instance.GetAddCooling());
        Assert.True(StageData.instance.NOADS);
        Assert.Equal(banners, BannerView.Requests);
        Assert.Equal(interstitials, InterstitialAd.Requests);
        // The best line is placed from the saved best before any new run.
        Assert.Equal(best, LineHeight);

        Game.Climb(20);
        Crash();
        Assert.Equal(best + " m", Game.Text("BestScore"));
        Assert.True(Game.Shown("NoAdsMark"));
        Assert.False(Game.Shown("InAppBtn"));
        Game.Click("GameUI.UpgradeBtnClick");
        Assert.Equal("1", Game.Text("CoolingLevel"));
        Assert.Equal(StageData.instance.TOTALCOIN + " c", Game.Text("UpgradeCoin"));
        Game.NoErrors();
    }

    [Fact]
    public void Job25_GameInitPutsUiCraftCameraAndBackgroundBackWithoutReload()
    {
        Game.Start();
        var ui = GameUI.instance;
        var cam = Camera.main.transform;
        var camStart = cam.position;
        var craftStart = Game.Craft.transform.position;
        // Positions and sprites of every tile under BackGround are kept to check the reset.
        var tiles = GameObject.Find("BackGround").GetComponentsInChildren<DynamicImage>();
        var tileStart = tiles.Select(t => t.transform.position).ToArray();
        var spriteStart = tiles.Select(t => t.GetComponent<SpriteRenderer>().sprite).ToArray();

        // 300 frames climb far enough for the camera and at least one tile to move.
        Game.Climb(300);
        Crash();
        Assert.False(Game.Craft.activeSelf);
        Assert.NotEqual(camStart, cam.position);
        // Tiles are matched to their start positions by index.
        Assert.Contains(tiles, t => t.transform.position != tileStart[Array.IndexOf(tiles, t)]);

        // GameInit resets the run in place without reloading the scene.
        Game.Click("PlayManager.GameInit");
        Assert.False(Game.Shown("EndPanel"));
        var player = Game.Craft.GetComponent<Player>();
        Assert.True(Game.Craft.activeSelf);
        Assert.True(player.objLeft.activeSelf && player.objRight.activeSelf);
        Assert.Equal(craftStart, Game.Craft.transform.position);
        Assert.Equal(Vector3.zero, Game.Craft.GetComponent<Rigidbody>().velocity);
        Assert.Equal(camStart, cam.position);
        Assert.Equal(tileStart, tiles.Select(t => t.transform.position).ToArray());
        Assert.Equal(spriteStart, tiles.Select(t => t.GetComponent<SpriteRenderer>().sprite).ToArray());

        Game.Frames(2);
        Assert.Same(ui, GameUI.instance);
        // Unity's overloaded != is false for a destroyed object, so this checks the GameUI still
        // exists, which Assert.Same alone cannot show.
        Assert.True(ui != null);
        Game.NoErrors();
    }

    // ---- rules, branches and error paths ----

    [Fact]
    public void AdsTimeIsNeverAtCountOneAndMostlyFromCountFive()
    {
        Game.Start();
        var ads = GoogleAdsManager.instance;
        // Reset then one add leaves the count at one; none of 1000 draws may be ad time.
        ads.ResetRecount();
        ads.AddRecount();
        Assert.DoesNotContain(true, Enumerable.Range(0, 1000).Select(_ => ads.IsAdsTime()).ToList());

        // Four more adds bring the count to five; between 850 and 950 of 1000 draws, about nine in
        // ten, must be ad time.
        for (int i = 0; i < 4; i++) ads.AddRecount();
        Assert.InRange(Enumerable.Range(0, 1000).Count(_ => ads.IsAdsTime()), 850, 950);
    }

    [Fact]
    public void RestartIgnoresASecondTap()
    {
        Game.Start();
        Game.Climb(20);
        Crash();
        var ui = GameUI.instance;
        int shown = InterstitialAd.Shown;
        // A counted second tap (count 2) would show the interstitial with this draw.
        SeedAdsDraw(2);

        Game.Click("GameUI.RestartBtnClick");
        Game.Click("GameUI.RestartBtnClick");
        // The ignored second tap leaves Shown unchanged although the draw was seeded to pass at
        // count two.
        Assert.Equal(shown, InterstitialAd.Shown);
        ReloadedToReady(ui);
        Game.NoErrors();
    }

    [Fact]
    public void NoAdsRestartSkipsTheInterstitial()
    {
        Game.Start();
        PlayerPrefs.SetInt("NoAds", 1);
        PlayerPrefs.Save();
        Game.Restart();
        Game.Climb(20);
        Crash();
        Assert.True(Game.Shown("NoAdsMark"));
        var ui = GameUI.instance;
        int shown = InterstitialAd.Shown;
        // Count and a draw below 9 tenths would normally show the ad; NoAds must skip it.
        for (int i = 0; i < 4; i++) GoogleAdsManager.instance.AddRecount();
        SeedAdsDraw(9);

        Game.Click("GameUI.RestartBtnClick");
        Assert.Equal(shown, InterstitialAd.Shown);
        ReloadedToReady(ui);
        Game.NoErrors();
    }

    [Fact]
    public void UpgradeCostRisesPerLevelTooFewCoinsDoesNothingAndResetRefunds90Percent()
    {
        Game.Start();
        Game.Climb(20);
        Crash();
        // Sets the total to exactly 450 by adding the difference; with 30 coins from the run, 420
        // is added.
        StageData.instance.AddTotalCoin(450 - StageData.instance.TOTALCOIN);
        Game.Click("GameUI.UpgradeBtnClick");

        // Power level 1 costs 100, level 2 costs 200, Cooling level 1 costs 100: 450 minus 400
        // leaves 50.
        Game.Click("GameUI.PowerCilck");
        Game.Click("PopUpPanel.UpgradeBtClick");
        Game.Click("GameUI.PowerCilck");
        Assert.Equal("200 c", Game.Text("PowerCost"));
        Game.Click("PopUpPanel.UpgradeBtClick");
        Game.Click("GameUI.CoolingCilck");
        Game.Click("PopUpPanel.UpgradeBtClick");
        Assert.Equal("50 c", Game.Text("UpgradeCoin"));
        Assert.Equal("2", Game.Text("PowerLevel"));
        Assert.Equal("1", Game.Text("CoolingLevel"));

        // Level 3 costs 300: with 50 coins the pop-up stays and nothing changes.
        Game.Click("GameUI.PowerCilck");
        Assert.Equal("300 c", Game.Text("PowerCost"));
        Game.Click("PopUpPanel.UpgradeBtClick");
        Assert.True(Game.Shown("PowerPop"));
        Assert.Equal(50, StageData.instance.TOTALCOIN);
        Assert.Equal(2, PlayerPrefs.GetInt("Power"));

        // 100 + 200 + 100 spent, 360 back.
        Game.Click("PopUpPanel.ExitBtClick");
        Game.Click("GameUI.ResetClick");
        Assert.True(Game.Shown("ResetPop"));
        Game.Click("PopUpPanel.ResetAllUpgrade");
        Assert.True(Game.Shown("UpgradePanel"));
        // Refund is 90 percent of the 400 spent: 50 plus 360 gives 410.
        Assert.Equal("410 c", Game.Text("UpgradeCoin"));
        Assert.Equal(410, PlayerPrefs.GetInt("TotalCoin"));
        Assert.Equal("0", Game.Text("PowerLevel"));
        Assert.Equal("0", Game.Text("CoolingLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Power"));
        Assert.Equal(0, PlayerPrefs.GetInt("Cooling"));
        Game.NoErrors();
    }

    [Fact]
    public void PoolGrowsWhenEmptyIgnoresASecondSaveAndKeepsRotationOnIdentity()
    {
        Game.Start();
        var pool = HummingObjectPoolManager.instance;
        // Three coins are kept; the fourth spawn makes one more.
        var coins = Enumerable.Range(0, 4).Select(_ => pool.SpawnObject("AirSCoin", Vector3.zero, Quaternion.identity)).ToList();
        Assert.Equal(4, coins.Distinct().Count());
        Assert.All(coins, c => Assert.True(c.activeSelf));

        foreach (var c in coins) pool.SaveObject("AirSCoin", c);
        // A second save of the same coin is ignored, so the pool holds four coins, not five.
        pool.SaveObject("AirSCoin", coins[0]);
        // Five spawns take the four saved coins and make one new one; five distinct objects show
        // the duplicate save added nothing.
        var again = Enumerable.Range(0, 5).Select(_ => pool.SpawnObject("AirSCoin", Vector3.zero, Quaternion.identity)).ToList();
        Assert.Equal(5, again.Distinct().Count());
        // All four earlier coins are among the five spawned now.
        Assert.Subset(again.ToHashSet(), coins.ToHashSet());

        var coin = again[0];
        pool.SaveObject("AirSCoin", coin);
        // The rotation is changed while the coin is saved; spawning with identity keeps 45
        // degrees, so an identity rotation is not applied.
        coin.transform.localRotation = Quaternion.Euler(0f, 0f, 45f);
        Assert.Same(coin, pool.SpawnObject("AirSCoin", Vector3.one, Quaternion.identity));
        Assert.Equal(45f, coin.transform.eulerAngles.z, 3);
        Game.NoErrors();
    }

    [Fact]
    public void PurchaseBeforeTheStoreIsInitialisedIsDropped()
    {
        Game.Start();
        Game.Climb(20);
        Crash();
        // A new process: the store connection kept in the static field is gone.
        typeof(InAppManager).GetField("storeController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        // The buy stops at the initialisation check, so no purchase failure callback runs.
        string log = Log(() => Game.Click("EndPanel.InAppBtClick"));
        Assert.Contains("BuyProductID FAIL. Not initialized.", log);
        Assert.DoesNotContain("OnPurchaseFailed", log);
        Assert.False(StageData.instance.NOADS);
        Game.NoErrors();
    }

    [Fact]
    public void EscapeOutsidePlayDoesNotPause()
    {
        Game.Start();
        // In the Ready state Escape neither pauses nor switches the buttons.
        Host.KeyDown(KeyCode.Escape);
        Game.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.Shown("PauseBtn"));

        Host.KeyUp(KeyCode.Escape);
        Game.Climb(20);
        Crash();
        // After the run ends Escape is ignored as well: time keeps running and gamePause stays
        // false.
        Host.KeyDown(KeyCode.Escape);
        Game.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameUI.instance.gamePause);
        Game.NoErrors();
    }
}
