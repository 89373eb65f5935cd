// Stand-in for the game engine (UnityEngine): cameras, lights, audio, renderers, materials, textures, colliders, rigidbodies, GUI and settings that keep their values and draw nothing; written for this project's callers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float[] layerCullDistances { get; set; } = new float[32];
        public UnityEngine.Rendering.OpaqueSortMode opaqueSortMode { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public int renderCount { get; private set; }
        public void Render() { renderCount++; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public Color color { get; set; } = Color.white;
        public LightType type { get; set; } = LightType.Point;
        public LightShadows shadows { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture;
        }
        internal Renderer owner;
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }


    // .material / .materials give this renderer its own copies on first use, as the engine does.
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                    if (shared[i] != null && shared[i].owner != this)
                        shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)", owner = this };
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); foreach (var m in shared) if (m != null) m.owner = this; }
        }
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; if (value != null) value.owner = this; }
        }
    }
    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public void Apply() { }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public int antiAliasing { get; set; } = 1;
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; } return null; }
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }
    public class MeshCollider : Collider { }
    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    // Physics is the host's: these are values it sets.
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
    }

    public class Terrain : Behaviour
    {
    }

    // Immediate-mode GUI: calls are taken and nothing is drawn.
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }
    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public Font font { get; set; }
    }
    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(); } }
        public string text { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }
    public static class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) { return false; }
    }
    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static float ambientIntensity { get; set; } = 1f;
    }
    public static class QualitySettings
    {
        static int level = 0;
        public static float shadowDistance { get; set; } = 40f;
        public static float lodBias { get; set; } = 1f;
        public static void SetQualityLevel(int index) { level = index; }
    }
}
