// Stand-in for the game engine's built-in components and assets. Renderers, materials, lights,
// audio, animators and particles keep the values set on them and draw or play nothing; Camera
// projects with a fixed Screen size; NavMeshAgent walks straight at its speed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 64, height = 64;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int w, int h) { width = w; height = h; }
        readonly Dictionary<(int, int), Color> pixels = new Dictionary<(int, int), Color>();
        public void SetPixel(int x, int y, Color c) => pixels[(x, y)] = c;
        public void Apply() { }
    }
    public static class DynamicGI { public static void UpdateEnvironment() { } }
    public class AudioHighPassFilter : Behaviour { public float cutoffFrequency = 5000, highpassResonanceQ = 1; }
    public class Sprite : Object { public Texture2D texture; }
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, whereas Unity's Shader.Find gives null for a name it
        /// does not know.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        /// <summary>
        /// Only color, main texture and shader are copied, not the values set through SetFloat,
        /// SetColor or SetTexture, which Unity's copy constructor carries over.
        /// </summary>
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
        public Material(Shader shader) { this.shader = shader; }
        public void SetColor(string n, Color c) { props[n] = c; if (n == "_Color") color = c; }
        public void SetTexture(string n, Texture t) { props[n] = t; if (n == "_MainTex") mainTexture = t; }
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) ? (float)v : 0;
    }
    public class Mesh : Object { public Bounds bounds; }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        public Material[] sharedMaterialsField;
        public Material material { get => _material ??= new Material(); set => _material = value; }
        public Material[] materials { get => sharedMaterialsField ??= new[] { material }; set => sharedMaterialsField = value; }
        /// <summary>
        /// A unit box at the object's position whatever the mesh, whereas Unity's bounds enclose
        /// what is rendered, in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public Mesh sharedMesh;
    }
    public class LineRenderer : Renderer
    {
        public int positionCount;
        public Color startColor, endColor;
        public float startWidth, endWidth;
        readonly Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();
        public void SetPosition(int i, Vector3 p) => points[i] = p;
        public void SetPositions(Vector3[] ps) { for (int i = 0; i < ps.Length; i++) points[i] = ps[i]; }
    }
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public enum LightType { Spot, Directional, Point, Area }
    public class Light : Behaviour
    {
        public float intensity = 1, range = 10, spotAngle = 30;
        public Color color = Color.white;
        public LightType type = LightType.Point;
    }

    public class AudioClip : Object { public float length = 1; }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend, minDistance = 1, maxDistance = 500, time;
        public bool loop, playOnAwake = true, mute;
        public bool isPlaying { get; private set; }
        /// <summary>What was last started with PlayOneShot (nothing is heard).</summary>
        public AudioClip lastOneShot;
        /// <summary>
        /// isPlaying never turns false when the clip would end, unlike Unity; only Stop or Pause
        /// clear it.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Play(ulong delay) => Play();
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => lastOneShot = c;
        public void PlayOneShot(AudioClip c, float volumeScale) => lastOneShot = c;
        public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p, float v) { }
    }
    public class AudioListener : Behaviour
    {
        public static float volume = 1;
        public static bool pause;
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public class Avatar : Object { }
    public struct AnimatorStateInfo
    {
        public int tagHash, shortNameHash, fullPathHash;
        public float normalizedTime, length;
    }
    public class Animator : Behaviour
    {
        /// <summary>
        /// Not Unity's hash, so ids differ from the engine's: "a" gives 17 * 31 + 97 = 624,
        /// wrapping on overflow.
        /// </summary>
        public static int StringToHash(string n) => n == null ? 0 : n.Aggregate(17, (h, c) => h * 31 + c);
        /// <summary>No clips run: every layer stays in an untagged state.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public AnimatorCullingMode cullingMode;
        public Avatar avatar;
        public float speed = 1;
        public bool applyRootMotion;
        public void SetInteger(string n, int v) => parameters[n] = v;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public void SetFloat(string n, float v, float damp, float dt) => parameters[n] = v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out var v) ? (float)v : 0;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public void SetTrigger(string n) => parameters[n] = true;
        public void Play(string state) => parameters["state"] = state;
        public void Play(string state, int layer) => Play(state);
        public void CrossFade(string state, float t) => Play(state);
        public void SetLayerWeight(int l, float w) => parameters["layer" + l] = w;
    }
    /// <summary>Plays nothing, but a named clip's events reach the object (SendMessage) at their times.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool isPlaying;
        List<AnimationClip> clips = new List<AnimationClip>();
        AnimationClip playing;
        float time;
        public void AddClip(AnimationClip c, string n) { c.name = n; clips.Add(c); }
        public AnimationClip GetClip(string n) => clips.FirstOrDefault(c => c.name == n);
        public bool Play() => isPlaying = true;
        /// <summary>
        /// An unknown name still sets isPlaying and returns true, where Unity returns false; Tick
        /// then does nothing and isPlaying stays set.
        /// </summary>
        public bool Play(string n) { playing = GetClip(n); time = 0; return isPlaying = true; }
        public void Stop() => isPlaying = false;
        public void CrossFade(string n) => Play(n);

        /// <summary>Called by the frame loop: the events that the clip's time passes this frame.</summary>
        internal void Tick(float dt)
        {
            if (!enabled || !isPlaying || playing == null) return;
            var clipNow = playing;
            float from = time;
            time += dt;
            foreach (var e in clipNow.events)
                if (e.time > from - 1e-6f && e.time <= time) gameObject.SendMessage(e.functionName, SendMessageOptions.RequireReceiver);
            // Only the clip this tick began with is stopped, so an event handler that starts
            // another clip keeps it; a clip plays once, with no wrap modes.
            if (playing == clipNow && time >= clipNow.length) { isPlaying = false; playing = null; }
        }
    }
    public class AnimationClip : Object
    {
        public float length = 1;
        public AnimationEvent[] events = new AnimationEvent[0];
        public void AddEvent(AnimationEvent e) => events = events.Append(e).ToArray();
    }
    public class AnimationEvent { public float time; public string functionName = ""; }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth, orthographicSize = 5;
        public bool orthographic;
        public float aspect => (float)Screen.width / Screen.height;
        public void Render() { }
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => (Camera)Host.LiveComponents(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && c.CompareTag("MainCamera"));
        /// <summary>
        /// Always the main camera here; Unity's current is the camera rendering at that moment.
        /// </summary>
        public static Camera current => main;

        float TanY => Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
        public Ray ViewportPointToRay(Vector3 p)
        {
            float x = p.x * 2 - 1, y = p.y * 2 - 1;
            if (orthographic)
                return new Ray(transform.TransformPoint(new Vector3(x * orthographicSize * aspect, y * orthographicSize, 0)), transform.forward);
            return new Ray(transform.position, transform.rotation * new Vector3(x * TanY * aspect, y * TanY, 1));
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            if (orthographic) return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2, (l.y / orthographicSize + 1) / 2, l.z);
            if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
            return new Vector3((l.x / (l.z * TanY * aspect) + 1) / 2, (l.y / (l.z * TanY) + 1) / 2, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
    }

    /// <summary>A tree on a terrain; position is normalised to the terrain's size.</summary>
    public struct TreeInstance
    {
        public Vector3 position;
        public float widthScale, heightScale;
    }
    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000, 600, 1000);
        public TreeInstance[] treeInstances = new TreeInstance[0];
        public int alphamapWidth = 512, alphamapHeight = 512, alphamapLayers = 1;
        /// <summary>The texture weights: one layer, full weight, everywhere.</summary>
        public float[,,] GetAlphamaps(int x, int y, int w, int h)
        {
            var a = new float[h, w, alphamapLayers];
            for (int i = 0; i < h; i++) for (int j = 0; j < w; j++) a[i, j, 0] = 1;
            return a;
        }
    }
    /// <summary>A terrain is flat here: its ground is the plane at its transform's height.</summary>
    public class Terrain : Behaviour
    {
        public TerrainData terrainData = new TerrainData();
        public float detailObjectDistance = 80, treeDistance = 2000, basemapDistance = 1000, heightmapPixelError = 5;
        public static Terrain activeTerrain => (Terrain)Host.LiveComponents(typeof(Terrain)).FirstOrDefault();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted and true returned, whereas Unity returns false for a parameter the
        /// mixer does not expose.
        /// </summary>
        public bool SetFloat(string n, float v) { values[n] = v; return true; }
        public bool GetFloat(string n, out float v) => values.TryGetValue(n, out v);
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its transform straight toward the destination at its speed, each frame.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120, acceleration = 8, stoppingDistance, radius = 0.5f, height = 2, baseOffset;
        public bool isStopped, updateRotation = true, autoBraking = true;
        Vector3 dest;
        bool hasDest;
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity => hasDest && !isStopped && remainingDistance > stoppingDistance ? Flat(dest - transform.position).normalized * speed : Vector3.zero;
        public bool isOnNavMesh => true;
        public Vector3 destination { get => hasDest ? dest : transform.position; set => SetDestination(value); }
        public bool SetDestination(Vector3 p) { dest = p; hasDest = true; return true; }
        public void ResetPath() { hasDest = false; velocity = Vector3.zero; }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
        public bool Warp(Vector3 p) { transform.position = p; hasDest = false; return true; }
        public float remainingDistance => hasDest ? Flat(dest - transform.position).magnitude : 0;
        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        /// <summary>Called by the frame loop: one step toward the destination.</summary>
        internal void Tick(float dt)
        {
            if (!enabled || !gameObject.activeInHierarchy || !hasDest || isStopped) { velocity = Vector3.zero; return; }
            Vector3 d = Flat(dest - transform.position);
            float dist = d.magnitude;
            if (dist <= Math.Max(stoppingDistance, 0.01f)) { velocity = Vector3.zero; return; }
            float step = Math.Min(speed * dt, dist - stoppingDistance > 0 ? dist - stoppingDistance : dist);
            Vector3 dir = d / dist;
            // Velocity stays at full speed even on the last, shorter step; acceleration and
            // angularSpeed are ignored, and the turn is instant.
            velocity = dt > 0 ? dir * speed : Vector3.zero;
            transform.position = transform.position + dir * step;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
