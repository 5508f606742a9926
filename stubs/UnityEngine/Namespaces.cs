// Stand-in for Unity namespaces the game only imports (UI, EventSystems, Networking) and for
// the immediate-mode GUI, which draws nothing here. One type in each keeps the namespace in the assembly.
namespace UnityEngine.UI { public class Text : MonoBehaviour { public string text { get; set; } } }
namespace UnityEngine.EventSystems { public class EventSystem : MonoBehaviour { } }
namespace UnityEngine.Networking { public class UnityWebRequest { } }

namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
    }
}
