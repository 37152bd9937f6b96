/*
 * Builds every scene as GameObjects in code. Register gives the engine builders for build indices
 * 0 to 2 and sets the layer pairs that ignore each other; Samples maps each tween sample name to a
 * builder that Program.Start runs. The helpers Make, Add, Box, Body, Label and UIButton create
 * objects and attach components, with Add letting a lambda fill fields before the component is
 * returned. BuildMenu wires the main menu's panels and buttons. BuildLevel lays out ground,
 * players, rope, hazards, map and camera, then calls BuildLevelUI for the manager, pause menu and
 * HUD. Inactive children of a Prefabs object are handed to components as templates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Tiled2Unity;

/// <summary>
/// The game's scenes, built in code as a Unity scene would hold and wire them: 0 the main menu,
/// 1 and 2 the level, and the tween samples outside the build list. Placeholder sprites are blank.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These numbers serve both as GameObject.layer values and as bit positions in masks; 1
    /// &lt;&lt; GroundLayer is 512.
    /// </summary>
    public const int GroundLayer = 9, MonsterLayer = 10, PlayerLayer = 11, RopeLayer = 12, RopeBulletLayer = 13;

    public static void Register()
    {
        // Both level indices use the same builder, so Level1 and Level2 are laid out identically.
        Engine.AddScene(0, "MainMenu", BuildMenu);
        Engine.AddScene(1, "Level1", BuildLevel);
        Engine.AddScene(2, "Level2", BuildLevel);
        // The project's layer collision matrix.
        Physics2D.IgnoreLayerCollision(RopeLayer, RopeLayer);
        // Rope pieces pass through players and each other, and the rope bullet passes through
        // players and rope.
        Physics2D.IgnoreLayerCollision(RopeLayer, PlayerLayer);
        Physics2D.IgnoreLayerCollision(RopeBulletLayer, PlayerLayer);
        Physics2D.IgnoreLayerCollision(RopeBulletLayer, RopeLayer);
    }

    // Each tween sample's scene: just what its public fields need, named after the fields.
    public static readonly Dictionary<string, Action> Samples = new Dictionary<string, Action>
    {
        ["Basics"] = () => Add<Basics>(Make("Basics"), b => { b.cubeA = Make("cubeA", null, 1, 0).transform; b.cubeB = Make("cubeB", null, 0, 1).transform; }),
        ["Sequences"] = () => Add<Sequences>(Make("Sequences")).target = Make("target").transform,
        ["dt"] = () => Add<dt>(Make("dt", Make("parent", null, 5, 0).transform, 3, 1)),
    };

    /// <summary>
    /// With ui set, the object gets a RectTransform from the start. SetParent with
    /// worldPositionStays false makes x and y local to the parent; in the dt sample, a parent at
    /// (5,0) and a local (3,1) put dt at world (8,1) while the parent is unrotated and unscaled.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // The layer is copied only at creation. BuildPlayer sets PlayerLayer before making its
        // children, so GroundCheck and the others inherit it; root objects keep the default layer.
        if (parent != null) go.layer = parent.gameObject.layer;
        return go;
    }

    /// <summary>
    /// The callback runs on the new component before it is returned, so chained assignments after
    /// Add also land on that same component.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// The offset shifts the box from the object's centre; see the crouch box in BuildPlayer for a
    /// worked case.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false, float ox = 0, float oy = 0) =>
        Add<BoxCollider2D>(go, b => { b.size = new Vector2(w, h); b.isTrigger = trigger; b.offset = new Vector2(ox, oy); });

    /// <summary>
    /// Every body made here has rotation frozen; callers such as the breaking block widen this
    /// afterwards.
    /// </summary>
    static Rigidbody2D Body(GameObject go, RigidbodyType2D type = RigidbodyType2D.Dynamic, float gravity = 1) =>
        Add<Rigidbody2D>(go, b => { b.bodyType = type; b.gravityScale = gravity; b.constraints = RigidbodyConstraints2D.FreezeRotation; });

    /// <summary>
    /// An alpha of 0 creates the text fully transparent.
    /// </summary>
    static Text Label(string name, Transform parent, string text, float alpha = 1) =>
        Add<Text>(Make(name, parent, ui: true), t => { t.text = text; t.color = new Color(1, 1, 1, alpha); });

    /// <summary>
    /// The Button sits on the label's own object, whose name and text are both the given name, so
    /// Program's click command finds it either way.
    /// </summary>
    static Button UIButton(string name, Transform parent, UnityAction onClick, float alpha = 1)
    {
        var b = Add<Button>(Label(name, parent, name, alpha).gameObject);
        b.onClick.AddListener(onClick);
        return b;
    }

    // Two scrollbars (music, effects) and three toggles (music mute, effects mute, input support).
    static void OptionControls(Transform panel)
    {
        Add<Scrollbar>(Make("MusicVolume", panel, ui: true));
        Add<Scrollbar>(Make("EffectVolume", panel, ui: true));
        Add<Toggle>(Make("MusicMute", panel, ui: true));
        Add<Toggle>(Make("EffectMute", panel, ui: true));
        Add<Toggle>(Make("InputSupport", panel, ui: true));
    }

    static void BuildMenu()
    {
        var canvas = Make("Canvas", ui: true).transform;
        var prefabs = Make("Prefabs");
        // Prefabs is deactivated before LevelButton is created under it, so the template is
        // inactive in the hierarchy when Levellist receives it.
        prefabs.SetActive(false);
        var levelButton = Make("LevelButton", prefabs.transform, ui: true);
        Label("Label", levelButton.transform, "Level");
        Add<Button>(levelButton);
        Add<LevelButton>(levelButton);

        var main = Add<Main_Menu>(Make("MainMenu", canvas, ui: true));
        Add<AudioSource>(main.gameObject);
        // The mirira image starts fully transparent.
        main.mirira = Add<Image>(Make("mirira", canvas, ui: true), i => i.color = new Color(1, 1, 1, 0)).GetComponent<RectTransform>();
        main.main_screen = Make("main_screen", canvas, ui: true).GetComponent<RectTransform>();
        Add<SpriteRenderer>(main.main_screen.gameObject, s => s.color = new Color(1, 1, 1, 0));
        main.logo = Make("logo", canvas, 300, 100, ui: true).GetComponent<RectTransform>();

        main.menu = Make("menu", canvas, ui: true).GetComponent<RectTransform>();
        // The menu, option and levelselect panels each start inactive.
        main.menu.gameObject.SetActive(false);
        UIButton("Start", main.menu, main.Start_Game, 0);
        UIButton("Option", main.menu, main.Option, 0);
        UIButton("Quit", main.menu, main.Quit, 0);

        main.option = Make("option", canvas, ui: true).GetComponent<RectTransform>();
        main.option.gameObject.SetActive(false);
        OptionControls(main.option);
        UIButton("OptionCancel", main.option, main.OptionCancel);

        main.levelselect = Make("levelselect", canvas, ui: true).GetComponent<RectTransform>();
        main.levelselect.gameObject.SetActive(false);
        var list = Make("LevelList", main.levelselect, ui: true).GetComponent<RectTransform>();
        Add<Levellist>(list.gameObject).level_button = levelButton;
        var scroll = Add<Scrollbar>(Make("ListScrollbar", main.levelselect, ui: true));
        var control = Add<ScrollbarControl>(scroll.gameObject);
        // The listener discards the new value and passes only the list's RectTransform to
        // ListScroll.
        scroll.onValueChanged.AddListener(v => control.ListScroll(list));
        UIButton("LevelSelectCancel", main.levelselect, main.LevelSelectCancel);
    }

    static void BuildLevel()
    {
        // One blank sprite is shared by every renderer in the level.
        var blank = new Sprite { name = "blank" };

        // Sounds: jump, spring, damage, button.
        var sounds = Add<Sound_Effects>(Make("SoundEffects")).gameObject;
        // The SoundEffects object, with these four child sources, is handed to the players, the
        // spring and the pressure button.
        foreach (var n in new[] { "JumpSound", "SpringSound", "DamageSound", "ButtonSound" }) Add<AudioSource>(Make(n, sounds.transform));

        // Ground pieces are tagged Ground on the ground layer.
        GameObject Ground(string name, float x0, float x1, float y0, float y1, string tag = "Ground")
        {
            // The centre and size come from the bounds. FloorLeft, with x from -20 to -8.3 and y
            // from -1 to 0, is centred at (-14.15, -0.5) with a box of 11.7 by 1.
            var g = Make(name, null, (x0 + x1) / 2, (y0 + y1) / 2);
            g.tag = tag;
            g.layer = GroundLayer;
            Box(g, x1 - x0, y1 - y0);
            Add<SpriteRenderer>(g, s => s.sprite = blank);
            return g;
        }
        // The floor top is y 0 throughout, except between x 18 and 20, where HoleBottom lies three
        // units lower. Walls close both ends at x -21..-20 and 30..31.
        Ground("FloorLeft", -20, -8.3f, -1, 0);
        Ground("WallLeft", -21, -20, -1, 3);
        var block = Ground("BreakingBlock", -8, -5.6f, -1, 0);
        Add<Broken_Block>(block);
        // The block is a dynamic body with every axis frozen, so it starts fixed in place.
        Body(block).constraints = RigidbodyConstraints2D.FreezeAll;
        // Add<Ground> names the Ground component type, not the local Ground builder.
        Add<Ground>(Ground("GroundStrip", -5.6f, -4.6f, -1, 0));
        Ground("FloorMid", -4.6f, 18, -1, 0);
        Ground("HoleBottom", 18, 20, -4, -3);
        Ground("FloorRight", 20, 30, -1, 0);
        Ground("WallRight", 30, 31, -1, 3);
        // The static HookPoint spans x -1..3 at height 4 and lies on the ground layer, inside the
        // grappling mask set below.
        Body(Ground("HookPoint", -1, 3, 3.8f, 4.2f), RigidbodyType2D.Static);

        var players = new Player[2];
        // Player 1 starts at x 0 and player 2 at x 2.
        for (int i = 0; i < 2; i++) players[i] = BuildPlayer(i, i * 2, sounds, blank);
        Player p1 = players[0], p2 = players[1];

        // Rope between the players, with its node prefab and the exit anchor.
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        var node = Make("RopeNode", prefabs.transform);
        node.tag = "Rope";
        node.layer = RopeLayer;
        Body(node).mass = 0.05f;
        Box(node, 0.1f, 0.1f);
        // RopeExit sits at the same point as Exit and starts inactive.
        var ropeExit = Make("RopeExit", null, 29, 1);
        Body(ropeExit, RigidbodyType2D.Static);
        ropeExit.SetActive(false);
        // The rope holds both players and the node template; it sits at y 0.8, the players'
        // starting height.
        var rope = Add<rope>(Make("Rope", null, 0, 0.8f), r => { r.node = node; r.player1 = p1; r.player2 = p2; r.rope_exit = ropeExit; });
        rope.line_renderer = Add<LineRenderer>(rope.gameObject);

        // Rope shot on player 1, grappling hook on player 2 (both answer Z).
        var ropeBullet = Make("RopeBullet", prefabs.transform);
        ropeBullet.layer = RopeBulletLayer;
        Body(ropeBullet, gravity: 0);
        Box(ropeBullet, 0.2f, 0.2f, true);
        Add<AimChecker>(ropeBullet);
        var ropeSegment = Make("RopeSegment", prefabs.transform);
        ropeSegment.tag = "Rope";
        ropeSegment.layer = RopeLayer;
        Body(ropeSegment);
        Box(ropeSegment, 0.1f, 0.1f);
        Add<RopeController>(p1.gameObject, r => { r.bulletSample = ropeBullet; r.ropeSample = ropeSegment; r.ropeLength = 4; });
        Add<SpringJoint2D>(p2.gameObject, j => j.enabled = false);
        Add<grapping>(p2.gameObject, g =>
        {
            g.line = Add<LineRenderer>(Make("GrappleLine", p2.transform));
            g.crosshair = Make("Crosshair", p2.transform);
            Add<SpriteRenderer>(g.crosshair, s => s.sprite = blank);
            // The hook only considers the ground layer: 1 << 9 is 512.
            g.mask = 1 << GroundLayer;
        });

        // Hazards and devices.
        var spikes = Ground("Spikes", 10, 11, 0, 0.3f, "Spikes");
        Add<Spikes>(spikes);
        var spring = Ground("Spring", 3, 4, 0, 0.4f, "Spring");
        Add<Spring>(spring).sound_effects = sounds;
        // The 2 by 2 trigger covers x 18..20 and y -3..-1, filling the gap above HoleBottom.
        var hole = Make("Hole", null, 19, -2);
        Box(hole, 2, 2, true);
        Add<Hole>(hole);
        var ledge = Make("Ledge", null, 7, 1.25f);
        Box(ledge, 1, 2.5f, true);
        Add<Grab>(ledge);

        // The 0.8 by 0.2 trigger at (-3.5, 0.1) rests on FloorMid's top. ButtonDown starts
        // transparent and ButtonUp visible.
        var button = Make("PressureButton", null, -3.5f, 0.1f);
        Box(button, 0.8f, 0.2f, true);
        Add<SpriteRenderer>(Make("ButtonUp", button.transform), s => s.sprite = blank);
        Add<SpriteRenderer>(Make("ButtonDown", button.transform), s => { s.sprite = blank; s.color = new Color(1, 1, 1, 0); });
        // BlockA at y 5..6 is active and BlockB at y 6..7 is inactive; both are in column x
        // -4..-3.
        var blockB = Ground("BlockB", -4, -3, 6, 7);
        blockB.SetActive(false);
        Add<block_control>(button, b => { b.block_controllable = Ground("BlockA", -4, -3, 5, 6); b.block_controllable2 = blockB; b.sound_effects = sounds; });

        var turretBullet = Make("TurretBullet", prefabs.transform);
        Body(turretBullet, gravity: 0);
        Box(turretBullet, 0.2f, 0.2f, true);
        Add<Turret_bullet>(turretBullet);
        var turret = Make("Turret", null, 16, 1.2f);
        Add<SpriteRenderer>(turret, s => s.sprite = blank);
        Add<TurretAI>(turret).bullet = turretBullet;
        // The cone is offset -2.25 with width 4.5, covering x 11.5..16, left of the turret at x
        // 16, which matches isright false.
        var cone = Make("TurretCone", turret.transform, -2.25f, 0);
        Box(cone, 4.5f, 2, true);
        Add<Turret_AttackCone>(cone).isright = false;

        // The monster starts on FloorLeft, with its 1 by 1 box's bottom at y 0.
        BuildMonster(-15);

        // The exit trigger covers x 28.5..29.5 and y 0..2, just inside WallRight.
        var exit = Make("Exit", null, 29, 1);
        Box(exit, 1, 2, true);
        Add<Exit>(exit);

        // Tiled2Unity map pieces: a tile layer drawn through a property block and an animated tile.
        var map = Add<ObjectLayer>(Make("TileLayer", null, 0, -0.5f)).gameObject;
        Add<MeshRenderer>(map);
        Add<GPUInstancing>(map).Opacity = 0.8f;
        var tile = Make("AnimatedTile", map.transform, 5, 0);
        Add<MeshRenderer>(tile);
        Add<TileAnimator>(tile, t => { t.StartTime = 0.1f; t.Duration = 0.1f; t.TotalAnimationTime = 0.4f; });

        // Camera, its target and the scrolling background.
        var cam = Make("Main Camera", null, 0, 2);
        Add<Camera>(cam);
        // The follow limits are x -12..22 and y 2..10, with z -10 in both bounds.
        Add<CameraFollow>(cam, c => { c.smoothtimeX = 0.2f; c.smoothtimeY = 0.2f; c.bounds = true; c.minCameraPos = new Vector3(-12, 2, -10); c.maxCameraPos = new Vector3(22, 10, -10); });
        Add<Camera_target>(Make("CameraTarget"), t => { t.player1 = p1; t.player2 = p2; });
        var background = Make("Background", null, 0, 2);
        Add<MeshRenderer>(background);
        Add<backgroundFollow>(background, b => { b.camera = cam; b.player = p1.gameObject; });

        BuildLevelUI(p1, p2, blank);
    }

    static Player BuildPlayer(int which, float x, GameObject sounds, Sprite blank)
    {
        var go = Make("Player" + (which + 1), null, x, 0.8f);
        go.tag = "Player";
        go.layer = PlayerLayer;
        Body(go, gravity: 3);
        // The capsule is the shape the ground rays start from; box 0 stands and box 1 crouches.
        Add<CapsuleCollider2D>(go, c => { c.size = new Vector2(0.8f, 1.6f); c.enabled = false; });
        Box(go, 0.8f, 1.6f);
        // The crouch box spans y -0.8..0.2 from the centre: its bottom (-0.3 - 0.5) matches the
        // standing box's bottom (-1.6 / 2), so crouching keeps the feet in place.
        Box(go, 0.8f, 1f, oy: -0.3f).enabled = false;
        Add<DistanceJoint2D>(go, j => j.enabled = false);
        Add<Animator>(go);
        Add<Animation>(go).clipLengths["red_flash"] = 0.5f;
        Add<SpriteRenderer>(go, s => s.sprite = blank);
        // The detector's player field is filled at the return, once the Player component exists.
        var fall = Add<Detect_fallen_hole>(Make("FallDetector", go.transform), d => Add<SpriteRenderer>(d.gameObject, s => s.sprite = blank));
        // The check spans y -0.95..-0.75, straddling the feet at -0.8.
        Box(Make("GroundCheck", go.transform, 0, -0.85f), 0.6f, 0.2f, true).gameObject.AddComponent<GroundCheck>();
        var sign = Make("InputSign", go.transform, 0, 1.5f);
        foreach (var n in new[] { "Up", "Left", "Down", "Right" })
            Add<SpriteRenderer>(Make(n, sign.transform), s => { s.sprite = blank; s.color = new Color(1, 1, 1, 0.5f); });
        // Player is added last, after every child it is given already exists. The assignment both
        // links the fall detector and returns the component.
        return fall.player = Add<Player>(go, p => { p.Which_Player = which; p.player_input_sign = sign; p.sound_effects = sounds; p.mask = 1 << GroundLayer; });
    }

    static void BuildMonster(float x)
    {
        var go = Make("Monster", null, x, 0.5f);
        go.tag = "Monster";
        go.layer = MonsterLayer;
        Body(go);
        Box(go, 1, 1);
        Add<Animator>(go);
        Add<Animation>(go).clipLengths["red_flash"] = 0.5f;
        var monster = Add<Monster>(go, m => m.aggro = true);
        // MoveCheck sits just past the right edge (0.5) and below the feet (-0.5).
        monster.monster_move_check = Make("MoveCheck", go.transform, 0.6f, -0.55f);
        Box(monster.monster_move_check, 0.2f, 0.2f, true);
        Add<Monster_MoveCheck>(monster.monster_move_check);
        Box(Make("BlockDetect", go.transform, 0.6f, 0), 0.2f, 0.6f, true).gameObject.AddComponent<Monster_BlockDetect>();
        // PlayerDetect covers x -4..0 relative to the monster, the left side, hence isright false.
        Box(Make("PlayerDetect", go.transform, -2, 0), 4, 3, true).gameObject.AddComponent<Monster_PlayerDetect>().isright = false;
        Box(Make("AttackCone", go.transform, 1.5f, 0), 2, 1.5f, true).gameObject.AddComponent<Monster_AttackCone>();
        Box(Make("GroundCheck", go.transform, 0, -0.55f), 0.8f, 0.2f, true).gameObject.AddComponent<GroundCheck>();
    }

    static void BuildLevelUI(Player p1, Player p2, Sprite blank)
    {
        var canvas = Make("Canvas", ui: true).transform;
        var manager = Make("GameManager");
        Add<AudioSource>(manager, a => a.playOnAwake = true);
        // State shares the GameManager object with the PauseMenu added below.
        var state = Add<State>(manager, s => { s.player1 = p1; s.player2 = p2; });
        state.GameOverScreen = Make("GameOverScreen", canvas, ui: true);
        state.ResetTime = Label("ResetTime", state.GameOverScreen.transform, "");
        state.LevelStartScreen = Make("LevelStartScreen", canvas, ui: true);
        Label("LevelLabel", state.LevelStartScreen.transform, "", 0);
        state.LevelCompleteScreen = Make("LevelCompleteScreen", canvas, ui: true);
        // The completion screen starts inactive and carries its own play-on-awake audio source.
        state.LevelCompleteScreen.SetActive(false);
        Add<AudioSource>(state.LevelCompleteScreen, a => a.playOnAwake = true);
        Add<LevelCompleted>(state.LevelCompleteScreen);
        Add<Outline>(Label("CompleteTitle", state.LevelCompleteScreen.transform, "Level Complete", 0).gameObject, o => o.effectColor = new Color(0, 0, 0, 0));
        Label("CompleteHint", state.LevelCompleteScreen.transform, "Press Submit", 0);
        // BlackScreen is an opaque black image.
        state.BlackScreen = Add<Image>(Make("BlackScreen", canvas, ui: true), i => i.color = Color.black).gameObject;

        var pause = Add<PauseMenu>(manager);
        pause.PauseUI = Make("PauseUI", canvas, ui: true);
        UIButton("Resume", pause.PauseUI.transform, pause.Resume);
        UIButton("Restart", pause.PauseUI.transform, pause.Restart);
        UIButton("Options", pause.PauseUI.transform, pause.OptionMenu);
        UIButton("MainMenu", pause.PauseUI.transform, pause.MainMenu);
        UIButton("QuitGame", pause.PauseUI.transform, pause.Quit);
        // The option panel stays active while its controls and option component are added, and is
        // deactivated only afterwards.
        pause.option_menu = Make("OptionPanel", canvas, ui: true);
        OptionControls(pause.option_menu.transform);
        UIButton("OptionClose", pause.option_menu.transform, pause.OptionCancel);
        Add<option>(pause.option_menu, o => { o.player1 = p1; o.player2 = p2; });
        pause.option_menu.SetActive(false);

        var hud = Add<HUD>(Make("HUD", canvas, ui: true), h => { h.player1 = p1; h.player2 = p2; });
        Sprite[] Hearts(string who)
        {
            // Each player gets four heart sprites, for example P1_hearts_0 to P1_hearts_3.
            var s = new Sprite[4];
            for (int i = 0; i < 4; i++) s[i] = new Sprite { name = who + "_hearts_" + i };
            return s;
        }
        hud.HeartSprites_Player1 = Hearts("P1");
        hud.HeartSprites_Player2 = Hearts("P2");
        hud.HeatUI_Player1 = Add<Image>(Make("HeartsP1", hud.transform, ui: true));
        hud.HeatUI_Player2 = Add<Image>(Make("HeartsP2", hud.transform, ui: true));
    }
}
