/*
 * Builds the lobby and stage objects in code and fills their serialized fields through Engine.Set,
 * as there are no scene files. Each AddComponent runs Awake at once, before Set fills any fields.
 * Start runs only in the first Engine.Frame, after all fields are in place. Wait advances time in
 * whole fixed frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Builds the lobby and the stage with their serialized values, as Unity would from scene files.
public static class Scenes
{
    public const float FrameLength = 0.02f;

    static readonly string[][] DialogueLines =
    {
        new[] { "Welcome to the theatre.", "Click a mask." },
        new[] { "You are back.", "A new mask waits." },
        new[] { "The last mask is yours.", "Take the stage." },
    };

    // A new object with the component (a Transform is there already).
    static T Add<T>(string name, Vector3 position = default, Transform parent = null) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        // The parent is set first, so the position given is stored relative to it: the crane at
        // (0, 6, 10) under a stage at (0, 0, 10) gets localPosition (0, 6, 0).
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        // GetComponent comes first so that Add<Transform> returns the Transform every GameObject
        // already has instead of adding a second one.
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    public static void Wait(float seconds)
    {
        // Rounds to the nearest frame count: 1 s is 50 frames, 0.5 s is 25, and anything under
        // 0.01 s runs none.
        for (int i = 0; i < (int)(seconds / FrameLength + 0.5f); i++)
        {
            Engine.Frame(FrameLength);
        }
    }

    public static void Lobby()
    {
        // Updated before the dialogue, so the click that closes it picks no mask.
        var lobby = Add<LobbyManager>("Lobby Manager");
        // The tag lets Camera.main find it; at the origin with no rotation it looks along +z.
        Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
        var startLight = Add<Light>("Start Light");
        Add<SoundManager>("Sound Manager");

        var masks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            string name = "Mask " + (i + 1);
            // The masks stand at x -2, 0 and 2 at z 5. On the 800 by 600 camera, screen point
            // (400, 300) aims at Mask 2 and (192, 300) at Mask 1.
            var mask = Add<MaskHighlight>(name, new Vector3(2 * i - 2, 0, 5));
            var highlight = Add<Transform>(name + " Highlight", default, mask.transform).gameObject;
            // An inactive highlight stays hidden from GameObject.Find until StartHighlight.
            highlight.SetActive(false);
            // Only these model spheres are on layer 6, the one bit set in maskLayer.
            Add<Collider>(name + " Model", mask.transform.position, mask.transform).gameObject.layer = 6;
            Engine.Set(mask, ("highlight", highlight), ("stageScene", "Stage" + (i + 1)));
            masks[i] = mask.gameObject;
        }

        var dialogueSystem = Add<DialoguePlayer>("Dialogue");
        var text = Add<Text>("Dialogue Panel", default, dialogueSystem.transform);
        text.gameObject.SetActive(false);
        Engine.Set(dialogueSystem, ("panel", text.gameObject), ("text", text));
        var fade = Add<CanvasGroup>("Fade");
        fade.alpha = 0;
        Engine.Set(fade.gameObject.AddComponent<FadePanel>(), ("canvasGroup", fade));

        Engine.Set(lobby, ("startLight", startLight), ("lightTransitionRange", new Vector2 { y = 2 }), ("maskObj", masks),
            ("dialogues", DialogueLines.Select(lines => new Dialogue { lines = lines }).ToArray()),
            ("dialogueSystem", dialogueSystem), ("maskLayer", new LayerMask { value = 1 << 6 }));
        lobby.mainAudioLoop = new AudioClip("Main Loop", 60);
    }

    public static void Stage()
    {
        Add<SoundManager>("Game").gameObject.AddComponent<ChangeMouseStateOnEscape>();
        var player = Add<PlayerController>("Player", new Vector3(0, 1.6f, 0));
        Engine.Set(player, ("forwardRunMultiplier", 2.0f), ("walkSFX", new AudioClip("Walk", 1)), ("runSFX", new AudioClip("Run", 0.6f)),
            ("CaseSounds", new[] { new AudioClip("Case Rattle", 2) }));
        Add<GoTo>("Follower").target = player.transform;

        var spotlight = Add<SpotLightController>("Spotlight", new Vector3(0, 0, 10));
        Engine.Set(spotlight.gameObject.AddComponent<Collider>(), ("radius", 1.5f), ("isTrigger", true));
        Engine.Set(spotlight, ("craneSFX", new AudioClip("Crane", 4)), ("tagToDetect", "Actor"));

        // The actor starts in the light, its collider on a child of the tagged root.
        var actor = Add<ActorController>("Actor", new Vector3(0, 0, 10));
        actor.gameObject.tag = "Actor";
        Add<Collider>("Actor Body", actor.transform.position, actor.transform);

        var stage = Add<MoveLightRandomly>("Stage", new Vector3(0, 0, 10));
        stage.gameObject.AddComponent<MoveActorRandomly>();
        Engine.Set(stage, ("crane", Add<Transform>("Crane", new Vector3(0, 6, 10), stage.transform)));
    }
}
