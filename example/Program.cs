/*
 * Runs the game scripts from the console in place of Unity. The first argument picks the stage or
 * the lobby, and a second one seeds saved progress. After that, each input line becomes one Input
 * change or script call, then one frame, then one printed status line. The SceneManager hook
 * stores the requested scene in asked, and the loop reads it after each frame to swap the lobby
 * for the stage once.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The start, doing Unity's part: loads a scene, feeds each typed command to Input, runs a frame and
// prints what the screen would show.
public static class Program
{
    static string asked;

    public static void Main(string[] args)
    {
        // Invariant culture makes float.Parse read "0.5" and the F2 outputs write a dot, whatever
        // the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.sceneRequested = name => asked = name;
        bool onStage = args.FirstOrDefault() == "stage";
        // Saved progress, there before the first frame.
        if (args.Length > 1) PlayerPrefs.SetInt("MaskStage", int.Parse(args[1]));
        if (onStage) Scenes.Stage();
        else Scenes.Lobby();

        for (string line; (line = Console.ReadLine()) != null;)
        {
            // A blank line leaves words empty, so words[0] throws and the line is skipped as
            // unknown.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    case "key": Input.Press(Enum.Parse<KeyCode>(words[1])); break;
                    // The axis name is every word between the command and the last one, so "axis
                    // Mouse X 100" sets "Mouse X" to 100.
                    case "axis": Input.SetAxis(string.Join(" ", words[1..^1]), float.Parse(words[^1])); break;
                    case "mouse": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
                    case "click": Input.Press(0); break;
                    // One frame less, because the loop runs one more below: "wait 1" gives
                    // Wait(0.98), which is 49 frames, plus that one makes 50 frames, one second.
                    case "wait": Scenes.Wait(float.Parse(words[1]) - Scenes.FrameLength); break;
                    case "call": Call(words); break;
                    default: throw new FormatException();
                }
            }
            catch (Exception e) when (e is not System.Reflection.TargetInvocationException)
            {
                // Parse and lookup failures skip the line and run no frame. An exception thrown
                // inside a called script arrives wrapped in TargetInvocationException, passes the
                // filter and ends Main.
                Console.WriteLine("unknown, skipped: " + line);
                continue;
            }
            Engine.Frame(Scenes.FrameLength);
            if (asked != null && !onStage)
            {
                // The stage that a mask asked for takes the lobby's place.
                Engine.Reset();
                Scenes.Stage();
                onStage = true;
            }
            Console.WriteLine(onStage ? StageLine() : LobbyLine());
        }
    }

    // A script's public method, called as a scene event would.
    static void Call(string[] words)
    {
        // Takes the first active object of that name and its first script with such a public
        // method, as in "call Spotlight SetLightPositionSmooth -0.5". Each further word becomes a
        // bool, or else a float.
        var script = GameObject.Find(words[1]).GetComponents<MonoBehaviour>().First(s => s.GetType().GetMethod(words[2]) != null);
        var values = words.Skip(3).Select(value => bool.TryParse(value, out bool flag) ? flag : (object)float.Parse(value));
        script.GetType().GetMethod(words[2]).Invoke(script, values.ToArray());
    }

    static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();
    static Vector3 At(string name) => GameObject.Find(name).transform.position;
    static string Sounds() => string.Join(",", SoundManager.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));

    static string LobbyLine()
    {
        var masks = new[] { "Mask 1", "Mask 2", "Mask 3" }.Where(name => GameObject.Find(name));
        // When the dialogue is closed its Text sits on an inactive panel, so Find gives null and
        // the line reads "closed".
        return $"light {Find<Light>().intensity:F2} | fade {Find<CanvasGroup>().alpha:F2} | masks {string.Join(",", masks)} | highlight "
            + $"{masks.FirstOrDefault(name => GameObject.Find(name + " Highlight")) ?? "-"} | dialogue {Find<Text>()?.text ?? "closed"}"
            + $" | sounds {Sounds()} | scene {asked ?? "-"}";
    }

    static string StageLine()
    {
        var player = PlayerController.Instance;
        var light = Find<SpotLightController>();
        return $"cursor {Cursor.lockState} {(Cursor.visible ? "visible" : "hidden")} | player x {At("Player").x:F2}"
            + $" ({player.GetPercentageInBounds():F2}) looks {player.transform.forward} | follower {At("Follower")} | spotlight x "
            + $"{At("Spotlight").x:F2} ({light.GetPercentageInBounds():F2}) | actor x {At("Actor").x:F2} {(light.IsActorInRange ? "in" : "out of")}"
            + $" the light | crane z {GameObject.Find("Crane").transform.localPosition.z:F2} | sounds {Sounds()}";
    }
}
