/*
 * Checks level objects one at a time, on hand-made GameObjects or inside the Game scene when they
 * need the player or the main camera, by moving bodies, letting time pass and asserting positions,
 * angles, volumes, light intensities, sprites and animator state. MoveTo shifts a transform and
 * runs one frame, so trigger enters and exits happen at once, while Host.Run gives coroutines and
 * easing time to finish. The expected values follow from the numbers each test sets, such as
 * speeds, distances and curves, so a change to a component's timing or formula shows up here.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.UI;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

//The level's objects, each on GameObjects as a scene holds it, run by the stand-in's frames and
//physics messages; those that find the player run in the Game scene as examples/Play builds it.
public class LevelTests : EngineTest
{
    /// <summary>
    /// A straight curve from 0 to 1, so eased motion is proportional to elapsed time: halfway
    /// through a turn, the angle is half the turn.
    /// </summary>
    static readonly AnimationCurve linear = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    /// <summary>
    /// One frame after the move is enough for enter and exit messages and for components that read
    /// the player's position each frame.
    /// </summary>
    static void MoveTo(Transform player, float x, float y = 0)
    {
        player.position = new Vector3(x, y, 0);
        Host.Frame();
    }

    [Fact]
    public void TheCameraFollowsThePlayerAndATriggerSendsItToItsTarget()
    {
        // After 2 seconds the camera sits on the player at z = -10; standing in a camera trigger
        // moves it to camPos within 3 seconds.
        var player = StartGame();
        var camera = Camera.main.transform;
        MoveTo(player.transform, -3, 1);
        Host.Run(2f);
        Assert.Equal(new Vector3(-3, 1, -10), camera.position);
        // The zone is placed on the player, so it triggers without another move.
        Add<CameraTrigger>(Zone("Camera zone", -3, 1), ("camPos", new Vector3(10, 5, -10)));
        Host.Run(3f);
        Assert.Equal(new Vector3(10, 5, -10), camera.position);
    }

    [Fact]
    public void CameraLocksHoldTheTargetsAxis()
    {
        var player = StartGame();
        var camera = Camera.main.transform;
        // With follow and lockX, the camera keeps camPos's x of 5 but tracks the player's y of 1.
        // A trigger with both locks and no follow holds both axes and reaches (-3, 2) within two
        // frames at 60 per second.
        Add<CameraTrigger>(Zone("X lock", 0), ("camPos", new Vector3(5, 0, -10)), ("follow", true), ("lockX", true));
        Host.Run(2f);
        MoveTo(player.transform, 0, 1);
        Host.Run(1f);
        Assert.Equal(new Vector3(5, 1, -10), camera.position);
        Add<CameraTrigger>(Zone("Both locks", 0, 1), ("camPos", new Vector3(-3, 2, -10)), ("lockX", true), ("lockY", true));
        Host.Run(2 / 60f);
        Assert.Equal(new Vector3(-3, 2, -10), camera.position);
    }

    [Fact]
    public void F12SendsTheCameraAwayAndMakesEveryBodyFall()
    {
        StartGame();
        // After one frame with F12 down, the floor, like every body, is dynamic with mass .01 on
        // layer 0, and the camera stops following and aims at (-20, 20, -70).
        Make("Dev tools").AddComponent<ActualDeath>();
        Host.PressKey(KeyCode.F12);
        Host.Frame();
        var floor = Find("Floor");
        Assert.Equal((RigidbodyType2D.Dynamic, .01f, 0), (floor.GetComponent<Rigidbody2D>().bodyType, floor.GetComponent<Rigidbody2D>().mass, floor.layer));
        var follow = Object.FindObjectOfType<FollowPlayer>();
        Assert.False(follow.follow);
        Assert.Equal(new Vector3(-20, 20, -70), follow.targetPos);
    }

    [Fact]
    public void AlternatorGoesFromItsStartToItsEndAndBack()
    {
        // Made at (5, 5), the platform is at startingPos after the first frame. Its x is about 1
        // after one second and it is at the end by 1.5 seconds; 1.5 seconds later, including the
        // .5 wait, it is back at the start.
        var platform = Add<Alternator>(Make("Platform", 5, 5), ("startingPos", Vector3.zero), ("endingPos", new Vector3(2, 0, 0)), ("speed", 2f), ("waitTime", .5f));
        Host.Frame();
        Assert.Equal(Vector3.zero, platform.transform.position);
        Host.Run(1f);
        Assert.Equal(1f, platform.transform.position.x, 1);
        Host.Run(.5f);
        Assert.Equal(new Vector3(2, 0, 0), platform.transform.position);
        Host.Run(1.5f);
        Assert.Equal(Vector3.zero, platform.transform.position);
    }

    [Fact]
    public void RotatorsTurnOnATimerOrWhenHitByLayer9Only()
    {
        // The Rotator waits 1 second and then turns 90 degrees along the linear curve, so at 1.5
        // seconds it is near 45 and by 2.1 it reaches 90.
        var rotator = Add<Rotator>(Make("Rotator"), ("rotateDegrees", 90f), ("waitTime", 1f), ("rotateCurve", linear));
        var turner = Make("Turner", 10);
        Box(turner, 1, 1);
        Add<RotateOnCollision>(turner, ("rotateDegrees", 90f), ("rotateCurve", linear));
        Host.Run(1.5f);
        Assert.InRange(rotator.transform.eulerAngles.z, 40f, 50f);
        Host.Run(.6f);
        Assert.Equal(90f, rotator.transform.eulerAngles.z, 3);
        // The last argument is the layer: a layer 0 body leaves the turner at 0 degrees, and only
        // the layer 9 body below turns it by 90.
        Mover("Crate", 10, 0, 0);
        Host.Run(1.1f);
        Assert.Equal(0f, turner.transform.eulerAngles.z);
        Mover("Climber", 10, 0, 9);
        Host.Run(1.1f);
        Assert.Equal(90f, turner.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void AKeyZoneUnlocksItsDoorUntilTwoSecondsAfterLeaving()
    {
        // The door starts at mass 9999 and drops to .1 when the player enters the key zone; it is
        // still .1 for 1.9 seconds after leaving and back to 9999 by 2.1.
        var door = Make("Locker", -10);
        var body = door.AddComponent<Rigidbody2D>();
        Add<LockedDoorKey>(Zone("Key", 5), ("door", door.AddComponent<LockerDoor>()));
        var player = Mover("Player", 0);
        Host.Frame();
        Assert.Equal(9999f, body.mass);
        MoveTo(player.transform, 5);
        Assert.Equal(.1f, body.mass);
        MoveTo(player.transform, 0);
        Host.Run(1.9f);
        Assert.Equal(.1f, body.mass);
        Host.Run(.2f);
        Assert.Equal(9999f, body.mass);
    }

    [Fact]
    public void AFakeBlockHidesWhileThePlayerIsInsideAndNearThingsFadeIn()
    {
        // The fake block's alpha is 0 on the first frame and 1 after the player moves to x = 1.5.
        // At that point the player is 1.5 units from the edge of the sign's 2-wide box, and the
        // sign's .625 equals 1 - 1.5 / 4 for its distance of 4.
        var player = StartGame();
        var fake = Make("Fake block");
        var fakeSprite = fake.AddComponent<SpriteRenderer>();
        Box(fake, 2, 2);
        fake.AddComponent<FakeBlock>();
        var sign = Make("Sign", 4);
        var signSprite = sign.AddComponent<SpriteRenderer>();
        Box(sign, 2, 2);
        Add<ProximityShow>(sign, ("distance", 4f));
        Host.Frame();
        Assert.Equal(0f, fakeSprite.color.a);
        Assert.Equal(.25f, signSprite.color.a, 4);
        MoveTo(player.transform, 1.5f);
        Assert.Equal(1f, fakeSprite.color.a);
        Assert.Equal(.625f, signSprite.color.a, 4);
    }

    [Fact]
    public void ThePlayerNearbySwaysBrushAndPopsPoppersInAndOut()
    {
        // The brush sways only once the player reaches it. The popper plays PopIn with playerNear
        // set when the player enters, and PopOut with it cleared when the player leaves.
        var brush = Zone("Brush", 0);
        var sway = brush.AddComponent<Animation>();
        sway.AddClip(new AnimationClip(), "Sway");
        brush.AddComponent<Brush>();
        var popper = Zone("Popper", 4);
        var animator = popper.AddComponent<Animator>();
        Add<Popper>(popper, ("animator", animator), ("enterAnimName", "PopIn"), ("exitAnimName", "PopOut"));
        var player = Mover("Player", -4);
        Host.Frame();
        Assert.False(sway.IsPlaying("Sway"));
        MoveTo(player.transform, 0);
        Assert.True(sway.IsPlaying("Sway"));
        MoveTo(player.transform, 4);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("PopIn") && animator.GetBool("playerNear"));
        MoveTo(player.transform, 8);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("PopOut") && !animator.GetBool("playerNear"));
    }

    [Fact]
    public void EventTriggersSpawnTheirPrefabOrSetTheirAnimatorBoolOnce()
    {
        // Type 1 spawns the prefab as a child of its zone, and type 2 sets the named animator
        // bool. Entering the spawner twice still leaves a single Spark clone, so it spawns only
        // once.
        var prefab = Make("Spark", -50);
        prefab.AddComponent<SpriteRenderer>();
        var spawner = Zone("Spawner", 0);
        Add<EventTrigger>(spawner, ("type", 1), ("prefab", prefab));
        var gate = Make("Gate").AddComponent<Animator>();
        Add<EventTrigger>(Zone("Opener", 4), ("type", 2), ("animator", gate), ("animatorBool", "open"));
        var player = Mover("Player", -4);
        MoveTo(player.transform, 0);
        MoveTo(player.transform, -4);
        MoveTo(player.transform, 0);
        // Instantiated copies take Unity's "(Clone)" suffix, which tells the spawned copy apart
        // from the prefab.
        var sparks = Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.name == "Spark(Clone)").ToArray();
        Assert.Single(sparks);
        Assert.Same(spawner.transform, sparks[0].transform.parent);
        Assert.False(gate.GetBool("open"));
        MoveTo(player.transform, 4);
        Assert.True(gate.GetBool("open"));
    }

    [Fact]
    public void ASwitchPowersItsLightsUpOverTimeWithItsSoundsAndOffWhenLeft()
    {
        // On the first frame the light is off, the lamp shows its second sprite and the lever its
        // first. Entering the switch clicks and flips the lever sprite at once, while the lit lamp
        // sprite and the buzz come as intensity rises, about halfway to 2 after a second. Leaving
        // and waiting a second brings all three back.
        var lamp = Make("Powered lamp", 10);
        var lampSprite = lamp.AddComponent<SpriteRenderer>();
        var light = Make("Glow", 0, 0, lamp.transform).AddComponent<Light2D>();
        var lampSprites = new[] { new Sprite(), new Sprite() };
        var powered = Add<PoweredLight>(lamp, ("lamps", lampSprites));
        var lever = Zone("Switch", 0);
        var leverSprite = lever.AddComponent<SpriteRenderer>();
        var click = lever.AddComponent<AudioSource>();
        var buzz = Make("Buzz").AddComponent<AudioSource>();
        var leverSprites = new[] { new Sprite(), new Sprite() };
        Add<LightPowerer>(lever, ("switches", leverSprites), ("intensity", 2f), ("lights", new List<PoweredLight> { powered }),
            ("switchClip", Clip("Click")), ("buzzClip", Clip("Buzz", 5)), ("aSLooped", buzz));
        var player = Mover("Player", -4);
        Host.Frame();
        Assert.Equal((0f, lampSprites[1], leverSprites[0]), (light.intensity, lampSprite.sprite, leverSprite.sprite));
        MoveTo(player.transform, 0);
        Assert.True(click.isPlaying && !buzz.isPlaying);
        Assert.Same(leverSprites[1], leverSprite.sprite);
        Host.Run(1f);
        Assert.Equal(1f, light.intensity, 1);
        Assert.Same(lampSprites[0], lampSprite.sprite);
        Assert.True(buzz.isPlaying);
        MoveTo(player.transform, -4);
        Host.Run(1f);
        Assert.Equal((0f, lampSprites[1], leverSprites[0]), (light.intensity, lampSprite.sprite, leverSprite.sprite));
    }

    [Fact]
    public void LampsFlickerAndPulseAndPulsersSwell()
    {
        var lamp = Make("Lamp");
        var lampSprite = lamp.AddComponent<SpriteRenderer>();
        var hum = lamp.AddComponent<AudioSource>();
        var glow = Make("Lamp light").AddComponent<Light2D>();
        var lampSprites = new[] { new Sprite(), new Sprite() };
        // The pulse curve runs from 1 to 2. About 30 seconds in, the glow's highest sample over 3
        // seconds is 2, and at least one sample shows the first lamp sprite.
        Add<Lamp>(lamp, ("pulseCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2))), ("lamps", lampSprites), ("lights", new[] { glow }));
        var light = Make("Light").AddComponent<Light>();
        // With both waits at 0, the light reads 1.5 half a second in. The ScalePulser, with both
        // speeds at 1, has a scale of 1.5 at .5 seconds and again at 1.5 seconds.
        Add<Pulse>(light.gameObject, ("light", light), ("minWaitTime", 0f), ("maxWaitTime", 0f));
        var pulser = Make("Pulser");
        Add<ScalePulser>(pulser, ("pulserTransform", pulser.transform), ("pulseOutSpeed", 1f), ("pulseBackSpeed", 1f));
        Host.Run(.5f);
        Assert.Equal(1.5f, light.intensity, 1);
        Assert.Equal(1.5f, pulser.transform.localScale.x, 1);
        Host.Run(1f);
        Assert.Equal(1.5f, pulser.transform.localScale.x, 1);
        Host.Run(29.2f);
        var samples = Enumerable.Range(0, 10).Select(i => { Host.Run(.3f); return (glow.intensity, lampSprite.sprite); }).ToArray();
        Assert.Equal(2f, samples.Max(sample => sample.intensity), 3);
        Assert.Contains(samples, sample => sample.sprite == lampSprites[0]);
    }

    [Fact]
    public void ALightZoneSetsThePlayersLight()
    {
        var player = StartGame();
        // Entering the zone sets the player's child Light2D to intensity .3, with an inner radius
        // of 1 and an outer radius of 4 taken from the radius vector.
        Add<PlayerLightSetter>(Zone("Dark room", -4), ("playerLight", .3f), ("radius", new Vector2(1, 4)));
        MoveTo(player.transform, -4);
        var light = player.GetComponentInChildren<Light2D>();
        Assert.Equal((.3f, 1f, 4f), (light.intensity, light.pointLightInnerRadius, light.pointLightOuterRadius));
    }

    [Fact]
    public void VolumesFollowDistanceAndHeightAndNoteZonesPlayTheirNote()
    {
        var player = StartGame();
        var fountain = Make("Fountain", 4);
        Box(fountain, 2, 2);
        var splash = fountain.AddComponent<AudioSource>();
        // Both volumes read .2 on the first frame. The wind's range is -2 to 8, and the readings
        // fit a linear map: a player height of 1 gives (1 + 2) / 10 = .3.
        Add<ProximityAudio>(fountain, ("distance", 4f), ("maxVolume", .8f), ("audioCurve", linear));
        var wind = Make("Wind").AddComponent<AudioSource>();
        Add<IncreaseVolumeWithHeight>(wind.gameObject, ("audioSource", wind), ("minHeight", -2f), ("maxHeight", 8f));
        var music = Make("Music").AddComponent<AudioSource>();
        Add<MusicManager>(music.gameObject, ("notes", Enumerable.Range(0, 6).Select(i => Clip("Note " + i)).ToArray()));
        // Entering the 3-wide zone with note C# starts the music source.
        Add<NoteTrigger>(Zone("Note", -4, 0, 3), ("note", "C#"));
        Host.Frame();
        Assert.Equal((.2f, .2f), (splash.volume, wind.volume));
        Assert.False(music.isPlaying);
        MoveTo(player.transform, -4, 1);
        Assert.True(music.isPlaying);
        Assert.Equal(.3f, wind.volume, 4);
        var tune = Make("Tune");
        tune.AddComponent<AudioSource>();
        tune.AddComponent<MusicManager>();
        Host.Frame();
        // The tune's MusicManager has no notes set, so nothing is asserted; the test passes as
        // long as playNote throws nothing.
        tune.GetComponent<MusicManager>().playNote("G", 1);
    }

    [Fact]
    public void TheBellRingsItsCountThenCountsOnBackTo1After12()
    {
        var bell = Make("Clock bell");
        var sound = bell.AddComponent<AudioSource>();
        // With 12 rings and 20 seconds between rounds, the bell is ringing at 11.2 seconds and
        // quiet by 12.2, then rings again by 20.2 and is quiet by 21.2.
        Add<Bell>(bell, ("clip", Clip("Dong")), ("numOfRings", 12), ("timeBetweenRings", 20f));
        Host.Run(11.2f);
        Assert.True(sound.isPlaying);
        Host.Run(1f);
        Assert.False(sound.isPlaying);
        Host.Run(8f);
        Assert.True(sound.isPlaying);
        Host.Run(1f);
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void Fire1RunsTheHitSliderUpAndDownThenResetsIt()
    {
        // Pressing Fire1 runs the slider up to about .8 by .4 seconds, back to about .5 by .75,
        // and down to 0 by 1.25, with aiming and startingLaunch both false.
        var player = StartGame();
        var slider = Make("Hit slider").AddComponent<Slider>();
        var aim = Add<HitSlider>(Make("Aim"), ("player", player.gameObject), ("maxSpot", Make("Max spot")));
        Host.Frame();
        Host.PressButton("Fire1");
        Host.Run(.4f);
        Assert.False(aim.aiming);
        Assert.InRange(slider.value, .75f, .85f);
        Host.Run(.35f);
        Assert.InRange(slider.value, .4f, .6f);
        Host.Run(.5f);
        Assert.Equal(0f, slider.value);
        Assert.False(aim.startingLaunch);
    }

    [Fact]
    public void TheLaunchSliderOscillatesTurnsWithHorizontalAndFiresTheLauncher()
    {
        var player = StartGame();
        var launch = Make("Launch slider");
        var slider = launch.AddComponent<Slider>();
        // With Horizontal held at 1 and rotateSpeed 90, 1.5 seconds gives a turn of 135 degrees in
        // the negative direction, read back as 225, while the slider reads .5. Holding Fire1 then
        // sets launching and returns the angle to 0.
        Add<LaunchSlider>(launch, ("player", player.gameObject), ("maxSpot", Make("Max spot")), ("rotateSpeed", 90f));
        Host.SetAxis("Horizontal", 1f);
        Host.Run(1.5f);
        Assert.Equal(.5f, slider.value, 1);
        Assert.Equal(225f, launch.transform.eulerAngles.z, 0);
        Host.SetAxis("Fire1", 1f);
        Host.Frame();
        Assert.True(player.launching);
        Assert.Equal(0f, launch.transform.eulerAngles.z);
    }

    [Fact]
    public void ADraggedObjectFollowsTheMouseAndATextFadesOut()
    {
        // The camera at z = -10 is used to convert the mouse position to the world. Dragging 192
        // pixels right of the centre (960, 540) puts the thing at x ≈ 1.778 with z held at 0; the
        // numbers fit a view 10 units tall, since 192 × 10 / 1080 = 1.778.
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        var thing = Make("Thing");
        Box(thing, 1, 1);
        thing.AddComponent<GoToMouseOnDrag>();
        var text = Make("Title").AddComponent<TextMeshProUGUI>();
        // The title's red channel falls from 1 to 0 within a second.
        Add<InstantFadeOut>(text.gameObject, ("FadeText", text));
        Host.SetMouse(new Vector3(960, 540, 0), true);
        Host.Frame();
        Host.SetMouse(new Vector3(1152, 540, 0), true);
        Host.Frame();
        Assert.Equal(1.7778f, thing.transform.position.x, 3);
        Assert.Equal(0f, thing.transform.position.z);
        Assert.Equal(1f, text.color.r);
        Host.Run(1f);
        Assert.Equal(0f, text.color.r);
    }
}
