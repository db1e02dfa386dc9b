using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>What the tests below count in the sky: active pooled objects by tag, component or effect key.</summary>
static class FlightProbe
{
    /// <summary>
    /// Each call searches again, so the count reflects the moment it is taken, and two calls around
    /// an action give what that action added.
    /// </summary>
    public static int Count<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Length;

    /// <summary>
    /// Searches Transforms, of which each GameObject has exactly one, so each tagged object counts
    /// once.
    /// </summary>
    public static int Tagged(string tag) =>
        UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Count(t => ((Transform)t).CompareTag(tag));

    /// <summary>
    /// Matches EndEffect instances by their effect key, which lets Job 4 see that a side explosion
    /// was put out.
    /// </summary>
    public static int Effects(string key) =>
        UnityEngine.Object.FindObjectsOfType(typeof(EndEffect)).Count(e => ((EndEffect)e).EffectKeyName == key);

    /// <summary>Every pooled cloud, star and pickup out in the sky.</summary>
    public static int Pooled() => Count<Cloud>() + Count<ElecCloud>() + Count<FallingStar>() + Count<AirSupport>();

    /// <summary>The spawn puts out this many pooled objects in all, that many of them with the tag.</summary>
    public static void Wave(int total, string tag, int tagged, Action spawn)
    {
        // Takes both counts before the spawn runs. With no tag, the keyed count stays 0 and the
        // tag check below is skipped, as in the not-higher-level calls of
        // WeatherFollowsEachNewHigherLevel.
        int all = Pooled(), keyed = tag == null ? 0 : Tagged(tag);
        spawn();
        // The total covers only clouds, electric clouds, falling stars and pickups, so anything
        // else the spawn creates does not enter this check.
        Assert.Equal(total, Pooled() - all);
        if (tag != null) Assert.Equal(tagged, Tagged(tag) - keyed);
    }

    /// <summary>
    /// Read anew on each use, so after a restart builds a new craft, this gives the new craft's
    /// body.
    /// </summary>
    public static Rigidbody Body => Game.Craft.GetComponent<Rigidbody>();

    public static void Place(float x, float y, float vy = 0f)
    {
        // Keeps z at -3 and zeroes the sideways and depth speed, so only the given upward speed
        // carries into the next frame.
        Game.Craft.transform.position = new Vector3(x, y, -3f);
        Body.velocity = new Vector3(0f, vy, 0f);
    }
}

public class FlightTests
{
    /// <summary>
    /// xunit builds a fresh instance for every test, so each flight test starts from the same
    /// random sequence and spawns repeat.
    /// </summary>
    public FlightTests() => UnityEngine.Random.InitState(7);

    static Player Craft => Game.Craft.GetComponent<Player>();

    // Job 1
    [Fact]
    public void StartReadiesTheRunAndRequestsAdsUnlessNoAds()
    {
        // The request counters are static and keep counting across tests, so the test compares
        // against values read just before Start.
        int banner = BannerView.Requests, inter = InterstitialAd.Requests, video = RewardBasedVideoAd.Requests;
        Game.Start();
        Assert.Equal(EGameState.Ready, PlayManager.instance.GetCurrentState());
        Assert.True(Game.Shown("PlayPanel"));
        Assert.False(Game.Shown("EndPanel"));
        // The pool's child count must equal the sum of the counts in its table, which shows each
        // entry was built once.
        Assert.Equal(HummingObjectPoolManager.instance.PoolTable.Sum(e => e.Count), HummingObjectPoolManager.instance.transform.childCount);
        Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
        Assert.False(StageData.instance.NOADS);
        Assert.Equal(banner + 1, BannerView.Requests);
        Assert.Equal(inter + 1, InterstitialAd.Requests);
        // One video when the ads start up, one when the run turns Ready.
        Assert.Equal(video + 2, RewardBasedVideoAd.Requests);

        // The flag is saved before Restart so the new run finds it. The video count still rises by
        // 2, so NOADS here holds back only the banner and interstitial requests.
        PlayerPrefs.SetInt("NoAds", 1);
        PlayerPrefs.Save();
        banner = BannerView.Requests;
        inter = InterstitialAd.Requests;
        video = RewardBasedVideoAd.Requests;
        Game.Restart();
        Assert.Equal(EGameState.Ready, PlayManager.instance.GetCurrentState());
        Assert.True(StageData.instance.NOADS);
        Assert.Equal(banner, BannerView.Requests);
        Assert.Equal(inter, InterstitialAd.Requests);
        Assert.Equal(video + 2, RewardBasedVideoAd.Requests);

        // The boot scene loaded again: its copy of Core goes before it builds the pool twice.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
        // Three frames let the reloaded boot scene start up, and afterwards exactly one Core may
        // remain.
        Game.Frames(3);
        Assert.Equal(1, FlightProbe.Count<Core>());
        Assert.Equal(EGameState.Ready, PlayManager.instance.GetCurrentState());
        Game.NoErrors();
    }

    // Job 2
    [Fact]
    public void KeysDriveTheThrustersAndThePanelShowsHeightAndSpeed()
    {
        Game.Start();
        // A alone starts the run. With one side pushing, the test expects angular speed about z
        // below -1 and the craft shaking within two frames.
        Host.KeyDown(KeyCode.A);
        Game.Frames(2);
        Assert.Equal(EGameState.Play, PlayManager.instance.GetCurrentState());
        Assert.True(FlightProbe.Body.angularVelocity.z < -1f);
        Assert.True(Craft.shaking);

        // With L added, both thrusters push. After 150 frames the panel's metre and speed texts
        // must each lie within one of the truncated height and upward speed.
        Host.KeyDown(KeyCode.L);
        Game.Frames(150);
        float y = Game.Craft.transform.position.y, vy = FlightProbe.Body.velocity.y;
        Assert.True(y > 5f, "the craft climbed to " + y);
        Assert.InRange(int.Parse(Game.Text("Score").Replace(" m", "")), (int)y - 1, (int)y + 1);
        Assert.InRange(int.Parse(Game.Text("Speed").Replace(" m/s", "")), (int)vy - 1, (int)vy + 1);
        Assert.Equal(200f, GameUI.instance.objLeftGage.GetComponent<RectTransform>().anchoredPosition.y);

        // Forcing 80 upward checks the cap: one frame later the speed must lie between 25 and the
        // stage's total maximum, with 0.5 of tolerance.
        FlightProbe.Body.velocity = new Vector3(0f, 80f, 0f);
        Game.Frames(1);
        Assert.InRange(FlightProbe.Body.velocity.magnitude, 25f, StageData.instance.GetTotalMaximumSpeed() + 0.5f);
        Game.NoErrors();
    }

    // Job 3
    [Fact]
    public void OnScreenButtonsDriveTheThrustersWithTouchInput()
    {
        // In mobile mode the A key does nothing, so the run stays Ready until the on-screen
        // buttons are pressed.
        Game.Start(mobile: true);
        Host.KeyDown(KeyCode.A);
        Game.Frames(5);
        Assert.Equal(EGameState.Ready, PlayManager.instance.GetCurrentState());

        GameUI.instance.LeftBt.OnPointerDown(new PointerEventData());
        GameUI.instance.RightBt.OnPointerDown(new PointerEventData());
        Game.Frames(100);
        Assert.Equal(EGameState.Play, PlayManager.instance.GetCurrentState());
        Assert.True(Game.Craft.transform.position.y > 3f);
        // After 100 frames with both buttons held, each heat fill stands at 0.4 to two decimal
        // places.
        Assert.Equal(0.4f, Game.Fill("LeftGageHeat"), 2);
        Assert.Equal(0.4f, Game.Fill("RightGageHeat"), 2);

        // Releasing the left button empties its power fill within 10 frames, and its heat falls
        // below that of the still-held right side.
        GameUI.instance.LeftBt.OnPointerUp(new PointerEventData());
        Game.Frames(10);
        Assert.Equal(0f, Game.Fill("LeftPowerGagePower"));
        Assert.True(Game.Fill("LeftGageHeat") < Game.Fill("RightGageHeat"));
        Game.NoErrors();
    }

    // Job 4
    [Fact]
    public void HeldThrusterHeatsUpAndBreaksOffWhileTheReleasedOneCools()
    {
        Game.Start();
        // MeshRenderer's getter returns the renderer's own material object, so this one reference
        // sees later colour changes on the left thruster.
        Material left = Craft.objLeft.GetComponent<MeshRenderer>().material;
        Game.Climb(200);
        // After the climb, the left heat is near 0.8, and the material is full red with blue near
        // 0.2, before the NG mark appears.
        Assert.Equal(0.8f, Game.Fill("LeftGageHeat"), 1);
        Assert.Equal(0.2f, left.color.b, 1);
        Assert.Equal(1f, left.color.r);
        Assert.False(Game.Shown("LeftGageNG"));

        // Another 100 frames reach full heat: the NG mark shows and the destroy fill stands near a
        // third.
        Game.Frames(100);
        Assert.Equal(1f, Game.Fill("LeftGageHeat"));
        Assert.True(Game.Shown("LeftGageNG"));
        Assert.Equal(1f / 3f, Game.Fill("LeftGageDestroy"), 1);

        // With A let go for 111 frames, the test expects the right thruster to have broken off. It
        // must be inactive, with its FixedJoint cut by a null connectedBody, a full destroy fill
        // and at least one SideEx effect. The left thruster must stay, cooled to 0 heat with its
        // blue back at 1.
        Host.KeyUp(KeyCode.A);
        Game.Frames(111);
        Assert.False(Craft.objRight.activeSelf);
        Assert.Null(Craft.objRight.GetComponent<FixedJoint>().connectedBody);
        Assert.Equal(1f, Game.Fill("RightGageDestroy"));
        Assert.True(FlightProbe.Effects("SideEx") >= 1);
        Assert.True(Craft.objLeft.activeSelf);
        Assert.Equal(0f, Game.Fill("LeftGageHeat"));
        Assert.False(Game.Shown("LeftGageNG"));
        Assert.Equal(1f, left.color.b);
        Game.NoErrors();
    }

    // Job 5
    [Fact]
    public void PowerGaugesShowThrustAndThePowerACloudTook()
    {
        Game.Start();
        Game.Climb(50);
        PowerGaugesStandAtTheirTargets();
        Assert.Equal(0.5f, Game.Fill("LeftPowerGagePower"), 3);
        Assert.Equal(0f, Game.Fill("LeftPowerGageDamage"));

        // A small cloud at the craft takes power: two frames later both damage fills read 0.49,
        // and the left power fill drops from 0.5 to 0.49.
        Game.SpawnAtCraft("SmallCloud");
        Game.Frames(2);
        Assert.Equal(0.49f, Game.Fill("LeftPowerGageDamage"), 3);
        Assert.Equal(0.49f, Game.Fill("RightPowerGageDamage"), 3);
        Assert.Equal(0.49f, Game.Fill("LeftPowerGagePower"), 3);

        // Letting go of A sets the left power fill to 0, while the right keeps the reduced 0.49.
        Host.KeyUp(KeyCode.A);
        Game.Frames(2);
        Assert.Equal(0f, Game.Fill("LeftPowerGagePower"));
        Assert.Equal(0.49f, Game.Fill("RightPowerGagePower"), 3);
        PowerGaugesStandAtTheirTargets();
        Game.NoErrors();
    }

    /// <summary>
    /// Each gauge's x position must already equal its PowerGage targetX, so the gauges are checked
    /// as settled, not still moving.
    /// </summary>
    static void PowerGaugesStandAtTheirTargets()
    {
        foreach (var gage in new[] { GameUI.instance.objLeftPowerGage, GameUI.instance.objRightPowerGage })
            Assert.Equal(gage.GetComponent<PowerGage>().targetX, gage.GetComponent<RectTransform>().anchoredPosition.x);
    }

    // Job 6
    [Fact]
    public void EachNewHundredMetresSpawnsWavesAheadAndRocketsOutAtTheSide()
    {
        Game.Start();
        Game.Climb(5);
        // Starting at 695 and rising at 25, the craft crosses 700 within 15 frames. The test
        // expects 7 new small clouds, 3 new pickups, and exactly 3 oil or coin items in the sky.
        FlightProbe.Place(0f, 695f, 25f);
        int clouds = FlightProbe.Tagged("SmallCloud"), items = FlightProbe.Count<AirSupport>();
        Game.Frames(15);
        Assert.True(Game.Craft.transform.position.y > 700f);
        Assert.Equal(clouds + 7, FlightProbe.Tagged("SmallCloud"));
        Assert.Equal(items + 3, FlightProbe.Count<AirSupport>());
        Assert.Equal(3, FlightProbe.Count<OilItem>() + FlightProbe.Count<CoinItem>());

        // Crossing 800 at x 600 must give one enemy rocket. None exists after two frames, so the
        // rocket appears only some frames after the crossing.
        FlightProbe.Place(600f, 795f, 25f);
        Game.Frames(2);
        Assert.Equal(0, FlightProbe.Count<EnemyRocket>());
        Game.Frames(15);
        Assert.True(Game.Craft.transform.position.y > 800f);
        Assert.Equal(1, FlightProbe.Count<EnemyRocket>());
        Game.NoErrors();
    }

    // Job 7
    [Fact]
    public void SkyTilesFollowTheCraftAndSetLevelArtWeatherAndWaves()
    {
        Game.Start();
        Game.Climb(5);
        var back = BackGround.instance;
        var tiles = back.GetComponentsInChildren<DynamicImage>();
        // At height 240 the background must stand at 120 and each Sky0 tile at local y 285 with
        // sprite N4. The weather must be rain, with the three cloud banks at y 360.
        FlightProbe.Place(0f, 240f);
        Game.Frames(1);
        Assert.Equal(120f, back.transform.position.y, 0);
        foreach (var tile in tiles.Where(t => t.name.StartsWith("Sky0")))
        {
            Assert.Equal(285f, tile.transform.localPosition.y, 1);
            Assert.Equal("N4", tile.GetComponent<SpriteRenderer>().sprite.name);
        }
        Assert.Equal(EWeatherState.Rain, back.GetCurrentWeather());
        Assert.True(Game.Shown("Rain"));
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(360f, GameObject.Find("CloudBank" + i).transform.position.y));

        int small = FlightProbe.Tagged("SmallCloud");
        // Crossing 800 adds 7 small clouds and turns Sky0_0 to N3. It also leaves the haze and
        // cloud banks within 150 of the craft's x of 200.
        FlightProbe.Place(200f, 810f);
        Game.Frames(2);
        Assert.Equal(small + 7, FlightProbe.Tagged("SmallCloud"));
        Assert.Equal("N3", tiles.First(t => t.name == "Sky0_0").GetComponent<SpriteRenderer>().sprite.name);
        Assert.All(Enumerable.Range(0, 3), i => Assert.InRange(GameObject.Find("Haze" + i).transform.position.x, 50f, 350f));
        Assert.All(Enumerable.Range(0, 3), i => Assert.InRange(GameObject.Find("CloudBank" + i).transform.position.x, 50f, 350f));

        // Five columns 55 apart cover 275: each column stays within half of that of the craft.
        for (int frame = 0; frame < 3; frame++)
        {
            Game.Frames(1);
            float x = Game.Craft.transform.position.x;
            Assert.All(tiles, t => Assert.InRange(t.transform.position.x, x - 137.5f, x + 137.5f));
        }
        Game.NoErrors();
    }

    // Job 20
    [Fact]
    public void CameraFollowsUpwardWithADeadZoneZoomsOutWhileRisingFastAndShakes()
    {
        Game.Start();
        Transform cam = Camera.main.transform;
        // After a 250-frame climb the craft rises at 10 or more, the view is zoomed out to 50, and
        // the camera trails at most 1 below the craft at x 0.
        Game.Climb(250);
        Assert.True(FlightProbe.Body.velocity.y >= 10f);
        Assert.Equal(50f, Camera.main.orthographicSize);
        Assert.InRange(cam.position.y, Game.Craft.transform.position.y - 1f, Game.Craft.transform.position.y);
        Assert.Equal(0f, cam.position.x);

        // With the thrust released, the craft falls more than 10 below its peak. The camera holds
        // at the peak height, and the zoom comes back to 45.
        Game.Release();
        float top = 0f;
        for (int i = 0; i < 200; i++)
        {
            Game.Frames(1);
            top = Math.Max(top, Game.Craft.transform.position.y);
        }
        Assert.True(Game.Craft.transform.position.y < top - 10f);
        Assert.Equal(top, cam.position.y, 0);
        Assert.Equal(45f, Camera.main.orthographicSize);

        // This is the side dead zone: an offset of 10 leaves the camera's x alone, while 30 either
        // way moves it 18, so 12 of the offset is absorbed.
        float camX = cam.position.x, y = Game.Craft.transform.position.y;
        FlightProbe.Place(camX + 10f, y);
        Game.Frames(1);
        Assert.Equal(camX, cam.position.x);
        FlightProbe.Place(camX + 30f, y);
        Game.Frames(1);
        Assert.Equal(camX + 18f, cam.position.x, 3);
        FlightProbe.Place(camX - 30f, y);
        Game.Frames(1);
        Assert.Equal(camX - 18f, cam.position.x, 3);

        // A new press kicks the craft and shakes the camera, which then settles back.
        Host.KeyDown(KeyCode.L);
        // Two frames after the press, z is away from -10, which shows the shake; ten frames later
        // it must be back at -10.
        Game.Frames(2);
        Assert.NotEqual(-10f, cam.position.z);
        Game.Frames(10);
        Assert.Equal(-10f, cam.position.z);
        Game.NoErrors();
    }
}

public class StageRuleTests
{
    static StageData Stage => StageData.instance;

    /// <summary>
    /// Saving before Restart puts the level in the preferences file, where the new run reads it.
    /// </summary>
    static void Saved(string key, int level)
    {
        PlayerPrefs.SetInt(key, level);
        PlayerPrefs.Save();
        Game.Restart();
    }

    [Fact]
    public void ElectricHitsCutTopSpeedAndDurabilityHitsShortenEachSide()
    {
        Game.Start();
        // Speed level 2 gives a top speed of 32 here. Each electric hit multiplies it by 0.95, so
        // two hits give 32 × 0.9025 = 28.88.
        Saved("MaximumSpeed", 2);
        Stage.GotElecDamage();
        Stage.GotElecDamage();
        Assert.Equal(32f * 0.95f * 0.95f, Stage.GetTotalMaximumSpeed(), 4);

        // A left hit plus a hit to both sides shortens the left overheat time twice, 5 × 0.98² =
        // 4.802, and the right once, to 4.9. The left total over time adds 3 to the left figure,
        // while the base overheat time stays 5.
        Stage.GotLeftDurabilityDamage();
        Stage.GotDurabilityDamage();
        Stage.UpdateTotalOverTime();
        Assert.Equal(5f * 0.98f * 0.98f, Stage.GetLeftTotalOverHitTime(), 4);
        Assert.Equal(5f * 0.98f, Stage.GetRightTotalOverHitTime(), 4);
        Assert.Equal(5f * 0.98f * 0.98f + 3f, Stage.LeftTotalOverTime, 4);
        Assert.Equal(5f, Stage.GetTotalOverHitTime());

        // The right acceleration time starts at 0, and one right power hit sets it to 5 × 0.98 ×
        // 0.01 = 0.049.
        Assert.Equal(0f, Stage.GetRightTotalAccelTime());
        Stage.GotRightPowerDamage();
        Assert.Equal(5f * 0.98f * 0.01f, Stage.GetRightTotalAccelTime(), 5);
    }

    [Fact]
    public void CoolingIsKeptOneSecondUnderTheOverheatTime()
    {
        Game.Start();
        // Default cooling is 3, and Cooling level 4 raises it to 4. A left durability hit then
        // caps left cooling at 5 × 0.98 − 1 = 3.9, a second under that side's shortened overheat
        // time, while the right stays at 4.
        Assert.Equal(3f, Stage.GetTotalCooling());
        Saved("Cooling", 4);
        Assert.Equal(4f, Stage.GetTotalCooling());
        Assert.Equal(4f, Stage.LeftCoolSpeed);
        Stage.GotLeftDurabilityDamage();
        Assert.Equal(5f * 0.98f - 1f, Stage.GetLeftTotalCooling(), 4);
        Assert.Equal(4f, Stage.GetRightTotalCooling());
    }

    [Fact]
    public void PowerRaisesKickAndOverheatSpeedAndBalancingDividesTheKick()
    {
        Game.Start();
        // The defaults are a kick of 10 and an overheat speed of 1. Power 2 gives 10.2 and 1.25,
        // and Balancing 2 then halves the kick to 5.1.
        Assert.Equal(10f, Stage.GetTotalExternalForce());
        Assert.Equal(1f, Stage.GetTotalOverHitSpeed());
        Saved("Power", 2);
        Assert.Equal(10.2f, Stage.GetTotalExternalForce(), 4);
        Assert.Equal(1.25f, Stage.GetTotalOverHitSpeed(), 4);
        Saved("Balancing", 2);
        Assert.Equal(5.1f, Stage.GetTotalExternalForce(), 4);
    }

    [Fact]
    public void LevelSpritesTakeFixedLevelsBeforeCycles()
    {
        Game.Start();
        // Each pair is a level and its sprite name. The levels are not in numeric order, and fixed
        // ones such as 42 giving N5 and 89 giving N2 sit among the others.
        var expected = new[]
        {
            (0, "N1"), (3, "N4"), (22, "N5"), (42, "N5"), (23, "N6"), (69, "N7"), (35, "N11"), (76, "N12"),
            (25, "N9"), (30, "N8"), (74, "N10"), (89, "N2"), (90, "N13"), (91, "N14"), (100, "N15"), (101, "N18"),
            (175, "N19"), (178, "N20"), (179, "N21"), (180, "N22"), (200, "N24"), (201, "N25"), (202, "N26"),
            (230, "N28"), (231, "N29"), (233, "N31"), (270, "N32"), (271, "N33"), (320, "N34"),
        };
        Assert.All(expected, e => Assert.Equal(e.Item2, Stage.GetLevelSprite(e.Item1).name));
    }

    [Fact]
    public void NewCraftStartsUndamagedAndCarriesTheDurabilityMass()
    {
        Game.Start();
        // Durability 3 sets the mass to 1.03 and the left over time to 11.3. After damage, a
        // restart must build a new craft with that mass, a top speed of 30, left power 8 and the
        // same over time, so no damage carries over.
        Saved("Durability", 3);
        Assert.Equal(1.03f, FlightProbe.Body.mass, 4);
        Assert.Equal(8f + 3.3f, Stage.LeftTotalOverTime, 4);
        Stage.GotElecDamage();
        Stage.GotLeftPowerDamage();
        Stage.GotLeftDurabilityDamage();

        var old = Game.Craft;
        Game.Click("GameUI.RestartBtnClick");
        Game.Frames(2);
        Assert.NotSame(old, Game.Craft);
        Assert.Equal(1.03f, FlightProbe.Body.mass, 4);
        Assert.Equal(30f, Stage.GetTotalMaximumSpeed());
        Assert.Equal(8f, Stage.GetLeftTotalPower());
        Assert.Equal(8f + 3.3f, Stage.LeftTotalOverTime, 4);
        Game.NoErrors();
    }
}

public class BackGroundRuleTests
{
    [Fact]
    public void WeatherFollowsEachNewHigherLevel()
    {
        Game.Start();
        var back = BackGround.instance;
        back.SetGameLevel(3);
        Assert.Equal(EWeatherState.Rain, back.GetCurrentWeather());
        Assert.True(back.objRain.activeSelf);
        back.SetGameLevel(5);
        Assert.Equal(EWeatherState.Clean, back.GetCurrentWeather());
        Assert.False(back.objRain.activeSelf);
        back.SetGameLevel(25);
        Assert.Equal(EWeatherState.Elec, back.GetCurrentWeather());
        Assert.True(back.psRainCloud[0].isPlaying);
        Assert.False(back.psClearCloud[0].isPlaying);
        // Level 26, reached in electric weather, must put out 7 pooled objects, all tagged
        // BigElecCloud.
        FlightProbe.Wave(7, "BigElecCloud", 7, () => back.SetGameLevel(26));
        back.SetGameLevel(35);
        Assert.Equal(EWeatherState.Clean, back.GetCurrentWeather());
        Assert.True(back.psClearCloud[0].isPlaying);
        back.SetGameLevel(80);
        // By level 80 both cloud particle systems have stopped, and the star backdrop is still off
        // until level 180.
        Assert.False(back.psClearCloud[0].isPlaying || back.psRainCloud[0].isPlaying);
        Assert.False(back.objStarBack.activeSelf);
        back.SetGameLevel(180);
        Assert.True(back.objStarBack.activeSelf);

        // A level that is not higher changes nothing and spawns nothing.
        FlightProbe.Wave(0, null, 0, () => back.SetGameLevel(25));
        FlightProbe.Wave(0, null, 0, () => back.SetGameLevel(180));
        Assert.Equal(EWeatherState.Clean, back.GetCurrentWeather());
    }

    [Fact]
    public void ObstacleAutoSpawnsEachBandsWave()
    {
        Game.Start();
        var back = BackGround.instance;
        var bands = new (int level, string key, int count)[]
        {
            (3, null, 0), (6, "SmallCloud", 7), (10, null, 0), (12, "SmallCloud", 7), (13, null, 0),
            (25, "NormalCloud", 7), (26, "BigCloud", 7), (41, null, 0), (44, "BigCloud", 7), (52, "NormalCloud", 7),
            (71, "NormalCloud", 7), (72, "BigCloud", 7), (95, null, 0), (100, "SmallStar", 21), (101, null, 0),
            (151, "SmallStar", 21), (181, "SmallStar", 42), (231, "Star", 21), (271, "BigStar", 21),
            (320, "Star", 21), (322, "BigStar", 21), (323, null, 0), (390, null, 0),
        };
        // Each band runs one ObstacleAuto call inside Wave, so the count is both the pooled total
        // and the tagged total, and rows with no key must spawn nothing.
        foreach (var (level, key, count) in bands) FlightProbe.Wave(count, key, count, () => back.ObstacleAuto(level));
    }

    [Fact]
    public void PlayerLevelGeneratorSpawnsEachBandsWave()
    {
        Game.Start();
        var back = BackGround.instance;
        var bands = new (int level, string key, int count)[]
        {
            (6, null, 0), (7, "SmallCloud", 7), (8, null, 0), (50, null, 0), (75, "NormalCloud", 7), (76, null, 0),
            (100, "NormalCloud", 7), (120, "NormalCloud", 7), (150, "BigCloud", 7), (151, "SmallCloud", 7),
            (175, null, 0), (210, null, 0), (211, "SmallStar", 21), (321, "SmallStar", 21), (430, "SmallStar", 21),
            (551, "SmallStar", 21), (621, "SmallStar", 21), (651, "Star", 21), (653, null, 0), (780, null, 0),
        };
        foreach (var (level, key, count) in bands) FlightProbe.Wave(count, key, count, () => back.PlayerLevelGenerator(level));
        // Level 650 is checked on its own because it puts out 42 pooled objects, of which only 21
        // carry the Star tag.
        FlightProbe.Wave(42, "Star", 21, () => back.PlayerLevelGenerator(650));
    }

    [Fact]
    public void PlayerSupportGeneratorGivesOilAndIceOnOddLevels()
    {
        Game.Start();
        // Each row is a level, the expected new oil items and the expected new ice items. New
        // coins count toward whichever kind the row expects, so the checks hold whether the 3
        // items come as that kind or as coins.
        foreach (var (level, oil, ice) in new[] { (2, 0, 0), (3, 3, 0), (4, 0, 0), (5, 0, 3), (299, 3, 0), (300, 0, 0) })
        {
            int oils = FlightProbe.Count<OilItem>(), ices = FlightProbe.Count<IceItem>(), coins = FlightProbe.Count<CoinItem>();
            BackGround.instance.PlayerSupportGenerator(level);
            int newCoins = FlightProbe.Count<CoinItem>() - coins;
            Assert.Equal(oil, FlightProbe.Count<OilItem>() - oils + (oil > 0 ? newCoins : 0));
            Assert.Equal(ice, FlightProbe.Count<IceItem>() - ices + (ice > 0 ? newCoins : 0));
            // New AirSupport items, less the earlier oil, ice and coin counts, must equal the
            // row's oil plus ice, so no other pickup may appear.
            Assert.Equal(oil + ice, FlightProbe.Count<AirSupport>() - oils - ices - coins);
        }
    }
}
