// Stands in for the Unity engine (UnityEngine): assets and renderer-side components. There is no GPU, audio or
// animation data: these objects keep the values set on them; a particle or animation has no length.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Cloner.New(typeof(T));
    }

    public class TextAsset : Object
    {
        internal byte[] data = Array.Empty<byte>();
        public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public class Sprite : Object { }
    public class Font : Object { }
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader carrying that name, where Unity's Shader.Find returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            props = new Dictionary<string, object>(source.props);
            name = source.name;
        }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string n, Color value) => props[n] = value;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetTextureOffset(string n, Vector2 offset) => props[n + "_ST.offset"] = offset;
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// These getters hand back the stored array itself, where Unity returns a copy, so writing
        /// into an array read from here changes this mesh.
        /// </summary>
        public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
        /// <summary>
        /// Setting triangles leaves bounds as they were, whereas Unity recalculates the bounds on
        /// that assignment; here they change only through RecalculateBounds, Clear or the setter.
        /// </summary>
        public int[] triangles { get; set; } = Array.Empty<int>();
        public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
        public Vector3[] normals { get; set; } = Array.Empty<Vector3>();
        public Color[] colors { get; set; } = Array.Empty<Color>();
        public Bounds bounds { get; set; }
        public void Clear()
        {
            vertices = Array.Empty<Vector3>(); triangles = Array.Empty<int>(); uv = Array.Empty<Vector2>();
            normals = Array.Empty<Vector3>(); colors = Array.Empty<Color>(); bounds = default;
        }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// Reading mesh gives the shared mesh itself, whereas Unity makes a per-object copy on
        /// first read.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        /// <summary>Created blank on first read, as Unity gives each renderer its own material (and a prefab's renderer
        /// its missing art).</summary>
        public Material material { get => mat ??= new Material(); set => mat = value; }
        /// <summary>
        /// material and sharedMaterial use one field, so a change through either is seen by both,
        /// with no per-renderer copy as in Unity.
        /// </summary>
        public Material sharedMaterial { get => mat ??= new Material(); set => mat = value; }
        /// <summary>The mesh's bounds placed in the world (a point at the object without a mesh).</summary>
        public Bounds bounds
        {
            get
            {
                Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
                if (m == null) return new Bounds(transform.position, Vector3.zero);
                // Only the min and max corners are transformed, so under rotation this box can
                // differ from Unity's, which encloses all eight corners.
                var b = new Bounds(transform.TransformPoint(m.bounds.min), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(m.bounds.max));
                return b;
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center - size * 0.5f), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(center + size * 0.5f));
                return b;
            }
        }
    }

    /// <summary>No particles are simulated: a system plays for the frame it was started in.</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        int playedFrame = -1;
        /// <summary>
        /// Play() and Stop() act on this system alone, whereas Unity's withChildren defaults to
        /// true.
        /// </summary>
        public void Play() => playedFrame = Time.frameCount;
        public void Play(bool withChildren) { foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.Play(); }
        public void Stop() => playedFrame = -1;
        public void Stop(bool withChildren) { foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.Stop(); }
        public void Clear() { }
        public bool isPlaying => playedFrame == Time.frameCount && gameObject.activeInHierarchy;
    }

    public class AnimationClip : Object
    {
        public float length => 0;
    }
    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }
    /// <summary>Remembers the state last played; its clip has no length.</summary>
    public class Animator : Behaviour
    {
        public string currentState { get; private set; } = "";
        public void Play(string stateName) => currentState = stateName;
        public void Play(string stateName, int layer) => currentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            new[] { new AnimatorClipInfo { clip = new AnimationClip { name = currentState } } };
    }

    public class AudioClip : Object
    {
        public float length => 0;
    }
    /// <summary>No audio device: a clip "plays" for the frame it was started in.</summary>
    public class AudioSource : Behaviour
    {
        int playedFrame = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying => playedFrame >= 0 && (loop || playedFrame == Time.frameCount);
        public void Play() => playedFrame = Time.frameCount;
        public void Stop() => playedFrame = -1;
        /// <summary>
        /// Pause is the same as Stop here; Unity keeps the play position for UnPause.
        /// </summary>
        public void Pause() => playedFrame = -1;
    }

    /// <summary>An orthographic camera looking down +z: its transform position is the view centre,
    /// orthographicSize half the view height, aspect that of its pixel rect.</summary>
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        internal override void Attached() => all.Add(this);

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public float aspect => pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3((s.x - Screen.width * rect.x) / pixelWidth, (s.y - Screen.height * rect.y) / pixelHeight, s.z));
    }

    /// <summary>Resources.Load: TextAssets are read from files under Folder (path + .txt/.json/.bytes); a GameObject
    /// (or a component of one) with no file is a placeholder prefab (see Placeholder.Prefab); any other asset type is
    /// a blank instance named after the path. Prefabs and blanks are cached per path until Engine.Reset.</summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> blanks = new Dictionary<(string, Type), Object>();
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// A path with no file gives a placeholder rather than null as in Unity, and each text load
        /// builds a new TextAsset.
        /// </summary>
        public static Object Load(string path) => (Object)LoadText(path) ?? Placeholder.Prefab(path);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset)) return LoadText(path);
            if (type == typeof(Object)) return Load(path);
            if (type == typeof(GameObject)) return Placeholder.Prefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return Placeholder.Prefab(path).GetComponent(type);
            if (!blanks.TryGetValue((path, type), out var o) || o == null)
            {
                o = (Object)Cloner.New(Placeholder.Concrete(type) ?? type);
                o.name = path.Split('/').Last();
                blanks[(path, type)] = o;
            }
            return o;
        }

        static TextAsset LoadText(string path)
        {
            foreach (string ext in new[] { ".txt", ".json", ".bytes" })
            {
                string f = Path.Combine(Folder, path + ext);
                if (File.Exists(f)) return new TextAsset { name = Path.GetFileName(path), data = File.ReadAllBytes(f) };
            }
            return null;
        }

        internal static void Clear()
        {
            foreach (var o in blanks.Values) o.destroyed = true;
            blanks.Clear();
            Placeholder.Clear();
        }
    }
}
