// Stand-in for Unity's UI (UnityEngine.UI, and the engine's CanvasRenderer): the image component the mod's
// card art is made of; nothing is drawn.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
        public bool raycastTarget { get; set; } = true;
    }
}
