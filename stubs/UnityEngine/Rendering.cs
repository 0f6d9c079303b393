// Stand-in for the Unity engine (UnityEngine): what is drawn (Renderer, SpriteRenderer, Sprite, Shader, GUIText, ParticleSystem); nothing is drawn.

namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            return new Sprite();
        }
    }

    public class Shader : Object
    {
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        // The Renderer on the same object, added when missing.
        public new Renderer renderer {
            get {
                Renderer r = GetComponent<Renderer>();
                return r != null ? r : gameObject.AddComponent<Renderer>();
            }
        }
    }
}
