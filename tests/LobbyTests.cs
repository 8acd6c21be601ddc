/*
 * Lobby tests under xUnit. Each starts from Engine.Reset, builds the lobby, sets saved progress,
 * cursor position and clicks, and advances with Scenes.Wait. They then check the light, the fade,
 * the masks and dialogue shown, the highlight and the scene asked for. The last test drives
 * Program.Main with scripted console input.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LobbyTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this Reset runs before every one.
    /// </summary>
    public LobbyTests() => Engine.Reset();

    /// <summary>
    /// Only active masks and an open dialogue's Text are found, so a closed dialogue leaves nothing
    /// after the colon.
    /// </summary>
    static string Shown() => string.Join(",", new[] { "Mask 1", "Mask 2", "Mask 3" }.Where(name => GameObject.Find(name)))
        + ": " + Object.FindFirstObjectByType<Text>()?.text;

    [Fact]
    public void AFirstVisitRampsTheLightOverTwoSecondsAndOpensTheFirstDialogue()
    {
        Scenes.Lobby();
        Scenes.Wait(1);
        var light = Object.FindFirstObjectByType<Light>();
        Assert.InRange(light.intensity, 0.9f, 1.1f);
        Scenes.Wait(1.1f);
        Assert.Equal(2, light.intensity);
        Assert.Equal("Mask 1: Welcome to the theatre.", Shown());
        Assert.True(SoundManager.Instance.GetComponent<AudioSource>().isPlaying);
    }

    [Theory]
    [InlineData(1, "Mask 1,Mask 2: You are back.")]
    [InlineData(5, "Mask 1,Mask 2,Mask 3: The last mask is yours.")]
    public void SavedProgressFadesInWithTheMasksUpToItAndItsDialogueClampedToTheLast(int savedStage, string shown)
    {
        PlayerPrefs.SetInt("MaskStage", savedStage);
        Scenes.Lobby();
        Scenes.Wait(1.5f);
        Assert.InRange(Object.FindFirstObjectByType<CanvasGroup>().alpha, 0.2f, 0.3f);
        Assert.Equal(shown, Shown());
    }

    [Fact]
    public void OnceTheDialogueClosesTheMaskUnderTheCursorHighlightsAndAClickLoadsItsStage()
    {
        string asked = null;
        SceneManager.sceneRequested = name => asked = name;
        PlayerPrefs.SetInt("MaskStage", 2);
        Scenes.Lobby();
        // The screen centre casts a ray straight along +z from the camera at the origin onto Mask
        // 2 at (0, 0, 5).
        var middleMask = new Vector3(400, 300, 0);
        Input.mousePosition = middleMask;
        Scenes.Wait(0.5f);
        Input.Press(0);
        Scenes.Wait(0.5f);
        Assert.Null(GameObject.Find("Mask 2 Highlight"));
        Input.Press(0); // the last line closes the dialogue
        Scenes.Wait(0.2f);
        Assert.NotNull(GameObject.Find("Mask 2 Highlight"));

        // Here the ray rises 0.48 per unit, reaching 2.4 at z 5, well clear of a sphere of radius
        // 0.5.
        Input.mousePosition = new Vector3(400, 550, 0); // above the masks
        Scenes.Wait(0.6f);
        Assert.Null(GameObject.Find("Mask 2 Highlight"));
        Input.mousePosition = middleMask;
        Scenes.Wait(0.2f);
        Input.Press(0);
        Scenes.Wait(0.02f);
        Assert.Equal("Stage2", asked);
    }

    [Fact]
    public void TheStartFeedsTypedInputAndAClickedMaskLeadsOnToTheStage()
    {
        // Cursor x 192 aims at Mask 1 at x -2; the console input ends after the last click, so
        // Main returns.
        System.Console.SetIn(new System.IO.StringReader("wait 1\nmouse 192 300\nclick\nclick\nwait 0.2\nclick\n"));
        Program.Main(new[] { "lobby" });
        Assert.NotNull(PlayerController.Instance);
    }
}
