// The two scenes of the game, built in code from the project's own classes: what the scene files
// would hold in the engine (they are not in the repository). The start program and the tests build
// the very same scenes through Register.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Touch input instead of the keyboard.</summary>
    public static bool Mobile;

    /// <summary>
    /// Only the name-to-builder mapping is made here. BuildPlay reads StageData.instance, which
    /// BuildBoot creates, so Boot must be built before PlayScene.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Boot", BuildBoot);
        Host.RegisterScene("PlayScene", BuildPlay);
    }

    /// <summary>
    /// The position is set after parenting, so x, y and z are local to the parent, or world
    /// coordinates when there is none. A ui object gets a RectTransform when it is created.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static BoxCollider Box(GameObject go, float w, float h, float d, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(w, h, d);
        box.isTrigger = trigger;
        return box;
    }

    static ParticleSystem Particles(GameObject go, float duration, bool loop = false)
    {
        var ps = go.AddComponent<ParticleSystem>();
        ps.duration = duration;
        ps.loop = loop;
        return ps;
    }

    /// <summary>
    /// Gravity is the opposite of kinematic. Stars and rockets get kinematic bodies without
    /// gravity, while the player and thrusters get dynamic bodies that fall.
    /// </summary>
    static Rigidbody Body(GameObject go, float mass, bool kinematic)
    {
        var rb = go.AddComponent<Rigidbody>();
        rb.mass = mass;
        rb.isKinematic = kinematic;
        rb.useGravity = !kinematic;
        return rb;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent, ui: true).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Fill(string name, Transform parent) => Make(name, parent, ui: true).AddComponent<Image>();

    // ---- Boot scene: the managers on one kept object, and the pool's templates ----

    static void BuildBoot()
    {
        // Only indices 0 to 2 of this list are read in this document, one per sky row in
        // BuildBackGround.
        var sprites = Enumerable.Range(1, 34).Select(i => new Sprite { name = "N" + i }).ToList();
        // Enum.GetNames returns the names sorted by the enum's values. Element i of
        // gameEffectSound therefore belongs to the i-th value of ESoundEffectType.
        var clips = Enum.GetNames(typeof(ESoundEffectType)).Select(n => new AudioClip { name = n }).ToArray();

        var core = Make("Core");
        core.AddComponent<AudioSource>().clip = new AudioClip { name = "Music" };
        core.AddComponent<Core>();
        core.AddComponent<PlayManager>();
        var stage = core.AddComponent<StageData>();
        stage.SpriteList = sprites;
        stage.cloudSpeedDownRatio = new[] { 0.1f, 0.2f, 0.3f };
        stage.xDist = 140f;
        core.AddComponent<SoundManager>().gameEffectSound = clips;
        core.AddComponent<InputManager>().currentType = Mobile ? EInputType.Mobile : EInputType.KeyBoard;
        // Prefabs is a lazy iterator. ToArray runs it exactly once, so each template is created
        // once; enumerating it again would build a second set of template objects.
        core.AddComponent<HummingObjectPoolManager>().PoolTable = Prefabs().ToArray();
        core.AddComponent<GoogleAdsManager>();
        core.AddComponent<InAppManager>();
        core.AddComponent<GPSManager>();
    }

    /// <summary>
    /// The pool key is the name the template carries, so the keys are the names handed to
    /// Host.Prefab, such as EnemyR or CloudEx.
    /// </summary>
    static HummingObjectPoolManager.ObjectInfo Entry(GameObject prefab, int count) =>
        new HummingObjectPoolManager.ObjectInfo { KeyName = prefab.name, Prefab = prefab, Count = count };

    /// <summary>
    /// This yields 22 entries and 185 pooled objects: 63 clouds (3 sizes × (14 + 7)), 63 stars (3 ×
    /// 21), 15 supports, 6 rockets, 35 effects (7 × 5) and 3 labels.
    /// </summary>
    static IEnumerable<HummingObjectPoolManager.ObjectInfo> Prefabs()
    {
        float[] cloudSizes = { 12f, 20f, 30f };
        string[] sizes = { "Small", "Normal", "Big" };
        for (int i = 0; i < 3; i++)
        {
            // Plain and electric clouds of one size share a width. For i = 1, both NormalCloud and
            // NormalElecCloud are 20 wide.
            yield return Entry(CloudPrefab(sizes[i] + "Cloud", cloudSizes[i], false), 14);
            yield return Entry(CloudPrefab(sizes[i] + "ElecCloud", cloudSizes[i], true), 7);
        }
        float[] starSizes = { 2f, 3f, 5f };
        string[] stars = { "SmallStar", "Star", "BigStar" };
        for (int i = 0; i < 3; i++) yield return Entry(StarPrefab(stars[i], starSizes[i]), 21);
        yield return Entry(SupportPrefab<OilItem>("AirSOil"), 6);
        yield return Entry(SupportPrefab<IceItem>("AirSIce"), 6);
        yield return Entry(SupportPrefab<CoinItem>("AirSCoin"), 3);
        yield return Entry(RocketPrefab("EnemyR", false), 3);
        yield return Entry(RocketPrefab("EnemyFR", true), 3);
        foreach (var fx in new[] { "ItemGet", "SideEx", "CloudEx", "ElecCloudEx", "StoneEx", "BodyEx", "EnemyEx" })
            yield return Entry(EffectPrefab(fx), 5);
        var label = Host.Prefab("ValueLabel", true);
        label.AddComponent<HummingObject>();
        label.AddComponent<Text>();
        yield return Entry(label, 3);
    }

    /// <summary>
    /// The scale is half as tall as it is wide, and the 1×1×10 trigger box is sized in local units
    /// inside it. The target scale is 1.15 times the start: size 12 starts at (12, 6, 1) and
    /// targets (13.8, 6.9, 1). Cloud and ElecCloud are set up separately because the fields belong
    /// to two different types.
    /// </summary>
    static GameObject CloudPrefab(string key, float size, bool elec)
    {
        var go = Host.Prefab(key);
        go.tag = key;
        go.transform.localScale = new Vector3(size, size / 2f, 1f);
        Box(go, 1f, 1f, 10f, true);
        var target = new Vector3(size * 1.15f, size * 0.575f, 1f);
        if (elec)
        {
            var cloud = go.AddComponent<ElecCloud>();
            cloud.keyName = key;
            cloud.animate = true;
            cloud.targetScale = target;
        }
        else
        {
            var cloud = go.AddComponent<Cloud>();
            cloud.keyName = key;
            cloud.animate = true;
            cloud.targetScale = target;
        }
        return go;
    }

    /// <summary>
    /// Stars get a solid (not trigger) box of size × size × 4, so BigStar gets 5×5×4. The trail
    /// child is handed to FallingStar.
    /// </summary>
    static GameObject StarPrefab(string key, float size)
    {
        var go = Host.Prefab(key);
        go.tag = key;
        Body(go, 1f, true);
        Box(go, size, size, 4f);
        go.AddComponent<MC_AutoRotate>().rotation = new Vector3(0f, 0f, 90f);
        var trail = Make("Trail", go.transform);
        trail.AddComponent<TrailRenderer>();
        var star = go.AddComponent<FallingStar>();
        star.keyName = key;
        star.trail = trail;
        return go;
    }

    /// <summary>
    /// T must have a public field named parent that can hold the AirSupport, because it is set by
    /// reflection. The AirSupport goes on the root, while T goes on the Item child with its 5×5×10
    /// trigger box.
    /// </summary>
    static GameObject SupportPrefab<T>(string key) where T : MonoBehaviour
    {
        var go = Host.Prefab(key);
        go.AddComponent<AudioSource>();
        var support = go.AddComponent<AirSupport>();
        support.keyName = key;
        // The coin spins with CFX2_AutoRotate's own settings. The other supports use
        // CFX_AutoRotate turning 90 about y.
        if (key == "AirSCoin") go.AddComponent<CFX2_AutoRotate>();
        else go.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0f, 90f, 0f);
        var item = Make("Item", go.transform);
        Box(item, 5f, 5f, 10f, true);
        var pickup = item.AddComponent<T>();
        typeof(T).GetField("parent").SetValue(pickup, support);
        return go;
    }

    static GameObject RocketPrefab(string key, bool fake)
    {
        var go = Host.Prefab(key);
        // Only the real rocket is tagged EnemyRocket; the fake one keeps its default tag and gets
        // hard tracking instead.
        if (!fake) go.tag = "EnemyRocket";
        Body(go, 1f, true);
        Box(go, 2f, 4f, 4f);
        if (fake) go.AddComponent<EnemyFakeRocket>().keyName = key;
        else go.AddComponent<EnemyRocket>().keyName = key;
        go.AddComponent<TrackingPlayer>().hard = fake;
        Particles(Make("Exhaust", go.transform, y: -2f), 1f, true);
        return go;
    }

    static GameObject EffectPrefab(string key)
    {
        var go = Host.Prefab(key);
        Particles(go, 1f);
        go.AddComponent<EndEffect>().EffectKeyName = key;
        go.AddComponent<CFX_ShurikenThreadFix>();
        go.AddComponent<CFX_Demo_RandomDir>().max = new Vector3(0f, 0f, 360f);
        var help = go.AddComponent<CFX_InspectorHelp>();
        help.Title = key;
        help.HelpText = "Pooled effect: goes back to the pool when its particles end.";
        // Only StoneEx gets an extra Debris child, whose particles last 0.8 s against the parent's
        // 1 s.
        if (key == "StoneEx")
        {
            var debris = Make("Debris", go.transform);
            Particles(debris, 0.8f);
            debris.AddComponent<CFX_Demo_RandomDirectionTranslate>().speed = 5f;
        }
        return go;
    }

    // ---- PlayScene: camera, craft, sky, generators and the UI ----

    static void BuildPlay()
    {
        // The player, thrusters, pad and floor all sit at z -3.
        var player = Make("Player", null, 0f, 0f, -3f);
        player.tag = "Player";
        var playerBody = Body(player, 1f, false);
        Box(player, 6f, 4f, 2f);
        player.AddComponent<AudioSource>();
        var mainPs = Particles(Make("MainFlame", player.transform, y: -2f), 1f, true);
        var line = Make("BodyLine", player.transform);
        line.AddComponent<MeshRenderer>().material.color = new Color(0.2f, 0.65f, 1f);
        // The player box is 6 wide at x 0, spanning -3 to 3. The 2-wide thrusters at x ±4 span 3
        // to 5 and -5 to -3, so they touch its sides.
        var left = Thruster<ForceLeft>("LeftThruster", -4f, playerBody);
        var right = Thruster<ForceRight>("RightThruster", 4f, playerBody);
        var craft = player.AddComponent<Player>();
        craft.objLeft = left;
        craft.objRight = right;
        craft.mainPs = mainPs;
        craft.objBodyLine = line;

        // The pad box is 2 tall at y -3, so its top is at -2. The player's 4-tall box at y 0 has
        // its bottom at -2, so the craft starts resting on the pad.
        var pad = Make("LaunchPad", null, 0f, -3f, -3f);
        Box(pad, 40f, 2f, 10f);
        var launchFx = Make("LaunchFx", pad.transform);
        var smoke = Make("Smoke", launchFx.transform);
        Particles(smoke, 1.5f);
        smoke.AddComponent<CFX_AutoDestructShuriken>();
        launchFx.AddComponent<CFX_AutodestructWhenNoChildren>();

        var cam = Make("Main Camera", null, 0f, 0f, -10f);
        cam.tag = "MainCamera";
        // With the camera at y 0, orthographicSize 45 shows y -45 to 45. The floor at -55
        // therefore starts out of view.
        cam.AddComponent<Camera>().orthographicSize = 45f;
        cam.AddComponent<GameCamera>().ptr = player.transform;

        var floor = Make("Floor", null, 0f, -55f, -3f);
        floor.tag = "Obstacle";
        Box(floor, 400f, 4f, 20f);
        floor.AddComponent<Obstacle>().CameraTrace = true;

        BuildBackGround();
        Make("ObstacleGenerator").AddComponent<ObstacleGenerator>();
        BuildRecordLiner();
        BuildUI(player.transform);
    }

    /// <summary>
    /// T must have public fields named ps, JointTr and objElec, all set by reflection. Each
    /// thruster is a 0.1-mass body held to the player by a FixedJoint.
    /// </summary>
    static GameObject Thruster<T>(string name, float x, Rigidbody player) where T : MonoBehaviour
    {
        var go = Make(name, null, x, 0f, -3f);
        Body(go, 0.1f, false);
        go.AddComponent<FixedJoint>().connectedBody = player;
        Box(go, 2f, 4f, 2f);
        go.AddComponent<MeshRenderer>().material.color = Color.white;
        go.AddComponent<AudioSource>();
        var ps = Particles(Make("Flame", go.transform, y: -2f), 1f, true);
        // The Joint child sits 1 unit toward the player. The right thruster at x 4 gets local -1,
        // which is world x 3, the player box's right edge.
        var joint = Make("Joint", go.transform, x > 0 ? -1f : 1f);
        var elec = Make("Elec", go.transform);
        Particles(elec, 1f, true);
        var thruster = go.AddComponent<T>();
        typeof(T).GetField("ps").SetValue(thruster, ps);
        typeof(T).GetField("JointTr").SetValue(thruster, joint.transform);
        typeof(T).GetField("objElec").SetValue(thruster, elec);
        return go;
    }

    static void BuildBackGround()
    {
        var bg = Make("BackGround", null, 0f, 0f, 10f);
        for (int row = 0; row < 3; row++)
            for (int col = -2; col <= 2; col++)
            {
                // The tiles form 3 rows of 5, at x -110 to 110 in steps of 55 and y 0, 95 and 190.
                // Row r uses sprite r, and names run from Sky0_0 to Sky2_4.
                var tile = Make("Sky" + row + "_" + (col + 2), bg.transform, col * 55f, row * 95f);
                tile.AddComponent<SpriteRenderer>().sprite = StageData.instance.SpriteList[row];
                tile.AddComponent<DynamicImage>();
            }
        var rain = Make("Rain", bg.transform, y: 40f);
        Particles(rain, 1f, true);
        var clear = Particles(Make("ClearClouds", bg.transform), 1f, true);
        var rainClouds = Particles(Make("RainClouds", bg.transform), 1f, true);
        var starBack = Make("StarBack", bg.transform);
        Particles(starBack, 1f, true);
        var planet = Make("Planet", starBack.transform, 30f, 20f);
        var orbit = planet.AddComponent<CFX_Demo_RotateCamera>();
        orbit.rotationCenter = starBack.transform;
        orbit.speed = 10f;
        var shooting = Make("ShootingStar", starBack.transform, -40f, 30f);
        shooting.AddComponent<CFX_Demo_Translate>().speed = 8f;
        var back = bg.AddComponent<BackGround>();
        back.objRain = rain;
        // BackGround receives one-element arrays of particle systems for the clear and the rain
        // clouds.
        back.psClearCloud = new[] { clear };
        back.psRainCloud = new[] { rainClouds };
        back.objStarBack = starBack;
        StageData.instance.objBackGround = bg;

        // Three cloud banks are placed at x -100, 0 and 100 and y 60, tracking both axes. Three
        // hazes share the same x positions at y 0.
        for (int i = -1; i <= 1; i++)
        {
            var bank = Make("CloudBank" + (i + 1), null, i * 100f, 60f, 5f);
            var wrap = bank.AddComponent<DynamicObject>();
            wrap.xTracking = true;
            wrap.yTracking = true;
            var haze = Make("Haze" + (i + 1), null, i * 100f, 0f, 5f);
            Particles(haze, 1f, true);
            haze.AddComponent<DynamicEff>();
        }
    }

    static void BuildRecordLiner()
    {
        var liner = Make("RecordLiner");
        var all = Make("BestLine", liner.transform);
        var main = Make("MainLine", all.transform);
        main.AddComponent<MeshRenderer>();
        var label = Make("BestLabel", all.transform, -20f);
        label.AddComponent<TextMesh>().text = "BEST";
        // RecordLeft sits at the same x -20 as BestLabel; objTexts holds only that label.
        var records = new[] { Make("RecordLeft", all.transform, -20f), Make("RecordRight", all.transform, 20f) };
        foreach (var r in records) r.AddComponent<TextMesh>();
        var rl = liner.AddComponent<RecordLiner>();
        rl.objAll = all;
        rl.objMainLine = main;
        rl.objTexts = new[] { label };
        rl.objRecords = records;
    }

    static void BuildUI(Transform player)
    {
        var canvas = Make("Canvas", ui: true);
        var ui = canvas.AddComponent<GameUI>();

        var play = Make("PlayPanel", canvas.transform, ui: true);
        ui.objPlayPanel = play;
        // Show lists only non-empty texts. Labels that start as "", such as the end and upgrade
        // panel texts, therefore stay out of Show until the game fills them.
        ui.uiScore = Label("Score", play.transform, "0 m");
        ui.uiMs = Label("Speed", play.transform, "0 m/s");
        ui.objGamePause = Make("PauseBtn", play.transform, ui: true);
        ui.objGameResume = Make("ResumeBtn", play.transform, ui: true);
        var warning = Label("Warning", play.transform, "WARNING");
        // GgamBbak is handed the very Text it is added to.
        warning.gameObject.AddComponent<GgamBbak>().uiText = warning;
        ui.objWarning = warning.gameObject;
        ui.objLeftWarning = Fill("LeftWarning", play.transform).gameObject;
        ui.objLeftWarning.AddComponent<TwinkleUI>();
        ui.objRightWarning = Fill("RightWarning", play.transform).gameObject;
        ui.objRightWarning.AddComponent<TwinkleUI>();
        ui.objHacking = Label("Hacking", play.transform, "HACKING").gameObject;
        ui.uiAudio = Make("UIAudio", play.transform, ui: true).AddComponent<AudioSource>();
        ui.objLeftGage = HeatGage("LeftGage", play.transform, -300f);
        ui.objRightGage = HeatGage("RightGage", play.transform, 300f);
        ui.objLeftPowerGage = PowerGageUI("LeftPowerGage", play.transform, -400f, -300f);
        ui.objRightPowerGage = PowerGageUI("RightPowerGage", play.transform, 400f, 300f);
        ui.LeftBt = Make("LeftBt", play.transform, ui: true).AddComponent<ButtonPress>();
        ui.RightBt = Make("RightBt", play.transform, ui: true).AddComponent<ButtonPress>();
        // The Marker follows the player's transform, which is passed in from BuildPlay.
        Make("Marker", play.transform, ui: true).AddComponent<TrackingUI>().trackingTr = player;

        var end = Make("EndPanel", canvas.transform, ui: true);
        ui.objEndPanel = end;
        var endPanel = end.AddComponent<EndPanel>();
        endPanel.BestScore = Label("BestScore", end.transform);
        endPanel.Score = Label("EndScore", end.transform);
        endPanel.Coin = Label("EndCoin", end.transform);
        endPanel.objAdsOn = Label("InAppBtn", end.transform, "Remove ads").gameObject;
        endPanel.objAdsOff = Label("NoAdsMark", end.transform, "No ads").gameObject;
        endPanel.objRewardAds = Label("RewardBtn", end.transform, "Watch a video: +200 c").gameObject;

        var upgrade = Make("UpgradePanel", canvas.transform, ui: true);
        ui.objUpgradePanel = upgrade;
        var up = upgrade.AddComponent<UpgradePanel>();
        up.Coin = Label("UpgradeCoin", upgrade.transform);
        up.Power = Label("PowerLevel", upgrade.transform);
        up.Cooling = Label("CoolingLevel", upgrade.transform);
        up.Durability = Label("DurabilityLevel", upgrade.transform);
        up.MaximumSpeed = Label("MaximumSpeedLevel", upgrade.transform);
        up.Balancing = Label("BalancingLevel", upgrade.transform);

        var popUp = Make("PopUpPanel", canvas.transform, ui: true);
        ui.objPopUPPanel = popUp;
        var pop = popUp.AddComponent<PopUpPanel>();
        pop.objLoingPop = Label("LoginPop", popUp.transform, "Sign in to the leaderboard?").gameObject;
        pop.objResetPop = Label("ResetPop", popUp.transform, "Reset all upgrades for a 90% refund?").gameObject;
        // Pop fills two of PopUpPanel's Text fields through out parameters. For example, "Power"
        // creates PowerPop and sets PowerTotal and PowerCost.
        pop.objPowerPop = Pop("Power", popUp.transform, out pop.PowerTotal, out pop.PowerCost);
        pop.objCoolingPop = Pop("Cooling", popUp.transform, out pop.CoolTotal, out pop.CoolCost);
        pop.objDurabilityPop = Pop("Durability", popUp.transform, out pop.DuraTotal, out pop.DuraCost);
        pop.objMaximumPop = Pop("MaximumSpeed", popUp.transform, out pop.MaxTotal, out pop.MaxCost);
        pop.objBalancingPop = Pop("Balancing", popUp.transform, out pop.BalanTotal, out pop.BalanCost);
    }

    static GameObject Pop(string part, Transform parent, out Text total, out Text cost)
    {
        var go = Make(part + "Pop", parent, ui: true);
        total = Label(part + "Total", go.transform);
        cost = Label(part + "Cost", go.transform);
        return go;
    }

    /// <summary>
    /// The image names are built from the gauge name, such as LeftGageHeat, LeftGageNG and
    /// LeftGageDestroy. They all contain "Gage", so Show lists their fill amounts.
    /// </summary>
    static GameObject HeatGage(string name, Transform parent, float x)
    {
        var go = Make(name, parent, x, 0f, ui: true);
        var gage = go.AddComponent<HittingGage>();
        gage.uiGage = Fill(name + "Heat", go.transform);
        gage.uiNG = Fill(name + "NG", go.transform);
        gage.uiDGage = Fill(name + "Destroy", go.transform);
        return go;
    }

    /// <summary>
    /// The images become LeftPowerGagePower and LeftPowerGageDamage, both found by Show's "Gage"
    /// filter.
    /// </summary>
    static GameObject PowerGageUI(string name, Transform parent, float x, float target)
    {
        var go = Make(name, parent, x, 0f, ui: true);
        var gage = go.AddComponent<PowerGage>();
        gage.targetX = target;
        gage.uiGage = Fill(name + "Power", go.transform);
        gage.uiDGage = Fill(name + "Damage", go.transform);
        return go;
    }
}
