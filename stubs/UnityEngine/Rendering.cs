// Stand-in for Unity's rendering types (the Unity engine is not available here): Camera, Sprite and
// SpriteRenderer keep their settings; nothing is drawn. Cameras draw to Screen (1080x1920 by default).
namespace UnityEngine
{
    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }

        // Host helper (Unity makes sprites on import): a blank placeholder sprite with a name and a size in pixels.
        public static Sprite Create(string name, int width = 100, int height = 100)
        {
            Texture2D texture = new Texture2D(width, height) { name = name };
            return new Sprite { name = name, texture = texture, rect = new Rect(0f, 0f, width, height) };
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        // Orthographic: the view is 2*orthographicSize world units high, centred on the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (2f * orthographicSize);
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) * pixelsPerUnit + pixelWidth / 2f, (position.y - c.y) * pixelsPerUnit + pixelHeight / 2f, position.z - c.z);
        }
    }
}
