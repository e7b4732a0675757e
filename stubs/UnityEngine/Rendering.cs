// Stand-in for the game engine (Unity cannot run here): renderers, materials, textures, camera and
// particles. Nothing is drawn; the state the scripts set and read is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool ownCopies;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                sharedMaterials[0] = value;
                ownCopies = false;
            }
        }

        // This renderer's own copies, made once.
        public Material[] materials
        {
            get
            {
                if (!ownCopies)
                {
                    sharedMaterials = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
                    ownCopies = true;
                }
                return sharedMaterials;
            }
        }

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { sharedMaterial = value; }
        }

        public bool isVisible
        {
            get { return enabled && !destroyed && gameObject.activeInHierarchy; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        internal readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;

        // Host side: a named material; a particle material is given its "_TintColor" by SetColor.
        public Material(string name)
        {
            this.name = name;
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName); }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : Color.clear;
        }
    }

    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height, format, mipmap);
        }

        public bool Resize(int width, int height)
        {
            return Resize(width, height, format, false);
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
            return true;
        }

        // Rows run bottom first: index = y * width + x.
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        /// <summary>
        /// Out-of-range coordinates are always clamped here, unlike Unity, which clamps or repeats
        /// them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)]; }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels: the array holds " + colors.Length + " colours, the texture " + pixels.Length);
            pixels = (Color[])colors.Clone();
        }

        // Bytes as RGBA32, four a pixel.
        public void LoadRawTextureData(byte[] data)
        {
            // The bytes are always read as RGBA32, whatever format the texture has, unlike Unity,
            // which reads them in the texture's own format.
            if (data.Length != pixels.Length * 4) throw new ArgumentException("LoadRawTextureData: not enough data provided");
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
            }
        }

        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored in this stub, unlike Unity, which builds the sprite from that
        /// region and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        // An orthographic view looking along +z.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = position - transform.position;
            return new Vector3(p.x / (2f * orthographicSize * aspect) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public float startLifetime = 1f;
        bool playing;

        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where a system that does not
        /// loop stops playing once its duration and particles are done.
        /// </summary>
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Canvas : Behaviour { }

    public static class Screen
    {
        public static int width { get; internal set; } = 800;
        public static int height { get; internal set; } = 480;
    }
}
