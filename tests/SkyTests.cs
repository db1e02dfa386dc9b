/*
 * Plays scripted runs through the Game helper and checks the sky hazards, pickups, edge rockets,
 * run endings and effects. It reads rigidbody velocity, StageData totals, gauge fills, shown UI
 * and live objects. Each test starts with Game.Start and calls Game.NoErrors, and the frame counts
 * between steps decide when each assertion is taken. The static helpers read the current craft,
 * list live objects of a type, parse leading numbers from UI text, shift the craft sideways, force
 * a run to end and wait for a rocket.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The sky: clouds, stars, pickups, the edge and its rockets, the end of a run, and the effects.</summary>
public class SkyTests
{
    /// <summary>
    /// Looked up on every access rather than cached, so it always reads whatever object Game.Craft
    /// currently is.
    /// </summary>
    static Rigidbody Body => Game.Craft.GetComponent<Rigidbody>();

    static Player Craft => Game.Craft.GetComponent<Player>();

    /// <summary>
    /// Unity's FindObjectsOfType returns only active objects, so deactivated pooled objects drop
    /// out; Effect and AwaitRocket rely on this to see only what is currently out.
    /// </summary>
    static T[] Live<T>() => Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

    /// <summary>A pooled effect of that key is playing.</summary>
    static bool Effect(string key) => Live<EndEffect>().Any(e => e.EffectKeyName == key);

    /// <summary>
    /// Parses the element's text up to the first space, so "123 m" gives 123; int.Parse throws if
    /// that leading token is not an integer.
    /// </summary>
    static int Number(string text) => int.Parse(Game.Text(text).Split(' ')[0]);

    /// <summary>Carries the craft and its thrusters sideways, as a long flight would.</summary>
    static void MoveCraft(float dx)
    {
        // All three objects get the same dx, so the spacing between the body and both thrusters is
        // unchanged.
        foreach (var part in new[] { Game.Craft, Craft.objLeft, Craft.objRight })
            part.transform.position += new Vector3(dx, 0f, 0f);
    }

    /// <summary>Ends the run the short way: the ending height is passed at once (drift 3 s, end 1 s later).</summary>
    static void ClearRun()
    {
        // With the ending height at zero the craft is already past it, and the 205 frames that
        // follow leave the end panel up when this returns.
        StageData.instance.EndingHeight = 0f;
        Game.Frames(205);
    }

    static EnemyRocket AwaitRocket()
    {
        // Polls one frame at a time for up to 120 frames and returns the first live rocket, or
        // null if none appeared; callers assert it is not null.
        for (int i = 0; i < 120; i++)
        {
            Game.Frames(1);
            var rocket = Live<EnemyRocket>().FirstOrDefault();
            if (rocket != null) return rocket;
        }
        return null;
    }

    // ---- (a) one test per job ----

    [Fact]
    public void CloudsSlowTheCraftSapPowerAndStormsFreezeIt() // job 8
    {
        Game.Start();
        // A cloud spawned before any climb is expected to be inactive one frame later.
        var idle = Game.SpawnAtCraft("BigCloud");
        Game.Frames(1);
        Assert.False(idle.activeSelf);

        Game.Climb(100);
        // Two successive vertical velocities give the per-frame change, so 2*v1 - v0 is the next
        // velocity without a cloud; the hit must scale that by 0.8, e.g. v0 = 10 and v1 = 11
        // expect 12 * 0.8 = 9.6.
        float v0 = Body.velocity.y;
        Game.Frames(1);
        float v1 = Body.velocity.y;
        Game.SpawnAtCraft("NormalCloud");
        Game.Frames(1);
        Assert.Equal((2f * v1 - v0) * (1f - 0.2f), Body.velocity.y, 3);
        // The same hit cuts each side's total power from 8 to 8 * 0.98 = 7.84.
        Assert.Equal(8f * 0.98f, StageData.instance.GetLeftTotalPower(), 4);
        Assert.Equal(8f * 0.98f, StageData.instance.GetRightTotalPower(), 4);
        Assert.True(Effect("CloudEx"));

        var left = Craft.objLeft.GetComponent<ForceLeft>();
        // The electric cloud turns on the left thruster's electric object, stops its particles and
        // lowers the total maximum speed from 30 to 30 * 0.95 = 28.5.
        Game.SpawnAtCraft("SmallElecCloud");
        Game.Frames(1);
        Assert.True(left.objElec.activeSelf);
        Assert.False(left.ps.isPlaying);
        Assert.Equal(30f * 0.95f, StageData.instance.GetTotalMaximumSpeed(), 4);
        Assert.True(Effect("ElecCloudEx"));
        // The electric object is still on 49 frames after the hit and off by 53, which bounds its
        // duration between those counts.
        Game.Frames(48);
        Assert.True(left.objElec.activeSelf);
        Game.Frames(4);
        Assert.False(left.objElec.activeSelf);
        Game.NoErrors();
    }

    [Fact]
    public void FallingStarKnocksTheCraftAndWearsItDown() // job 9
    {
        Game.Start();
        Game.Climb(100);
        float v0 = Body.velocity.y;
        Game.Frames(1);
        float v1 = Body.velocity.y;
        var star = Game.SpawnAtCraft("SmallStar");
        Game.Frames(1);
        // The velocity must land at least 0.05 below the extrapolated 2*v1 - v0, so the star
        // pushes the craft down.
        Assert.True(Body.velocity.y < 2f * v1 - v0 - 0.05f);
        Assert.False(star.activeSelf);
        Assert.True(Effect("StoneEx"));
        // Each side's over-hit time drops from 5 to 5 * 0.98 = 4.9.
        Assert.Equal(5f * 0.98f, StageData.instance.GetLeftTotalOverHitTime(), 4);
        Assert.Equal(5f * 0.98f, StageData.instance.GetRightTotalOverHitTime(), 4);

        // The heat gauge and the thruster colour now reach full at the shorter time.
        float heat = Game.Fill("LeftGageHeat");
        Game.Frames(1);
        // The old fill times 5 gives the heat time; the assertion adds 0.02 for one frame and
        // divides by the new full time of 4.9, e.g. a fill of 0.5 becomes (2.5 + 0.02) / 4.9 ≈
        // 0.514.
        Assert.Equal((heat * 5f + 0.02f) / 4.9f, Game.Fill("LeftGageHeat"), 4);
        // The thruster's blue channel is expected to equal 1 minus the heat fill, so it loses blue
        // as it heats.
        Assert.Equal(1f - Game.Fill("LeftGageHeat"), Craft.objLeft.GetComponent<MeshRenderer>().material.color.b, 3);
        Game.NoErrors();
    }

    [Fact]
    public void PickupsBoostCoolPayAndSometimesHack() // job 10
    {
        Game.Start();
        Game.Climb(50);
        Random.InitState(0); // this seed's draw starts a hacking attack
        var oil = Game.SpawnAtCraft("AirSOil");
        Game.Frames(1);
        Assert.False(oil.activeSelf);
        Assert.True(Effect("ItemGet"));
        // Oil sets powerBoost, shows Hacking, plays the Digital UI sound and puts fake rockets
        // out.
        Assert.True(Craft.powerBoost);
        Assert.True(Game.Shown("Hacking"));
        Assert.Equal("Digital", GameUI.instance.uiAudio.played.Last().name);
        Assert.NotEmpty(Live<EnemyFakeRocket>());
        // The boost outlasts the hacking: at 246 frames the hacking is hidden but the boost holds,
        // and it ends within 10 more.
        Game.Frames(245);
        Assert.True(Craft.powerBoost);
        Assert.False(Game.Shown("Hacking"));
        Game.Frames(10);
        Assert.False(Craft.powerBoost);

        // Heat is full at this point, so the ice pickup's cooling is measurable as both gauges
        // falling below 0.01.
        Assert.Equal(1f, Game.Fill("LeftGageHeat"));
        Random.InitState(3); // this seed's draw plays the item sound instead
        Game.SpawnAtCraft("AirSIce");
        Game.Frames(2);
        Assert.True(Game.Fill("LeftGageHeat") < 0.01f && Game.Fill("RightGageHeat") < 0.01f);
        Assert.Equal("Item", SoundManager.instance.GetComponent<AudioSource>().played.Last().name);

        Game.SpawnAtCraft("AirSCoin");
        Game.Frames(1);
        ClearRun();
        // The int sum is formed before " c" is appended, so the coin pickup adds a flat 100 to
        // score / 10, e.g. score 157 gives "115 c".
        Assert.Equal(Number("EndScore") / 10 + 100 + " c", Game.Text("EndCoin"));
        Game.NoErrors();
    }

    [Fact]
    public void StrayingPastTheEdgeWarnsAndRocketsHuntTheCraft() // job 11
    {
        Game.Start();
        // A rocket out while the run is not in play and shows no warning explodes once.
        Game.SpawnAtCraft("EnemyR", -60f);
        Game.Frames(1);
        // Exactly one EnemyEx is counted, so the explosion happens once and not on every frame.
        Assert.Equal(1, FlightProbe.Effects("EnemyEx"));
        Game.Climb(2);
        // A shift of 600 to the right puts the craft past the edge, which shows the warning and
        // turns the body line to (1, 0.2, 0.2).
        MoveCraft(600f);
        Game.Frames(1);
        Assert.True(Game.Shown("Warning"));
        var line = Craft.objBodyLine.GetComponent<MeshRenderer>().material.color;
        Assert.Equal(1f, line.r, 3);
        Assert.Equal(0.2f, line.g, 3);
        Assert.Equal(0.2f, line.b, 3);

        var rocket = AwaitRocket();
        Assert.NotNull(rocket);
        Vector3 craft = Game.Craft.transform.position;
        // The rocket is expected to appear more than 50 below the craft.
        Assert.True(rocket.transform.position.y < craft.y - 50f);
        float gap = Vector3.Distance(craft, rocket.transform.position);
        Game.Frames(10);
        Vector3 toCraft = (Game.Craft.transform.position - rocket.transform.position).normalized;
        // Over 10 frames the gap must shrink by more than 3, and a dot product above 0.95 keeps
        // the rocket's up axis within about 18 degrees of the craft direction, so it homes in.
        Assert.True(Vector3.Distance(Game.Craft.transform.position, rocket.transform.position) < gap - 3f);
        Assert.True(Vector3.Dot(rocket.transform.up, toCraft) > 0.95f);

        // Putting the rocket on the craft makes them meet, which deactivates the craft, plays
        // BodyEx and brings up the end panel 51 frames later.
        rocket.transform.position = Game.Craft.transform.position;
        Game.Frames(1);
        Assert.False(Game.Craft.activeSelf);
        Assert.True(Effect("BodyEx"));
        Game.Frames(50);
        Assert.True(Game.Shown("EndPanel"));
        Game.NoErrors();
    }

    [Fact]
    public void FloorHitExplodesTheCraftAndTheEndPanelPaysOut() // job 12
    {
        Game.Start();
        Game.Climb(250);
        Game.Release();
        float top = 0f;
        // Records the highest y reached until the floor hit deactivates the craft, giving up after
        // 600 frames.
        for (int i = 0; i < 600 && Game.Craft.activeSelf; i++)
        {
            top = System.Math.Max(top, Game.Craft.transform.position.y);
            Game.Frames(1);
        }
        Assert.False(Game.Craft.activeSelf);
        Assert.True(Effect("BodyEx"));
        // The end panel must appear between 45 and 50 frames after the explosion.
        Game.Frames(45);
        Assert.False(Game.Shown("EndPanel"));
        Game.Frames(5);
        Assert.True(Game.Shown("EndPanel"));
        int score = Number("EndScore");
        // The score is the peak height within one, since the cast truncates.
        Assert.InRange(score, (int)top - 1, (int)top + 1);
        Assert.Equal(score + " m", Game.Text("BestScore"));
        // On a first run the score becomes the best, and coins use integer division, e.g. 247
        // gives "24 c".
        Assert.Equal(score / 10 + " c", Game.Text("EndCoin"));
        Game.NoErrors();

        // After a restart the saved prefs still hold the best score and the coins.
        Game.Restart();
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(score / 10, PlayerPrefs.GetInt("TotalCoin"));
    }

    [Fact]
    public void PassingTheEndingHeightDriftsFreezesAndEndsTheRun() // job 13
    {
        Game.Start();
        StageData.instance.EndingHeight = 10f;
        Game.Climb(1);
        // Steps until gravity turns off, capped at 300 frames; the craft must then be between
        // heights 10 and 11.
        for (int i = 0; i < 300 && Body.useGravity; i++) Game.Frames(1);
        Assert.False(Body.useGravity);
        Assert.InRange(Game.Craft.transform.position.y, 10f, 11f);
        Game.Frames(1);
        // The thruster particles stop on the next frame.
        Assert.False(Craft.objLeft.GetComponent<ForceLeft>().ps.isPlaying);
        float y = Game.Craft.transform.position.y;
        Game.Frames(140);
        // The craft keeps rising by more than 5 over 140 frames with physics still on, then within
        // 10 more frames it is kinematic with zero velocity.
        Assert.True(Game.Craft.transform.position.y > y + 5f);
        Assert.False(Body.isKinematic);
        Game.Frames(10);
        Assert.True(Body.isKinematic);
        Assert.Equal(Vector3.zero, Body.velocity);
        y = Game.Craft.transform.position.y;
        Game.Frames(45);
        // The frozen craft must not move, and the end state and panel follow between 45 and 50
        // frames later.
        Assert.Equal(y, Game.Craft.transform.position.y);
        Assert.False(Game.Shown("EndPanel"));
        Game.Frames(5);
        Assert.Equal(EGameState.End, PlayManager.instance.GetCurrentState());
        Assert.True(Game.Shown("EndPanel"));
        Game.NoErrors();
    }

    [Fact]
    public void EffectsPlayOutSpinDriftAndClearThemselves() // job 22: effects and CFX/MC parts
    {
        Game.Start();
        // The launch effects are on from the start and are checked as gone at the end of this
        // test.
        Assert.True(Game.Shown("LaunchFx") && Game.Shown("Smoke"));
        Game.Climb(2);
        Game.Release();
        var fx = Game.SpawnAtCraft("ItemGet", 30f);
        var ps = fx.GetComponent<ParticleSystem>();
        // The effect is not yet playing on its spawn frame and has a nonzero z rotation.
        Assert.False(ps.isPlaying);
        Assert.NotEqual(0f, fx.transform.eulerAngles.z);
        var debris = Game.SpawnAtCraft("StoneEx", 30f).transform.GetChild(0);
        var oil = Game.SpawnAtCraft("AirSOil", 40f).transform;
        var coin = Game.SpawnAtCraft("AirSCoin", 40f).transform;
        var star = Game.SpawnAtCraft("Star", 40f).transform;
        // GameObject.Find only finds active objects, so the star backdrop must be on before Planet
        // and ShootingStar are looked up.
        BackGround.instance.objStarBack.SetActive(true);
        var planet = GameObject.Find("Planet").transform;
        var center = BackGround.instance.objStarBack.transform.position;
        var planetFrom = planet.position;
        var shooting = GameObject.Find("ShootingStar").transform;
        var shotFrom = shooting.position;
        Game.Frames(1);
        Assert.True(ps.isPlaying);

        Game.Frames(24);
        // After 24 more frames the oil has turned 45 degrees on y, the coin 20 on y and the star
        // 45 on z, while the debris child has moved to positive local z.
        Assert.Equal(45f, oil.eulerAngles.y, 1);
        Assert.Equal(20f, coin.eulerAngles.y, 1);
        Assert.Equal(45f, star.eulerAngles.z, 1);
        Assert.True(debris.localPosition.z > 0f);
        // The planet should sit at its start point rotated 10 * 0.5 = 5 degrees about world up
        // around the backdrop's position.
        Vector3 orbit = center + Quaternion.AngleAxis(10f * 0.5f, Vector3.up) * (planetFrom - center);
        Assert.True(Vector3.Distance(orbit, planet.position) < 0.05f);
        // The shooting star should have travelled 8 * 0.5 = 4.
        Assert.Equal(8f * 0.5f, Vector3.Distance(shotFrom, shooting.position), 2);
        Assert.True(fx.activeSelf);

        Game.Frames(60);
        // The effect has deactivated itself 60 frames later, and the smoke and launch effects
        // follow within 30 more.
        Assert.False(fx.activeSelf);
        Game.Frames(30);
        Assert.False(Game.Shown("Smoke"));
        Assert.False(Game.Shown("LaunchFx"));
        Game.NoErrors();
    }

    [Fact]
    public void WarningBlinksMarkerTracksAndFloorFollowsTheCamera() // job 22: UI motion
    {
        Game.Start();
        Game.Climb(100);
        MoveCraft(600f);
        Game.Frames(1);
        var cam = Camera.main;
        var marker = GameObject.Find("Marker").transform;
        Vector3 screen = cam.WorldToScreenPoint(Game.Craft.transform.position);
        // The marker follows the craft's screen point within 2 pixels across and 5 up or down, and
        // x above 500 shows it moved to the right.
        Assert.True(marker.position.x > 500f);
        Assert.InRange(marker.position.x, screen.x - 2f, screen.x + 2f);
        Assert.InRange(marker.position.y, screen.y - 5f, screen.y + 5f);

        var warning = GameObject.Find("Warning").GetComponent<Text>();
        var side = GameObject.Find("LeftWarning").GetComponent<Image>();
        var alphas = new HashSet<float>();
        var shown = new HashSet<bool>();
        // Over 60 frames the warning alpha takes only the values 0 and 1, and the side image is
        // seen both enabled and disabled, so both blink.
        for (int i = 0; i < 60; i++)
        {
            Game.Frames(1);
            alphas.Add(warning.color.a);
            shown.Add(side.enabled);
        }
        Assert.Equal(new HashSet<float> { 0f, 1f }, alphas);
        Assert.Equal(2, shown.Count);

        // The floor keeps the camera's x and sits 55 below it; a camera above 10 shows it has
        // climbed, so the floor followed it.
        Vector3 floor = GameObject.Find("Floor").transform.position - cam.transform.position;
        Assert.True(cam.transform.position.y > 10f);
        Assert.Equal(0f, floor.x, 3);
        Assert.Equal(-55f, floor.y, 3);
        Game.NoErrors();
    }

    // ---- (b) the rules these rest on ----

    [Fact]
    public void HeatGaugeFillsWarnsPastOverheatAndFillsTheDestroyGauge()
    {
        Game.Start();
        Game.Climb(101);
        // After this climb the heat fill is 2/5, with no NG mark and an empty destroy gauge.
        Assert.Equal(2f / 5f, Game.Fill("LeftGageHeat"), 3);
        Assert.False(Game.Shown("LeftGageNG"));
        Assert.Equal(0f, Game.Fill("LeftGageDestroy"));

        Game.Frames(200);
        Assert.Equal(1f, Game.Fill("LeftGageHeat"));
        Assert.True(Game.Shown("LeftGageNG"));
        // After 200 more frames heat is full, NG shows and the destroy fill is (6 - 5) / 3 =
        // 0.333.
        Assert.Equal((6f - 5f) / 3f, Game.Fill("LeftGageDestroy"), 3);

        Game.Release();
        Game.Frames(40);
        // Forty frames after release the heat falls to between 0.5 and 0.9, which clears NG and
        // empties the destroy gauge.
        Assert.InRange(Game.Fill("LeftGageHeat"), 0.5f, 0.9f);
        Assert.False(Game.Shown("LeftGageNG"));
        Assert.Equal(0f, Game.Fill("LeftGageDestroy"));
        Game.NoErrors();
    }

    [Fact]
    public void PowerGaugesShowThrustItsRampAndEachSidesCloudDamage()
    {
        Game.Start();
        Game.Climb(10);
        // While climbing, both power gauges show half.
        Assert.Equal(0.5f, Game.Fill("LeftPowerGagePower"), 3);
        Assert.Equal(0.5f, Game.Fill("RightPowerGagePower"), 3);
        Assert.Equal(0f, Game.Fill("LeftPowerGageDamage"));

        // A cloud that touches the left thruster only.
        var cloud = Game.SpawnAtCraft("SmallCloud");
        // An offset of 6.5 to the left of the left thruster lets the cloud touch that side only.
        cloud.transform.position = Craft.objLeft.transform.position - new Vector3(6.5f, 0f, 0f);
        Game.Frames(2);
        // The damage fill is (1 - 0.16 / 8) * 0.5 = 0.49, with 0.16 being the 8 * 0.02 of power
        // the hit took; the right side is untouched.
        Assert.Equal((1f - 0.16f / 8f) * 0.5f, Game.Fill("LeftPowerGageDamage"), 3);
        Assert.Equal(0f, Game.Fill("RightPowerGageDamage"));
        Assert.Equal(0.98f * 0.5f, Game.Fill("LeftPowerGagePower"), 3);
        Assert.Equal(0.5f, Game.Fill("RightPowerGagePower"), 3);

        // Releasing the key drops the left power fill to zero.
        Host.KeyUp(KeyCode.A);
        Game.Frames(2);
        Assert.Equal(0f, Game.Fill("LeftPowerGagePower"));
        Host.KeyDown(KeyCode.A);
        Game.Frames(2);
        // After pressing again, the fill after two frames is 0.02 / 0.05 = 0.4 of its target, 0.4
        // * 0.49 = 0.196, and it reaches the full 0.49 two frames later.
        Assert.Equal(0.98f * 0.5f * 0.02f / 0.05f, Game.Fill("LeftPowerGagePower"), 3);
        Game.Frames(2);
        Assert.Equal(0.98f * 0.5f, Game.Fill("LeftPowerGagePower"), 3);
        Game.NoErrors();
    }

    [Fact]
    public void EndPanelKeepsTheStoredBestOnATie()
    {
        Game.Start();
        Game.Climb(60);
        ClearRun();
        string score = Game.Text("EndScore");
        Assert.Equal(score, Game.Text("BestScore"));

        // Signing in re-opens the end panel with the same score, now equal to the stored best.
        Game.Click("GameUI.RankBtnClick");
        Assert.True(Game.Shown("LoginPop"));
        Game.Click("PopUpPanel.LoginGps");
        Assert.True(Game.Shown("EndPanel"));
        Assert.Equal(score, Game.Text("EndScore"));
        Assert.Equal(score, Game.Text("BestScore"));
        // The stored best equals the parsed score, so the tie leaves it unchanged.
        Assert.Equal(Number("EndScore"), StageData.instance.BESTSCORE);
        Game.NoErrors();
    }

    [Fact]
    public void GameEndAddsScoreTenthsAndBonusToTheSavedCoins()
    {
        Game.Start();
        // The coins are saved and then the game is restarted so the run begins with 250 loaded.
        PlayerPrefs.SetInt("TotalCoin", 250);
        PlayerPrefs.Save();
        Game.Restart();
        Game.Climb(150);
        Game.SpawnAtCraft("AirSCoin");
        Game.Frames(1);
        ClearRun();
        // The total is 250 saved, plus score / 10, plus 100 for the coin pickup, e.g. score 150
        // gives 365.
        int total = 250 + Number("EndScore") / 10 + 100;
        Assert.Equal(total, StageData.instance.TOTALCOIN);
        Game.Click("GameUI.UpgradeBtnClick");
        Assert.Equal(total + " c", Game.Text("UpgradeCoin"));
        Game.NoErrors();

        Game.Restart();
        Assert.Equal(total, PlayerPrefs.GetInt("TotalCoin"));
    }

    [Fact]
    public void RocketBreaksAThrusterAndBlowsUpWhenTheCraftIsBackInside()
    {
        Game.Start();
        Game.Climb(2);
        // A shift of 600 to the left crosses the opposite edge.
        MoveCraft(-600f);
        var rocket = AwaitRocket();
        Assert.NotNull(rocket);

        // A rocket meeting a thruster breaks that thruster off; the run goes on.
        rocket.transform.position = Craft.objLeft.transform.position - new Vector3(1.5f, 0f, 0f);
        Game.Frames(1);
        Assert.False(Craft.objLeft.activeSelf);
        Assert.True(Effect("SideEx"));
        Assert.True(Game.Craft.activeSelf);

        // Moving back inside hides the warning, deactivates the rocket with EnemyEx and returns
        // the body line to mostly blue.
        MoveCraft(600f);
        Game.Frames(2);
        Assert.False(Game.Shown("Warning"));
        Assert.False(rocket.gameObject.activeSelf);
        Assert.True(Effect("EnemyEx"));
        var line = Craft.objBodyLine.GetComponent<MeshRenderer>().material.color;
        Assert.True(line.b > 0.9f && line.r < 0.5f);
        Game.NoErrors();
    }
}
