// The Unity player's part: builds, in code, the scene's objects and the prefab assets that the game's
// scripts expect (their inspector fields, GetChild indexes, Find paths and tags). No rule of the game is here.
using System;
using System.Text.Json;
using FluffyUnderware.Curvy;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Objects are found later by name, child index, Find path and tag, so the names, nesting and
/// creation order here are what GameHost and the game scripts look up.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Lane centres sit at x = -0.8 and x = 0.8. GameHost splits its lane report at ±0.4, halfway
    /// between a centre and the middle.
    /// </summary>
    public const float Lane = 0.8f;

    /// <summary>The barrier prefab, and a blank model at each shop row's ModelPath.</summary>
    public static void BuildPrefabs()
    {
        // BuildScene loads this prefab back from the same path, so this call has to come first.
        Resources.AddPrefab("Model/BarrierPrefabs/Barrier", BuildBarrier());
        // The shop config is a JSON array. Each row needs a ModelPath property, or GetProperty
        // throws.
        var shop = JsonDocument.Parse(Resources.Load<TextAsset>("Config/CarShop").text);
        foreach (var row in shop.RootElement.EnumerateArray())
        {
            string path = row.GetProperty("ModelPath").GetString();
            // The model is named after the last path segment, for example "a/b/Car1" becomes
            // "Car1". A path without '/' gives LastIndexOf -1 and keeps the whole path.
            var model = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            // The renderer is what lets GameHost's car report pick a model out as shown.
            model.AddComponent<MeshRenderer>();
            Resources.AddPrefab(path, model);
        }
    }

    /// <summary>
    /// Children are created in a fixed order: the six lane slots, Spare, the Miss and Gray
    /// triggers, Pass, then Markers. Their sibling indexes follow that order.
    /// </summary>
    static GameObject BuildBarrier()
    {
        var barrier = new GameObject("Barrier");
        var t = barrier.transform;
        Slot(t, "LeftJumper", -Lane, false);
        Slot(t, "LeftBall", -Lane, true);
        Slot(t, "RightJumper", Lane, false);
        Slot(t, "RightBall", Lane, true);
        Slot(t, "LeftCombo", -Lane, true);
        Slot(t, "RightCombo", Lane, true);
        // Spare has no collider or renderer.
        Make("Spare", t);
        Trigger("LeftMiss", t, new Vector3(-Lane, 0.2f, 0), 0.4f);
        Trigger("RightMiss", t, new Vector3(Lane, 0.2f, 0), 0.4f);
        // The Gray triggers get a renderer so GameHost's Looks names them with their lane.
        Trigger("LeftGray", t, new Vector3(-Lane, 0.2f, 0), 0.4f).AddComponent<MeshRenderer>();
        Trigger("RightGray", t, new Vector3(Lane, 0.2f, 0), 0.4f).AddComponent<MeshRenderer>();
        // Pass is centred 3 units ahead on z. Its radius of 1.2 spans x from -1.2 to 1.2, which
        // reaches both lane centres. It is typed as BarrierType.Destory.
        Trigger("Pass", t, new Vector3(0, 0.2f, 3), 1.2f).AddComponent<BarrierID>()._BarrierType = BarrierType.Destory;
        var markers = Make("Markers", t);
        // Both markers start inactive under an active Markers object.
        Make("Marker30", markers.transform, false).AddComponent<MeshRenderer>();
        Make("Marker60", markers.transform, false).AddComponent<MeshRenderer>();
        // After this loop only Pass and Markers are active in a fresh barrier.
        foreach (Transform child in t)
            if (child.name != "Markers" && child.name != "Pass") child.gameObject.SetActive(false);
        return barrier;
    }

    /// <summary>A lane slot: a trigger with a look (child 0, with a red and a blue look when two), and for a
    /// ball a Guid-tagged trigger ahead of it (child 1).</summary>
    static Transform Slot(Transform parent, string name, float x, bool twoLooks)
    {
        // Each slot is a trigger of radius 0.4 at its lane's centre. At ±0.8 the left sphere spans
        // -1.2 to -0.4 and the right one 0.4 to 1.2, leaving a gap in the middle.
        var slot = Trigger(name, parent, new Vector3(x, 0.2f, 0), 0.4f);
        var look = Make("Look", slot.transform);
        look.AddComponent<MeshRenderer>();
        if (twoLooks)
        {
            Make("RedLook", look.transform).AddComponent<MeshRenderer>();
            Make("BlueLook", look.transform).AddComponent<MeshRenderer>();
        }
        // Only the ball slots get the Guid trigger, 4 units back on local z, with the "Guid" tag.
        if (name.EndsWith("Ball")) Trigger("Guid", slot.transform, new Vector3(0, 0, -4), 0.4f).tag = "Guid";
        return slot.transform;
    }

    /// <summary>
    /// This makes a named child with a trigger-only SphereCollider of the given radius at the given
    /// local position.
    /// </summary>
    static GameObject Trigger(string name, Transform parent, Vector3 position, float radius)
    {
        var go = Make(name, parent);
        go.transform.localPosition = position;
        var collider = go.AddComponent<SphereCollider>();
        collider.radius = radius;
        collider.isTrigger = true;
        return go;
    }

    public static void BuildScene()
    {
        // The game's language is fixed to English here.
        Make("GameManager").AddComponent<GameManager>()._Language = Language.ENG;
        var data = Make("DataManager").AddComponent<DataManager>();
        Make("GlobalController").AddComponent<GlobalController>();
        var music = Make("MusicController").AddComponent<MusicController>();
        // These two sources are MusicController's only children, which GameHost.Screen relies on.
        music.BGAudioSource = Make("BGAudioSource", music.transform).AddComponent<AudioSource>();
        music.EffectAudioSource = Make("EffectAudioSource", music.transform).AddComponent<AudioSource>();

        var roads = Make("Roads").AddComponent<RoadController>();
        data.RoadParenTransform = roads.transform;
        // Road 1 weaves in x with amplitude 30. For example, x = 0 at z = 0 and x = 30 at z ≈
        // 188.5, where z/120 = π/2.
        Road(roads.transform, "1", z => new Vector3(30 * Mathf.Sin(z / 120), 0, z));
        // Road 2 weaves the opposite way with amplitude 25 and rises and falls by up to 3. Both
        // roads start at the origin.
        Road(roads.transform, "2", z => new Vector3(-25 * Mathf.Sin(z / 90), 3 * Mathf.Sin(z / 150), z));

        var player = Make("Player");
        var playerController = player.AddComponent<PlayerController>();
        var move = player.AddComponent<PlayerMove>();
        // The car sits under Player/CarRoot, and GameHost finds it by the name "Car".
        var car = Make("Car", Make("CarRoot", player.transform).transform);
        var carController = move.CarController = car.AddComponent<CarController>();
        // The Rigidbody matters because Unity raises trigger contacts only when one of the two
        // objects has one, and the barrier triggers have none.
        car.AddComponent<SphereCollider>().radius = 0.3f;
        car.AddComponent<Rigidbody>();
        carController.HitRedPar = Particles("HitRedPar", car.transform);
        carController.HitBluePar = Particles("HitBluePar", car.transform);
        carController.HitFinishPar = Particles("HitFinishPar", car.transform);
        carController.DeathExpPar = Particles("DeathExpPar", car.transform);
        carController.FasterLeftPar = Particles("FasterLeftPar", car.transform);
        carController.FasterRightPar = Particles("FasterRightPar", car.transform);
        // Each colour effect nests as holder, then _1, then _2, and only _1 is kept in a field.
        playerController.CarRedChildPar_1 = Particles("CarRedChildPar_1", Make("CarRedPar", car.transform).transform);
        Particles("CarRedChildPar_2", playerController.CarRedChildPar_1.transform);
        playerController.CarBlueChildPar_1 = Particles("CarBlueChildPar_1", Make("CarBluePar", car.transform).transform);
        Particles("CarBlueChildPar_2", playerController.CarBlueChildPar_1.transform);
        // This relies on BuildPrefabs having registered the prefab first, which GameHost.Start
        // ensures.
        playerController.BarrierPrefabTrans = ((GameObject)Resources.Load("Model/BarrierPrefabs/Barrier")).transform;
        playerController.StartLineLenth = 10;
        playerController.BufferLenth = 20;
        playerController.StartLineGO = Make("StartLine", null, false);
        playerController.StartLineGO.AddComponent<MeshRenderer>();
        playerController.StartQ = Make("StartQ", null, false);
        playerController.StartQ.AddComponent<MeshRenderer>();
        // FinalStage starts inactive and carries the Final tag, as its two lane gates do.
        var final = playerController.FinalStage = Make("FinalStage", null, false);
        final.tag = "Final";
        // A finish gate in each lane.
        Trigger("FinalLeft", final.transform, new Vector3(-Lane, 0.2f, 0), 0.45f).tag = "Final";
        Trigger("FinalRight", final.transform, new Vector3(Lane, 0.2f, 0), 0.45f).tag = "Final";

        // The camera is a child of Player, 3 up and 7 behind, tilted 15° down. The MainCamera tag
        // is what Camera.main, used by GameHost.Screen, looks for.
        var camera = Make("Main Camera", player.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(0, 3, -7);
        camera.transform.localEulerAngles = new Vector3(15, 0, 0);
        Make("CameraManager").AddComponent<CameraManager>().PlayerCameraTrans = camera.transform;

        // BarrierParent is an empty holder that GameHost.Screen reads barrier by barrier.
        Make("BarrierParent");
        Make("BarrierPool").AddComponent<SpawnPool>().poolName = "Barrier";

        BuildGMTools(roads);

        var ui = Make("UIPanelManager");
        ui.AddComponent<UIPanelManager>();
        // Panels are made direct children of UIPanelManager, which is where its Awake looks for
        // them.
        BuildPanels(ui.transform);
        // The Guid overlays start inactive, each with its Text at child 0, so they can be clicked
        // by label. A click calls the matching CloseGuid method.
        playerController.Guid1 = Guid("Guid1", ui.transform, playerController.CloseGuid1);
        playerController.Guid2 = Guid("Guid2", ui.transform, playerController.CloseGuid2);
        playerController.Guid3 = Guid("Guid3", ui.transform, playerController.CloseGuid3);
    }

    static void Road(Transform parent, string name, Func<float, Vector3> shape)
    {
        var road = Make(name, parent);
        var spline = road.AddComponent<CurvySpline>();
        // This adds 126 control points, from z = 0 to z = 1250 in steps of 10.
        for (int i = 0; i <= 125; i++) spline.ControlPoints.Add(shape(i * 10f));
        // GameHost reads the road texture from this Generator/Create Mesh/Mesh path.
        Make("Mesh", Make("Create Mesh", Make("Generator", road.transform).transform).transform).AddComponent<MeshRenderer>();
    }

    static ParticleSystem Particles(string name, Transform parent) => Make(name, parent).AddComponent<ParticleSystem>();

    static GameObject Guid(string name, Transform parent, UnityAction close)
    {
        var guid = Make(name, parent, false);
        MakeText(name + "Text", guid.transform);
        guid.AddComponent<Button>().onClick.AddListener(close);
        return guid;
    }

    static void BuildGMTools(RoadController roads)
    {
        var go = Make("GMTools");
        var gm = go.AddComponent<GMTools>();
        gm.RoadController = roads;
        gm.StartGMButton = MakeButton("GMStartBtn", go.transform);
        var panel = gm.GM_View_ControlGO = Make("GMPanel", go.transform, false);
        var p = panel.transform;
        gm.SetAllButton = MakeButton("SetAllBtn", p);
        gm.AddLevel = MakeButton("AddLevelBtn", p);
        gm.MLevel = MakeButton("MLevelBtn", p);
        gm.Reset = MakeButton("ResetBtn", p);
        gm.LoginDay = MakeButton("LoginDayBtn", p);
        gm.RedBall = MakeButton("RedBallBtn", p);
        gm.BlueBall = MakeButton("BlueBallBtn", p);
        gm.ComboBtn = MakeButton("ComboBtn", p);
        gm.Add100Btn = MakeButton("Add10Btn", p);
        gm.M10Btn = MakeButton("M10Btn", p);
        // This field is what "type LevelInput …" fills.
        gm.LevelInputField = Make("LevelInput", p).AddComponent<InputField>();
        gm.LayoutParent = Make("RoadLayout", p).transform;
        // The road button template is inactive, with its label at child 0. Its click goes to a
        // GM_SelectRoad on the same object.
        var template = MakeButton("RoadBtn", gm.LayoutParent);
        template.gameObject.SetActive(false);
        MakeText("RoadBtnText", template.transform);
        template.onClick.AddListener(template.gameObject.AddComponent<GM_SelectRoad>().OnBtnClick);
        // StartRecord sits at the scene root with a radius of 1.5, starts inactive, and is tagged
        // StartRecord.
        gm.StartTrigger = Trigger("StartRecord", null, Vector3.zero, 1.5f);
        gm.StartTrigger.tag = "StartRecord";
        gm.StartTrigger.SetActive(false);
    }

    static void BuildPanels(Transform ui)
    {
        var home = Panel<UI_HomeView>("HomeView", ui, UiId.ID_HomeView);
        home.StartGameBtn = MakeButton("StartGameBtn", home.transform);
        // Only BestScore starts with text ("BEST"). The other Texts start empty, and
        // GameHost.Screen skips empty texts.
        home.BestScore = MakeText("BestScore", home.transform, "BEST");
        home.PlayerBestAchiece = MakeText("BestScoreText", home.transform);
        home.StartText = MakeText("StartText", home.transform);
        home.SettingBtn = MakeButton("SettingBtn", home.transform);
        home.ShareBtn = MakeButton("ShareBtn", home.transform);
        home.ShopBtn = MakeButton("ShopBtn", home.transform);
        home.NeedCheckRedGo = Make("ShopRedDot", home.ShopBtn.transform);
        home.NeedCheckRedGo.AddComponent<Image>();
        home.AchievementBtn = MakeButton("AchievementBtn", home.transform);

        var main = Panel<UI_MainView>("MainView", ui, UiId.UI_MainView);
        main.StopBtn = MakeButton("StopBtn", main.transform);
        main.ScoreText = MakeText("ScoreText", main.transform);
        main.CounText = MakeText("CounText", main.transform);
        // CounText starts inactive, and ComboText's zero scale keeps it out of GameHost.Screen
        // until it is scaled.
        main.CounText.gameObject.SetActive(false);
        main.PiaoZiText = MakeText("PiaoZiText", main.transform);
        main.ComboText = MakeText("ComboText", main.transform);
        main.ComboText.transform.localScale = Vector3.zero;
        main.LevelBG_Go = Make("LevelBG", main.transform);
        main.LevelText = MakeText("LevelText", main.LevelBG_Go.transform);

        var progress = Panel<UI_ProgressDialog>("ProgressDialog", ui, UiId.ID_ProgressDialog);
        progress.PlayerCurLevel = MakeText("CurLevelText", progress.transform);
        progress.PlayerNextLevel = MakeText("NextLevelText", progress.transform);
        progress.CurLevelImg = MakeImage("CurLevelImg", progress.transform);
        progress.NextLevelImg = MakeImage("NextLevelImg", progress.transform);
        progress.ProgramImg = MakeImage("ProgramImg", progress.transform);
        progress.ProgramImage = MakeImage("ProgramImage", progress.ProgramImg.transform);
        progress.BGTrans = Make("Background", progress.transform).transform;
        progress.BGTrans.gameObject.AddComponent<MeshRenderer>();

        var prompt = Panel<UI_PromptDialog>("PromptDialog", ui, UiId.ID_PromptDialog);
        prompt.NoticeText = MakeText("NoticeText", prompt.transform);

        var lost = Panel<UI_LostView>("LostView", ui, UiId.ID_LostView);
        lost.GameOverText = MakeText("GameOverText", lost.transform);
        lost.LevelText = MakeText("LostLevelText", lost.transform);
        lost.FinishedText = MakeText("LostFinishedText", lost.transform);
        lost.HomeBtn = MakeButton("LostHomeBtn", lost.transform);
        lost.RedGO = Make("LostRedDot", lost.HomeBtn.transform);
        lost.RedGO.AddComponent<Image>();
        lost.RestartBtn = MakeButton("RestartBtn", lost.transform);

        var revive = Panel<UI_ReviveView>("ReviveView", ui, UiId.ID_ReviveView);
        // Making the text right on the button puts it at child 0, so the button can be clicked by
        // what it reads.
        revive.NoThinkText = MakeText("NoThinkText", MakeButton("NoReliveBtn", revive.transform).transform);
        var group = Make("ReliveGroup", revive.transform).transform;
        revive.FinishedText = MakeText("ReviveFinishedText", group);
        revive.TimeCountImg = MakeImage("TimeCountImg", group);
        revive.ReliveText = MakeText("ReliveText", MakeButton("ReliveBtn", group).transform);

        var win = Panel<UI_WinView>("WinView", ui, UiId.ID_WinView);
        win.NextLevelBtn = MakeButton("NextLevelBtn", win.transform);
        win.HomeBtn = MakeButton("WinHomeBtn", win.transform);

        var pause = Panel<UI_PauseView>("PauseView", ui, UiId.ID_PauseView);
        pause.ProgramText = MakeText("ProgramText", pause.transform);
        pause.PlayButton = MakeButton("PlayBtn", pause.transform);
        pause.HomeButton = MakeButton("PauseHomeBtn", pause.transform);

        var reward = Panel<UI_SkinRewardDialog>("SkinRewardDialog", ui, UiId.ID_SkinRewardDialog);
        reward.RewardText = MakeText("RewardText", reward.transform);
        reward.CloseBtn = MakeButton("RewardCloseBtn", reward.transform);

        var shop = Panel<UI_ShopView>("ShopView", ui, UiId.ID_ShopView);
        // UI_ShopView places car ID n at x = (n-1)·2, so ID 3 sits at 4. Road IDs follow the cars:
        // with a CarCount of 8, road ID 10 sits at (10-8-1)·3 = 3.
        shop.CarStageParentTrans = Make("CarStage", shop.transform).transform;
        shop.RoadParentTrans = Make("RoadStage", shop.transform).transform;
        shop.CarOffsetX = 2;
        shop.RoadOffsetX = 3;
        // ShowItems resets every model to the minimum scale of 0.8.
        shop.CarMaxScale = shop.RoadMaxScale = 1.2f;
        shop.CarMinScale = shop.RoadMinScale = 0.8f;
        var scroll = Make("ShopScroll", shop.transform);
        shop.ScrollRect = scroll.AddComponent<ScrollRect>();
        var drag = shop.uiCarShopDrag = scroll.AddComponent<UI_CarShopDrag>();
        drag._UiShopView = shop;
        // The order matters: CarPages becomes child 0 and RoadPages child 1 of ShopScroll, the
        // indexes ShowItems switches for the car and road tabs. Each holds eight inactive pages,
        // Page1 to Page8.
        foreach (var pages in new[] { "CarPage", "RoadPage" })
        {
            var parent = Make(pages + "s", scroll.transform).transform;
            for (int i = 1; i <= 8; i++) Make(pages + i, parent, false);
        }
        drag.DescText = MakeText("DescText", shop.transform);
        shop.PlayButton = MakeButton("ShopPlayBtn", shop.transform);
        shop.LockButton = MakeButton("ShopLockBtn", shop.transform);
        shop.ProgressGO = Make("ShopProgress", shop.transform);
        shop.ProgressGOBarImg = MakeImage("ShopProgressBar", shop.ProgressGO.transform);
        shop.CarBtn = MakeButton("CarTabBtn", shop.transform);
        shop.RoadBtn = MakeButton("RoadTabBtn", shop.transform);
        shop.BackBtn = MakeButton("ShopBackBtn", shop.transform);

        var setting = Panel<UI_SettingDialog>("SettingDialog", ui, UiId.ID_SettingDialog);
        // GameHost flips these toggles' isOn, which reaches the setting dialog's handlers.
        MakeToggle("MusicToggle", setting.transform).onValueChanged.AddListener(setting.OnBGClick);
        MakeToggle("EffectToggle", setting.transform).onValueChanged.AddListener(setting.OnEffectClick);
    }

    /// <summary>
    /// Each panel starts inactive until UIPanelManager shows it. Ids should differ, because
    /// UIPanelManager keys panels by id.
    /// </summary>
    static T Panel<T>(string name, Transform parent, UiId id) where T : UIBase
    {
        var panel = Make(name, parent, false).AddComponent<T>();
        panel.id = id;
        return panel;
    }

    /// <summary>
    /// SetParent with false keeps the new object's default local position and scale. It is
    /// deactivated only after parenting.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The default "" keeps a new label out of GameHost.Screen until it gets text.
    /// </summary>
    static Text MakeText(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image MakeImage(string name, Transform parent) => Make(name, parent).AddComponent<Image>();

    static Button MakeButton(string name, Transform parent) => Make(name, parent).AddComponent<Button>();

    static Toggle MakeToggle(string name, Transform parent) => Make(name, parent).AddComponent<Toggle>();
}
