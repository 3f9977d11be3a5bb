// examples/Play: the scenes, built in code with only the objects their scripts find or hold, wired as a scene
// would wire them. Blank sprites, clips and texts stand in for the art.
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Each builder makes plain GameObjects, adds the components a scene's scripts look for and fills
/// their fields through Add or Host.Set. Program calls Build from SceneManager.sceneLoaded, so a
/// scene is built again each time it loads.
/// </summary>
public static class Scenes
{
    //The Game Select buttons, bottom to top: "up" raises the selected index.
    public static Button[] menu;

    public static void Build(string scene)
    {
        // A name not listed here builds an empty scene, and "Game (Easy)" gets the same objects as
        // "Game".
        if (scene == "Story") Story();
        else if (scene == "Game Select") GameSelect();
        else if (scene == "Game" || scene == "Game (Easy)") Game();
        else if (scene == "Carrier") Carrier();
    }

    public static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null)
    {
        var g = new GameObject(name);
        // SetParent with false keeps the local values, so x and y are relative to the parent, or
        // world coordinates when it is null: a hand at .4 under an arm at .7 on the player at the
        // origin sits at world x 1.1.
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    //Adds a component and sets its fields by name, as the scene's inspector does.
    public static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        foreach (var (field, value) in fields) Host.Set(c, field, value);
        return c;
    }

    public static BoxCollider2D Box(GameObject g, float width, float height, int layer = 0)
    {
        // The layer is set before the collider is added, and casts pick colliders by this layer in
        // their mask. The box is centred on the object: the wall at (4, 2.5) with size 2 x 6 spans
        // x 3 to 5 and y -0.5 to 5.5, standing on the floor's top.
        g.layer = layer;
        return Add<BoxCollider2D>(g, ("size", new Vector2(width, height)));
    }

    /// <summary>
    /// At 44100 samples a second the clip lasts the given seconds: .05 makes 2205 samples, or 0.05
    /// s, which AudioSource uses as its playing time.
    /// </summary>
    public static AudioClip Clip(string name, float seconds = .5f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static void Story()
    {
        Make("SceneLoader").AddComponent<SceneLoader>();
        var canvas = Make("Text canvas");
        var story = Make("Story");
        story.AddComponent<AudioSource>();
        story.AddComponent<PlayerInput>();
        Add<StoryDialogueManager>(story, ("DisplayText", canvas.AddComponent<TextMeshProUGUI>()), ("TextCanvas", canvas),
            ("sentences", new[] { "Below the tower, something small woke.", "High above, a bell waited." }),
            ("frame", Make("Frame").AddComponent<Image>()), ("frames", new[] { new Sprite(), new Sprite() }), ("typeClip", Clip("Type", .05f)));
    }

    static void GameSelect()
    {
        var loader = Make("SceneLoader").AddComponent<SceneLoader>();
        // Each button's y equals its index in menu, so menu runs bottom to top, and Status reads
        // menu[3] as Continue.
        var quit = MenuButton("Quit", 0, loader.QuitGame);
        var newGame = MenuButton("New Game", 1);
        // Listeners run in the order they were added, so NewGame runs before LoadGame asks for the
        // Game scene.
        newGame.onClick.AddListener(newGame.gameObject.AddComponent<NewGameButton>().NewGame);
        newGame.onClick.AddListener(loader.LoadGame);
        var easy = MenuButton("Easy", 2, loader.LoadWimpyMode);
        var cont = MenuButton("Continue", 3, loader.LoadGame);
        cont.gameObject.AddComponent<ContinueButton>();
        menu = new[] { quit, newGame, easy, cont };
        Add<ButtonSelector>(Make("Button selector"), ("buttons", menu), ("selectImage", Make("Select image").AddComponent<Image>()));
        var volume = Make("Volume");
        var slider = volume.AddComponent<Slider>();
        // With maxValue 1, Program's "volume" command stores n clamped to .0001 to 1, so "volume
        // 0" gives .0001 and "volume 5" gives 1.
        slider.minValue = .0001f;
        Add<SetVolume>(volume, ("mixer", new AudioMixer { name = "Mixer" }));
        var inverse = Make("Inverse");
        inverse.AddComponent<Toggle>();
        inverse.AddComponent<InverseToggle>();
    }

    static Button MenuButton(string name, float y, params UnityEngine.Events.UnityAction[] clicks)
    {
        var button = Make(name, 0, y).AddComponent<Button>();
        foreach (var click in clicks) button.onClick.AddListener(click);
        return button;
    }

    //A floor on layer 11 from x -10 to 30 (top at y -0.5), a wall on layer 10 from x 3 to 5, a bell at x 12,
    //and the player at the origin: a body, a head, and two arms whose hands reach 1.1 to its right.
    static void Game()
    {
        var floor = Make("Floor", 10, -1);
        Box(floor, 40, 1, 11);
        Add<Rigidbody2D>(floor, ("bodyType", RigidbodyType2D.Static));
        var wall = Make("Wall", 4, 2.5f);
        Box(wall, 2, 6, 10);
        Add<Rigidbody2D>(wall, ("bodyType", RigidbodyType2D.Static));

        var player = Make("Player");
        player.tag = "player";
        Box(player, .8f, .8f, 8);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<AudioSource>();
        player.AddComponent<PlayerInput>().SwitchCurrentControlScheme("Keyboard");
        Make("Light", 0, 0, player.transform).AddComponent<Light2D>();
        var head = Make("Head", 0, 0, player.transform);
        head.AddComponent<SpriteRenderer>();
        var launcher = player.AddComponent<Launcher>();
        // The right arm sits below the centre (y -.25) with plain clip names and the left above it
        // with "LeftArm" names, for example "CrawlRight" and "LeftArmCrawlRight".
        var arms = new[] { Arm(launcher, "Right arm", -.25f, ""), Arm(launcher, "Left arm", .25f, "LeftArm") };
        // Each arm joint is a HingeJoint2D on the player connected to that arm's body; while it is
        // enabled, the player and that arm don't collide with each other.
        HingeJoint2D ArmJoint(Grabber arm) => Add<HingeJoint2D>(player, ("connectedBody", arm.GetComponent<Rigidbody2D>()));
        Host.Set(launcher, "player", player);
        Host.Set(launcher, "hand", arms[0]);
        Host.Set(launcher, "realHand", arms[0].hand);
        Host.Set(launcher, "hand1", arms[1]);
        Host.Set(launcher, "realHand1", arms[1].hand);
        Host.Set(launcher, "head", head);
        Host.Set(launcher, "rightArmJoint", ArmJoint(arms[0]));
        Host.Set(launcher, "leftArmJoint", ArmJoint(arms[1]));
        // GetComponents returns components in the order they were added, so index 1 is the plain
        // hinge that Arm adds after grabJoint, and index 0 would be the grab joint.
        Host.Set(launcher, "rightHandJoint", arms[0].GetComponents<HingeJoint2D>()[1]);
        Host.Set(launcher, "leftHandJoint", arms[1].GetComponents<HingeJoint2D>()[1]);
        Host.Set(launcher, "torqueMultipler", 1000f);
        Host.Set(launcher, "thudClip", Clip("Thud"));
        Host.Set(launcher, "grabClip", Clip("Grab"));
        Host.Set(launcher, "jumpClip", Clip("Jump"));
        Add<GameStatus>(Make("GameStatus"), ("launcher", launcher), ("loadOnStart", true));

        var hint = Make("Hint");
        Add<Hint>(hint, ("keyboardHintImage", new[] { hint.AddComponent<Image>() }), ("gamepadHintImage", new[] { hint.AddComponent<Image>() }));
        var pauseMenu = Make("Pause menu");
        // Pause and Debug toggle activeSelf, so both objects start hidden: the first pause shows
        // the menu and sets timeScale to 0.
        pauseMenu.SetActive(false);
        pauseMenu.AddComponent<ControlMenu>();
        var overlay = Make("Debug overlay");
        overlay.SetActive(false);
        overlay.AddComponent<TextMeshProUGUI>();
        overlay.AddComponent<FPSDisplay>();
        Add<ControlDebug>(overlay, ("z", overlay.AddComponent<Image>()), ("x", overlay.AddComponent<Image>()), ("c", overlay.AddComponent<Image>()),
            ("left", overlay.AddComponent<Image>()), ("right", overlay.AddComponent<Image>()));
        var ui = Add<UIManager>(Make("UI"), ("pauseMenu", pauseMenu), ("debugOverlay", overlay));
        //The menu's Quit button resumes, then goes to Game Select: a load waits on scaled time.
        var quit = pauseMenu.AddComponent<Button>();
        quit.onClick.AddListener(ui.Pause);
        quit.onClick.AddListener(pauseMenu.AddComponent<QuitButton>().Quit);
        Make("SceneLoader").AddComponent<SceneLoader>();

        var camera = Make("Main Camera", 0, 0);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        Add<FollowPlayer>(camera, ("player", launcher), ("targetPos", new Vector3(0, 0, -10)), ("follow", true));
        var darkness = Make("Darkness");
        darkness.AddComponent<SpriteRenderer>();
        darkness.AddComponent<DarknessFilter>();

        // The bell's 1 x 2 box at (12, .5) spans y -0.5 to 1.5 and rests on the floor's top; it
        // stays on the default layer 0.
        var bell = Make("Bell", 12, .5f);
        Box(bell, 1, 2);
        Add<PhysicalBell>(bell, ("springJoint", Make("Bell spring", 12, 2).AddComponent<SpringJoint2D>()),
            ("audioSource", Add<AudioSource>(bell, ("clip", Clip("Bell", 2)))));
    }

    static Grabber Arm(Launcher launcher, string name, float y, string clipPrefix)
    {
        // The arm is a child of the player at local x .7, so its .4 x .2 box spans x .5 to .9,
        // clear of the player's box, which ends at .4.
        var arm = Make(name, .7f, y, launcher.transform);
        Box(arm, .4f, .2f, 8);
        arm.AddComponent<Rigidbody2D>();
        arm.AddComponent<SpriteRenderer>();
        arm.AddComponent<AudioSource>();
        var animation = arm.AddComponent<Animation>();
        foreach (var clip in new[] { "Compress", clipPrefix + "CrawlRight", clipPrefix + "CrawlLeft" }) animation.AddClip(new AnimationClip { name = clip }, clip);
        // Both grab joints start disabled, and only enabled joints count when the physics step
        // lets joined bodies skip collisions.
        var grabJoint = Add<HingeJoint2D>(arm, ("enabled", false));
        arm.AddComponent<HingeJoint2D>();
        // grabTarget lies .8 along the arm (world x 1.5 when the player is at the origin), and
        // defaultPos repeats the hand's local offset of .4.
        return Add<Grabber>(arm, ("player", launcher), ("hand", Make("Hand", .4f, 0, arm.transform)), ("grabTarget", Make("Grab target", .8f, 0, arm.transform)),
            ("defaultPos", new Vector2(.4f, 0)), ("grabJoint", grabJoint), ("grabFixedJoint", Add<FixedJoint2D>(arm, ("enabled", false))), ("stepClip", Clip("Step")));
    }

    static void Carrier()
    {
        var terminator = Make("Demo terminator");
        terminator.AddComponent<SpriteRenderer>();
        // Status reports whichever SpriteRenderer whose name ends in " ending" is enabled, so
        // these two names must keep that suffix.
        Add<DemoTerminator>(terminator, ("fadeInSpeed", 1f), ("fadeOutSpeed", 1f),
            ("goodSprite", Make("Good ending", 0, 0, terminator.transform).AddComponent<SpriteRenderer>()),
            ("badSprite", Make("Bad ending", 0, 0, terminator.transform).AddComponent<SpriteRenderer>()));
    }
}
