// Stand-in for the game engine (UnityEngine): cameras, lights, audio, renderers, materials, textures, colliders, rigidbodies, GUI and settings that keep their values and draw nothing; written for this project's callers.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000f;
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float[] layerCullDistances { get; set; } = new float[32];
        public UnityEngine.Rendering.OpaqueSortMode opaqueSortMode { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        /// <summary>
        /// Render does nothing here, so a targetTexture keeps whatever it held; Unity's
        /// Camera.Render draws the camera's view into it.
        /// </summary>
        public void Render() { }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public LightShadows shadows { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play sets the flag with no clip or timing, so isPlaying stays true until Stop; in Unity
        /// it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, unlike Unity, where Shader.Find returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color;
        }
        internal Renderer owner;
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
    }


    // .material / .materials give this renderer its own copies on first use, as the engine does.
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } }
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
        }
        public Material material { get { var m = materials; return m.Length > 0 ? m[0] : null; } }
    }
    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// SetPixel and Apply ignore their arguments, so no pixel data is kept; Unity stores the
        /// colour and uploads it on Apply.
        /// </summary>
        public void SetPixel(int x, int y, Color c) { }
        public void Apply() { }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public int antiAliasing { get; set; } = 1;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Collider : Component
    {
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
    }

    public class Terrain : Behaviour
    {
    }

    // Immediate-mode GUI: calls are taken and nothing is drawn.
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public class Font : Object { }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }
    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }
    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(); } }
    }
    public static class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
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
        public static float shadowDistance { get; set; } = 40f;
        public static float lodBias { get; set; } = 1f;
        /// <summary>
        /// The index is ignored and no other setting changes, while in Unity this switches level
        /// and with it values such as shadowDistance.
        /// </summary>
        public static void SetQualityLevel(int index) { }
    }
}
