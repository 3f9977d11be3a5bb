/*
 * Drives the player through its input handlers with hand-built callback contexts and checks the
 * outcome after advancing simulated time with Host.Run and Host.Frame. The constructor starts a
 * fresh game for each test. Move, Launch, Land and GrabAtTheWall are built from those handlers and
 * reused across the tests. The assertions read the body's velocity and spin, the arms' joints,
 * colliders, animations and sounds, the GameStatus counters, the save file and UI objects. Most
 * tests set a position or velocity, run a frame so it takes effect, and only then send input.
 */
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

//The player, in the Game scene as examples/Play builds it, driven through Launcher's input handlers.
public class PlayerTests : EngineTest
{
    /// <summary>
    /// Set once in the constructor. Every helper and assertion goes through this Launcher.
    /// </summary>
    readonly Launcher player;
    /// <summary>
    /// These properties look the component or object up again on every access, so they always see
    /// the current scene rather than a cached reference.
    /// </summary>
    Rigidbody2D Body => player.GetComponent<Rigidbody2D>();
    Grabber RightArm => Find("Right arm").GetComponent<Grabber>();
    Grabber LeftArm => Find("Left arm").GetComponent<Grabber>();
    GameStatus Status => Object.FindObjectOfType<GameStatus>();
    static readonly Vector2 right = new Vector2(1, 0), left = new Vector2(-1, 0);

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts its own game and no state
    /// carries over from an earlier test.
    /// </summary>
    public PlayerTests() => player = StartGame();

    /// <summary>
    /// Move(Vector2.zero) is how the tests let go of the stick, because the flag is false only for
    /// a zero direction.
    /// </summary>
    void Move(Vector2 direction) => player.OnMovement(new InputAction.CallbackContext(direction != Vector2.zero, direction));

    //Holds jump for a time with a direction, lets go, then waits past the hands' compress.
    void Launch(float seconds, Vector2 direction)
    {
        Move(direction);
        player.OnJump(Press(1f));
        Host.Run(seconds);
        // The release is sent with a false flag and zero value, like Move's release, and the
        // direction is cleared right after so it cannot steer the flight.
        player.OnJump(new InputAction.CallbackContext(false, 0f));
        Move(Vector2.zero);
        Host.Run(.5f);
    }

    /// <summary>
    /// Zeroing the velocity stops the previous launch from carrying on. The frame then lets the new
    /// start height register before the next Launch.
    /// </summary>
    void Land(float y)
    {
        Body.velocity = Vector2.zero;
        player.transform.position = new Vector3(0, y, 0);
        Host.Frame();
    }

    /// <summary>
    /// x 1.5 puts the player beside the wall. The frame before OnGrab lets physics see the new
    /// position first, so the hands can reach the wall.
    /// </summary>
    void GrabAtTheWall(float y = 0)
    {
        player.transform.position = new Vector3(1.5f, y, 0);
        Host.Frame();
        player.OnGrab(Press(1f));
        Host.Frame();
    }

    [Fact]
    public void ALaunchGoesAlongTheHeldDirectionWithThePowerOfTheHoldTime()
    {
        Launch(.5f, right);
        Assert.True(RightArm.GetComponent<Animation>().IsPlaying("Compress"));
        // Expected speed is 10 * 31 / 60 = 310 / 60 ≈ 5.17 for a half-second hold. This is below
        // the 10 reached by the two-second hold in the next test.
        Assert.Equal(new Vector2(10 * 31 / 60f, 0), Body.velocity);
        Assert.True(player.launching);
        Assert.Equal(1, Status.jumps);
        Assert.Contains("\"jumps\":1", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void InverseSwapsTheDirectionAndPowerIsFullAfterASecond()
    {
        PlayerPrefs.SetInt("Inverse", 1);
        Launch(.5f, right);
        // With Inverse set, the same right launch comes out at -5.17 on x.
        Assert.Equal(-10 * 31 / 60f, Body.velocity.x, 4);
        Land(0);
        Launch(2f, Vector2.zero);
        Assert.Equal(new Vector2(0, 10), Body.velocity);
    }

    [Fact]
    public void AFallIsCountedOnlyWhenAJumpStartsLowerThanTheLastStart()
    {
        // Start heights go 1.4, then 1, then 0. The test expects the 0.4 drop to count no fall and
        // the 1-unit drop to count one, while all three launches count as jumps.
        Land(1.4f);
        Launch(.2f, Vector2.zero);
        Land(1f);
        Launch(.2f, Vector2.zero);
        Assert.Equal(0, Status.falls);
        Land(0);
        Launch(.2f, Vector2.zero);
        Assert.Equal(1, Status.falls);
        Assert.Equal(3, Status.jumps);
    }

    [Fact]
    public void WalkingOnABlockMovesAtWalkingSpeedWithCrawlingArms()
    {
        Move(right);
        Host.Run(1f);
        Assert.Equal(new Vector2(1, 0), Body.velocity);
        Assert.Equal(1f, player.transform.position.x, 1);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, Body.constraints);
        Assert.True(RightArm.GetComponent<Animation>().IsPlaying("CrawlRight"));
        Assert.True(LeftArm.GetComponent<Animation>().IsPlaying("LeftArmCrawlRight"));
        Move(Vector2.zero);
        Host.Frame();
        Assert.Equal(Vector2.zero, Body.velocity);
        Assert.False(RightArm.GetComponent<Animation>().IsPlaying("CrawlRight"));
    }

    [Fact]
    public void OnIceWalkingPushesUpToWalkingSpeedAndStoppingKeepsTheSlide()
    {
        Find("Floor").tag = "ice";
        Move(right);
        Host.Frame();
        // After one frame on ice the speed is 33 / 60 ≈ 0.55. It reaches 1 within another 0.1 s
        // and stays at 1 after release instead of stopping.
        Assert.Equal(33 / 60f, Body.velocity.x, 4);
        Host.Run(.1f);
        Assert.Equal(1f, Body.velocity.x);
        Move(Vector2.zero);
        Host.Frame();
        Assert.Equal(1f, Body.velocity.x);
    }

    [Fact]
    public void InTheAirLeftAndRightSpinThePlayerUpTo360DegreesASecond()
    {
        Launch(.2f, Vector2.zero);
        Move(left);
        Host.Run(1f);
        // The range above 360 leaves room for the spin to overshoot slightly. Reversing to right
        // then flips the sign within two seconds.
        Assert.InRange(Body.angularVelocity, 360f, 377f);
        Assert.NotEqual(0f, player.transform.eulerAngles.z);
        Move(right);
        Host.Run(2f);
        Assert.InRange(Body.angularVelocity, -377f, -360f);
    }

    [Fact]
    public void WhileGrabbingTheHandMotorsTurnAndTheirPowerRunsDown()
    {
        GrabAtTheWall();
        var handJoint = RightArm.GetComponents<HingeJoint2D>()[1];
        Move(right);
        Host.Run(.25f);
        Assert.True(handJoint.useMotor);
        // The bounds are 100000 - 333 * .27 ≈ 99910 and 100000 - 333 * .2 = 99933.4, which allow
        // 0.2 to 0.27 s of drain after the 0.25 s run.
        Assert.InRange(handJoint.motor.maxMotorTorque, 100000 - 333 * .27f, 100000 - 333 * .2f);
        Move(Vector2.zero);
        Host.Frame();
        Assert.False(handJoint.useMotor);
    }

    //At y 3 no block is below the player, so it has no parent.
    [Theory, InlineData(0f), InlineData(3f)]
    public void BothHandsGrabTheWallThenLatchAndUngrabLetsGo(float y)
    {
        GrabAtTheWall(y);
        foreach (var arm in new[] { RightArm, LeftArm })
        {
            Assert.True(arm.grabbing && arm.grabJoint.enabled);
            Assert.Equal(Find("Wall").GetComponent<Rigidbody2D>(), arm.grabJoint.connectedBody);
            Assert.False(arm.collider.enabled);
        }
        Assert.False(player.latching);
        Host.Run(.5f);
        Assert.True(player.latching);
        Assert.True(RightArm.grabFixedJoint.enabled && !RightArm.grabJoint.enabled);
        player.OnUngrab(Press(1f));
        Host.Frame();
        Assert.False(player.grabbing || player.latching || RightArm.grabbing || RightArm.grabFixedJoint.enabled);
        Assert.True(RightArm.collider.enabled);
    }

    [Fact]
    public void AGrabThatDoesNotLatchLetsGoWhenTheGrabTimerEnds()
    {
        // Moving the left arm's rest position to x -2 keeps this grab from latching, which the
        // assertion at 4.5 s relies on.
        Host.Set(LeftArm, "defaultPos", new Vector2(-2, 0));
        Host.Frame();
        GrabAtTheWall();
        // Still held at 4.5 s and released by 5 s, which places the timer's end between the two.
        Host.Run(4.5f);
        Assert.True(player.grabbing && RightArm.grabbing && !player.latching);
        Host.Run(.5f);
        Assert.False(player.grabbing || RightArm.grabbing);
    }

    [Fact]
    public void AHandOverTwoUnitsFromTheBodyBreaksItsGrab()
    {
        GrabAtTheWall();
        Host.Run(.6f);
        // The right hand is pulled away from its grab. Within 0.05 s only that arm lets go, and
        // the left arm keeps its hold.
        Host.Set(RightArm, "defaultPos", new Vector2(1.5f, 0));
        Host.Run(.05f);
        Assert.False(RightArm.grabbing || player.grabbing || player.latching);
        Assert.True(LeftArm.grabbing);
    }

    [Fact]
    public void AHardHitOnAnArmPlaysItsStepSound()
    {
        Land(3);
        var rock = Make("Rock", 3, 3.25f);
        Box(rock, .5f, .5f);
        // The rock starts to the right and moves left at 8 units a second. The test expects the
        // left arm's sound to play and the right arm's not to.
        Add<Rigidbody2D>(rock, ("velocity", new Vector2(-8, 0)));
        Host.Run(.25f);
        Assert.True(LeftArm.GetComponent<AudioSource>().isPlaying);
        Assert.False(RightArm.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void APlayerTouchingABreakingBlockBreaksItThenItComesBack()
    {
        var phases = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        var block = Make("Block", 0, .8f);
        var sprite = block.AddComponent<SpriteRenderer>();
        var box = Box(block, 1, 1, 11);
        Add<BreakingBlock>(block, ("phases", phases));
        // Timeline: the second phase sprite shows by 1.05 s and the block is gone by 4.05 s. It is
        // back by 7.05 s at half alpha or less and fully opaque by 8.05 s.
        Host.Run(1.05f);
        Assert.Same(phases[1], sprite.sprite);
        Host.Run(3f);
        Assert.False(sprite.enabled || box.enabled);
        Host.Run(3f);
        Assert.True(sprite.enabled && box.enabled);
        Assert.InRange(sprite.color.a, 0f, .5f);
        Host.Run(1f);
        Assert.True(sprite.color.a >= 1f);
    }

    [Fact]
    public void AHandOnABreakBlockBreaksIt()
    {
        var phases = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        // The block sits at x 2.2, level with the player, so the test expects the hand to reach
        // it.
        var block = Make("Block", 2.2f, 0);
        block.tag = "break";
        var sprite = block.AddComponent<SpriteRenderer>();
        Box(block, 1, 1, 10);
        Add<BreakingBlock>(block, ("phases", phases));
        Host.Run(1.05f);
        Assert.Same(phases[1], sprite.sprite);
    }

    [Fact]
    public void PauseStopsTimeUntilPressedAgainAndDebugShowsTheInputsAndFrameRate()
    {
        player.OnPause(Press(1f));
        Host.Run(1f);
        Assert.NotNull(Object.FindObjectOfType<ControlMenu>());
        // A timeScale of 0 confirms the pause froze time even after a full second of Host.Run.
        Assert.Equal(0f, Time.timeScale);
        player.OnPause(Press(1f));
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<ControlMenu>());
        Assert.Equal(1f, Time.timeScale);

        player.OnDebug(Press(1f));
        player.OnGrab(Press(1f));
        Host.Run(.1f);
        var overlay = Object.FindObjectOfType<ControlDebug>();
        // With grab held, the second image shows at .75 alpha and the first at .25. The text shows
        // the frame rate, 60.
        Assert.Equal(.75f, overlay.GetComponents<Image>()[1].color.a);
        Assert.Equal(.25f, overlay.GetComponents<Image>()[0].color.a);
        Assert.Equal("60", overlay.GetComponent<TMPro.TextMeshProUGUI>().text);
        player.OnDebug(Press(1f));
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<ControlDebug>());
    }

    [Fact]
    public void QuitInThePauseMenuGoesToGameSelect()
    {
        player.OnPause(Press(1f));
        Host.Frame();
        Object.FindObjectOfType<ControlMenu>().GetComponent<Button>().onClick.Invoke();
        Host.Run(1.05f);
        Assert.Equal("Game Select", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheGamepadSchemeShowsGamepadHintsAndAHardLandingThudsAndRumbles()
    {
        var hints = Find("Hint").GetComponents<Image>();
        Assert.True(hints[0].enabled && !hints[1].enabled);
        // Assigning a new Gamepad lets the test read its rumble level afterwards.
        Gamepad.current = new Gamepad();
        player.GetComponent<PlayerInput>().SwitchCurrentControlScheme("Gamepad");
        Host.Frame();
        Assert.True(!hints[0].enabled && hints[1].enabled);
        Assert.False(player.GetComponent<AudioSource>().isPlaying);
        // A downward speed of 9 is treated as a hard landing. It starts the thud and a .3
        // low-frequency rumble, which drops to 0 after 0.3 s.
        Body.velocity = new Vector2(0, -9);
        Host.Frame();
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(.3f, Gamepad.current.lowFrequency, 4);
        Host.Run(.3f);
        Assert.Equal(0f, Gamepad.current.lowFrequency);
    }
}
