/*
 * Stage tests under xUnit. The constructor resets the engine and builds a fresh stage. Each test
 * then sets axes, keys or script calls, advances with Scenes.Wait, and checks positions,
 * percentages, cursor state and which sounds play. The expected numbers come from fixed 0.02 s
 * frames.
 */
using UnityEngine;
using Xunit;

public class StageTests
{
    readonly PlayerController player;
    readonly SpotLightController spotlight;

    public StageTests()
    {
        Engine.Reset();
        Scenes.Stage();
        player = PlayerController.Instance;
        spotlight = Object.FindFirstObjectByType<SpotLightController>();
    }

    [Fact]
    public void ThePlayerLooksWithinTheAngleLimits()
    {
        // Axes hold their value until set again, so every frame of the wait reads 100.
        Input.SetAxis("Mouse X", 100);
        Input.SetAxis("Mouse Y", 100);
        // The expected vector is yaw 30 and pitch 15: (sin 30·cos 15, sin 15, cos 30·cos 15) ≈
        // (0.48, 0.26, 0.84).
        Scenes.Wait(1);
        // Mouse up looks up: 30 degrees right and 15 up are the limits.
        Assert.Equal("(0.48, 0.26, 0.84)", player.transform.forward.ToString());
    }

    [Fact]
    public void ThePlayerStrafesWithinTheBoundsThatThePercentageMapsToMinusOneToOneWithFootstepsWhileMoving()
    {
        Input.SetAxis("Horizontal", 1);
        Scenes.Wait(2);
        // 2 s gives x 2 and percentage 0.5. Three more seconds would reach 5, but the test expects
        // the player to stop at x 4, percentage 1.
        Assert.Equal(0.5f, player.GetPercentageInBounds(), 3);
        var footsteps = SoundManager.Instance.GetComponent<AudioSource>();
        Assert.Equal((true, "Walk"), (footsteps.isPlaying, footsteps.clip.name));
        Scenes.Wait(3);
        Assert.Equal((4, 1), (player.transform.position.x, player.GetPercentageInBounds()));
        Input.SetAxis("Horizontal", 0);
        Scenes.Wait(0.1f);
        Assert.False(footsteps.isPlaying);
    }

    [Fact]
    public void ThePlayerWalksForwardAtMoveForwardSpeedAndRunsAtItsMultiplierWithALoopingCaseSound()
    {
        player.SetShouldMoveForwardAuto(true);
        Scenes.Wait(1);
        // One second of walking reaches z 5; four more at twice that speed add 40, making 45.
        Assert.Equal(5, player.transform.position.z, 3);
        player.SetIsRunning(true);
        Scenes.Wait(4);
        Assert.Equal(45, player.transform.position.z, 3);
        Assert.Single(SoundManager.Instance.GetComponents<AudioSource>(), s => s.clip.name.StartsWith("Case") && s.isPlaying);
    }

    [Fact]
    public void ASecondPlayerDestroysItselfAndLeavesTheFirstAsTheInstance()
    {
        // The second instance's Awake runs inside AddComponent, before the assert.
        new GameObject("Second Player").AddComponent<PlayerController>();
        Assert.Same(player, PlayerController.Instance);
    }

    [Fact]
    public void EscapeTogglesTheCursorStartingLocked()
    {
        Scenes.Wait(0.1f);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
        Input.Press(KeyCode.Escape);
        // A pressed key lasts one frame, and 0.02 s runs exactly one.
        Scenes.Wait(0.02f);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void TheFollowerCopiesThePlayersPositionAndStaysWithoutATarget()
    {
        var follower = GameObject.Find("Follower").GetComponent<GoTo>();
        Input.SetAxis("Horizontal", 1);
        Scenes.Wait(1);
        Assert.Equal(player.transform.position, follower.transform.position);
        follower.target = null;
        Scenes.Wait(1);
        // One second of strafing put the follower at x 1, and it stays there once target is null.
        Assert.Equal(1, follower.transform.position.x, 3);
    }

    [Fact]
    public void TheSpotlightMovesWithinItsBoundsWithTheCraneSoundAndSeesOnlyTheTaggedActor()
    {
        Scenes.Wait(0.1f);
        // The spotlight and the actor body start at the same point, within 1.5 + 0.5 of each
        // other, so the first frame reports an overlap.
        Assert.True(spotlight.IsActorInRange);
        spotlight.SetLightPositionSmooth(-0.5f);
        var craneSound = Assert.Single(SoundManager.Instance.GetComponents<AudioSource>(), s => s.clip.name == "Crane" && s.isPlaying);
        spotlight.SetLightPositionInstant(2);
        // Position 2 clamps to 1, which is x 10 and ten units from the actor. The untagged prop
        // overlaps the light but must not count.
        new GameObject("Prop").AddComponent<Collider>().transform.position = spotlight.transform.position;
        Scenes.Wait(0.02f);
        Assert.Equal((10, 1, false, false), (spotlight.transform.position.x, spotlight.GetPercentageInBounds(), spotlight.IsActorInRange, craneSound.isPlaying));

        spotlight.SetLightPositionSmooth(-0.5f);
        Scenes.Wait(5.1f);
        Assert.Equal(-0.5f, spotlight.GetPercentageInBounds(), 0.03f);
        Assert.False(craneSound.isPlaying);
    }

    [Fact]
    public void TheLightKeepsAwayFromThePlayerWithTheCraneAtItsPickTimesOnePointThree()
    {
        Input.SetAxis("Horizontal", 1);
        Scenes.Wait(2);
        Input.SetAxis("Horizontal", 0);
        Scenes.Wait(11.5f); // the first pick comes at 10 seconds, the next from 14 on
        var crane = GameObject.Find("Crane").transform;
        Assert.Equal(crane.localPosition.z / 1.3f, spotlight.GetPercentageInBounds(), 0.015f);
        for (int second = 0; second < 60; second++, Scenes.Wait(1))
        {
            // Checks once a second for 60 s that the crane's place divided by 1.3 stays more than
            // 0.25 from the player's percentage.
            Assert.True(Mathf.Abs(crane.localPosition.z / 1.3f - player.GetPercentageInBounds()) > 0.25f);
        }
    }

    [Fact]
    public void TheActorKeepsAwayFromTheLight()
    {
        // The light stays in the middle, where the actor starts.
        Engine.Set(Object.FindFirstObjectByType<MoveLightRandomly>(), ("startCooldown", 100.0f));
        Scenes.Wait(13.5f);
        // The actor's bounds are ±10, so x / 10 is its place on -1..1.
        Assert.True(Mathf.Abs(GameObject.Find("Actor").transform.position.x / 10) > 0.49f);
    }

    [Fact]
    public void ACustomRangeLoopsBackToItsStartOrStops()
    {
        var clip = new AudioClip("Chime", 3);
        // Both play the 1..2 part of a 3 s clip. After a second the looping one is set back to 1,
        // so it is near 1.5 at 1.5 s; the other one stops.
        var looping = SoundManager.Instance.PlaySoundInCustomRange(clip, 1, 2, loop: true);
        var once = SoundManager.Instance.PlaySoundInCustomRange(clip, 1, 2);
        Scenes.Wait(1.5f);
        Assert.InRange(looping.time, 1.4f, 1.6f);
        Assert.Equal((true, false), (looping.isPlaying, once.isPlaying));
    }
}
