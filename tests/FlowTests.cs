/*
 * Drives whole flows through built scenes or hand-made GameObjects and asserts what the player
 * would see: saving and restoring GameStatus, moving and clicking through the menu selector,
 * typing and skipping the story, speakers that talk when a player body enters their trigger zone,
 * picking up items, and the bell's ending. Helpers build the pieces each test needs, and Visit or
 * Host.Run let time pass so triggers, coroutines and transitions can act before each assertion.
 * Tests that restart part-way call Host.Reset and point persistentDataPath at the same folder
 * again, which is how the second run reads what the first one saved.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

//Saving, the menus, dialogue, items and the ending, in the scenes as examples/Play builds them
//or on GameObjects as a scene holds them.
public class FlowTests : EngineTest
{
    /// <summary>
    /// Read fresh on each use, so it always names the scene loaded most recently.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Looked up on each use because a scene load replaces the menu and its selector.
    /// </summary>
    static ButtonSelector Selector => Object.FindObjectOfType<ButtonSelector>();
    /// <summary>
    /// One press of up on the selector's control input; the tests expect selectedButton to rise by
    /// one and to stop at the highest usable button.
    /// </summary>
    static void Up() => Selector.OnControl(Press(new Vector2(0, 1)));
    static void Down() => Selector.OnControl(Press(new Vector2(0, -1)));

    /// <summary>
    /// Moves the player and lets 1.5 seconds pass, which is enough for trigger messages and the
    /// first typed text. To trigger the same zone again, the tests visit x = -4 in between, which
    /// is outside every zone they place.
    /// </summary>
    static void Visit(GameObject player, float x)
    {
        player.transform.position = new Vector3(x, 0, 0);
        Host.Run(1.5f);
    }

    //A speaker of a dialogue type in a trigger zone, with its text canvas.
    static T Speaker<T>(float x, params (string, object)[] fields) where T : Component, new()
    {
        // The canvas carries the TextMeshProUGUI that the speaker types into. Both pairs are
        // appended after the caller's pairs, so every speaker built here has them.
        var canvas = Make(typeof(T).Name + " canvas");
        return Add<T>(Zone(typeof(T).Name, x), fields.Append(("DisplayText", canvas.AddComponent<TextMeshProUGUI>())).Append(("TextCanvas", canvas)).ToArray());
    }

    /// <summary>
    /// One state per line, each with a single sentence, so state i says lines[i].
    /// </summary>
    static DialogueProgresser.ProgressStates[] States(params string[] lines) =>
        lines.Select(line => new DialogueProgresser.ProgressStates { sentences = new[] { line } }).ToArray();

    //A carrier with its hidden body, an animator and its dialogue on it, posting to itself and the objects given.
    static Carrier MakeCarrier(int cInt, string post, params GameObject[] postObjects)
    {
        // Placed at x = 20, clear of the trigger zones the tests put near the origin.
        var carrier = Make("Carrier " + cInt, 20);
        carrier.AddComponent<Animator>();
        // The body is a child of the carrier and starts inactive; the carrier test expects it to
        // become active once the talk is over.
        var body = Make("Body " + cInt, 0, 0, carrier.transform);
        body.SetActive(false);
        var canvas = Make("Carrier canvas");
        // The carrier's own GameObject is prepended, so it always comes first in postObject, ahead
        // of any objects the caller passes.
        Add<DialogueManager>(carrier, ("DisplayText", canvas.AddComponent<TextMeshProUGUI>()), ("TextCanvas", canvas),
            ("sentences", new[] { "Hello.", "Bye." }), ("post", post), ("postObject", postObjects.Prepend(carrier).ToArray()));
        return Add<Carrier>(carrier, ("body", body), ("cInt", cInt));
    }

    /// <summary>
    /// Returns the Animator so tests can check whether Door_Open is the current state.
    /// </summary>
    static Animator Door()
    {
        var door = Make("Door");
        door.AddComponent<Door>();
        return door.AddComponent<Animator>();
    }

    /// <summary>
    /// A save file holding only "{}" makes Continue usable without carrying any stats. From
    /// selectedButton 1, select starts a new game that has reached the Game scene, with no jumps,
    /// 2.1 seconds later. One jump, pressed and then released, must save. After the restart, two
    /// Ups move from 1 to 3 and selecting that button loads the saved values.
    /// </summary>
    [Fact]
    public void NewGameStartsFreshAndSavesOnAJumpAndContinueRestoresIt()
    {
        File.WriteAllText(SaveFile, "{}");
        LoadScenesAsPlayDoes();
        SceneManager.LoadScene("Game Select");
        Host.Run(.1f);
        Selector.OnSelect(Press(1f));
        Host.Run(2.1f);
        Assert.Equal("Game", Scene);
        var status = Object.FindObjectOfType<GameStatus>();
        Assert.Equal(0, status.jumps);
        Assert.Equal(1f, status.timePlayed);
        var player = Object.FindObjectOfType<Launcher>();
        player.OnJump(Press(1f));
        Host.Run(.2f);
        // A context built with false and 0 is the release of the jump; the save is checked only
        // after it.
        player.OnJump(new InputAction.CallbackContext(false, 0f));
        Host.Run(.5f);

        // Starts a new run but keeps the same folder, so the file written above is what the menu
        // finds.
        Host.Reset();
        Application.persistentDataPath = saveFolder;
        LoadScenesAsPlayDoes();
        SceneManager.LoadScene("Game Select");
        Host.Run(.1f);
        Up();
        Up();
        Selector.OnSelect(Press(1f));
        Host.Run(1.1f);
        // The loaded values are the ones saved on the jump: one jump and a timePlayed of 1.
        Assert.Equal(1, Object.FindObjectOfType<GameStatus>().jumps);
        Assert.Equal(1f, Object.FindObjectOfType<GameStatus>().timePlayed);
    }

    [Fact]
    public void LoadingRestoresEveryStatAndHidesTheCarriersAlreadyMet()
    {
        // Writes a save through a GameStatus holding known values, then resets, so the Game scene
        // reads them as a fresh load.
        var saved = Make("Saved").AddComponent<GameStatus>();
        saved.jumps = 3;
        saved.falls = 2;
        saved.timePlayed = 50;
        saved.playerPosition = new[] { -2f, 1f, 0f };
        saved.playerRotation = 30;
        // Marks carrier 1 as met; carrier 2's flag stays false.
        saved.cInts[1] = true;
        saved.progress = 2;
        saved.Save();
        Host.Reset();
        Application.persistentDataPath = saveFolder;

        // Both carriers get the same post and differ only in cInt, which decides which one loading
        // hides.
        var carriers = new[] { MakeCarrier(1, "carrier1"), MakeCarrier(2, "carrier1") };
        Build("Game");
        var status = Object.FindObjectOfType<GameStatus>();
        // The carriers are made before the scene, so each gameStatus is pointed by hand at the
        // scene's instance before any frame runs.
        foreach (var carrier in carriers) Host.Set(carrier, "gameStatus", status);
        Host.Run(.1f);
        Assert.Equal((3, 2, 50f, 2), (status.jumps, status.falls, status.timePlayed, status.progress));
        var player = Object.FindObjectOfType<Launcher>().transform;
        Assert.Equal(new Vector3(-2, 1, 0), player.position);
        // Compared to 3 decimal places because an angle read back from a rotation may not come out
        // exact.
        Assert.Equal(30f, player.eulerAngles.z, 3);
        Assert.True(status.cInts[1] && !status.cInts[2]);
        // Carrier 1 was met, so it is inactive with doneTalking set; carrier 2 was not met and
        // stays active.
        Assert.False(carriers[0].gameObject.activeSelf);
        Assert.True(carriers[0].GetComponent<Animator>().GetBool("doneTalking"));
        Assert.True(carriers[1].gameObject.activeSelf);
    }

    [Fact]
    public void TimePlayedCountsInRealTimeWhilePausedAndQuittingSaves()
    {
        // Three seconds spent paused raise timePlayed to exactly 3, so the clock keeps running
        // while the game is paused.
        StartGame().OnPause(Press(1f));
        Host.Run(3f);
        Assert.Equal(3f, Object.FindObjectOfType<GameStatus>().timePlayed);
        // Quitting writes the save; the JSON text confirms that the 3 seconds were stored.
        Application.Quit();
        Assert.Contains("\"timePlayed\":3", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void TheStoryTypesEachSentenceOverItsFrameThenLoadsGameSelect()
    {
        // Makes every scene load build its contents, so the story's own load of Game Select yields
        // a selector.
        LoadScenesAsPlayDoes();
        Build("Story");
        var story = Object.FindObjectOfType<StoryDialogueManager>();
        var frame = Find("Frame").GetComponent<Image>();
        Host.Run(.5f);
        // Half a second in, the text is a prefix of the first sentence that is longer than 5
        // characters, so it is typed out over time rather than set all at once.
        Assert.StartsWith(story.DisplayText.text, story.sentences[0]);
        Assert.True(story.DisplayText.text.Length > 5);
        Assert.True(story.GetComponent<AudioSource>().isPlaying);
        var firstFrame = frame.sprite;
        // By 4 seconds the second sentence, starting with "High", shows with a different frame
        // sprite; by 8 seconds Game Select has loaded.
        Host.Run(3.5f);
        Assert.StartsWith("High", story.DisplayText.text);
        Assert.NotSame(firstFrame, frame.sprite);
        Host.Run(4f);
        Assert.Equal("Game Select", Scene);
        Assert.NotNull(Selector);
    }

    [Fact]
    public void SkippingTheStoryGoesToGameSelectAfterTheTransition()
    {
        Build("Story");
        // One frame runs before the skip so the story has started.
        Host.Frame();
        Object.FindObjectOfType<StoryDialogueManager>().OnSkip(Press(1f));
        // The scene is still not Game Select 0.9 seconds after the skip but is by 1.1 seconds, so
        // the transition takes about a second.
        Host.Run(.9f);
        Assert.NotEqual("Game Select", Scene);
        Host.Run(.2f);
        Assert.Equal("Game Select", Scene);
    }

    [Fact]
    public void TheMenuSelectionMovesOverUsableButtonsAndSelectClicksIt()
    {
        // With a save present all four buttons are usable. From 1, three Ups stop at 3 and four
        // Downs stop at 0, so the selection is held at both ends. Two Ups then reach 2, which
        // loads Game (Easy) a little over a second after select.
        File.WriteAllText(SaveFile, "{}");
        Build("Game Select");
        Host.Frame();
        Assert.Equal(1, Selector.selectedButton);
        Up();
        Up();
        Up();
        Assert.Equal(3, Selector.selectedButton);
        Down();
        Down();
        Down();
        Down();
        Assert.Equal(0, Selector.selectedButton);
        Up();
        Up();
        Selector.OnSelect(Press(1f));
        Host.Run(1.05f);
        Assert.Equal("Game (Easy)", Scene);
    }

    [Fact]
    public void WithoutASaveContinueIsNotUsableAndTheSelectionStopsBelowIt()
    {
        // No save file exists here, so button 3 cannot be used and two Ups stop at 2. Two Downs
        // reach 0, and selecting it quits.
        Build("Game Select");
        Host.Frame();
        Assert.False(menu[3].interactable);
        Up();
        Up();
        Assert.Equal(2, Selector.selectedButton);
        Down();
        Down();
        Selector.OnSelect(Press(1f));
        Assert.True(Application.isQuit);
    }

    [Fact]
    public void TheVolumeSliderSetsTheMixerAndBothAreKeptWithTheInverseSetting()
    {
        // From a full 1, a level of .5 puts AudioVol at -6.0206 dB, which is 20 × log10(0.5). A
        // new SetSlider picks up .5 at once, and quitting keeps both the level and the inverse
        // toggle for the next run.
        Build("Game Select");
        Host.Frame();
        var volume = Object.FindObjectOfType<SetVolume>();
        Assert.Equal(1f, volume.GetComponent<Slider>().value);
        volume.GetComponent<Slider>().value = .5f;
        volume.SetLevel(.5f);
        Assert.True(volume.mixer.GetFloat("AudioVol", out var decibels));
        Assert.Equal(-6.0206f, decibels, 3);
        var pauseVolume = Make("Pause volume");
        var pauseSlider = pauseVolume.AddComponent<Slider>();
        pauseVolume.AddComponent<SetSlider>();
        Assert.Equal(.5f, pauseSlider.value);
        var inverse = Object.FindObjectOfType<InverseToggle>();
        inverse.GetComponent<Toggle>().isOn = true;
        inverse.setInverse();
        // Quitting writes the settings; after the reset the new menu shows .5 and the toggle on.
        Application.Quit();

        Host.Reset();
        Application.persistentDataPath = saveFolder;
        Build("Game Select");
        Host.Frame();
        Assert.Equal(.5f, Object.FindObjectOfType<SetVolume>().GetComponent<Slider>().value);
        Assert.True(Object.FindObjectOfType<InverseToggle>().GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void ACarrierTalksThroughItsLinesThenFinishesAndCarrier0OpensTheDoor()
    {
        // Carrier 0 posts to the door as well as to itself. Entering the trigger starts the talk;
        // at 2.6 seconds the last line, "Bye.", shows but cInts[0] is still false. Only after the
        // text canvas closes are the body shown, doneTalking set, cInts[0] marked and the door
        // open.
        var status = Make("GameStatus").AddComponent<GameStatus>();
        var door = Door();
        var carrier = MakeCarrier(0, "carrier0", door.gameObject);
        Host.Set(carrier, "gameStatus", status);
        var talk = carrier.GetComponent<DialogueManager>();
        // Handing the trigger the carrier's DialogueManager is what starts that dialogue when the
        // player enters.
        Add<EventTrigger>(Zone("Trigger", 0), ("dialogueManager", talk));
        Mover("Player", 0);
        Host.Run(.1f);
        Assert.True(talk.TextCanvas.activeSelf);
        Assert.StartsWith("H", talk.DisplayText.text);
        Host.Run(2.5f);
        Assert.Equal("Bye.", talk.DisplayText.text);
        Assert.False(status.cInts[0]);
        Host.Run(2f);
        Assert.False(talk.TextCanvas.activeSelf);
        Assert.True(Find("Body 0").activeSelf && carrier.GetComponent<Animator>().GetBool("doneTalking") && status.cInts[0]);
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Door_Open"));
    }

    [Fact]
    public void RepeaterTellerAndProgresserSpeakWhenThePlayerComes()
    {
        var status = Make("GameStatus").AddComponent<GameStatus>();
        Make("Inventory").AddComponent<InventoryManager>();
        // Speakers stand 4 units apart with 1-unit zones, so a player at one is outside the
        // others.
        var repeater = Speaker<DialogueRepeater>(0, ("sentences", new[] { "One.", "Two." }));
        var teller = Speaker<DialogueTeller>(4, ("sentences", new[] { "First.", "Second." }));
        var progresser = Speaker<DialogueProgresser>(8, ("states", States("Early.", "Later.")));
        Add<ProgressTrigger>(Zone("Progress", 12), ("progress", 1));
        var player = Mover("Player", -4);
        Visit(player, 0);
        // The repeater may say either line, so only membership is checked.
        Assert.Contains(repeater.DisplayText.text, new[] { "One.", "Two." });
        Visit(player, 4);
        Assert.Equal("First.", teller.DisplayText.text);
        // Waiting lets the first line finish; leaving and returning then moves the teller on to
        // "Second.".
        Host.Run(2.5f);
        Visit(player, -4);
        Visit(player, 4);
        Assert.Equal("Second.", teller.DisplayText.text);
        // The ProgressTrigger at x = 12 sets progress to 1, after which the progresser says its
        // second state, "Later.".
        Visit(player, 12);
        Assert.Equal(1, status.progress);
        Visit(player, 8);
        Assert.Equal("Later.", progresser.DisplayText.text);
    }

    [Fact]
    public void TheTellerSaysItsItemLineAndOpensTheDoorOnlyWithTheItem()
    {
        // The teller wants item 7. Without it the visit shows "First." and the door stays shut;
        // once item 7 is added and the player returns, the teller says its item line and the door
        // opens.
        var inventory = Make("Inventory").AddComponent<InventoryManager>();
        var door = Door();
        var teller = Speaker<DialogueTeller>(0, ("sentences", new[] { "First." }), ("itemSentence", "Thanks."), ("lookingForItem", true), ("desiredItemID", 7));
        var player = Mover("Player", -4);
        Visit(player, 0);
        Assert.Equal("First.", teller.DisplayText.text);
        Assert.False(door.GetCurrentAnimatorStateInfo(0).IsName("Door_Open"));
        Host.Run(2.5f);
        Visit(player, -4);
        Visit(player, 0);
        Visit(player, -4);
        inventory.AddItem(7);
        Visit(player, 0);
        Assert.Equal("Thanks.", teller.DisplayText.text);
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Door_Open"));
    }

    [Fact]
    public void TheProgresserPicksItsLinesByProgressWithinItsStates()
    {
        var status = Make("GameStatus").AddComponent<GameStatus>();
        // With initialProgress 1 and progress still 0, the first state, "Early.", is chosen. A
        // progress of 9 is past both states, yet "Later." shows, so the choice is held within the
        // states.
        var progresser = Speaker<DialogueProgresser>(0, ("states", States("Early.", "Later.")), ("initialProgress", 1));
        var player = Mover("Player", -4);
        Visit(player, 0);
        Assert.Equal("Early.", progresser.DisplayText.text);
        Host.Run(2f);
        Visit(player, -4);
        status.progress = 9;
        Visit(player, 0);
        Assert.Equal("Later.", progresser.DisplayText.text);
    }

    [Fact]
    public void AnItemIsOfferedWhileThePlayerIsNearAndObtainingItTakesIt()
    {
        // Obtain does nothing while the player is away. The prompt follows the player in and out
        // of the zone, and a press while near adds item 3, plays the sound and the Take animation,
        // and hides the prompt.
        var inventory = Make("Inventory").AddComponent<InventoryManager>();
        var item = Zone("Item", 2);
        var prompt = Make("Prompt").AddComponent<Canvas>();
        var sound = Add<AudioSource>(item, ("clip", Clip("Pickup", 1)));
        var animation = Add<Animation>(item, ("clip", new AnimationClip { name = "Take" }));
        var obtainable = Add<ObtainableObject>(item, ("ObtainUI", prompt), ("itemID", 3));
        var player = Mover("Player", -3);
        Host.Frame();
        obtainable.Obtain(Press(1f));
        Assert.False(prompt.enabled || inventory.ContainsItem(3));
        player.transform.position = new Vector3(2, 0, 0);
        Host.Frame();
        Assert.True(prompt.enabled);
        player.transform.position = new Vector3(-3, 0, 0);
        Host.Frame();
        Assert.False(prompt.enabled);
        player.transform.position = new Vector3(2, 0, 0);
        Host.Frame();
        obtainable.Obtain(Press(1f));
        Assert.True(inventory.ContainsItem(3) && sound.isPlaying && animation.IsPlaying("Take") && !prompt.enabled);
        Host.Run(1.05f);
        // A destroyed Unity object compares as false, so this checks that the item is gone about a
        // second after being taken.
        Assert.False(item);
    }

    [Fact]
    public void RingingTheBellSavesDarkensAndShowsTheEndingThenQuits()
    {
        // Placing the player at x = 11 rings the bell and saves at once. At 14 seconds the
        // darkness is past .9 alpha but the Carrier scene has not loaded; by 15.5 seconds it has,
        // and the save is gone. No carrier was met in this new game, so the bad ending shows
        // before the game quits.
        LoadScenesAsPlayDoes();
        var player = StartGame();
        player.transform.position = new Vector3(11, 0, 0);
        Host.Frame();
        Assert.True(Find("Bell").GetComponent<AudioSource>().isPlaying);
        Assert.True(File.Exists(SaveFile));
        Host.Run(14f);
        Assert.NotEqual("Carrier", Scene);
        Assert.True(Find("Darkness").GetComponent<SpriteRenderer>().color.a > .9f);
        Host.Run(1.5f);
        Assert.Equal("Carrier", Scene);
        Assert.False(File.Exists(SaveFile));
        Host.Run(8f);
        Assert.True(Application.isQuit);
        Assert.False(File.Exists(SaveFile));
        Assert.True(Find("Bad ending").GetComponent<SpriteRenderer>().enabled);
        Assert.False(Find("Good ending").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void TheEndingIsGoodOnlyWhenEveryCarrierWasMet()
    {
        // Marking every cInt and saving is enough for the Carrier scene to show the good ending.
        var status = Make("GameStatus").AddComponent<GameStatus>();
        for (int i = 0; i < status.cInts.Length; i++) status.cInts[i] = true;
        status.Save();
        Build("Carrier");
        Host.Frame();
        Assert.True(Find("Good ending").GetComponent<SpriteRenderer>().enabled);
        Assert.False(Find("Bad ending").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void TheBellTiltsWithItsSpringAndRingsOnceUntilSomethingLeavesIt()
    {
        Make("GameStatus").AddComponent<GameStatus>();
        var darkness = Make("Darkness");
        darkness.AddComponent<SpriteRenderer>();
        darkness.AddComponent<DarknessFilter>();
        var spring = Make("Spring", 0, 2).AddComponent<SpringJoint2D>();
        var bell = Make("Bell");
        Box(bell, 1, 1);
        var sound = Add<AudioSource>(bell, ("clip", Clip("Ding", .1f)));
        Add<PhysicalBell>(bell, ("springJoint", spring), ("audioSource", sound));
        Host.Frame();
        // Raising the spring from y = 2 to 2.2 tilts the bell to 5 degrees.
        spring.transform.position = new Vector3(0, 2.2f, 0);
        Host.Frame();
        Assert.Equal(5f, bell.transform.eulerAngles.z, 3);

        // The first body to arrive rings the bell; a false isPlaying with the second ball means it
        // did not ring again.
        Mover("Ball", 0);
        Host.Frame();
        Assert.True(sound.isPlaying);
        Host.Run(.2f);
        Mover("Second ball", 0);
        Host.Frame();
        Assert.False(sound.isPlaying);
        // A trigger body that enters and then moves 5 units away counts as something leaving,
        // after which the third ball rings the bell again.
        var leaving = Mover("Leaving", 0);
        leaving.GetComponent<BoxCollider2D>().isTrigger = true;
        Host.Frame();
        leaving.transform.position = new Vector3(5, 0, 0);
        Host.Frame();
        Mover("Third ball", 0);
        Host.Frame();
        Assert.True(sound.isPlaying);
    }
}
