// Stand-in for Unity's engine components and assets: Camera, renderers, textures, sprites,
// materials, Animator, TextAsset and Resources (reads 002_DorteRia/Resources copied to the output).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                // With no active camera tagged MainCamera, this falls back to any active camera,
                // unlike Unity, which gives null.
                return all.Find(c => c.gameObject != null && c.CompareTag("MainCamera") && c.isActiveAndEnabled)
                    ?? all.Find(c => c.gameObject != null && c.isActiveAndEnabled);
            }
        }
        /// <summary>
        /// Unity starts new cameras as perspective, with orthographic size 5; here they start
        /// orthographic at 5.68.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5.68f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect => (float)Screen.width / Screen.height;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>
        /// This always uses orthographic math, even when orthographic is false, unlike Unity, which
        /// projects by perspective and reads z as distance.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            var local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.TransformPoint(new Vector3(local.x / transform.lossyScale.x, local.y / transform.lossyScale.y, local.z / (transform.lossyScale.z == 0 ? 1 : transform.lossyScale.z)));
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Vector3.Scale(transform.InverseTransformPoint(p), transform.lossyScale);
            float h = orthographicSize, w = h * aspect;
            return new Vector3((l.x / w + 1) / 2 * Screen.width, (l.y / h + 1) / 2 * Screen.height, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        /// <summary>The ray starts in front of the whole scene, so what lies nearest the camera is hit first.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            var origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
            // Unity starts the ray on the near clip plane; here it starts farClipPlane behind the
            // camera.
            return new Ray(origin - transform.forward * farClipPlane, transform.forward);
        }
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { if (source != null) { color = source.color; mainTexture = source.mainTexture; } }
        public Material(Shader shader) { this.shader = shader; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public void SetColor(string prop, Color c) { if (prop == "_Color") color = c; }
        public Color GetColor(string prop) => color;
        public void SetFloat(string prop, float v) { }
        public void SetTexture(string prop, Texture t) { mainTexture = t; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// This never gives null, unlike Unity, which returns null for a shader name it does not
        /// know.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get => mat ??= new Material(); set => mat = value; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
    }
    public class MeshRenderer : Renderer
    {
        /// <summary>A blank placeholder mesh: one unit square around the object.</summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(new Vector3(1, 1, 0), transform.lossyScale));
    }

    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        /// <summary>
        /// z is ignored here, unlike Unity, which also checks the point against the box's depth.
        /// </summary>
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
    }
    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 p) { }
        public void SetVertexCount(int count) { }
        public int positionCount { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    /// <summary>A texture is a blank placeholder that keeps the bytes it was given.</summary>
    public class Texture2D : Texture
    {
        public byte[] Bytes { get; private set; } = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// Unlike Unity, no image is decoded: any non-empty data gives true, and a size is read
        /// only from a PNG header.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Bytes = data ?? new byte[0];
            if (Bytes.Length >= 24 && Bytes[0] == 0x89 && Bytes[1] == (byte)'P')
            {
                width = Bytes[16] << 24 | Bytes[17] << 16 | Bytes[18] << 8 | Bytes[19];
                height = Bytes[20] << 24 | Bytes[21] << 16 | Bytes[22] << 8 | Bytes[23];
            }
            return Bytes.Length > 0;
        }
        public byte[] EncodeToPNG() => Bytes.Length > 0 ? Bytes : BlankPng(width, height);
        public byte[] EncodeToJPG() => EncodeToPNG();
        public void Apply() { }
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) => Color.clear;
        public void Resize(int w, int h) { width = w; height = h; }

        /// <summary>The smallest PNG header that carries a size: enough for a placeholder.</summary>
        static byte[] BlankPng(int w, int h)
        {
            var b = new byte[24];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(b, 0);
            b[16] = (byte)(w >> 24); b[17] = (byte)(w >> 16); b[18] = (byte)(w >> 8); b[19] = (byte)w;
            b[20] = (byte)(h >> 24); b[21] = (byte)(h >> 16); b[22] = (byte)(h >> 8); b[23] = (byte)h;
            return b;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes { get; }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        public TextAsset(byte[] bytes) { this.bytes = bytes; text = System.Text.Encoding.UTF8.GetString(bytes); }
    }

    public class AudioClip : Object { public float length { get; set; } }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1;
        public string CurrentState { get; private set; }
        public void Play(string state) { CurrentState = state; }
        public void Play(string state, int layer) { CurrentState = state; }
        public void Play(string state, int layer, float normalizedTime) { CurrentState = state; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool v) { parameters[name] = v; }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int v) { parameters[name] = v; }
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float v) { parameters[name] = v; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public static class Resources
    {
        /// <summary>The folder the game's Resources are read from: beside the program.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>
        /// A Sprite request finds nothing here, since only Texture and TextAsset objects are built,
        /// unlike Unity, which loads sprites imported from textures.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                var bytes = File.ReadAllBytes(f);
                if (typeof(Texture).IsAssignableFrom(type)) { var t = new Texture2D(2, 2) { name = path }; t.LoadImage(bytes); return t; }
                if (type == typeof(Object) || type == typeof(TextAsset)) return new TextAsset(bytes) { name = Path.GetFileName(path) };
            }
            return null;
        }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
