// Stand-in for Unity's engine: its other namespaces. One that the scripts only import holds a
// placeholder, as across assemblies a namespace exists only through a type.
using System;

namespace UnityEngine.Events { class Placeholder { } }
namespace UnityEngine.Rendering.Universal { class Placeholder { } }
namespace UnityEngine.Audio { class Placeholder { } }
namespace UnityEngine.U2D { class Placeholder { } }
namespace UnityEngine.Playables { class Placeholder { } }
namespace UnityEngine.Animations { class Placeholder { } }

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // No scene files exist here: the host builds the scene that the name asks for.
        public static Action<string> sceneRequested;
        public static void LoadScene(string sceneName) => sceneRequested?.Invoke(sceneName);
    }
}

namespace UnityEngine.UI { public class Text : Component { public string text; } }
namespace UnityEngine.Experimental.GlobalIllumination { public struct SpotLight { } }
