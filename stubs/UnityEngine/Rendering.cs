// Stand-in for Unity's rendering types: renderers, camera, screen, canvas, textures and sprites hold state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f, startSpeed = 5f;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first active enabled camera tagged MainCamera, else the first active enabled one.</summary>
        public static Camera main
        {
            // Unity returns null when no enabled camera is tagged MainCamera; this stub falls back
            // to the first enabled camera.
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float unitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>Orthographic: the screen centre is the camera position; z is the distance along the camera's forward.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Unity also maps for perspective cameras; this stub always maps orthographically.
            Transform t = transform;
            return t.position + t.right * ((p.x - Screen.width * 0.5f) * unitsPerPixel) + t.up * ((p.y - Screen.height * 0.5f) * unitsPerPixel) + t.forward * p.z;
        }

    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Canvas : Behaviour { }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes the size from a PNG's IHDR header; false when the bytes are not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity also decodes JPG and loads the pixels; this stub reads only a PNG's width and
            // height and rejects any other data.
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (data[i] != signature[i]) return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y), name = texture != null ? texture.name : "" };
    }
}
