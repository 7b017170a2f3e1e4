// Stand-in for Unity's art, sound and rendering types (assets, SpriteRenderer, Animator, Camera,
// ParticleSystem, AudioSource, ...): they hold the values the game sets and reads; nothing is drawn
// or heard. Animator keeps the playing state and its normalizedTime. Written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 32, 32);
        public Texture2D texture { get; set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public float pixelsPerUnit { get; set; } = 1;
        public Vector2 pivot { get; set; }
    }
    public class Texture : Object { public int width { get; set; } = 32; public int height { get; set; } = 32; }
    public class Texture2D : Texture { public Texture2D() { } public Texture2D(int w, int h) { width = w; height = h; } }
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) { if (!s_ids.TryGetValue(name, out var id)) s_ids[name] = id = s_ids.Count + 1; return id; }
        /// <summary>
        /// Always returns a new shader named as asked, never null, unlike Unity, which returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> m_colors = new Dictionary<int, Color>();
        readonly Dictionary<int, Vector4> m_vectors = new Dictionary<int, Vector4>();
        public Material() { }
        /// <summary>
        /// Copies only name, color and shader; floats, colors and vectors set earlier are not
        /// carried over, unlike Unity, which copies all properties.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; shader = source.shader; }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public int renderQueue { get; set; }
        public void SetFloat(string n, float v) => m_floats[Shader.PropertyToID(n)] = v;
        public void SetFloat(int id, float v) => m_floats[id] = v;
        public float GetFloat(string n) => GetFloat(Shader.PropertyToID(n));
        public float GetFloat(int id) => m_floats.TryGetValue(id, out var v) ? v : 0;
        public void SetColor(string n, Color v) => m_colors[Shader.PropertyToID(n)] = v;
        public void SetColor(int id, Color v) => m_colors[id] = v;
        public Color GetColor(string n) => GetColor(Shader.PropertyToID(n));
        public Color GetColor(int id) => m_colors.TryGetValue(id, out var v) ? v : Color.white;
        public void SetVector(string n, Vector4 v) => m_vectors[Shader.PropertyToID(n)] = v;
        public void SetVector(int id, Vector4 v) => m_vectors[id] = v;
        public void SetInt(string n, int v) => SetFloat(n, v);
        public void SetInt(int id, int v) => SetFloat(id, v);
        /// <summary>
        /// The property name is ignored and only mainTextureOffset changes, unlike Unity, which
        /// sets the offset of the named texture property.
        /// </summary>
        public void SetTextureOffset(string n, Vector2 v) => mainTextureOffset = v;
        /// <summary>
        /// Keywords are not stored in this stub, so enabling or disabling one changes nothing.
        /// </summary>
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }
    public class Font : Object { }
    public class AudioClip : Object { public float length { get; set; } = 1; }
    /// <summary>The asset behind an Animator: the transitions that the scene's controller holds, each taken when its state has played once.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        internal readonly Dictionary<int, string> m_exits = new Dictionary<int, string>();
        public void AddTransition(string from, string to) => m_exits[Animator.StringToHash(from)] = to;
    }
    public class AnimationClip : Object { public float length { get; set; } = 1; }
    public class Mesh : Object { }
    public class PhysicsMaterial2D : Object { public float friction { get; set; } = 0.4f; public float bounciness { get; set; } }
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// True whenever the renderer is enabled and its object is active, unlike Unity, where it
        /// means some camera sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// Gives a blank material made on first read when none was set; sharedMaterial is the same
        /// object, unlike Unity, where material is a per-renderer copy of sharedMaterial.
        /// </summary>
        public Material material { get => m_material ??= new Material { name = name + " (Instance)" }; set => m_material = value; }
        public Material sharedMaterial { get => material; set => m_material = value; }
        public Material[] materials { get => new[] { material }; set { if (value.Length > 0) m_material = value[0]; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>
        /// Built from position and scale only, not from a sprite or mesh as in Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one));
    }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }
    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; } = new Sprite { name = "blank" };
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteDrawMode drawMode { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
    }
    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        public float alphaCutoff { get; set; } = 0.5f;
    }
    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5;
        public bool emitting { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        /// <summary>
        /// Does nothing in this stub.
        /// </summary>
        public void Clear() { }
    }
    public class MeshRenderer : Renderer { }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public struct AnimatorStateInfo
    {
        internal int m_hash; internal float m_time; internal float m_length;
        public float normalizedTime => m_time;
        public float length => m_length;
        public int shortNameHash => m_hash;
        public int fullPathHash => m_hash;
        public bool IsName(string n) => Animator.StringToHash(n) == m_hash || Animator.StringToHash(n.Substring(n.LastIndexOf('.') + 1)) == m_hash;
        /// <summary>
        /// Always true here, unlike Unity, where it follows the clip's loop setting.
        /// </summary>
        public bool loop => true;
    }
    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight => 1;
    }
    /// <summary>Keeps the playing state and advances its normalized time by speed (one second a state).</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool applyRootMotion { get; set; }
        public string currentStateName { get; private set; } = "";
        int m_hash; float m_time;
        readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        public static int StringToHash(string n) { unchecked { int h = 23; foreach (char c in n) h = h * 31 + c; return h; } }
        public void Play(string state) => Play(state, -1, 0);
        public void Play(string state, int layer) => Play(state, layer, 0);
        public void Play(string state, int layer, float normalizedTime) { currentStateName = state; Play(StringToHash(state), layer, normalizedTime); currentStateName = state; }
        public void Play(int hash, int layer = -1, float normalizedTime = 0) { if (hash != m_hash) currentStateName = ""; m_hash = hash; m_time = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime; }
        /// <summary>
        /// Every state lasts one second: normalizedTime goes up by deltaTime times speed, so at
        /// speed 2 a state reaches 1 after 0.5 s; a transition added with AddTransition then plays
        /// its target from time 0.
        /// </summary>
        public void Update(float deltaTime)
        {
            m_time += deltaTime * speed;
            if (m_time >= 1 && runtimeAnimatorController != null && runtimeAnimatorController.m_exits.TryGetValue(m_hash, out var next)) Play(next);
        }
        /// <summary>
        /// Only resets the time; state and parameters stay, unlike Unity, which returns the
        /// Animator to its defaults.
        /// </summary>
        public void Rebind() { m_time = 0; }
        /// <summary>
        /// Jumps to the state at once; duration is ignored, so there is no blend as there is in
        /// Unity.
        /// </summary>
        public void CrossFade(string state, float duration, int layer, float normalizedTime) => Play(state, layer, normalizedTime);
        /// <summary>
        /// The layer is ignored and length is always 1.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { m_hash = m_hash, m_time = m_time, m_length = 1 };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) => new[] { new AnimatorClipInfo { clip = new AnimationClip { name = currentStateName } } };
        public void SetFloat(string n, float v) => m_floats[StringToHash(n)] = v;
        public void SetFloat(int id, float v) => m_floats[id] = v;
        public float GetFloat(string n) => m_floats.TryGetValue(StringToHash(n), out var v) ? v : 0;
        public void SetInteger(string n, int v) => m_ints[StringToHash(n)] = v;
        public int GetInteger(string n) => m_ints.TryGetValue(StringToHash(n), out var v) ? v : 0;
        public void SetBool(string n, bool v) => m_bools[StringToHash(n)] = v;
        public bool GetBool(string n) => m_bools.TryGetValue(StringToHash(n), out var v) && v;
        /// <summary>
        /// Stored as a plain bool that stays true until ResetTrigger, unlike Unity, where a
        /// transition consumes the trigger.
        /// </summary>
        public void SetTrigger(string n) => m_bools[StringToHash(n)] = true;
        public void ResetTrigger(string n) => m_bools[StringToHash(n)] = false;
        static readonly List<Animator> s_all = new List<Animator>();
        public Animator() { s_all.Add(this); }
        internal static void TickAll()
        {
            s_all.RemoveAll(a => a.m_destroyed);
            foreach (var a in s_all.ToArray())
                if (a.enabled && a.gameObject != null && a.gameObject.activeInHierarchy)
                    a.Update((a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime));
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        static Camera s_main;
        /// <summary>The first enabled camera tagged MainCamera (the start tags one).</summary>
        public static Camera main
        {
            get
            {
                if (s_main && s_main.gameObject.activeInHierarchy) return s_main;
                // The camera's enabled flag is not checked here, and the found camera is cached
                // while its object stays active.
                foreach (var g in GameObject.FindGameObjectsWithTag("MainCamera")) { var c = g.GetComponent<Camera>(); if (c) return s_main = c; }
                return null;
            }
        }
        /// <summary>
        /// Defaults to 270, not to Unity's 5.
        /// </summary>
        public float orthographicSize { get; set; } = 270;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60;
        public float aspect => (float)pixelWidth / pixelHeight;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        // Orthographic mapping: world units to the pixels of the target texture, else of the screen.
        float Scale => pixelHeight / (2 * orthographicSize);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(d.x * Scale + pixelWidth / 2f, d.y * Scale + pixelHeight / 2f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) / Scale, c.y + (p.y - pixelHeight / 2f) / Scale, c.z + p.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z));
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        /// <summary>
        /// Does nothing in this stub.
        /// </summary>
        public void Render() { }
    }
    /// <summary>Keys joined by straight lines.</summary>
    public class AnimationCurve
    {
        readonly List<Vector2> m_keys = new List<Vector2>();
        /// <summary>
        /// A key at an existing time is added again, unlike Unity, which returns -1 and adds
        /// nothing.
        /// </summary>
        public int AddKey(float time, float value) { m_keys.Add(new Vector2(time, value)); m_keys.Sort((a, b) => a.x.CompareTo(b.x)); return m_keys.FindIndex(k => k.x == time); }
        public int length => m_keys.Count;
        /// <summary>
        /// Interpolates linearly between keys, unlike Unity, which uses tangents.
        /// </summary>
        public float Evaluate(float t)
        {
            if (m_keys.Count == 0) return 0;
            if (t <= m_keys[0].x) return m_keys[0].y;
            for (int i = 1; i < m_keys.Count; i++)
                if (t <= m_keys[i].x) return Mathf.Lerp(m_keys[i - 1].y, m_keys[i].y, Mathf.InverseLerp(m_keys[i - 1].x, m_keys[i].x, t));
            return m_keys[m_keys.Count - 1].y;
        }
    }
    public class Display
    {
        public static Display main { get; } = new Display();
        public static Display[] displays => new[] { main };
        /// <summary>
        /// Fixed at 1920 by 1080 here, whatever the real display.
        /// </summary>
        public int systemWidth => 1920;
        public int systemHeight => 1080;
        public int renderingWidth => Screen.width;
        public int renderingHeight => Screen.height;
    }
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 local)
        {
            local = rect.InverseTransformPoint(cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var l);
            return rect.rect.Contains(l);
        }
    }
    public class RenderTexture : Texture { public RenderTexture(int w, int h, int d) { width = w; height = h; } }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant, constantMin, constantMax;
            public MinMaxCurve(float c) { constant = constantMin = constantMax = c; curve = null; curveMultiplier = 1; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; curve = null; curveMultiplier = 1; }
            public AnimationCurve curve;
            public float curveMultiplier;
            public MinMaxCurve(float multiplier, AnimationCurve curve) { constant = constantMin = constantMax = multiplier; curveMultiplier = multiplier; this.curve = curve; }
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
        internal readonly Values m_values = new Values();
        internal class Values
        {
            public MinMaxCurve startSpeed = 5, startSize = 1, startLifetime = 5, startRotation = 0, simulationSpeed = 1, gravityModifier = 0, x, y, z, rateOverTime = 10;
            public MinMaxGradient startColor = Color.white;
            public int maxParticles = 1000;
            public bool loop = true, enabled = true, playOnAwake = true;
            public float duration = 5;
            public float radius = 1;
            public ParticleSystemSimulationSpace simulationSpace;
        }
        public struct MainModule
        {
            internal Values v;
            public MinMaxCurve startSpeed { get => v.startSpeed; set => v.startSpeed = value; }
            public MinMaxCurve startSize { get => v.startSize; set => v.startSize = value; }
            public MinMaxCurve startLifetime { get => v.startLifetime; set => v.startLifetime = value; }
            public MinMaxCurve startRotation { get => v.startRotation; set => v.startRotation = value; }
            public MinMaxGradient startColor { get => v.startColor; set => v.startColor = value; }
            public MinMaxCurve gravityModifier { get => v.gravityModifier; set => v.gravityModifier = value; }
            public float simulationSpeed { get => v.simulationSpeed.constant; set => v.simulationSpeed = value; }
            public int maxParticles { get => v.maxParticles; set => v.maxParticles = value; }
            public bool loop { get => v.loop; set => v.loop = value; }
            public float duration { get => v.duration; set => v.duration = value; }
            public bool playOnAwake { get => v.playOnAwake; set => v.playOnAwake = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => v.simulationSpace; set => v.simulationSpace = value; }
        }
        public struct EmissionModule
        {
            internal Values v;
            public bool enabled { get => v.enabled; set => v.enabled = value; }
            public MinMaxCurve rateOverTime { get => v.rateOverTime; set => v.rateOverTime = value; }
        }
        public struct ForceOverLifetimeModule
        {
            internal Values v;
            public bool enabled { get => v.enabled; set => v.enabled = value; }
            public MinMaxCurve x { get => v.x; set => v.x = value; }
            public MinMaxCurve y { get => v.y; set => v.y = value; }
            public MinMaxCurve z { get => v.z; set => v.z = value; }
        }
        public struct ShapeModule
        {
            internal Values v;
            public float radius { get => v.radius; set => v.radius = value; }
        }
        /// <summary>
        /// All modules share one Values object, so emission.enabled and forceOverLifetime.enabled
        /// are the same flag, unlike Unity.
        /// </summary>
        public MainModule main => new MainModule { v = m_values };
        public EmissionModule emission => new EmissionModule { v = m_values };
        public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule { v = m_values };
        public ShapeModule shape => new ShapeModule { v = m_values };
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped => !isPlaying;
        public int particleCount { get; private set; }
        public float time { get; set; }
        public void Play() => Play(true);
        /// <summary>
        /// Only sets flags; no particles are emitted, and particleCount changes only through Emit,
        /// Clear or Stop with StopEmittingAndClear.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) => Stop();
        public void Stop(bool withChildren, ParticleSystemStopBehavior b) { isPlaying = false; if (b == ParticleSystemStopBehavior.StopEmittingAndClear) particleCount = 0; }
        public void Pause() { isPaused = true; }
        public void Clear() { particleCount = 0; }
        public void Clear(bool withChildren) => Clear();
        public void Emit(int count) { particleCount = Math.Min(m_values.maxParticles, particleCount + count); }
        /// <summary>
        /// Only advances time; no particles are created or aged.
        /// </summary>
        public void Simulate(float t) { time += t; }
        public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
        public bool IsAlive() => isPlaying || particleCount > 0;
    }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>The clips started with PlayOneShot, with their volume: what a listener would have heard.</summary>
        public readonly List<(AudioClip clip, float volume)> oneShots = new List<(AudioClip, float)>();
        /// <summary>
        /// isPlaying stays true until Stop or Pause, since clip time does not advance here.
        /// </summary>
        public void Play() { isPlaying = clip != null; time = 0; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
        public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add((c, volumeScale * volume)); }
    }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1; }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
    }
}
