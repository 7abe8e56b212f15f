// Stand-in for the engine's cameras, raycasts and rendering objects. Nothing is drawn: cameras do
// the projection maths, Physics.Raycast tests BoxColliders, materials keep named properties,
// textures decode and encode images (StbImageSharp / StbImageWriteSharp), GL keeps what it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Renderers and mesh filters share meshes and materials until their mesh or materials getter
    /// makes a private copy. Raycast gathers colliders through FindObjectsOfType, so only colliders
    /// on active objects take part. A texture's pixels are one RGBA byte array, which GetPixel,
    /// SetPixel and the encoders index with the row order flipped.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClip = 0.3f;
        [SerializeField] float m_FarClip = 1000f;
        [SerializeField] Rect m_Rect = new Rect(0, 0, 1, 1);
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] Color m_Background = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] float m_Depth;
        Matrix4x4? customProjection;

        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClip; } set { m_NearClip = value; } }
        public float farClipPlane { get { return m_FarClip; } set { m_FarClip = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_Background; } set { m_Background = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public Rect pixelRect { get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); } }
        public float aspect { get { return pixelRect.width / pixelRect.height; } }

        public Matrix4x4 projectionMatrix
        {
            get { return customProjection ?? Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClip, m_FarClip); }
            set { customProjection = value; }
        }
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            Rect px = pixelRect;
            return new Vector3(px.x + (clip.x / clip.w + 1f) * 0.5f * px.width, px.y + (clip.y / clip.w + 1f) * 0.5f * px.height, -view.z);
        }

        void ScreenSegment(Vector3 screen, out Vector3 near, out Vector3 far)
        {
            Rect px = pixelRect;
            float x = (screen.x - px.x) / px.width * 2f - 1f, y = (screen.y - px.y) / px.height * 2f - 1f;
            Matrix4x4 inverse = (projectionMatrix * worldToCameraMatrix).inverse;
            near = inverse.MultiplyPoint(new Vector3(x, y, -1f));
            far = inverse.MultiplyPoint(new Vector3(x, y, 1f));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 near, far;
            ScreenSegment(position, out near, out far);
            float dn = -worldToCameraMatrix.MultiplyPoint3x4(near).z, df = -worldToCameraMatrix.MultiplyPoint3x4(far).z;
            return near + (far - near) * ((position.z - dn) / (df - dn));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near, far;
            ScreenSegment(position, out near, out far);
            return new Ray(near, far - near);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray.origin, ray.direction, out h, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }

        /// <summary>Nearest hit among the enabled colliders of active objects; a ray that starts inside
        /// a box does not hit that box.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool any = false;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                RaycastHit h;
                if (c.Intersect(origin, dir, out h) && h.distance <= maxDistance && (!any || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    any = true;
                }
            }
            return any;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>
        /// Only BoxCollider overrides this, so any other collider is never hit by Physics.Raycast.
        /// Unity raycasts against every collider shape.
        /// </summary>
        internal virtual bool Intersect(Vector3 origin, Vector3 dir, out RaycastHit hit) { hit = new RaycastHit(); return false; }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        public override Bounds bounds { get { return Mesh.WorldBounds(new Bounds(m_Center, m_Size), transform.localToWorldMatrix); } }

        internal override bool Intersect(Vector3 origin, Vector3 dir, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(origin), d = toLocal.MultiplyVector(dir);
            Vector3 min = m_Center - m_Size * 0.5f, max = m_Center + m_Size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0 || axis < 0) return false;
            Vector3 local = o + d * tmin;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1 : 1;
            Vector3 point = transform.localToWorldMatrix.MultiplyPoint3x4(local);
            hit = new RaycastHit { point = point, distance = Vector3.Distance(origin, point), normal = transform.TransformDirection(n).normalized, collider = this };
            return true;
        }
    }

    /// <summary>
    /// No physics simulation runs, and freezeRotation is only stored. In Unity a Rigidbody is moved
    /// by gravity and collisions.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool freezeRotation { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name gives a shader, made and cached on its first request. Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>Named float, colour, texture and texture-scale properties; a missing one reads 0,
    /// clear, null or a scale of one.</summary>
    public class Material : Object
    {
        static Material defaultMaterial;
        internal static Material DefaultMaterial { get { return defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material", color = Color.white }); } }

        [SerializeField] Shader m_Shader;
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            scales = new Dictionary<string, Vector2>(source.scales);
        }
        /// <summary>From shader source text: the shader is the one named in its first quotes.</summary>
        public Material(string contents)
        {
            int a = contents.IndexOf('"'), b = a < 0 ? -1 : contents.IndexOf('"', a + 1);
            m_Shader = Shader.Find(b > a ? contents.Substring(a + 1, b - a - 1) : "Hidden/Internal");
        }
        internal override Object CloneAsset() { return new Material(this); }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string n, float value) { floats[n] = value; }
        public float GetFloat(string n) { float v; return floats.TryGetValue(n, out v) ? v : 0f; }
        public void SetColor(string n, Color value) { colors[n] = value; }
        public Color GetColor(string n) { Color v; return colors.TryGetValue(n, out v) ? v : Color.clear; }
        public void SetTexture(string n, Texture value) { textures[n] = value; }
        public Texture GetTexture(string n) { Texture v; return textures.TryGetValue(n, out v) ? v : null; }
        public void SetTextureScale(string n, Vector2 value) { scales[n] = value; }
        public Vector2 GetTextureScale(string n) { Vector2 v; return scales.TryGetValue(n, out v) ? v : Vector2.one; }
        /// <summary>
        /// This is true only for properties that have been set on this material. Unity answers from
        /// the properties the shader declares.
        /// </summary>
        public bool HasProperty(string n) { return floats.ContainsKey(n) || colors.ContainsKey(n) || textures.ContainsKey(n) || scales.ContainsKey(n); }
        /// <summary>
        /// Always returns true and activates nothing, as no rendering happens.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Pixels are kept as RGBA bytes, top row first.</summary>
    public class Texture2D : Texture
    {
        internal byte[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// format is only stored and mipmap is ignored, so every pixel takes four bytes whatever
        /// the format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height);
            this.format = format;
        }
        internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            copy.pixels = (byte[])pixels.Clone();
            return copy;
        }
        public bool Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new byte[w * h * 4];
            return true;
        }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                pixels = image.Data;
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge. Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            int i = ((height - 1 - Mathf.Clamp(y, 0, height - 1)) * width + Mathf.Clamp(x, 0, width - 1)) * 4;
            return new Color32(pixels[i], pixels[i + 1], pixels[i + 2], pixels[i + 3]);
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Color32 c = color;
            int i = ((height - 1 - y) * width + x) * 4;
            pixels[i] = c.r; pixels[i + 1] = c.g; pixels[i + 2] = c.b; pixels[i + 3] = c.a;
        }
        /// <summary>With no renderer the screen reads as Host.ScreenColor.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Host.ScreenColor);
        }
        /// <summary>Every pixel, bottom row first.</summary>
        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                int o = ((height - 1 - i / width) * width + i % width) * 4;
                pixels[o] = colors[i].r; pixels[o + 1] = colors[i].g; pixels[o + 2] = colors[i].b; pixels[o + 3] = colors[i].a;
            }
        }
        /// <summary>
        /// Empty, because there is no GPU copy to upload, and SetPixel already writes the bytes
        /// that GetPixel and the encoders read.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : string.Empty }; }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// These getters return the stored arrays, so writing into one changes the mesh. Unity
        /// returns a fresh copy each time.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        List<int[]> submeshes = new List<int[]> { new int[0] };

        public int subMeshCount { get { return submeshes.Count; } set { while (submeshes.Count < value) submeshes.Add(new int[0]); while (submeshes.Count > value) submeshes.RemoveAt(submeshes.Count - 1); } }
        public int[] triangles { get { return submeshes.SelectMany(s => s).ToArray(); } set { submeshes = new List<int[]> { (int[])value.Clone() }; } }
        public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh) { submeshes[submesh] = (int[])triangles.Clone(); }
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices) b.Encapsulate(v);
                return b;
            }
        }
        internal override Object CloneAsset()
        {
            var copy = (Mesh)base.CloneAsset();
            copy.vertices = (Vector3[])vertices.Clone();
            copy.normals = (Vector3[])normals.Clone();
            copy.uv = (Vector2[])uv.Clone();
            copy.submeshes = submeshes.Select(s => (int[])s.Clone()).ToList();
            return copy;
        }

        /// <summary>The unit cube primitive: four vertices a face with the face's normal, two
        /// triangles a face, one sub-mesh.</summary>
        internal static Mesh CreateCube()
        {
            var verts = new List<Vector3>();
            var norms = new List<Vector3>();
            var tris = new List<int>();
            foreach (Vector3 n in new[] { Vector3.forward, Vector3.back, Vector3.up, Vector3.down, Vector3.right, Vector3.left })
            {
                Vector3 u = Mathf.Abs(n.y) > 0.5f ? Vector3.right : Vector3.up;
                Vector3 v = Vector3.Cross(n, u);
                int b = verts.Count;
                foreach (var s in new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) })
                {
                    verts.Add((n + u * s.x + v * s.y) * 0.5f);
                    norms.Add(n);
                }
                tris.AddRange(new[] { b, b + 1, b + 2, b, b + 2, b + 3 });
            }
            // The cube gets no uv, unlike Unity's cube primitive.
            return new Mesh { name = "Cube", vertices = verts.ToArray(), normals = norms.ToArray(), triangles = tris.ToArray() };
        }

        internal static Bounds WorldBounds(Bounds local, Matrix4x4 toWorld)
        {
            Vector3 e = local.extents;
            Bounds world = new Bounds(toWorld.MultiplyPoint3x4(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                world.Encapsulate(toWorld.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return world;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        bool ownsMesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; ownsMesh = false; } }
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !ownsMesh) { m_Mesh = (Mesh)m_Mesh.CloneAsset(); ownsMesh = true; }
                return m_Mesh;
            }
            set { sharedMesh = value; }
        }
    }

    /// <summary>material gives the renderer its own copy on first use; sharedMaterial does not.</summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[1];
        bool ownsMaterials;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; ownsMaterials = false; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); ownsMaterials = false; } }
        public Material material { get { return materials.FirstOrDefault(); } set { sharedMaterial = value; } }
        public Material[] materials
        {
            get
            {
                if (!ownsMaterials)
                {
                    m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    ownsMaterials = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
                return Mesh.WorldBounds(local, transform.localToWorldMatrix);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public static class GL
    {
        public const int LINES = 1;
        public const int TRIANGLES = 4;
        static int mode;
        static UnityEngine.Color color = UnityEngine.Color.white;
        static readonly List<Vector3> vertices = new List<Vector3>();

        public static void Begin(int m) { mode = m; vertices.Clear(); }
        /// <summary>
        /// Only one colour is kept per primitive: End stores the last colour set. Unity colours
        /// each vertex with the colour current when that vertex was emitted.
        /// </summary>
        public static void Color(Color c) { color = c; }
        public static void Vertex3(float x, float y, float z) { vertices.Add(new Vector3(x, y, z)); }
        public static void End() { Host.GLPrimitives.Add(new GLPrimitive { mode = mode, color = color, vertices = vertices.ToArray() }); }
        /// <summary>
        /// No matrix stack exists, and vertices are stored untransformed.
        /// </summary>
        public static void PushMatrix() { }
        public static void PopMatrix() { }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Rendering.AmbientMode ambientMode { get; set; }
    }

    public class ReflectionProbe : Behaviour
    {
        /// <summary>How many times the probe was asked to render.</summary>
        public int renders { get; private set; }
        public int RenderProbe() { return ++renders; }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    /// <summary>Keeps the triggers set and not yet reset; no state machine runs.</summary>
    public class Animator : Behaviour
    {
        internal readonly HashSet<string> triggers = new HashSet<string>();
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public bool GetTriggerState(string name) { return triggers.Contains(name); }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}
