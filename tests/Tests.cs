/*
 * Drives the scene through Program.Command as typed lines would and checks what the game's scripts
 * leave in the scene and in gv. The constructor, which xUnit runs before each test, clears the
 * player loop, sets every gv field to its type's default and the time scale to 1, and builds a
 * level-2 scene, so no test sees another's objects or flags. Time.time is not reset, so every
 * timing below is counted in frames from the test's own commands, each of which runs at least one
 * frame.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

// The scene and gv are static: the tests share one class, each on a newly built scene.
public class Tests
{
    static GameObject Car => GameObject.Find("Car");

    public Tests()
    {
        Build(2);
    }

    static void Build(int level)
    {
        PlayerLoop.Clear();
        foreach (var field in typeof(gv).GetFields())
        {
            field.SetValue(null, Activator.CreateInstance(field.FieldType));
        }
        Time.timeScale = 1;
        Program.BuildScene(level);
    }

    static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            // Fails the test on any rejected line, so a mistyped command cannot pass unnoticed
            // with no frames run.
            Assert.True(Program.Command(command));
        }
    }

    [Fact]
    public void LevelSetsTheCameraBackdrop()
    {
        // One frame is run first, since the level scripts only wake and start during a frame.
        Run("frames 1");
        Assert.Equal(2, gv.level);
        Assert.Equal("RGBA(0.49, 0.58, 0.55, 0.00)", GameObject.Find("Player_Camera").GetComponent<Camera>().backgroundColor.ToString());
        Build(7);
        Run("frames 1");
        Assert.Equal(7, gv.level);
        Assert.Equal(new Color(), GameObject.Find("Player_Camera").GetComponent<Camera>().backgroundColor);
    }

    [Fact]
    public void HorizontalDragTurnsTheCameraAndCoasts()
    {
        var cam = GameObject.Find("Player_Camera").transform;
        // Each touch command runs its own frame: a 50-pixel drag to the right over two frames,
        // then two frames with no touch.
        Run("touch began 100 100", "touch moved 150 100", "frames 2");
        float turned = cam.forward.x;
        Assert.True(turned < 0);
        Assert.Equal(0, cam.forward.y, 3);
        Run("frames 5");
        // Still turning after the finger lifts, so forward.x keeps falling.
        Assert.True(cam.forward.x < turned);
        Run("frames 60");
        Assert.True(cam.forward.x < -0.7f);
    }

    [Fact]
    public void FrameCounterShowsTheAverageRateAndZeroWhenPaused()
    {
        var text = GameObject.Find("tmp_fps").GetComponent<TextMeshPro>();
        // Seven frames at 30 per second leave the text unset; the eighth gives "30".
        Run("frames 7 30");
        Assert.Null(text.text);
        Run("frames 1 30");
        Assert.Equal("30", text.text);
        // With time paused the counter reads 0 after another eight frames.
        Time.timeScale = 0;
        Run("frames 8 30");
        Assert.Equal("0", text.text);
    }

    [Fact]
    public void IntroMusicFadesInToHalfTheSavedVolumeAndOut()
    {
        // Written into the current folder, where the PlayerPrefs stub reads it.
        File.WriteAllText("playerprefs", "volume=0.5");
        var music = GameObject.Find("Looper").GetComponent<AudioSource>();
        Run("intro on", "frames 20");
        // Twenty frames at 60 per second, a third of a second, bring the volume to about half of
        // the saved 0.5.
        Assert.Equal(0.25, music.volume, 0.026);
        Run("intro off", "frames 80");
        Assert.True(music.isPlaying);
        // Still playing 80 frames after intro off, stopped 110 frames after it.
        Run("frames 30");
        Assert.False(music.isPlaying);
        Run("intro on");
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void PickupSpinsAndGivesNitroWithinSevenUnits()
    {
        var pickup = GameObject.Find("Nitro1").transform;
        // At z = 12 the car is 8 units from the pickup at z = 20, out of reach; at 14 it is 6
        // units away, within reach.
        Run("move 0 0 12", "frames 2");
        Assert.Equal(0, gv.nitros);
        // Expects forward.x to equal sin 2.5°, a turn of 2.5 degrees by this point.
        Assert.Equal(MathF.Sin(2.5f * MathF.PI / 180), pickup.forward.x, 4);
        Run("move 0 0 14");
        Assert.Equal(1, gv.nitros);
        Assert.True(GameObject.Find("AUDIOcontrol").GetComponent<AUDIOcontrol>().sounds[1].isPlaying);
        // The count stays at 1 over two more frames, so the same pickup gives no second charge.
        Run("frames 2");
        Assert.Equal(1, gv.nitros);
    }

    [Fact]
    public void NitroBoostsWhileDrivingWithACharge()
    {
        var player = Car.GetComponent<PepPlayer>();
        var controller = Car.GetComponent<RCCCarControllerV2>();
        var body = Car.GetComponent<Rigidbody>();
        // With no charge nitro does nothing; then a charge while not driving is kept unused.
        Run("go", "nitro");
        Assert.False(gv.nitroactiv);
        gv.isdriving = false;
        gv.nitros = 1;
        Run("nitro");
        Assert.Equal(1, gv.nitros);
        gv.isdriving = true;
        Run("nitro");
        Assert.Equal(0, gv.nitros);
        Assert.Equal(200, controller.maxspeed);
        Assert.True(player.nitros[0].enabled && player.nitrotrails[1].enabled && player.nitroAudioSource.isPlaying);
        Assert.True(body.velocity.z > 0);
        float speed = body.velocity.z;
        Run("frames 30");
        // Force is applied per second, not per frame: 30 frames at 60 and 60 frames at 120 each
        // last half a second and add the same speed, so the total after both is twice the first
        // gain.
        float gain = body.velocity.z - speed;
        Run("frames 60 120");
        Assert.Equal(2 * gain, body.velocity.z - speed, 0.01);
        // Lifting the car to y = 5 puts its wheel above the 0.5 radius, off the ground, so its
        // speed then stays fixed.
        Run("move 0 5 0", "frames 1");
        speed = body.velocity.z;
        Run("frames 100");
        Assert.Equal(speed, body.velocity.z);
        // About 2.7 s after the boost began it is still on; half a second later the top speed is
        // back to 140 and the flames and trails are off.
        Assert.Equal(200, controller.maxspeed);
        Run("frames 30");
        Assert.Equal(140, controller.maxspeed);
        Assert.False(player.nitros[0].enabled || player.nitrotrails[1].enabled);
    }

    [Fact]
    public void RespawnButtonReturnsTheCarAfterThreeSecondsOnceRacing()
    {
        // Before go, respawn does nothing even after 200 frames.
        Run("move 0 0 30", "respawn", "frames 200");
        Assert.Equal(30, Car.transform.position.z);
        // Once racing, the car is still away 172 frames (about 2.9 s) after the go, and back at
        // the origin node after 20 more (about 3.2 s).
        Run("go", "respawn", "frames 170");
        Assert.Equal(30, Car.transform.position.z);
        Run("frames 20");
        Assert.Equal(0, Car.transform.position.z);
    }

    [Fact]
    public void ResetZoneReturnsTheCarAtMostOnceASecond()
    {
        Run("move 0 0 30");
        // A collider not tagged rebirth does not reset the car.
        Car.SendMessage("OnTriggerEnter", new GameObject("Wall").AddComponent<Collider>());
        Run("frames 10");
        Assert.Equal(30, Car.transform.position.z);
        // Five frames after the rebirth the car is still away; after seven, about 0.12 s, it is
        // back at the origin.
        Run("rebirth", "frames 4");
        Assert.Equal(30, Car.transform.position.z);
        Run("frames 2");
        Assert.Equal(0, Car.transform.position.z);
        // A second rebirth within a second of the first is ignored.
        Run("move 0 0 30", "rebirth", "frames 10");
        Assert.Equal(30, Car.transform.position.z);
        Run("frames 60");
        // Without a race manager, a rebirth after the one-second wait does nothing either.
        RaceManager.instance = null;
        Run("rebirth", "frames 10");
        Assert.Equal(30, Car.transform.position.z);
    }
}
