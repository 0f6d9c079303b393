/*
 * Builds the level 0 objects and prefabs in code. Start resets Engine, then BuildPrefabs creates
 * the hurdle, rocket and window prefabs, and BuildLevel is passed to Engine.LoadFirstLevel.
 * BuildLevel reads the prefab fields that BuildPrefabs fills, so the prefabs must come first.
 * Helpers such as Make, Text, Button and Box set only names, parents, local positions, colliders
 * and component fields. Every sound field gets a single silent clip. windowPrefabs is shared state
 * whose index order both BuildPrefabs and BuildManagers depend on.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the engine's part for level 0: builds the scene objects and the prefabs that the game's
/// code finds by name or tag. Art is blank and every sound array holds one silent clip.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The finish line sits at 110 m, which is 110 × 1.278 = 140.58 units from the start line at x
    /// 0; Commands.Screen divides by this value to report metres.
    /// </summary>
    public const float UnitsPerMeter = 1.278f;

    static GameObject hurdlePrefab;
    static GameObject rocketPrefab;
    /// <summary>
    /// The index order is fixed: 0 result, 1 super skill, 2 scores, 3 game menu, 4 settings, 5
    /// controls adjust, 6 game info, 7 rate, 8 country selection. Reordering the array makes the
    /// indexed GetComponent calls return null for any type that no longer matches.
    /// </summary>
    static GameObject[] windowPrefabs;

    /// <summary>
    /// Starts the game from scratch: prefabs, then level 0, woken as the engine does.
    /// </summary>
    public static void Start()
    {
        // Reset comes first, and the prefabs are built before the level because BuildRunner reads
        // rocketPrefab and BuildManagers reads hurdlePrefab and windowPrefabs.
        Engine.Reset();
        BuildPrefabs();
        Engine.LoadFirstLevel(BuildLevel);
    }

    /// <summary>
    /// The position is set as localPosition after parenting, so coordinates are relative to the
    /// parent; with a null parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Each call builds a new one-element array, so no two sound fields share an array.
    /// </summary>
    static AudioClip[] Silence()
    {
        return new AudioClip[] { new AudioClip() { name = "silence" } };
    }

    static tk2dTextMesh Text(string name, GameObject parent, float x, float y, string text = "")
    {
        tk2dTextMesh mesh = Make(name, parent, x, y).AddComponent<tk2dTextMesh>();
        mesh.text = text;
        return mesh;
    }

    /// <summary>
    /// The depth is always 0.1; only the width and height vary.
    /// </summary>
    static BoxCollider Box(GameObject go, float width, float height)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 0.1f);
        return box;
    }

    /// <summary>
    /// Every button gets a tk2dUIItem and a 1 × 1 BoxCollider; callers that need a larger hit area
    /// resize the collider afterwards, as BackgroundButton does.
    /// </summary>
    static GameObject Button(string name, GameObject parent, float x, float y, float z = 0)
    {
        GameObject go = Make(name, parent, x, y, z);
        go.AddComponent<tk2dUIItem>();
        Box(go, 1, 1);
        return go;
    }

    static void BuildPrefabs()
    {
        hurdlePrefab = Engine.Prefab("Hurdle");
        hurdlePrefab.tag = "Enemy";
        Rigidbody2D hurdleBody = hurdlePrefab.AddComponent<Rigidbody2D>();
        hurdleBody.mass = 5;
        BoxCollider2D hurdleBox = hurdlePrefab.AddComponent<BoxCollider2D>();
        // A centre y of 0.68 with a height of 1.36 makes the box span y 0 to 1.36, resting on the
        // hurdle's origin.
        hurdleBox.center = new Vector2(0, 0.68f);
        hurdleBox.size = new Vector2(0.1f, 1.36f);
        HurdleSoundController hurdleSound = hurdlePrefab.AddComponent<HurdleSoundController>();
        hurdleSound.hurdleRigidBody = hurdleBody;
        hurdleSound.hurdleCrashSounds = Silence();

        rocketPrefab = Engine.Prefab("Rocket");
        rocketPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;

        windowPrefabs = new GameObject[] {
            Window<ResultWindowController>(), Window<SuperSkillWindowController>(), ScoresWindow(),
            Window<GameMenuWindowController>(), SettingsWindow(), Window<ControlsAdjustWindowController>(),
            Window<GameInfoWindowController>(), Window<RateWindowController>(), CountrySelectionWindow()
        };

        // Child fields are wired here through indices 3, 6 and 0, which depend on the
        // windowPrefabs order above.
        GameMenuWindowController menu = windowPrefabs[3].GetComponent<GameMenuWindowController>();
        menu.logoutButton = Make("LogoutButton", windowPrefabs[3]);
        GameInfoWindowController info = windowPrefabs[6].GetComponent<GameInfoWindowController>();
        info.heading = Text("Heading", windowPrefabs[6], 0, 2);
        ResultWindowController result = windowPrefabs[0].GetComponent<ResultWindowController>();
        result.resultText = Text("ResultText", windowPrefabs[0], 0, 1.5f);
        result.todaysBestText = Text("TodaysBestText", windowPrefabs[0], 0, 0.5f);
        result.alltimeBestText = Text("AlltimeBestText", windowPrefabs[0], 0, -0.5f);
    }

    static GameObject Window<T>() where T : WindowController
    {
        // The prefab name is the type name with "Controller" removed, so ResultWindowController
        // gives "ResultWindow".
        GameObject go = Engine.Prefab(typeof(T).Name.Replace("Controller", ""));
        T window = go.AddComponent<T>();
        // Every window gets a 0.3 move time and the same activated target at z -1.
        window.moveAnimationTime = 0.3f;
        window.activatedTargetPosition = new Vector3(0, 0, -1);
        return go;
    }

    static GameObject ScoresWindow()
    {
        GameObject go = Window<ScoresWindowController>();
        ScoresWindowController scores = go.GetComponent<ScoresWindowController>();
        scores.highScoreList = Make("HighScoreList", go).AddComponent<MenuHighScoreList>();
        scores.highScoreList.text = Text("ListText", scores.highScoreList.gameObject, 0, 1);
        scores.inviteFriendsButton = Make("InviteFriendsButton", go, 2, -3);
        scores.loginFacebookButton = Make("LoginFacebookButton", go, 2, -3);
        scores.nextHighScoreListButton = Make("NextHighScoreListButton", go, 0, -3);
        scores.continueButton = Make("ContinueButton", go, -2, -3);
        scores.headerText = Text("HeaderText", go, 0, 3);
        scores.loginFacebookInfoText = Text("LoginFacebookInfoText", go, 0, 0, "Log in with Facebook to see your friends' scores");
        scores.loadingTopText = Text("LoadingTopText", go, 0, 0, "Loading...").gameObject;
        return go;
    }

    static GameObject SettingsWindow()
    {
        GameObject go = Window<SettingsWindowController>();
        SettingsWindowController settings = go.GetComponent<SettingsWindowController>();
        settings.logoutButton = Make("LogoutButton", go, 0, -2);
        settings.soundButtonText = Text("SoundButtonText", go, 0, 1, "Sounds");
        return go;
    }

    static GameObject CountrySelectionWindow()
    {
        GameObject go = Window<CountrySelectionWindowController>();
        CountrySelectionWindowController window = go.GetComponent<CountrySelectionWindowController>();
        // The scroll area sits at local z 1 and has a 16 × 8 collider.
        GameObject scrollArea = Make("ScrollArea", go, 0, 0, 1);
        window.scrollAreaCollider = Box(scrollArea, 16, 8);
        window.countrySelectionList = Make("CountrySelectionList", go).AddComponent<MenuCountrySelectionList>();

        // Each list entry is cloned from this prefab, which is on the CountrySelector layer with a
        // 0.8 × 0.3 collider; the list's entryPrefab is its CountrySelectionEntry component.
        GameObject entry = Engine.Prefab("CountryEntry");
        entry.layer = LayerMask.NameToLayer("CountrySelector");
        Box(entry, 0.8f, 0.3f);
        CountrySelectionEntry countryEntry = entry.AddComponent<CountrySelectionEntry>();
        countryEntry.countryCodeText = Text("Code", entry, 0, 0);
        countryEntry.countryFlagRenderer = Make("Flag", entry, -0.3f, 0).AddComponent<SpriteRenderer>();
        window.countrySelectionList.entryPrefab = countryEntry;
        return go;
    }

    static void BuildLevel()
    {
        // Centred at x 900, 2000 wide and 1 high, the ground spans x -100 to 1900 with its top at
        // y 0, so it covers both the start line at 0 and the finish line at 140.58.
        GameObject ground = Make("Ground", null, 900, -0.5f);
        ground.tag = "ground";
        ground.AddComponent<BoxCollider2D>().size = new Vector2(2000, 1);

        GameObject startLine = Make("StartLine", null, 0, 0.2f);
        Make("HelpVisualization", startLine);
        GameObject finishLine = Make("FinishLine", null, 110 * UnitsPerMeter, 0.2f);
        Make("HelpVisualization", finishLine);

        PlayerControl player = BuildRunner();

        // The camera starts at (3, 2, -10), which equals the FollowPlayer offset added to the
        // runner's starting position at the origin.
        GameObject cameraObject = Make("Main Camera", null, 3, 2, -10);
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>().orthographicSize = 5;
        cameraObject.AddComponent<FollowPlayer>().offset = new Vector3(3, 2, -10);
        // Local z 10 under a camera at z -10 places the anchor, and every HUD element parented to
        // it, at world z 0.
        GameObject anchor = Make("Anchor (MiddleCenter)", cameraObject, 0, 0, 10);

        Text("SuperSkillText", anchor, -6, 4.4f);
        Button("SuperSkillInfoButton", anchor, -6, 3.6f);
        GameObject background = Button("BackgroundButton", anchor, 0, 0, 1);
        // The collider is enlarged from the default 1 × 1 to 18 × 10, and the object sits at local
        // z 1.
        background.GetComponent<BoxCollider>().size = new Vector3(18, 10, 0.1f);
        Button("GameMenuButton", anchor, 8, 4.3f);
        Button("RestartButton", anchor, 8, 4.3f);
        Button("HelpButton", anchor, 7, 3.2f).AddComponent<SimpleObjectMover>();
        GameObject help = Make("HelpGameObject", anchor);
        help.AddComponent<HelpController>().helpText = Text("HelpText", help, 0, 1.5f);
        Text("WatermarkText", anchor, -6, -4.6f, "Hurdles");
        Make("Flag", Button("CountryButton", anchor, 6, 4.3f)).AddComponent<SpriteRenderer>();
        Text("Score", anchor, 0, 4).gameObject.AddComponent<Score>();
        // Each touch button is a Button with child objects named Sprite, SwipeButton and
        // AdjustableControl.
        TouchButton("ThrowButton", anchor, 6.5f, -3.5f);
        TouchButton("RunLeftFootButton", anchor, -7, -3.5f);
        TouchButton("RunRightFootButton", anchor, -4.5f, -3.5f);

        GameObject guiText = Make("GUIScore", anchor, 0, -2);
        guiText.AddComponent<GUIText>();
        GameObject shadow = Make("GUIScoreShadow", anchor, 0, -2);
        shadow.AddComponent<GUIText>();
        // The shadow holds a reference to the GUIScore object, and both sit at the same local
        // position.
        shadow.AddComponent<ScoreShadow>().guiCopy = guiText;
        GameObject dust = Make("Dust", player.gameObject);
        dust.AddComponent<ParticleSystem>();
        dust.AddComponent<SetParticleSortingLayer>().sortingLayerName = "Foreground";

        // The coach message text is created under the anchor and passed in, so it is placed with
        // the rest of the HUD.
        BuildManagers(player, Text("CoachMessage", anchor, 0, 2.5f));
    }

    static void TouchButton(string name, GameObject parent, float x, float y)
    {
        GameObject go = Button(name, parent, x, y);
        Make("Sprite", go).AddComponent<tk2dSprite>();
        Make("SwipeButton", go);
        Make("AdjustableControl", go);
    }

    /// <summary>
    /// The runner is a root object at the origin named JavelinMan and tagged Player;
    /// Commands.Screen finds it by that name.
    /// </summary>
    static PlayerControl BuildRunner()
    {
        GameObject runner = Make("JavelinMan", null, 0, 0);
        runner.tag = "Player";
        Rigidbody2D body = runner.AddComponent<Rigidbody2D>();
        body.mass = 2;
        body.drag = 0.3f;
        body.gravityScale = 2.5f;
        // Centre (-0.2, 1) and size (0.5, 2) give a box from x -0.45 to 0.05 and from y 0 to 2, so
        // its bottom sits at the runner's origin.
        BoxCollider2D box = runner.AddComponent<BoxCollider2D>();
        box.center = new Vector2(-0.2f, 1);
        box.size = new Vector2(0.5f, 2);
        runner.AddComponent<Animator>();
        Make("groundCheck", runner);
        Make("ProtrudingCollider", runner);

        PlayerControl player = runner.AddComponent<PlayerControl>();
        player.runAnimator = Make("RunAnimation", runner).AddComponent<Animator>();
        player.jumpAnimator = Make("JumpAnimation", runner).AddComponent<Animator>();
        Make("ColliderMoveTransform", player.jumpAnimator.gameObject);
        // The jump animator's object and all five visualizations start inactive; the run
        // animator's object stays active.
        player.jumpAnimator.gameObject.SetActive(false);
        player.aimVisualization = Make("AimVisualization", runner);
        player.throwVisualization = Make("ThrowVisualization", runner);
        player.kickVisualization = Make("KickVisualization", runner);
        player.getReadyVisualization = Make("GetReadyVisualization", runner);
        player.startRunVisualization = Make("StartRunVisualization", runner);
        foreach (GameObject visualization in new GameObject[] { player.aimVisualization, player.throwVisualization,
                player.kickVisualization, player.getReadyVisualization, player.startRunVisualization }) {
            visualization.SetActive(false);
        }
        player.loudStepSounds = Silence();
        player.silentStepSounds = Silence();
        player.slidingSounds = Silence();
        player.hurdleCrashSounds = Silence();
        player.hurdleSwipeSounds = Silence();
        player.jumpGrunts = Silence();
        player.kickGrunts = Silence();
        player.throwGrunts = Silence();
        player.fallGrunts = Silence();
        player.readySounds = Silence();
        player.setSounds = Silence();
        player.startShotSounds = Silence();

        // The gun's rocket field points at the rocket prefab's Rigidbody2D, whose gravity scale
        // BuildPrefabs set to 0.
        GameObject gun = Make("Gun", runner, 0.3f, 1.2f);
        gun.AddComponent<AudioSource>().clip = Silence()[0];
        gun.AddComponent<Gun>().rocket = rocketPrefab.GetComponent<Rigidbody2D>();

        // The ragdoll is a root object, not a child of the runner. Its parts sit at local y 0, 0.8
        // and 0.3, which is world y 1.5, 2.3 and 1.8, and it starts inactive.
        GameObject ragdoll = Make("Ragdoll", null, 0, 1.5f);
        RagdollController ragdollController = ragdoll.AddComponent<RagdollController>();
        ragdollController.body = RagdollPart("Body", ragdoll, 0);
        ragdollController.head = RagdollPart("Head", ragdoll, 0.8f);
        ragdollController.frontHand = RagdollPart("FrontHand", ragdoll, 0.3f);
        ragdoll.SetActive(false);
        player.ragdollController = ragdollController;
        return player;
    }

    static Rigidbody2D RagdollPart(string name, GameObject ragdoll, float y)
    {
        GameObject part = Make(name, ragdoll, 0, y);
        part.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        return part.AddComponent<Rigidbody2D>();
    }

    static void BuildManagers(PlayerControl player, tk2dTextMesh coachMessage)
    {
        GameObject managerObject = Make("GameManager", null);
        GameManager manager = managerObject.AddComponent<GameManager>();
        manager.player = player;
        manager.gestureReader = managerObject.AddComponent<TouchScreenGestureReader>();
        manager.hurdlePrefab = hurdlePrefab;
        // Each window prefab is handed over by its index in windowPrefabs, so the indices must
        // match the order set in BuildPrefabs.
        manager.resultWindowPrefab = windowPrefabs[0].GetComponent<ResultWindowController>();
        manager.superSkillInfoWindowPrefab = windowPrefabs[1].GetComponent<SuperSkillWindowController>();
        manager.leaderboardsWindowPrefab = windowPrefabs[2].GetComponent<ScoresWindowController>();
        manager.gameMenuWindowPrefab = windowPrefabs[3].GetComponent<GameMenuWindowController>();
        manager.settingsWindowPrefab = windowPrefabs[4].GetComponent<SettingsWindowController>();
        manager.controlsAdjustWindowPrefab = windowPrefabs[5].GetComponent<ControlsAdjustWindowController>();
        manager.gameInfoWindowPrefab = windowPrefabs[6].GetComponent<GameInfoWindowController>();
        manager.rateWindowPrefab = windowPrefabs[7].GetComponent<RateWindowController>();
        manager.countrySelectionWindowPrefab = windowPrefabs[8].GetComponent<CountrySelectionWindowController>();
        manager.askRating = true;
        // Enabled buttons are opaque white, selected ones opaque yellow and disabled ones opaque
        // mid-grey.
        manager.enabledButtonColor = new Color(1, 1, 1, 1);
        manager.selectedButtonColor = new Color(1, 1, 0, 1);
        manager.disabledButtonColor = new Color(0.5f, 0.5f, 0.5f, 1);

        GameObject coachObject = Make("Coach", null, -2, 0);
        CoachController coach = coachObject.AddComponent<CoachController>();
        coach.player = player;
        coach.ourMessage = coachMessage;
        coach.neutralVisualization = Make("Neutral", coachObject);
        coach.instructVisualization = Make("Instruct", coachObject);
        coach.happyVisualization = Make("Happy", coachObject);
        coach.happySounds = Silence();
        coach.neutralSounds = Silence();
        coach.unhappySounds = Silence();

        // Share gets a blank 64 × 64 texture as its watermark.
        Make("Share", null).AddComponent<Share>().watermark = new Texture2D(64, 64);
    }
}
